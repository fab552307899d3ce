namespace Selretor.Framework
{
	/// <summary>
	/// 系统模块标值类
	/// </summary>
	public class SysPos
	{
		//SDR文件SNDR/BIN或者RCVR/BIN中各标志值
		public static string send="";
		/// <summary>
		/// Both are static and shared across the process. They stay empty until assigned.
		/// </summary>
		public static string receive="";
	}
}
