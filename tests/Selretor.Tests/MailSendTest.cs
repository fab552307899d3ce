/*
 * Drives the send screen. Load writes the base send settings plus a sub1 subfolder entry. Run
 * clicks start, pumps until lbSend reaches the expected count, and clicks stop. Received fetches
 * and confirms what the platform holds for a receiver, so each test can check the message head and
 * data. Sent and failed files move to dated subfolders of ok and fail. Environment variables and
 * platform switches are changed inside try/finally, so later tests in the collection start without
 * them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DXPApp;
using Selretor.Framework;
using Selretor.UI.FileFolderSendReceive;
using Xunit;

namespace Selretor.Tests
{
	[Collection("Platform")]
	public class MailSendTest
	{
		private readonly string Dir;
		private readonly string Day = DateTime.Now.ToString("yyyyMMdd");

		public MailSendTest()
		{
			Dir = Screens.Folders("send/sub1", "ok", "fail");
		}

		/// <summary>
		/// The base settings of a send run, a subfolder sub1 (priority 1, receiver 3000000003) and
		/// the extra settings given.
		/// </summary>
		private void Load(string extra)
		{
			string user = "";
			foreach (string[] pair in new string[][] {
				new string[] { "senddir", Dir + "send/" }, new string[] { "sendsuccessdir", Dir + "ok/" }, new string[] { "sendfaildir", Dir + "fail/" },
				new string[] { "sendid", "1000000001" }, new string[] { "receiveid", "2000000002" }, new string[] { "sendsearchmin", "0.1" },
				new string[] { "threadnum", "1" }, new string[] { "messagetype", "1" }, new string[] { "filecode", "2" }, new string[] { "filenamemaxlen", "50" }, new string[] { "msgcontent", "1" }, new string[] { "logdir", Dir + "log/" } })
			{
				// A base setting is skipped when extra already names it, so extra replaces it
				// instead of adding a second entry. This relies on Settings.File writing a file
				// element with that name.
				if (!extra.Contains("<file name=\"" + pair[0] + "\""))
				{
					user += Settings.File(pair[0], pair[1]);
				}
			}
			// Files in send/sub1 go to 3000000003 with priority 1, message type 0 and service type
			// 2.
			user += "<msgfile name=\"sub1\"><sub1 name=\"senddir\" value=\"" + Dir + "send/sub1/\"/><sub1 name=\"receiveid\" value=\"3000000003\"/>"
				+ "<sub1 name=\"pri\" value=\"1\"/><sub1 name=\"messagetype\" value=\"0\"/><sub1 name=\"servicetype\" value=\"2\"/></msgfile>";
			Settings.Load(user + extra, "");
		}

		/// <summary>
		/// Starts the screen through its toolbar, waits until every file found is sent, and stops.
		/// </summary>
		private MailSend Run(int files, MailSend send = null)
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				if (send == null)
				{
					Form form = new Form();
					send = new MailSend();
					form.Controls.Add(send);
					form.Show();
					send.Init();
				}
				Screens.Click(send, "tbAdd");
				// Up to 300 rounds of Screens.Pump(100). A run that never reaches the count falls
				// through, and the caller's asserts fail.
				for (int i = 0; i < 300 && Screens.Get<Label>(send, "lbSend").Text != files.ToString(); i++)
				{
					Screens.Pump(100);
				}
				Assert.Empty(boxes.Texts);
				// An existing screen passed back in is started again for a second batch.
				Screens.Click(send, "tbStop");
				return send;
			}
		}

		/// <summary>
		/// Fetches and confirms what waits on the platform for a node.
		/// </summary>
		public static DXP_FetchInfo[] Received(string node)
		{
			Service service = new Service();
			string[] names = service.queryData(Platform.Query(node)).file_name;
			if (names == null)
			{
				return new DXP_FetchInfo[0];
			}
			DXPFetchResponse fetched = service.fetchData(Platform.Fetch(node, names));
			// Confirming removes the files from the platform, so a later Received for the same
			// node returns only new ones.
			Assert.Equal("0", service.confirmData(Platform.Confirm(node, names)));
			return fetched.dxp_fetch;
		}

		[Fact]
		public void SendsRootAndSubfolderFilesAndMovesThem()
		{
			Load("");
			File.WriteAllText(Dir + "send/a.txt", "根目录报文");
			File.WriteAllText(Dir + "send/sub1/b.xml", "<b/>");
			MailSend send = Run(2);
			Assert.Equal("2,2,0", Screens.Counters(send));
			Assert.Equal(2, Screens.Get<ListView>(send, "listViewSuc").Items.Count);
			Assert.True(File.Exists(Dir + "ok/" + Day + "/a.txt"));
			Assert.True(File.Exists(Dir + "ok/" + Day + "/sub1/b.xml"));
			Assert.False(File.Exists(Dir + "send/a.txt"));

			DXP_FetchInfo root = Assert.Single(Received("2000000002"));
			// Root files, with messagetype 1, go as "m" with "name##body" data; sub1 files, with
			// messagetype 0, go as "n" with the body only.
			Assert.Equal("m", root.dxp_datahead.message_type);
			// With the default mailbox type the sender is the node and card ID joined by "||".
			Assert.Equal("1000000001||IC00000001", root.dxp_datahead.sender_id);
			Assert.Equal("a.txt##根目录报文", root.dxp_data);
			DXP_FetchInfo sub = Assert.Single(Received("3000000003"));
			Assert.Equal("n", sub.dxp_datahead.message_type);
			Assert.Equal("2", sub.dxp_datahead.service_id);
			Assert.Equal("<b/>", sub.dxp_data);

			File.WriteAllText(Dir + "send/c.txt", "again");
			Assert.Equal("1,1,0", Screens.Counters(Run(1, send)));
			Screens.Click(send, "tbClear");
			Assert.Equal(0, Screens.Get<ListView>(send, "listViewSuc").Items.Count);
			// Only c.txt remains, because the first Received already confirmed a.txt.
			Assert.Equal("c.txt##again", Assert.Single(Received("2000000002")).dxp_data);
		}
	
		[Fact]
		public void SubfoldersOfEveryPrioritySend()
		{
			string user = "";
			foreach (string pri in new string[] { "5", "9" })
			{
				// Subfolders with priorities 5 and 9 must send as well as priority 1.
				Directory.CreateDirectory(Dir + "send/p" + pri);
				File.WriteAllText(Dir + "send/p" + pri + "/a" + pri + ".txt", "x");
				user += "<msgfile name=\"p" + pri + "\"><p" + pri + " name=\"senddir\" value=\"" + Dir + "send/p" + pri + "/\"/><p" + pri
					+ " name=\"receiveid\" value=\"3000000008\"/><p" + pri + " name=\"pri\" value=\"" + pri + "\"/></msgfile>";
			}
			Load(user);
			Assert.Equal("2,2,0", Screens.Counters(Run(2)));
			Assert.Equal(2, Received("3000000008").Length);
		}

		private static string[] Reasons(MailSend send)
		{
			ListView fail = Screens.Get<ListView>(send, "listViewFail");
			string[] reasons = new string[fail.Items.Count];
			for (int i = 0; i < reasons.Length; i++)
			{
				// Entries read "file:reason" and are sorted, so the order in which failures happen
				// does not matter.
				reasons[i] = Path.GetFileName(fail.Items[i].SubItems[0].Text) + ":" + fail.Items[i].SubItems[1].Text;
			}
			Array.Sort(reasons);
			return reasons;
		}

		[Fact]
		public void SignsEncryptsAndCompresses()
		{
			Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", "IC00000001");
			// Platform compression is switched on for this run only and switched off again in
			// finally.
			Platform.Set("CompressType", "1");
			try
			{
				Load(Settings.File("signtype", "1") + "<msgfile name=\"sub2\"><sub2 name=\"senddir\" value=\"" + Dir + "send/sub2/\"/>"
					+ "<sub2 name=\"receiveid\" value=\"3000000007\"/><sub2 name=\"encrypttype\" value=\"1\"/><sub2 name=\"filecode\" value=\"2\"/><sub2 name=\"signtype\" value=\"1\"/></msgfile>");
				Directory.CreateDirectory(Dir + "send/sub2");
				File.WriteAllText(Dir + "send/a.txt", "签名报文");
				File.WriteAllText(Dir + "send/sub2/c.txt", "加密报文");
				Assert.Equal("2,2,0", Screens.Counters(Run(2)));
			}
			finally
			{
				Platform.Set("CompressType", null);
				Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", null);
			}
			DXP_FetchInfo signed = Assert.Single(Received("2000000002"));
			Assert.Equal("1", signed.dxp_datahead.sign_type);
			// The root message is signed with sign_type 1, yet its data still holds the name and
			// body in plain text.
			Assert.Equal("a.txt##签名报文", signed.dxp_data);
			DXP_FetchInfo encrypted = Assert.Single(Received("3000000007"));
			string plain;
			// sub2 sets encrypttype 1, so its data arrives encrypted and only UserDecrypt recovers
			// the body.
			Assert.Equal(0, Encrypt.UserDecrypt(encrypted.dxp_data, out plain));
			Assert.Equal("加密报文", plain);
		}

		[Fact]
		public void FailuresKeepTheirReasons()
		{
			// The "dat" setting maps c.dat to 300, which the screen refuses with the receiver-ID
			// reason.
			Load(Settings.File("dat", "300"));
			// 51 characters plus ".txt" exceeds filenamemaxlen 50.
			File.WriteAllText(Dir + "send/" + new string('n', 51) + ".txt", "x");
			// A 1 MiB body is refused as too long.
			File.WriteAllText(Dir + "send/sub1/big.txt", new string('x', 1024 * 1024));
			File.WriteAllText(Dir + "send/c.dat", "x");
			MailSend send = Run(3);
			Assert.Equal("3,0,3", Screens.Counters(send));
			Assert.Equal(new string[] { "big.txt:报文超长", "c.dat:接收者ID非法", new string('n', 51) + ".txt:文件名超长" }, Reasons(send));
			// Failed files keep their subfolder under fail/day.
			Assert.True(File.Exists(Dir + "fail/" + Day + "/sub1/big.txt"));
			Assert.True(File.Exists(Dir + "fail/" + Day + "/c.dat"));
		}

		[Fact]
		public void SecondMailboxTypeJoinsSenderAndCard()
		{
			Load(Settings.File("mailboxtype", "1"));
			File.WriteAllText(Dir + "send/a.txt", "x");
			Assert.Equal("1,1,0", Screens.Counters(Run(1)));
			// mailboxtype 1 joins node and card with no separator.
			Assert.Equal("1000000001IC00000001", Assert.Single(Received("2000000002")).dxp_datahead.sender_id);
		}

		[Fact]
		public void QueueTransmissionPutsSignedMessagesAndMapsFailures()
		{
			Environment.SetEnvironmentVariable("SECURE_BASE_DIR", Dir);
			Environment.SetEnvironmentVariable("SELRETOR_MQ_ROOT", Dir + "mq");
			Directory.CreateDirectory(Dir + "mq/QM1/Q1");
			try
			{
				// transmittype 1 sends through queues. Each receiver's setting names
				// "manager,queue", and only QM1/Q1 exists under SELRETOR_MQ_ROOT, so sub1's file
				// for 3000000003 fails to connect to QM9.
				Load(Settings.File("transmittype", "1") + Settings.File("machinetype", "1") + Settings.File("signtype", "1")
					+ Settings.File("2000000002", "QM1,Q1") + Settings.File("3000000003", "QM9,Q1"));
				File.WriteAllText(Dir + "send/a.txt", "队列报文");
				File.WriteAllText(Dir + "send/sub1/b.txt", "x");
				MailSend send = Run(2);
				Assert.Equal("2,1,1", Screens.Counters(send));
				Assert.Equal(new string[] { "b.txt:-3220(无法连接到队列管理器)" }, Reasons(send));
				MQAPI.MQCommonData.PushReceiveData message = new MQAPI.MQCommonData.PushReceiveData();
				// The queued message is kept as a single file in the queue folder, and
				// Message2Member parses it back into head fields.
				message.message_string = File.ReadAllText(Assert.Single(Directory.GetFiles(Dir + "mq/QM1/Q1")));
				Assert.Equal(0, message.Message2Member());
				Assert.Equal("a.txt", message.dxp_datahead.file_name);
				CipherApi cipher = new CipherApi();
				// The signed text is sender, receiver, an empty field and the data. hash_sign
				// holds it PEM-encoded, so decoding it must give the cipher's signature.
				cipher.SignData("1000000001" + "2000000002" + "" + "a.txt##队列报文", "");
				Assert.Equal(cipher.OutputSignData, System.Text.Encoding.ASCII.GetString(base64.DecodePEM(message.dxp_datahead.hash_sign)));
			}
			finally
			{
				Environment.SetEnvironmentVariable("SECURE_BASE_DIR", null);
				Environment.SetEnvironmentVariable("SELRETOR_MQ_ROOT", null);
			}
		}
	}
}
