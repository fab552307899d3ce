/*
 * Holds static helpers for path and number conversion, together with shared constants,
 * process-wide fields and enums used by other classes. The number conversions report bad input
 * through the sentinel String2NumErro instead of throwing.
 */
using System;
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// CommonFunc 的摘要说明。
	/// </summary>
	public class CommonFunc
	{
		public CommonFunc()
		{}
		// 1: 如果某个目录不是以'/'结尾, 则在结尾加上'/'
		public static string Convert2UniformPath(string strPath)
		{
			if(strPath.Length > 0)
			{	
				// Backslashes become forward slashes before the trailing check, so "C:\data"
				// becomes "C:/data/". An empty string is returned unchanged.
				strPath = strPath.Replace("\\","/");
				if(strPath[strPath.Length-1] != '/')
				{
					strPath += '/';
				}		
			}
		
			return strPath;
		}

		// 2： 转换字符串为数字
		public static int String2Int(string strNum)
		{
			int numInt = 0;
			try
			{
				numInt = Convert.ToInt32(strNum);
			}
			catch
			{
				// Any failed parse returns -1403, so callers cannot tell it apart from a real
				// input of "-1403".
				numInt = String2NumErro;
				return numInt;
			}

			return numInt;
		}

		// 3： 转换字符串为Double型数字
		public static double String2Double(string strNum)
		{
			double numDouble = 0;
			try
			{
				numDouble = Convert.ToDouble(strNum);
			}
			catch
			{
				// The double version returns -1403.0 on failure.
				numDouble = String2NumErro;
				return numDouble;
			}

			return numDouble;
		}

		/////////////////////////////////////////////////////////
		// public 公共
		public static int RetRight = 0;
		public static int RetWrong = 1;
		public static string CommaSplit =",";
		public static int TimerIntervalBase = 60000;
		public static int String2NumErro = -1403;
		public static int MaxRowsListViewShow = 1000;		//不要频繁操作ListView
		public static string DateMat = "yyyy-MM-dd";
		public static string TimeMat = "yyyy-MM-dd HH:mm:ss";
		public static string IcCode;
		public static Byte[] CertContent;
		public static object SignSemaphore = new object();

		//基本的服务状态({空闲，忙，停止，结束，退出})
		public enum ServiceStatus
		{
			/// <summary>
			/// Spare is 0 and each later member counts up by one, so Close is 4.
			/// </summary>
			Spare = 0,
			Busy,
			Stop,
			End,
			Close,
		};

		//文件状态：已被工作线程取走处理
		public enum EnumStatus
		{
			e_comprocessing = 9,
		};

		//签名方式
		public enum EnumSignType
		{
			CFCA_TRUE_SIGN = 1,
			CERTCOM_TRUE_SIGN = 2,
		};

		//加解密返回值
		public enum EnumEncryptRetVal
		{
			AGTRET_EFFECTIVE = 0,
		};
	}
}
