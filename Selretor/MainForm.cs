/*
 * Builds the main window: each service screen fills its own tab and is set to Spare through Init.
 * Closing the window stops any screen still Busy.
 */
using System.Windows.Forms;
using Selretor.Framework;
using Selretor.UI.FileFolderSendReceive;

namespace Selretor
{
	/// <summary>
	/// 主窗体：配置、发送服务、接收服务三个界面
	/// </summary>
	public class MainForm : Form
	{
		public readonly BaseUserControl[] Screens;

		public MainForm()
		{
			Text = "Selretor";
			Size = new System.Drawing.Size(800, 600);
			Screens = new BaseUserControl[] { new Config(), new MailSend(), new MailPushReceive() };
			// Titles pair with Screens by index, so both arrays must keep the same order and
			// length.
			string[] titles = { "系统配置", "发送服务", "接收服务" };
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			for (int i = 0; i < Screens.Length; i++)
			{
				TabPage page = new TabPage(titles[i]);
				Screens[i].Dock = DockStyle.Fill;
				page.Controls.Add(Screens[i]);
				tabs.TabPages.Add(page);
				Screens[i].Init();
			}
			Controls.Add(tabs);
			FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
		}

		//关闭窗体时停止运行中的服务
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			foreach (BaseUserControl screen in Screens)
			{
				if (screen.Status == CommonFunc.ServiceStatus.Busy)
				{
					screen.Stop();
				}
			}
		}
	}
}
