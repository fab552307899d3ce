/*
 * Appends failure records for sign, verify, encrypt and decrypt tests to a log file named by day.
 * The constructor opens the file only when the given directory exists. WriteLog writes a framed
 * block and flushes it at once, so each record reaches the file.
 */
using System;
using System.IO;

namespace CipherLogger
{
	/// <summary>
	/// CipherLogger 的摘要说明。
	/// </summary>
	public class CipherLogger
	{
		StreamWriter logWriter;
		System.DateTime date;

		public CipherLogger(string path)
		{
			DirectoryInfo d =new DirectoryInfo(path);
			if(d.Exists)
			{
				date = DateTime.Today;
				string filename;
				string sDate;
				// Month and day are zero-padded, so each day has its own file name.
				sDate = date.ToString("yyyyMMdd");
				// The log\private subfolder is not created here, so it must already exist under
				// path. Passing true to StreamWriter appends to an existing file instead of
				// overwriting it.
				filename = path + @"\log\private\private" + sDate + ".log";
				this.logWriter = new StreamWriter(filename,true);
			}
		}
		public void WriteLog(int err_no,string text,int type)
		{
			System.DateTime time = DateTime.Now;
			string logtext="";
			Console.WriteLine(time.ToLongTimeString());		
			logWriter.WriteLine("**************************************");
			// Types 0 to 3 pick a heading; any other type writes an empty heading line.
			switch(type)
			{
				case 0:
					logtext = "加签测试失败：";
					break;
				case 1:
					logtext = "验签测试失败";
					break;
				case 2:
					logtext = "加密测试失败";
					break;
				case 3:
					logtext = "解密测试失败";
					break;
				default:
					break;
			}
			logWriter.WriteLine(logtext);

			logWriter.WriteLine("错误号："+err_no);
			logWriter.WriteLine("错误描述"+text);
			logWriter.WriteLine("**************************************");
			logWriter.Flush();
		}
	}
}
