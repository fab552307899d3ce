// Stand-in for eport-mbox.exe, the local receive service that the receive screen starts (a
// program that can't be had here). Usage: eport-mbox.exe PORT. On http://127.0.0.1:PORT/ReceiveData/
// it answers GET services/ReveiveDataService?wsdl, writes each POST to services/ReveiveDataService
// into the receive temp folder (receivetmpdir, read through PropHelper) as a new file, and ends on
// GET mbox/ExitServle?key=K when K is the program's key (WRONG_KEY otherwise).
using System;
using System.IO;
using System.Net;
using System.Text;
using Selretor.Framework;

namespace EportMbox
{
	public class Program
	{
		private const string ExitKey = "YOUR_EXIT_KEY";

		public static void Main(string[] args)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/ReceiveData/");
			listener.Start();
			bool running = true;
			while (running)
			{
				HttpListenerContext context = listener.GetContext();
				string path = context.Request.Url.AbsolutePath;
				string answer = "";
				if (path.EndsWith("/services/ReveiveDataService") && context.Request.HttpMethod == "POST")
				{
					answer = Save(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
				}
				else if (path.EndsWith("/services/ReveiveDataService"))
				{
					answer = "<definitions name=\"ReveiveDataService\"/>";
				}
				else if (path.EndsWith("/mbox/ExitServle"))
				{
					running = context.Request.QueryString["key"] != ExitKey;
					answer = running ? "WRONG_KEY" : "OK";
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			listener.Stop();
		}

		/// <summary>
		/// Writes a pushed message into the receive temp folder whole, under a new name.
		/// </summary>
		private static string Save(string message)
		{
			PropHelper.GetInstance().RefreshProperty();
			string folder = PropHelper.GetInstance().GetProperty(new ConfigInfo().ReceiveTmpDir);
			string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".xml";
			string part = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(part, message, Encoding.UTF8);
			File.Move(part, Path.Combine(folder, name));
			return "OK";
		}
	}
}
