/*
 * Writes timestamped lines to a UTF-8 file named ULOG plus the current date, in a folder
 * LogDir+SysName+"/" that the constructor creates if needed. The file is opened once in the
 * constructor, so one Logger keeps writing to the same day's file until CloseStream ends it. If
 * opening fails, LogStream stays null and Log writes nothing.
 */
using System;
using System.IO;
using System.Text;

namespace Selretor.Framework
{
	public class Logger
	{
		private string SysName = string.Empty;
		private string LogDir = string.Empty;
		private FileInfo FileInfo = null;
		private StreamWriter LogStream = null;
		
		public Logger(string logDir, string sysName)
		{
			LogDir = logDir;
			SysName = sysName;
			try
			{
				lock(this)
				{
					// LogDir must already end with a separator, the form that
					// CommonFunc.Convert2UniformPath returns.
					string logFloder = LogDir+SysName+"/";
					if(!Directory.Exists(logFloder))
					{
						Directory.CreateDirectory(logFloder);
					}

					string logDate = DateTime.Now.ToString(CommonFunc.DateMat);
					string logFileName = logFloder+"ULOG"+logDate+".txt";
					if(LogStream == null)
					{
						FileInfo = new FileInfo(logFileName);
						// FileShare.ReadWrite lets other handles open the file while this writer
						// holds it.
						LogStream = new StreamWriter(FileInfo.Open(FileMode.Append,FileAccess.Write,FileShare.ReadWrite),System.Text.Encoding.UTF8);
					}
				}
			}
			catch{}
		}

		private void Log(string logInfo)
		{
			try
			{
				if(LogStream != null)
				{
					LogStream.WriteLine(DateTime.Now.ToString(CommonFunc.TimeMat)+": "+ logInfo);					
					LogStream.Flush();                   
				}
			}
			catch{}
		}

		public void Log(string errCode1, string errCode2, string errPara)
		{
			// With an empty errPara only errCode2 is logged; otherwise errPara and errCode2 are
			// joined by two spaces.
			if(errPara == System.String.Empty)
			{
				this.Log(errCode2);
				return;
			}
			this.Log(errPara+"  "+errCode2);
		}
		public void CloseStream()
		{
			if(LogStream != null)
			{
				LogStream.Close();
			}
		}		
	}
}
