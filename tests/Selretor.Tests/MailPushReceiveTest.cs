/*
 * Drives the push-receive screen against a local platform. Each test loads settings, puts the
 * control on a shown form and calls Init. It then either clicks the toolbar or calls private
 * methods such as DealMessage, SearchFile and ReceivePushFile by reflection. Messages arrive
 * either pushed to the service on this instance's port or fetched on demand. The tests check the
 * saved paths and contents, the counters, the fail list and the temp folder. The Platform
 * collection stops these tests from running in parallel with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DXPApp;
using Selretor.Framework;
using Selretor.UI.FileFolderSendReceive;
using Xunit;

namespace Selretor.Tests
{
	[Collection("Platform")]
	public class MailPushReceiveTest
	{
		private readonly string Dir;
		private readonly string Day = DateTime.Now.ToString("yyyyMMdd");
		/// <summary>
		/// Each instance gets its own free port, which the started service listens on and the
		/// registration and the ServiceAnswers probe use.
		/// </summary>
		private readonly int Port = Platform.FreePort();

		public MailPushReceiveTest()
		{
			Dir = Screens.Folders("rec", "pub", "tmp");
			// Relative file names in settings, such as the certdir name copied in the signature
			// test, then point at the test binaries' folder.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		}

		/// <summary>
		/// The receive settings of node 1000000001, with the extra settings given.
		/// </summary>
		private MailPushReceive Screen(string extra, string node = "1000000001")
		{
			// receivesearchmin 0.1 makes the screen look for pushed files every tenth of a minute,
			// the lowest value ParameterHelper accepts.
			Settings.Load(extra + Settings.File("sendid", node) + Settings.File("receivedir", Dir + "rec/") + Settings.File("publicdir", Dir + "pub/")
				+ Settings.File("receivetmpdir", Dir + "tmp/") + Settings.File("transmitport", Port.ToString()) + Settings.File("receivesearchmin", "0.1")
				+ Settings.File("filecode", "2") + Settings.File("checktomcatmin", "1") + Settings.File("regstertoscaxmin", "1")
				+ Settings.File("filenamemaxlen", "50") + Settings.File("logdir", Dir + "log/"), "");
			Form form = new Form();
			MailPushReceive receive = new MailPushReceive();
			form.Controls.Add(receive);
			form.Show();
			receive.Init();
			return receive;
		}

		private static object Call(MailPushReceive receive, string method, params object[] args)
		{
			// Calls a non-public instance method. Out parameters come back in args, which is why
			// DealMessage callers read args[1].
			return typeof(MailPushReceive).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(receive, args);
		}

		/// <summary>
		/// A pushed message as the platform writes it.
		/// </summary>
		private static string Message(string sender, string receiver, string type, string fileName, string data)
		{
			MQAPI.MQCommonData.MQSendData message = new MQAPI.MQCommonData.MQSendData();
			message.dxp_datahead = new MQAPI.MQCommonData.DATAHEAD();
			message.dxp_datahead.sender_id = sender;
			message.dxp_datahead.receiver_id = new string[] { receiver };
			message.dxp_datahead.message_type = type;
			message.dxp_datahead.file_name = fileName;
			message.dxp_data = data;
			// Member2Message serialises the head and data fields into message_string, the text
			// that DealMessage and the tmp folder receive.
			message.Member2Message();
			return message.message_string;
		}

		private static void Send(string sender, string receiver, string data)
		{
			// The platform must answer feedback type "0" for the first receiver.
			Assert.Equal("0", new Service().sendData(Platform.Request(sender, receiver, "m", data)).feedback[0].feedback_type);
		}

		private static bool ServiceAnswers(int port)
		{
			try
			{
				// The service counts as up once its WSDL downloads; any WebException, such as a
				// refused connection, counts as down.
				new WebClient().DownloadString("http://127.0.0.1:" + port + "/ReceiveData/services/ReveiveDataService?wsdl");
				return true;
			}
			catch (WebException)
			{
				return false;
			}
		}

		private static void WaitFor(Func<bool> done)
		{
			// Runs up to 4000 rounds of Screens.Pump(10) until done holds. It does not fail on
			// timeout; the caller's next assert reports it.
			for (int i = 0; i < 4000 && !done(); i++)
			{
				Screens.Pump(10);
			}
		}

		[Fact]
		public void ReceivesAPushedFile()
		{
			MailPushReceive receive = Screen(Settings.File("receivetype", "0") + Settings.File("receivefilename", "0"));
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Screens.Click(receive, "tbAdd");
				// Platform.WaitFor returns the logged registration line. The node and card ID are
				// joined by "||", and ": 0" marks success.
				Assert.Equal("register 1000000001||IC00000001 port " + Port + ": 0", Platform.WaitFor("register 1000000001||IC00000001 port " + Port));
				Send("2000000002", "1000000001", "a.txt##推送报文");
				WaitFor(() => Screens.Get<Label>(receive, "lbSuccess").Text == "1");
				Screens.Click(receive, "tbStop");
				Assert.Empty(boxes.Texts);
			}
			// Counters lists totals, successes and failures, so "1,1,0" means one message saved
			// and none failed.
			Assert.Equal("1,1,0", Screens.Counters(receive));
			Assert.Equal("推送报文", File.ReadAllText(Dir + "rec/0001/" + Day + "/2000000002-a.txt"));
			// The pushed copy in tmp is removed once it has been handled.
			Assert.Empty(Directory.GetFiles(Dir + "tmp"));
		}

		[Fact]
		public void OpeningTheScreenLeavesOtherJavaProgramsRunning()
		{
			// A program named java that this process did not start.
			string dir = Settings.NewDir();
			// Copies sleep under the name java and starts it in the background through sh, so a
			// java process exists that the screen did not start.
			ProcessStartInfo start = new ProcessStartInfo("sh", "-c \"cp /bin/sleep java && ./java 60 &\"");
			start.WorkingDirectory = dir;
			start.UseShellExecute = false;
			Process.Start(start).WaitForExit();
			// Matches on the executable's full path, so other java processes on the machine are
			// ignored.
			Func<Process[]> ours = () => Array.FindAll(Process.GetProcessesByName("java"), p => p.MainModule.FileName == dir + "java");
			WaitFor(() => ours().Length > 0);
			Screen("");
			Screens.Pump(3000);
			Process[] java = ours();
			Assert.NotEmpty(java);
			// Ends the sleeper this test started.
			java[0].Kill();
		}

		/// <summary>
		/// receivetype chooses the layout: 0 gives rec/0001/day/sender-name, 1 gives rec/0001/name,
		/// 2 gives rec/day/name, and 3 uses the folder set under the message type's name. With type
		/// m the name is the data before the first "##"; with type n the head's file_name f1 is
		/// used.
		/// </summary>
		[Theory]
		[InlineData("0", "0", "m", "a.txt##报文", "rec/0001/{day}/2000000002-a.txt")]
		[InlineData("1", "1", "n", "报文", "rec/0001/f1")]
		[InlineData("2", "1", "m", "a##b.txt##报文", "rec/{day}/a")]
		[InlineData("3", "1", "n", "报文", "n/f1")]
		public void LayoutsAndNamesFollowTheSettings(string receiveType, string receiveFileName, string type, string data, string saved)
		{
			Directory.CreateDirectory(Dir + "n");
			MailPushReceive receive = Screen(Settings.File("receivetype", receiveType) + Settings.File("receivefilename", receiveFileName)
				+ (receiveType == "3" ? Settings.File("n", Dir + "n/") : ""));
			Assert.Equal(CommonFunc.RetRight, receive.Start_Child_Before());
			object[] args = { Message("2000000002", "1000000001", type, "f1", data), null };
			Assert.Equal(CommonFunc.RetRight, Call(receive, "DealMessage", args));
			// Compares full paths, so separators and relative parts do not matter.
			Assert.Equal(Path.GetFullPath(Dir + saved.Replace("{day}", Day)), Path.GetFullPath((string)args[1]));
			// The third row's body keeps "b.txt##" after the split at the first "##", so it is
			// removed before comparing.
			Assert.Equal("报文", File.ReadAllText((string)args[1]).Replace("b.txt##", ""));
		}

		[Fact]
		public void DecryptsAndSavesPublicMessages()
		{
			// decrypttype 1 makes DealMessage decrypt the data before splitting the name from the
			// body.
			MailPushReceive receive = Screen(Settings.File("decrypttype", "1") + Settings.File("receivetype", "3") + Settings.File("receivefilename", "1"));
			Assert.Equal(CommonFunc.RetRight, receive.Start_Child_Before());
			string encrypted;
			Encrypt.UserEncrypt("c.txt##加密报文", out encrypted);
			object[] args = { Message("2000000002", "1000000001", "m", "f1", encrypted), null };
			Assert.Equal(CommonFunc.RetRight, Call(receive, "DealMessage", args));
			Assert.Equal("加密报文", File.ReadAllText(Dir + "rec/c.txt"));
			args = new object[] { Message("2000000002", "1000000001", "m", "f1", "not the cipher's text"), null };
			// Data that does not decrypt makes the message fail.
			Assert.Equal(CommonFunc.RetWrong, Call(receive, "DealMessage", args));

			Encrypt.UserEncrypt("pub.txt##公共信息", out encrypted);
			// A type n message from 0000000000 is public: it is saved under publicdir and written
			// in code page 936, as the read shows.
			args = new object[] { Message("0000000000", "1000000001", "n", "f2", encrypted), null };
			Assert.Equal(CommonFunc.RetRight, Call(receive, "DealMessage", args));
			Assert.Equal("公共信息", File.ReadAllText(Dir + "pub/pub.txt", Encoding.GetEncoding(936)));
		}

		[Fact]
		public void MessageForAnotherNodeFailsIntoFailDir()
		{
			MailPushReceive receive = Screen("");
			Assert.Equal(CommonFunc.RetRight, receive.Start_Child_Before());
			// Addressed to 1000000009, not to this node 1000000001.
			File.WriteAllText(Dir + "tmp/other.xml", Message("2000000002", "1000000009", "m", "f1", "a.txt##报文"));
			Call(receive, "SearchFile");
			// ReceivePushFile refuses the file found by SearchFile. It counts a failure, lists the
			// ID-mismatch reason and moves the file to rec/fail.
			Assert.Equal(CommonFunc.RetWrong, Call(receive, "ReceivePushFile"));
			Assert.Equal("1,0,1", Screens.Counters(receive));
			Assert.Equal("报文id不符", Screens.Get<ListView>(receive, "lvFail").Items[0].SubItems[1].Text);
			Assert.True(File.Exists(Dir + "rec/fail/other.xml"));
			Assert.Empty(Directory.GetFiles(Dir + "tmp"));
		}

		[Fact]
		public void CheckRestartsTheServiceAndStopUnregistersAndEndsIt()
		{
			MailPushReceive receive = Screen("");
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Screens.Click(receive, "tbAdd");
				Assert.True(ServiceAnswers(Port));
				// Stops the receive service through its exit servlet, so the check timer finds it
				// down.
				new WebClient().DownloadString("http://127.0.0.1:" + Port + "/ReceiveData/mbox/ExitServle?key=YOUR_EXIT_KEY");
				WaitFor(() => !ServiceAnswers(Port));
				// Calls the check timer's handler directly instead of waiting its one-minute
				// interval.
				Call(receive, "CheckTomcatTimer_Tick", null, EventArgs.Empty);
				Assert.True(ServiceAnswers(Port));
				// The screen reports Busy while receiving and Spare after it stops.
				Assert.Equal(CommonFunc.ServiceStatus.Busy, receive.Status);

				Screens.Click(receive, "tbStop");
				Assert.Equal("unregister 1000000001||IC00000001 port " + Port + ": 0", Platform.WaitFor("unregister 1000000001||IC00000001 port " + Port));
				WaitFor(() => !ServiceAnswers(Port));
				Assert.False(ServiceAnswers(Port));
				Assert.Equal(CommonFunc.ServiceStatus.Spare, receive.Status);
				Assert.Empty(boxes.Texts);
			}
		}
	
		/// <summary>
		/// 紧急获取 through the toolbar, waiting until the screen is ready again.
		/// </summary>
		private static List<string> Fetch(MailPushReceive receive)
		{
			List<string> shown = new List<string>();
			Screens.Click(receive, "tbActive");
			WaitFor(delegate
			{
				// The status text is sampled on every pump round, because the fetch message shows
				// only while the fetch runs.
				shown.Add(Screens.Get<StatusBarPanel>(receive, "statusBarPanel1").Text);
				// tbActive is enabled again once the fetch has finished.
				return Screens.Get<ToolBarButton>(receive, "tbActive").Enabled;
			});
			return shown;
		}

		[Fact]
		public void FetchesSavesAndConfirmsWaitingFiles()
		{
			// Queued before the screen exists, so only the fetch can deliver them.
			Send("2000000002", "1000000003", "a.txt##第一个");
			Send("2000000002", "1000000003", "b.txt##第二个");
			MailPushReceive receive = Screen(Settings.File("receivetype", "3") + Settings.File("receivefilename", "1"), "1000000003");
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Fetch(receive);
				Assert.Empty(boxes.Texts);
			}
			Assert.Equal("2,2,0", Screens.Counters(receive));
			Assert.Equal("第一个", File.ReadAllText(Dir + "rec/a.txt"));
			Assert.Equal("第二个", File.ReadAllText(Dir + "rec/b.txt"));
			// No names left in the query shows that the fetch confirmed both files.
			Assert.Null(new Service().queryData(Platform.Query("1000000003")).file_name);
		}

		[Fact]
		public void FetchSignsAndVerifiesThePlatformSignature()
		{
			string cert = "selretor-fetch-test.cer";
			File.Copy(FrameworkTest.MakeCertificate(1), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cert), true);
			Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", "IC00000001");
			Environment.SetEnvironmentVariable("SECURE_BASE_DIR", Dir);
			try
			{
				MailPushReceive receive = null;
				// Each run gives machinetype, certdir and the expected counters. Types 0 and 1
				// both verify with the real certificate, while a missing certificate sends the
				// file to the fail list.
				foreach (string[] run in new string[][] { new string[] { "0", cert, "1,1,0" }, new string[] { "1", cert, "1,1,0" }, new string[] { "0", "no-such.cer", "1,0,1" } })
				{
					// One file is queued per run, since each run's fetch confirms it.
					Send("2000000002", "1000000004", "a.txt##签名");
					receive = Screen(Settings.File("receivetype", "3") + Settings.File("signtype", "1") + Settings.File("verifysignflag", "1")
						+ Settings.File("machinetype", run[0]) + Settings.File("certdir", run[1]), "1000000004");
					Fetch(receive);
					Assert.Equal(run[2], Screens.Counters(receive));
				}
				// receive is the last run's screen, and its fail entry carries the -1 from the
				// missing certificate.
				Assert.Equal("验签失败(-1)", Screens.Get<ListView>(receive, "lvFail").Items[0].SubItems[1].Text);
			}
			finally
			{
				// Cleared so later tests in the collection do not see this card or base directory.
				Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", null);
				Environment.SetEnvironmentVariable("SECURE_BASE_DIR", null);
			}
		}
	
		[Fact]
		public void NothingWaitingAndRefusedWhileReceiving()
		{
			MailPushReceive receive = Screen("", "1000000005");
			// Node 1000000005 has nothing waiting, so one of the sampled status texts is the
			// no-reply message.
			Assert.Contains("    接收服务    系统状态——闲    查询无回执！", Fetch(receive));
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Screens.Click(receive, "tbAdd");
				// A fetch while the receive service runs is refused with a message box. The pump
				// gives the box time to appear before the service is stopped.
				Screens.Click(receive, "tbActive");
				Screens.Pump(200);
				Screens.Click(receive, "tbStop");
				Assert.Equal(new string[] { "请先停止接收服务！" }, boxes.Texts.ToArray());
			}
		}
	}
}
