/*
 * Checks how ParameterHelper reads and validates settings. Load creates send, ok, fail, rec and
 * pub folders in a new directory, writes their settings and a receiver ID, and builds a helper
 * from whatever Settings.Load last stored. GetSendEnv and GetReceiveEnv return RetWrong with a
 * message ending in a newline, and the search intervals and thread count come out clamped.
 */
using System.IO;
using Selretor.Framework;
using Xunit;

namespace Selretor.Tests
{
	public class ParameterHelperTest
	{
		private static string Folders(string dir)
		{
			foreach(string name in new string[] { "send", "ok", "fail", "rec", "pub" })
			{
				Directory.CreateDirectory(dir + name);
			}
			return Settings.File("senddir", dir + "send") + Settings.File("sendsuccessdir", dir + "ok")
				+ Settings.File("sendfaildir", dir + "fail") + Settings.File("receivedir", dir + "rec")
				+ Settings.File("publicdir", dir + "pub") + Settings.File("receiveid", "2222222222");
		}

		private static ParameterHelper Load(string extra)
		{
			string dir = Settings.NewDir();
			Settings.Load(Folders(dir) + extra, "");
			return new ParameterHelper();
		}

		[Fact]
		public void SendAndReceiveEnvRefuseMissingFolderAndWrongSenderLength()
		{
			string msg;
			ParameterHelper ph = Load(Settings.File("sendid", "123"));
			// A three-digit sender ID fails both checks with the same message, while ten digits
			// such as 1234567890 pass.
			Assert.Equal(CommonFunc.RetWrong, ph.GetSendEnv(out msg));
			Assert.Equal("发送方ID位数不对\n", msg);
			Assert.Equal(CommonFunc.RetWrong, ph.GetReceiveEnv(out msg));
			Assert.Equal("发送方ID位数不对\n", msg);

			// Replaces every setting, so the missing send folder is the failure reported.
			Settings.Load(Settings.File("senddir", "/no/such/folder") + Settings.File("sendid", "1234567890"), "");
			ph = new ParameterHelper();
			Assert.Equal(CommonFunc.RetWrong, ph.GetSendEnv(out msg));
			Assert.Equal("发送目录不存在\n", msg);
		}

		/// <summary>
		/// Row one: a send interval of -1 becomes 1.0, a receive interval of 0.05 becomes 0.1, and
		/// 12 threads become 1. Row two: 0.05 becomes 0.1, 2 becomes 1.0, and 0 threads become 1.
		/// Row three keeps its in-range values, and in row four transmittype 1 forces one thread.
		/// </summary>
		[Theory]
		[InlineData("-1", "0.05", "12", "0", 1.0, 0.1, 1)]
		[InlineData("0.05", "2", "0", "0", 0.1, 1.0, 1)]
		[InlineData("0.5", "0.5", "5", "0", 0.5, 0.5, 5)]
		[InlineData("0.5", "0.5", "5", "1", 0.5, 0.5, 1)]
		public void SearchIntervalsAndThreadCountAreClamped(string send, string receive, string threads, string transmit,
			double sendMin, double receiveMin, int threadNum)
		{
			ParameterHelper ph = Load(Settings.File("sendid", "1234567890") + Settings.File("sendsearchmin", send)
				+ Settings.File("receivesearchmin", receive) + Settings.File("threadnum", threads)
				+ Settings.File("transmittype", transmit));
			string msg;
			// Both checks must pass before the clamped values are read.
			Assert.Equal(CommonFunc.RetRight, ph.GetReceiveEnv(out msg));
			Assert.Equal(CommonFunc.RetRight, ph.GetSendEnv(out msg));
			Assert.Equal(sendMin, ph.SendSearchMin);
			Assert.Equal(receiveMin, ph.ReceiveSearchMin);
			Assert.Equal(threadNum, ph.ThreadNum);
		}

		[Fact]
		public void CertFileDefaultsAndMessageCheckIsRead()
		{
			ParameterHelper ph = Load(Settings.File("sendid", "1234567890") + Settings.File("msgcheck", "1"));
			// With no certdir setting, CertDir ends in server1s.cer.
			Assert.EndsWith("/server1s.cer", ph.CertDir);
			string msg;
			Assert.Equal(CommonFunc.RetRight, ph.GetSendEnv(out msg));
			Assert.Equal(1, ph.MsgCheck);
		}

		/// <summary>
		/// Setting n moves letter A+n to the front of EFBCDAG: 2 moves C, giving CEFBDAG. 4 names
		/// E, which is already first, and 9 names no letter, so both leave the order unchanged.
		/// </summary>
		[Theory]
		[InlineData("2", "CEFBDAG")]
		[InlineData("0", "AEFBCDG")]
		[InlineData("4", "EFBCDAG")]
		[InlineData("9", "EFBCDAG")]
		public void EnvPriorityMovesItsLetterToTheFront(string setting, string expected)
		{
			Assert.Equal(expected, Load(Settings.File("envpriority", setting)).EnvPriority);
		}
	}
}
