// Stand-in for the remote exchange platform (a server that can't be had here). It serves the two
// SOAP operations that DXPApp's DXPServiceService calls, service and registerSELRETOR, on
// 127.0.0.1 only, keeps the messages in memory, pushes them to registered nodes, and prints one
// line for each operation. Usage: DXPPlatform.exe [port] (8090 when none), run in a folder whose
// SystemConfig.xml gives the path of ServiceURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DXPApp;
using Eport.Common;

namespace DXPPlatform
{
	public class Program
	{
		private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string ResponseNs = "http://203.0.113.10:8090/dxp/services/DXPService";

		private class Message
		{
			public string Node;
			public DXP_DATAHEAD Head;
			public string Data;
		}

		private static readonly Dictionary<string, Message> Messages = new Dictionary<string, Message>();
		private static readonly Dictionary<string, string> Ports = new Dictionary<string, string>();
		private static int Count;

		public static void Main(string[] args)
		{
			string port = args.Length > 0 ? args[0] : "8090";
			string path = "/dxp/services/DXPService";
			if (File.Exists("SystemConfig.xml"))
			{
				XmlDocument settings = new XmlDocument();
				settings.Load("SystemConfig.xml");
				XmlElement url = (XmlElement)settings.SelectSingleNode("/*/*[@name='ServiceURL']");
				if (url != null)
				{
					path = new Uri(url.GetAttribute("value")).AbsolutePath;
				}
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("listening http://127.0.0.1:" + port + path);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context, path);
				}
				catch (Exception e)
				{
					Console.WriteLine("error " + e.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		private static void Answer(HttpListenerContext context, string path)
		{
			if (context.Request.Url.AbsolutePath.TrimEnd('/') != path.TrimEnd('/') || context.Request.HttpMethod != "POST")
			{
				context.Response.StatusCode = 404;
				return;
			}
			XmlDocument request = new XmlDocument();
			request.XmlResolver = null;
			request.Load(context.Request.InputStream);
			XmlElement call = (XmlElement)request.GetElementsByTagName("Body", SoapNs)[0].SelectSingleNode("*");
			byte[] result;
			if (call.LocalName == "registerSELRETOR")
			{
				result = Register(Param(call, "appId"), Param(call, "port"), Param(call, "isRegister") == "true");
			}
			else
			{
				bool compressed = Param(call, "compressType") == "1";
				byte[] b = Convert.FromBase64String(Param(call, "b"));
				result = Service(Param(call, "serviceType"), compressed ? SharpZip.DecompressA(b) : b);
				if (compressed)
				{
					result = SharpZip.CompressA(result);
				}
			}
			string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\""
				+ " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
				+ "<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><ns1:" + call.LocalName + "Response xmlns:ns1=\"" + ResponseNs + "\">"
				+ "<" + call.LocalName + "Return xsi:type=\"xsd:base64Binary\">" + Convert.ToBase64String(result) + "</" + call.LocalName + "Return>"
				+ "</ns1:" + call.LocalName + "Response></soap:Body></soap:Envelope>";
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		private static string Param(XmlElement call, string name)
		{
			foreach (XmlNode node in call.ChildNodes)
			{
				if (node.LocalName == name)
				{
					return node.InnerText;
				}
			}
			return "";
		}

		/// <summary>
		/// A node's id: the text before "||", or its first 10 characters.
		/// </summary>
		private static string Node(string id)
		{
			id = id ?? "";
			int split = id.IndexOf("||");
			return split >= 0 ? id.Substring(0, split) : (id.Length > 10 ? id.Substring(0, 10) : id);
		}

		/// <summary>
		/// The stand-in signature: FNV-1a 64 of the text's UTF-8 bytes, 16 lower-case hex digits.
		/// </summary>
		public static string Sign(string text)
		{
			ulong hash = 14695981039346656037UL;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
			{
				hash = (hash ^ b) * 1099511628211UL;
			}
			return hash.ToString("x16");
		}

		private static byte[] Register(string appId, string port, bool isRegister)
		{
			DXPError answer = new DXPError();
			string node = Node(appId);
			answer.err_no = node == "" ? "1" : "0";
			if (node != "")
			{
				if (isRegister)
				{
					Ports[node] = port;
				}
				else
				{
					Ports.Remove(node);
				}
			}
			Console.WriteLine((isRegister ? "register " : "unregister ") + appId + " port " + port + ": " + answer.err_no);
			return Xml(answer);
		}

		private static byte[] Service(string serviceType, byte[] b)
		{
			switch (serviceType)
			{
				case "send":
					return Xml(Send(Read<DXPSendRequest>(b)));
				case "query":
					return Xml(Query(Read<DXPQueryRequest>(b)));
				case "fetch":
					return Xml(Fetch(Read<DXPFetchRequest>(b)));
				case "confirm":
					return Xml(Confirm(Read<DXPConfirmRequest>(b)));
			}
			throw new ArgumentException("unknown service " + serviceType);
		}

		private static DXPSendResponse Send(DXPSendRequest req)
		{
			DXPSendResponse res = new DXPSendResponse();
			DXP_DATAHEAD head = req.dxp_datahead;
			string sender = Node(head.sender_id);
			List<string> receivers = new List<string>();
			foreach (string receiver in head.receiver_id ?? new string[0])
			{
				if (receiver != null)
				{
					receivers.Add(receiver);
				}
			}
			res.err_no = "0";
			if (sender.Length != 10)
			{
				res.err_no = "1";
			}
			else if (string.IsNullOrEmpty(req.dxp_data))
			{
				res.err_no = "13";
			}
			else if (head.sign_type == "1" && (string.IsNullOrEmpty(head.hash_sign)
				|| Encoding.ASCII.GetString(base64.DecodePEM(head.hash_sign)) != Sign(sender + string.Join("", receivers.ToArray()) + head.service_id + req.dxp_data)))
			{
				res.err_no = "3";
			}
			List<DXP_FeedBack> feedbacks = new List<DXP_FeedBack>();
			foreach (string receiver in res.err_no == "0" ? receivers : new List<string>())
			{
				DXP_FeedBack feedback = new DXP_FeedBack();
				feedback.receiver_id = receiver;
				feedback.feedback_type = receiver.Length == 10 ? "0" : "6";
				if (feedback.feedback_type == "0")
				{
					Message message = new Message();
					message.Node = receiver;
					message.Data = req.dxp_data;
					message.Head = Copy<DXP_DATAHEAD>(head);
					message.Head.receiver_id = new string[] { receiver };
					message.Head.file_name = sender + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + (++Count);
					feedback.file_name = message.Head.file_name;
					Messages[feedback.file_name] = message;
					Push(message);
				}
				feedbacks.Add(feedback);
			}
			res.feedback = feedbacks.ToArray();
			Console.WriteLine("send " + head.sender_id + " -> " + string.Join(",", receivers.ToArray()) + ": " + res.err_no);
			return res;
		}

		/// <summary>
		/// A copy of a header, into DXPApp's or MQAPI's header type.
		/// </summary>
		private static T Copy<T>(DXP_DATAHEAD head) where T : new()
		{
			T copy = new T();
			foreach (System.Reflection.FieldInfo field in typeof(DXP_DATAHEAD).GetFields())
			{
				typeof(T).GetField(field.Name).SetValue(copy, field.GetValue(head));
			}
			return copy;
		}

		/// <summary>
		/// Posts a message to the receive service of a node that registered a port, and drops it
		/// once that service has answered.
		/// </summary>
		private static void Push(Message message)
		{
			string port;
			if (!Ports.TryGetValue(message.Node, out port))
			{
				return;
			}
			MQAPI.MQCommonData.MQSendData push = new MQAPI.MQCommonData.MQSendData();
			push.dxp_datahead = Copy<MQAPI.MQCommonData.DATAHEAD>(message.Head);
			push.dxp_data = message.Data;
			push.Member2Message();
			try
			{
				using (WebClient client = new WebClient())
				{
					client.Encoding = Encoding.UTF8;
					client.UploadString("http://127.0.0.1:" + port + "/ReceiveData/services/ReveiveDataService", push.message_string);
				}
				Messages.Remove(message.Head.file_name);
				Console.WriteLine("push " + message.Head.file_name + " -> " + message.Node + " port " + port);
			}
			catch (WebException e)
			{
				Console.WriteLine("push " + message.Head.file_name + " -> " + message.Node + " failed: " + e.Message);
			}
		}

		private static DXPQueryResponse Query(DXPQueryRequest req)
		{
			string node = Node(req.dxp_appid);
			List<string> names = new List<string>();
			foreach (KeyValuePair<string, Message> message in Messages)
			{
				if (message.Value.Node == node)
				{
					names.Add(message.Key);
				}
			}
			DXPQueryResponse res = new DXPQueryResponse();
			res.err_no = "0";
			res.file_name = names.Count > 0 ? names.ToArray() : null;
			Console.WriteLine("query " + node + ": " + names.Count + " file(s)");
			return res;
		}

		private static DXPFetchResponse Fetch(DXPFetchRequest req)
		{
			DXPFetchResponse res = new DXPFetchResponse();
			res.err_no = "0";
			List<DXP_FetchInfo> fetched = new List<DXP_FetchInfo>();
			StringBuilder signed = new StringBuilder();
			foreach (string name in req.file_name ?? new string[0])
			{
				Message message;
				if (!Messages.TryGetValue(name, out message))
				{
					res.err_no = "9";
					continue;
				}
				DXP_FetchInfo info = new DXP_FetchInfo();
				info.dxp_datahead = message.Head;
				info.dxp_data = message.Data;
				fetched.Add(info);
				signed.Append(message.Head.file_name + message.Head.sender_id + message.Head.receiver_id[0] + message.Head.service_id + message.Head.hash_sign + message.Data);
			}
			res.dxp_fetch = fetched.ToArray();
			res.dxp_sign = Sign(signed.ToString());
			Console.WriteLine("fetch " + req.dxp_appid + " " + string.Join(",", req.file_name ?? new string[0]) + ": " + res.err_no);
			return res;
		}

		private static DXPConfirmResponse Confirm(DXPConfirmRequest req)
		{
			DXPConfirmResponse res = new DXPConfirmResponse();
			res.err_no = "0";
			foreach (string name in req.file_name ?? new string[0])
			{
				if (!Messages.Remove(name))
				{
					res.err_no = "9";
				}
			}
			Console.WriteLine("confirm " + req.dxp_appid + " " + string.Join(",", req.file_name ?? new string[0]) + ": " + res.err_no);
			return res;
		}

		private static T Read<T>(byte[] data)
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(data));
		}

		private static byte[] Xml(object value)
		{
			MemoryStream stream = new MemoryStream();
			new XmlSerializer(value.GetType()).Serialize(stream, value);
			return stream.ToArray();
		}
	}
}
