// Stand-in for the message-queue library MQAPI and its queue manager (outside code that can't be
// had here). A queue manager is a folder under the folder named by SELRETOR_MQ_ROOT, a queue is a
// folder in it, and each message put on a queue is a new file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace MQAPI
{
	public class MQCommonData
	{
		public class DATAHEAD
		{
			public string message_type;
			public string file_name;
			public string sender_id;
			public string[] receiver_id;
			public string service_id;
			public string sign_type;
			public string sign_size;
			public string hash_sign;
		}

		/// <summary>
		/// A message: &lt;DXPMessage&gt;&lt;dxp_datahead&gt;fields&lt;/dxp_datahead&gt;&lt;dxp_data&gt;DATA&lt;/dxp_data&gt;&lt;/DXPMessage&gt;,
		/// DATA raw, with "]]&gt;" written "] ]&gt;" and "&lt;/DXPMessage&gt;" written "&lt;//DXPMessage&gt;".
		/// </summary>
		public class MQSendData
		{
			public DATAHEAD dxp_datahead;
			public string dxp_data;
			public string message_string;

			public void Member2Message()
			{
				StringBuilder text = new StringBuilder("<DXPMessage><dxp_datahead>");
				Field(text, "message_type", dxp_datahead.message_type);
				Field(text, "file_name", dxp_datahead.file_name);
				Field(text, "sender_id", dxp_datahead.sender_id);
				foreach (string receiver in dxp_datahead.receiver_id ?? new string[0])
				{
					if (receiver != null)
					{
						Field(text, "receiver_id", receiver);
					}
				}
				Field(text, "service_id", dxp_datahead.service_id);
				Field(text, "sign_type", dxp_datahead.sign_type);
				Field(text, "sign_size", dxp_datahead.sign_size);
				Field(text, "hash_sign", dxp_datahead.hash_sign);
				text.Append("</dxp_datahead><dxp_data>");
				text.Append((dxp_data ?? "").Replace("]]>", "] ]>").Replace("</DXPMessage>", "<//DXPMessage>"));
				text.Append("</dxp_data></DXPMessage>");
				message_string = text.ToString();
			}

			private static void Field(StringBuilder text, string name, string value)
			{
				text.Append("<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">");
			}
		}

		public class PushReceiveData
		{
			public DATAHEAD dxp_datahead;
			public string dxp_data;
			public string message_string;

			/// <summary>
			/// Reads the header of message_string into dxp_datahead: 0 on success, 1 when it has no
			/// header, 2 when it does not parse.
			/// </summary>
			public int Message2Member()
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				try
				{
					doc.LoadXml(message_string);
				}
				catch (XmlException)
				{
					return 2;
				}
				XmlNode head = doc.SelectSingleNode("/DXPMessage/dxp_datahead");
				if (head == null)
				{
					return 1;
				}
				DATAHEAD result = new DATAHEAD();
				List<string> receivers = new List<string>();
				foreach (XmlNode field in head.ChildNodes)
				{
					switch (field.Name)
					{
						case "message_type": result.message_type = field.InnerText; break;
						case "file_name": result.file_name = field.InnerText; break;
						case "sender_id": result.sender_id = field.InnerText; break;
						case "receiver_id": receivers.Add(field.InnerText); break;
						case "service_id": result.service_id = field.InnerText; break;
						case "sign_type": result.sign_type = field.InnerText; break;
						case "sign_size": result.sign_size = field.InnerText; break;
						case "hash_sign": result.hash_sign = field.InnerText; break;
					}
				}
				result.receiver_id = receivers.ToArray();
				dxp_datahead = result;
				return 0;
			}
		}
	}

	public class AMQAPI
	{
		public const int MaxMessageBytes = 4 * 1024 * 1024;

		/// <summary>
		/// Puts a message on queue qName of queue manager qmName: 0, or -10/-11 for an empty
		/// manager or queue name, -20 for an unknown manager, -21 for a queue that can't be opened,
		/// -30 when the write fails, -3001 past 4 MB.
		/// </summary>
		public static int PutToAMQ(string message, string qmName, string qName, string option)
		{
			if (string.IsNullOrEmpty(qmName))
			{
				return -10;
			}
			if (string.IsNullOrEmpty(qName))
			{
				return -11;
			}
			string root = Environment.GetEnvironmentVariable("SELRETOR_MQ_ROOT");
			string manager = root == null ? null : Path.Combine(root, qmName);
			if (manager == null || !Directory.Exists(manager))
			{
				return -20;
			}
			string queue = Path.Combine(manager, qName);
			if (!Directory.Exists(queue))
			{
				return -21;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(message);
			if (bytes.Length > MaxMessageBytes)
			{
				return -3001;
			}
			try
			{
				File.WriteAllBytes(Path.Combine(queue, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".msg"), bytes);
			}
			catch (IOException)
			{
				return -30;
			}
			return 0;
		}
	}
}
