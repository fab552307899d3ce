/*
 * Checks the card, cipher-machine and data-cipher wrappers, certificate reading and the list-view
 * sorter. The card ID, PIN and cipher base directory come from environment variables. The
 * constructor sets them before each test and Dispose clears them afterwards, so a test that unsets
 * one to force a failure does not affect the next test. MakeCertificate runs openssl to produce a
 * self-signed DER certificate, which the signature and validity tests check against.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DXPApp;
using Selretor.Framework;
using Xunit;

namespace Selretor.Tests
{
	/// <summary>
	/// The framework's card, cipher-machine and data-cipher wrappers with the native stand-ins.
	/// </summary>
	public class FrameworkTest : IDisposable
	{
		public FrameworkTest()
		{
			// xUnit builds a new instance for every test, so these values are restored even after
			// an earlier test cleared one of them.
			Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", "IC00000001");
			Environment.SetEnvironmentVariable("SELRETOR_CARD_PIN", "1234");
			Environment.SetEnvironmentVariable("SECURE_BASE_DIR", Path.GetTempPath());
		}

		public void Dispose()
		{
			foreach (string name in new string[] { "SELRETOR_CARD_ID", "SELRETOR_CARD_PIN", "SECURE_BASE_DIR" })
			{
				Environment.SetEnvironmentVariable(name, null);
			}
		}

		/// <summary>
		/// Returns the path of a new self-signed RSA-2048 certificate valid for the given number of
		/// days, with key.pem beside it. The path is joined to the NewDir result by plain
		/// concatenation, so that directory must end in a separator.
		/// </summary>
		public static string MakeCertificate(int days)
		{
			string dir = Settings.NewDir();
			ProcessStartInfo start = new ProcessStartInfo("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=selretor -days " + days
				+ " -keyout key.pem -outform DER -out cert.der");
			start.WorkingDirectory = dir;
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			Process openssl = Process.Start(start);
			// Standard error is read to the end before waiting, so openssl cannot block on a full
			// pipe while WaitForExit waits for it.
			openssl.StandardError.ReadToEnd();
			openssl.WaitForExit();
			return dir + "cert.der";
		}

		[Fact]
		public void CardSignsAndVerifiesThroughBase64()
		{
			string cert = MakeCertificate(1);
			string text = "1000000001" + "2000000002" + "0" + "报文内容";
			Assert.Equal(0, SpSecureAPI.VerifyPwd("1234"));
			Assert.NotEqual(0, SpSecureAPI.VerifyPwd("9999"));
			string cardId;
			Assert.Equal(0, SpSecureAPI.GetICCode(out cardId));
			Assert.Equal("IC00000001", cardId);

			byte[] sign;
			Assert.Equal(0, SpSecureAPI.SignData(text, out sign));
			// Passes the raw signature through PEM encoding and back, then reads it as ASCII,
			// which is the string form that VerifySignData takes.
			string signature = Encoding.ASCII.GetString(base64.DecodePEM(Encoding.Default.GetString(base64.EncodePEM(sign))));
			SpSecureAPI card = new SpSecureAPI();
			Assert.Equal("0", card.VerifySignData(text, signature, cert));
			Assert.NotEqual("0", card.VerifySignData(text + "x", signature, cert));
			// A missing certificate returns exactly "-1", while a changed or null text only has to
			// return something other than "0".
			Assert.Equal("-1", card.VerifySignData(text, signature, cert + ".missing"));
			Assert.NotEqual("0", card.VerifySignData(null, signature, cert));
			// The whole text is signed, multi-byte characters included (the stand-ins share one rule).
			CipherApi cipher = new CipherApi();
			// The cipher machine's signature of the same text must equal the card's signature
			// string.
			Assert.Equal("0", cipher.SignData(text, ""));
			Assert.Equal(cipher.OutputSignData, signature);

			// With no card ID, every card call fails: SignData leaves sign null and GetICCode
			// reports "-0000" as the ID.
			Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", null);
			Assert.NotEqual(0, SpSecureAPI.SignData(text, out sign));
			Assert.Null(sign);
			Assert.NotEqual(0, SpSecureAPI.VerifyPwd("1234"));
			Assert.NotEqual(0, SpSecureAPI.GetICCode(out cardId));
			Assert.Equal("-0000", cardId);
		}

		[Fact]
		public void CipherMachineMapsItsCodes()
		{
			// CipherApi returns "0" on success, or a code followed by its message in parentheses.
			// Sign codes sit near -2000 and verify codes near -2100, and ErrorNum holds the code
			// without that base, so -2130 gives -30.
			CipherApi cipher = new CipherApi();
			Assert.Equal("0", cipher.SignData("报文", ""));
			string signature = cipher.OutputSignData;
			Assert.Equal("0", cipher.VerifySignData("报文", signature, ""));
			Assert.Equal("验签通过", cipher.ErrorMsg);
			Assert.Equal("-2130(验签不通过)", cipher.VerifySignData("报文x", signature, ""));
			Assert.Equal(-30, cipher.ErrorNum);

			// Without SECURE_BASE_DIR, initialisation fails in both calls, as -2001 for signing
			// and -2101 for verifying.
			Environment.SetEnvironmentVariable("SECURE_BASE_DIR", null);
			Assert.Equal("-2001(初始化加密机失败)", cipher.SignData("报文", ""));
			Assert.Equal("-2101(初始化加密机失败)", cipher.VerifySignData("报文", signature, ""));
			Assert.Equal("初始化加密机失败", cipher.ErrorMsg);
		}

		[Fact]
		public void DataCipherRoundTripsAndRefusesForeignText()
		{
			string encrypted, decrypted;
			Assert.Equal(0, Encrypt.UserEncrypt("报文 <a/>", out encrypted));
			Assert.NotEqual("报文 <a/>", encrypted);
			Assert.Equal(0, Encrypt.UserDecrypt(encrypted, out decrypted));
			Assert.Equal("报文 <a/>", decrypted);
			// Text that UserEncrypt did not produce must be refused with a nonzero code.
			Assert.NotEqual(0, Encrypt.UserDecrypt("报文 <a/>", out decrypted));
		}

		[Fact]
		public void CertificateValidityIsRead()
		{
			byte[] cert;
			Assert.Equal(0, SpSecureAPI.GetCert(MakeCertificate(30), out cert));
			string start, end;
			Assert.Equal(0, SpSecureAPI.GetValidTimeFromCert(cert, out start, out end));
			// openssl starts the validity period now and ends it the given number of days later,
			// so start is today's UTC date and end is 30 days on.
			Assert.Equal(DateTime.UtcNow.ToString("yyyyMMdd"), start);
			Assert.Equal(DateTime.UtcNow.AddDays(30).ToString("yyyyMMdd"), end);
			Assert.NotEqual(0, SpSecureAPI.GetValidTimeFromCert(new byte[] { 1, 2, 3 }, out start, out end));
		}

		/// <summary>
		/// LCString ignores case ("b,A,c" sorts to "A,b,c"), LCInt compares by value so 9 comes
		/// before 10 and 100, and LCDate compares parsed dates, newest first when descending.
		/// </summary>
		[Theory]
		[InlineData(ListViewColumnSort.ColumnDataType.LCString, SortOrder.Ascending, "b,A,c", "A,b,c")]
		[InlineData(ListViewColumnSort.ColumnDataType.LCInt, SortOrder.Ascending, "10,9,100", "9,10,100")]
		[InlineData(ListViewColumnSort.ColumnDataType.LCDate, SortOrder.Descending, "2020-01-02,2019-12-31,2020-01-10", "2020-01-10,2020-01-02,2019-12-31")]
		public void ListViewSortsByTextNumberAndDate(ListViewColumnSort.ColumnDataType type, SortOrder order, string cells, string sorted)
		{
			ListView list = new ListView();
			// Mono's ListView sorts only once it has a window handle.
			Assert.NotEqual(IntPtr.Zero, list.Handle);
			foreach (string cell in cells.Split(','))
			{
				list.Items.Add(new ListViewItem(new string[] { "x", cell }));
			}
			ListViewColumnSort sorter = new ListViewColumnSort();
			// Sorts on the second column, which holds the cell text.
			sorter.ColumnToSort = 1;
			sorter.ColumnSortOrder = order;
			sorter.columnDataType = type;
			list.ListViewItemSorter = sorter;
			list.Sort();
			string[] result = new string[list.Items.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = list.Items[i].SubItems[1].Text;
			}
			Assert.Equal(sorted, string.Join(",", result));
		}

		[Fact]
		public void CpuCardChecksThePin()
		{
			Assert.Equal(0, CertOcx.InitKey());
			Assert.Equal(0, CertOcx.VerifyPw("1234"));
			Assert.NotEqual(0, CertOcx.VerifyPw("9999"));
			CertOcx.CloseKey();
			Environment.SetEnvironmentVariable("SELRETOR_CARD_ID", null);
			// After CloseKey, opening the card again without a card ID gives -1101.
			Assert.Equal(-1101, CertOcx.InitKey());
		}
	}
}
