using DXPApp;
using Xunit;

namespace Selretor.Tests
{
	[Collection("Platform")]
	public class PlatformTest
	{
		public PlatformTest()
		{
			Platform.Start();
		}

		/// <summary>
		/// Sends a file to the node and fetches it back through a new Service.
		/// </summary>
		private static string SendAndFetch(string node, string data)
		{
			Service service = new Service();
			// The sender carries the "||IC01" suffix, and the fetch below must return this whole
			// string as sender_id.
			DXPSendResponse sent = service.sendData(Platform.Request("1000000001||IC01", node, "n", data));
			Assert.Equal("0", sent.err_no);
			Assert.Equal("0", sent.feedback[0].feedback_type);
			DXPFetchResponse fetched = service.fetchData(Platform.Fetch(node, sent.feedback[0].file_name));
			Assert.Equal("0", fetched.err_no);
			Assert.Equal(data, fetched.dxp_fetch[0].dxp_data);
			Assert.Equal("1000000001||IC01", fetched.dxp_fetch[0].dxp_datahead.sender_id);
			return sent.feedback[0].file_name;
		}

		[Fact]
		public void ClientSendsQueriesFetchesAndConfirms()
		{
			string name = SendAndFetch("3000000003", "报文 <a>&amp;</a>");
			Service service = new Service();
			Assert.Equal(new string[] { name }, service.queryData(Platform.Query("3000000003")).file_name);
			Assert.Equal("0", service.confirmData(Platform.Confirm("3000000003", name)));
			// Once the file is confirmed, the query gives a null file_name rather than an empty
			// array.
			Assert.Null(service.queryData(Platform.Query("3000000003")).file_name);
		}

		[Fact]
		public void ClientCompresses()
		{
			// Sends larger than this 5000-character body are not the point; the repeated text
			// gives compression something to shrink before the round trip is checked.
			Platform.Set("CompressType", "1");
			try
			{
				string name = SendAndFetch("3000000004", new string('x', 5000));
				Assert.Equal("0", new Service().confirmData(Platform.Confirm("3000000004", name)));
			}
			finally
			{
				Platform.Set("CompressType", null);
			}
		}

		[Fact]
		public void HelperFailsOverToSlaveAndUsesBackupUrl()
		{
			// FreePort releases the port at once, so no server is expected to be listening at this
			// URL.
			string dead = "http://127.0.0.1:" + Platform.FreePort() + "/dxp/services/DXPService";
			try
			{
				// With ServiceURL dead the send still goes through ServiceURLSlave. With the slave
				// dead too and RemoteServerType "1", ServiceURLBak is used. With all three dead,
				// the WebException reaches the caller.
				Platform.Set("ServiceURL", dead);
				SendAndFetch("3000000005", "slave");
				Platform.Set("ServiceURLSlave", dead);
				Platform.Set("RemoteServerType", "1");
				SendAndFetch("3000000005", "backup");
				Platform.Set("ServiceURLBak", dead);
				Assert.Throws<System.Net.WebException>(() => new Service().sendData(Platform.Request("1000000001", "3000000005", "n", "none")));
			}
			finally
			{
				foreach (string key in new string[] { "ServiceURL", "ServiceURLSlave", "ServiceURLBak", "RemoteServerType" })
				{
					Platform.Set(key, null);
				}
			}
		}

		[Fact]
		public void ErrorAnswersReachTheCaller()
		{
			Service service = new Service();
			// Request-level failures come back in err_no, a bad receiver in that receiver's
			// feedback entry, and confirmData returns its code as a plain string.
			Assert.Equal("1", service.sendData(Platform.Request("123", "3000000006", "n", "data")).err_no);
			Assert.Equal("6", service.sendData(Platform.Request("1000000001", "300", "n", "data")).feedback[0].feedback_type);
			Assert.Equal("9", service.fetchData(Platform.Fetch("3000000006", "no-such-file")).err_no);
			Assert.Equal("9", service.confirmData(Platform.Confirm("3000000006", "no-such-file")));
		}

		[Fact]
		public void ConsoleStartRegistersItsNode()
		{
			Assert.Null(Platform.WaitFor("register 0000||0000", 0));
			Platform.Run("DXPApp.exe", "").WaitForExit();
			Assert.Equal("register 0000||0000 port 9097: 0", Platform.WaitFor("register 0000||0000"));
		}
	}
}
