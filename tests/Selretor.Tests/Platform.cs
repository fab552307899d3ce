using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Selretor.Tests
{
	/// <summary>
	/// The platform stand-in, started once per test run on a free loopback port. DXPApp's Helper
	/// keeps SystemConfig.xml's values in one static table per process: its URLs are pointed here.
	/// The SystemConfig.xml written for the stand-in and the console start holds a comment.
	/// </summary>
	public static class Platform
	{
		public static string Url;
		public static string Dir;
		private static readonly List<string> Lines = new List<string>();
		private static Process Server;

		/// <summary>
		/// Starts the stand-in on the first call.
		/// </summary>
		public static void Start()
		{
			if (Url != null)
			{
				return;
			}
			Url = "http://127.0.0.1:" + FreePort() + "/dxp/services/DXPService";
			Dir = Settings.NewDir();
			File.WriteAllText(Dir + "SystemConfig.xml", "<Selretor><!-- 交换平台 -->" + SystemElement("ServiceURL", Url) + SystemElement("ServiceURLSlave", Url)
				+ SystemElement("ServiceURLBak", Url) + SystemElement("RemoteServerType", "0") + SystemElement("CompressType", "0") + "</Selretor>");
			foreach (string key in new string[] { "ServiceURL", "ServiceURLSlave", "ServiceURLBak", "RemoteServerType", "CompressType" })
			{
				Set(key, null);
			}
			Process server = Server = Run("DXPPlatform.exe", new Uri(Url).Port.ToString());
			Thread reader = new Thread(delegate()
			{
				string line;
				while ((line = server.StandardOutput.ReadLine()) != null)
				{
					lock (Lines)
					{
						Lines.Add(line);
								}
				}
			});
			reader.IsBackground = true;
			reader.Start();
			WaitFor("listening");
		}

		/// <summary>
		/// The requests of DXPApp.Service, as the tests make them.
		/// </summary>
		public static DXPSendRequest Request(string sender, string receiver, string type, string data)
		{
			DXPSendRequest req = new DXPSendRequest();
			req.dxp_datahead = new DXP_DATAHEAD();
			req.dxp_datahead.message_type = type;
			req.dxp_datahead.sender_id = sender;
			req.dxp_datahead.receiver_id = new string[] { receiver };
			req.dxp_datahead.service_id = "0";
			req.dxp_datahead.sign_type = "0";
			req.dxp_data = data;
			return req;
		}

		public static DXPFetchRequest Fetch(string node, params string[] names)
		{
			DXPFetchRequest req = new DXPFetchRequest();
			req.dxp_appid = node + "||0000";
			req.file_name = names;
			return req;
		}

		public static DXPConfirmRequest Confirm(string node, params string[] names)
		{
			DXPConfirmRequest req = new DXPConfirmRequest();
			req.dxp_appid = node + "||0000";
			req.file_name = names;
			return req;
		}

		public static DXPQueryRequest Query(string node)
		{
			DXPQueryRequest req = new DXPQueryRequest();
			req.dxp_appid = node;
			return req;
		}

		public static void Stop()
		{
			if (Server != null)
			{
				Server.Kill();
			}
		}

		private static string SystemElement(string name, string value)
		{
			return "<system name=\"" + name + "\" value=\"" + value + "\"/>";
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Sets one of Helper's settings; null sets it as this run's SystemConfig.xml has it.
		/// </summary>
		public static void Set(string key, string value)
		{
			Hashtable table = (Hashtable)typeof(DXPApp.Helper).GetField("property", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			table[key] = value ?? (key.StartsWith("ServiceURL") ? Url : "0");
		}

		public static Process Run(string program, string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + " " + arguments);
			start.WorkingDirectory = Dir;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			return Process.Start(start);
		}

		/// <summary>
		/// Waits up to the given seconds for a line of the stand-in that starts with the text.
		/// </summary>
		public static string WaitFor(string text, int seconds = 20)
		{
			for (int i = 0; i <= seconds * 10; i++)
			{
				lock (Lines)
				{
					string line = Lines.Find(l => l.StartsWith(text));
					if (line != null)
					{
						return line;
					}
				}
				Thread.Sleep(100);
			}
			return null;
		}
	}

	/// <summary>
	/// The tests that use the stand-in; it ends with them.
	/// </summary>
	[Xunit.CollectionDefinition("Platform")]
	public class PlatformCollection : Xunit.ICollectionFixture<PlatformCollection>, IDisposable
	{
		public void Dispose()
		{
			Platform.Stop();
		}
	}
}
