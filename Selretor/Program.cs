/*
 * Starts the program: loads the settings, reads the card code into CommonFunc.IcCode, then runs
 * the main window until it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selretor.Framework;

namespace Selretor
{
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			//配置文件和相对路径都以程序目录为准
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			PropHelper.GetInstance().RefreshProperty();

			//读取卡号
			string icCode;
			SpSecureAPI.InitCard();
			SpSecureAPI.GetICCode(out icCode);
			CommonFunc.IcCode = icCode;

			Application.Run(new MainForm());
		}
	}
}
