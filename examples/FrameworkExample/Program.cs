/*
 * Runs one fixed sequence of framework calls and prints each result: card and key PIN checks, card
 * signing verified against the certificate file, CipherApi verifying its own signature,
 * certificate validity dates, one cipher log entry, and ListViewColumnSort over three column
 * types.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selretor.Framework;

namespace FrameworkExample
{
	/// <summary>
	/// The framework library's own calls that the program does not make, each with what it returned.
	/// Usage: FrameworkExample.exe PIN CERT.der
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			// Fewer than two arguments throw IndexOutOfRangeException before any call is made.
			string pin = args[0];
			string certFile = args[1];
			string text = "示例报文";

			Console.WriteLine("SpSecureAPI.VerifyPwd: " + SpSecureAPI.VerifyPwd(pin));
			Console.WriteLine("CertOcx.InitKey: " + CertOcx.InitKey());
			Console.WriteLine("CertOcx.VerifyPw: " + CertOcx.VerifyPw(pin));
			CertOcx.CloseKey();
			string cardId;
			Console.WriteLine("SpSecureAPI.GetICCode: " + SpSecureAPI.GetICCode(out cardId) + " " + cardId);

			byte[] sign;
			int signed = SpSecureAPI.SignData(text, out sign);
			// A null signature becomes an empty string, which is then passed on to VerifySignData.
			string signature = sign == null ? "" : System.Text.Encoding.ASCII.GetString(sign);
			Console.WriteLine("SpSecureAPI.SignData: " + signed + " " + signature);
			Console.WriteLine("SpSecureAPI.VerifySignData: " + new SpSecureAPI().VerifySignData(text, signature, certFile));

			CipherApi cipher = new CipherApi();
			Console.WriteLine("CipherApi.SignData: " + cipher.SignData(text, "") + " " + cipher.OutputSignData);
			Console.WriteLine("CipherApi.VerifySignData: " + cipher.VerifySignData(text, cipher.OutputSignData, "") + " " + cipher.ErrorMsg);

			byte[] cert;
			string start, end;
			Console.WriteLine("SpSecureAPI.GetCert: " + SpSecureAPI.GetCert(certFile, out cert));
			// cert is whatever GetCert left in its out parameter, used whether or not GetCert
			// succeeded.
			Console.WriteLine("SpSecureAPI.GetValidTimeFromCert: " + SpSecureAPI.GetValidTimeFromCert(cert, out start, out end) + " " + start + "-" + end);

			string logDir = Path.Combine(Path.GetTempPath(), "selretor-example");
			Directory.CreateDirectory(Path.Combine(logDir, "log/private"));
			new CipherLogger.CipherLogger(logDir).WriteLog(-2130, "验签不通过", 1);
			Console.WriteLine("CipherLogger.WriteLog: " + string.Join(", ", Directory.GetFiles(Path.Combine(logDir, "log/private"))));

			ListView list = new ListView();
			// Reading Handle creates the native control. ListView sorts through it, so without a
			// handle Sort leaves the items in place.
			IntPtr handle = list.Handle;
			string[][] rows = { new string[] { "b", "10", "2020-01-02" }, new string[] { "A", "9", "2019-12-31" }, new string[] { "c", "100", "2020-01-10" } };
			foreach (string[] row in rows)
			{
				list.Items.Add(new ListViewItem(row));
			}
			ListViewColumnSort sorter = new ListViewColumnSort();
			sorter.ColumnSortOrder = SortOrder.Ascending;
			list.ListViewItemSorter = sorter;
			foreach (ListViewColumnSort.ColumnDataType type in new ListViewColumnSort.ColumnDataType[] { ListViewColumnSort.ColumnDataType.LCString, ListViewColumnSort.ColumnDataType.LCInt, ListViewColumnSort.ColumnDataType.LCDate })
			{
				sorter.columnDataType = type;
				// The column index is the enum's numeric value, so each data type sorts the column
				// with that index.
				sorter.ColumnToSort = (int)type;
				list.Sort();
				string order = "";
				foreach (ListViewItem item in list.Items)
				{
					// For the number column, numeric order gives 9 10 100, where plain text order
					// would give 10 100 9.
					order += " " + item.SubItems[(int)type].Text;
				}
				Console.WriteLine("ListViewColumnSort " + type + ":" + order);
			}
		}
	}
}
