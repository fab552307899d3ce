/*
 * Tests the main window and the Config screen against the shipped settings. ShippedSettings copies
 * SystemConfig.xml into a new folder and writes a SelretorConfig.xml whose send folder lies there
 * and which holds subfolders sub1 and sub2. It then makes that folder current and reloads
 * PropHelper. The tests work controls by name through Screens.Get and read shown message texts
 * through MessageBoxes. After the form closes, they reload the settings to check what Config
 * saved.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Selretor.Framework;
using Xunit;

namespace Selretor.Tests
{
	public class ConfigTest
	{
		/// <summary>
		/// The shipped SystemConfig.xml and a SelretorConfig.xml with two subfolders, in a new
		/// current folder.
		/// </summary>
		public static string ShippedSettings()
		{
			// dir is concatenated without a separator, so it is used as ending in one.
			string dir = Settings.NewDir();
			Directory.CreateDirectory(dir + "send");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemConfig.xml"), dir + "SystemConfig.xml");
			XmlDocument user = new XmlDocument();
			user.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelretorConfig.xml"));
			((XmlElement)user.SelectSingleNode("/Selretor/file[@name='senddir']")).SetAttribute("value", dir + "send/");
			foreach (string sub in new string[] { "sub1", "sub2" })
			{
				XmlElement msg = user.CreateElement("msgfile");
				msg.SetAttribute("name", sub);
				msg.InnerXml = "<" + sub + " name=\"senddir\" value=\"" + dir + "send/" + sub + "/\"/><" + sub + " name=\"receiveid\" value=\"2000000002\"/>";
				user.DocumentElement.AppendChild(msg);
			}
			user.Save(dir + "SelretorConfig.xml");
			// RefreshProperty is called last, so it loads with the new current folder and
			// SELRETOR_BASE_DIR in place.
			Directory.SetCurrentDirectory(dir);
			Environment.SetEnvironmentVariable("SELRETOR_BASE_DIR", dir);
			PropHelper.GetInstance().RefreshProperty();
			return dir;
		}

		[Fact]
		public void MainFormOpensWithItsThreeScreens()
		{
			ShippedSettings();
			using (MessageBoxes boxes = new MessageBoxes())
			using (MainForm form = new MainForm())
			{
				form.Show();
				Screens.Pump(100);
				Assert.Equal(new Type[] { typeof(Config), typeof(Selretor.UI.FileFolderSendReceive.MailSend), typeof(Selretor.UI.FileFolderSendReceive.MailPushReceive) },
					Array.ConvertAll(form.Screens, screen => screen.GetType()));
				// No screen reports an error on opening: all stay Spare and no message box text is
				// recorded.
				Assert.All(form.Screens, screen => Assert.Equal(CommonFunc.ServiceStatus.Spare, screen.Status));
				Assert.Empty(boxes.Texts);
			}
		}

		/// <summary>
		/// Selects only the row whose first column equals alias, deselecting the rest, then enters
		/// value and clicks button.
		/// </summary>
		private static void Edit(Config config, string list, string alias, string box, string value, string button)
		{
			foreach (ListViewItem item in Screens.Get<ListView>(config, list).Items)
			{
				item.Selected = item.SubItems[0].Text == alias;
			}
			Screens.Get<TextBox>(config, box).Text = value;
			Screens.Get<Button>(config, button).PerformClick();
		}

		[Fact]
		public void ConfigEditsChecksAndWritesTheSettings()
		{
			string dir = ShippedSettings();
			using (MessageBoxes boxes = new MessageBoxes())
			using (Form form = new Form())
			{
				Config config = new Config();
				form.Controls.Add(config);
				form.Show();

				// 123 has 3 digits and is rejected. The valid id that follows shows no box, and
				// the non-numeric port then gives the second text.
				Edit(config, "listViewBase", "发送方ID", "txbBaseValue", "123", "btBaseMod");
				Screens.Pump(100);
				Assert.Equal("Id必须为10位", boxes.Last);
				Edit(config, "listViewBase", "发送方ID", "txbBaseValue", "1111111111", "btBaseMod");
				Edit(config, "listViewBase", "接收端口", "txbBaseValue", "abc", "btBaseMod");
				Screens.Pump(100);
				Assert.Equal("输入内容格式不正确，应为数字！", boxes.Last);

				Screens.Get<TextBox>(config, "txbSubAdd").Text = "3 sub";
				Screens.Get<Button>(config, "btSubAdd").PerformClick();
				Screens.Pump(100);
				Assert.Equal("子目录名称不合法！", boxes.Last);
				Screens.Get<TextBox>(config, "txbSubAdd").Text = "sub3";
				Screens.Get<Button>(config, "btSubAdd").PerformClick();
				ComboBox subs = Screens.Get<ComboBox>(config, "cmbSubChoose");
				// A row chosen in sub1 is not modified from another subfolder's list.
				subs.SelectedItem = "sub1";
				Edit(config, "listViewSub", "接收方ID", "txbSubValue", "2000000002", "btSubMod");
				subs.SelectedItem = "sub2";
				Screens.Get<TextBox>(config, "txbSubValue").Text = "4000000004";
				Screens.Get<Button>(config, "btSubMod").PerformClick();
				subs.SelectedItem = "sub3";
				// The folder is entered without a trailing slash; the saved value checked below
				// ends in one.
				Edit(config, "listViewSub", "发送目录", "txbSubBrowse", dir + "send/sub3", "btSubMod");
				Edit(config, "listViewSub", "接收方ID", "txbSubValue", "3000000003", "btSubMod");
				subs.SelectedItem = "sub2";
				// Deleting sub2 leaves sub1,sub3 as the saved msgtypes.
				Screens.Get<Button>(config, "btSubDel").PerformClick();

				Screens.Get<Button>(config, "btEffect").PerformClick();
				Screens.Pump(100);
				Assert.Equal("重新启动服务后配置将生效！", boxes.Last);
				// Four texts: the id length, the number format, the subfolder name and the restart
				// notice.
				Assert.Equal(4, boxes.Texts.Count);
			}

			Assert.True(PropHelper.GetInstance().RefreshProperty());
			PropHelper prop = PropHelper.GetInstance();
			Assert.Equal("1111111111", prop.GetProperty("sendid"));
			// The rejected abc left the port at 9098, the value this test expects from the shipped
			// file.
			Assert.Equal("9098", prop.GetProperty("transmitport"));
			Assert.Equal("sub1,sub3", prop.GetProperty("msgtypes"));
			Assert.Equal(dir + "send/sub3/", prop.GetProperty("sub3senddir"));
			Assert.Equal("3000000003", prop.GetProperty("sub3receiveid"));
			// sub3's pri was never edited, so 0 is the value a new subfolder gets.
			Assert.Equal("0", prop.GetProperty("sub3pri"));
			Assert.Equal("2000000002", prop.GetProperty("sub1receiveid"));
		}

		[Fact]
		public void AddedSubfolderAndSettingWithoutAliasAreSaved()
		{
			string dir = ShippedSettings();
			XmlDocument system = new XmlDocument();
			system.Load(dir + "SystemConfig.xml");
			((XmlElement)system.SelectSingleNode("//usermsg/msg[@name='senddir']")).SetAttribute("value", dir + "send/sub4/");
			((XmlElement)system.SelectSingleNode("//usermsg/msg[@name='receiveid']")).SetAttribute("value", "3000000004");
			system.DocumentElement.InnerXml += "<userbase name=\"extra\" value=\"1\" control=\"txbnum\"/>";
			system.Save(dir + "SystemConfig.xml");
			using (MessageBoxes boxes = new MessageBoxes())
			using (Form form = new Form())
			{
				Config config = new Config();
				form.Controls.Add(config);
				form.Show();
				Screens.Get<TextBox>(config, "txbSubAdd").Text = "sub4";
				Screens.Get<Button>(config, "btSubAdd").PerformClick();
				Screens.Get<Button>(config, "btEffect").PerformClick();
				// The second of two settings without an alias (tomcatservadr, extra).
				ListView list = Screens.Get<ListView>(config, "listViewBase");
				// The extra setting has no alias to select by, so it is chosen as the list's last
				// row.
				list.Items[list.Items.Count - 1].Selected = true;
				Screens.Get<TextBox>(config, "txbBaseValue").Text = "7";
				Screens.Get<Button>(config, "btBaseMod").PerformClick();
				Screens.Get<Button>(config, "btEffect").PerformClick();
				Screens.Pump(100);
				// Only the two restart notices appear, so 7 passes the check for the txbnum
				// control.
				Assert.Equal(new string[] { "重新启动服务后配置将生效！", "重新启动服务后配置将生效！" }, boxes.Texts.ToArray());
			}
			Assert.True(PropHelper.GetInstance().RefreshProperty());
			Assert.Equal("sub1,sub2,sub4", PropHelper.GetInstance().GetProperty("msgtypes"));
			Assert.Equal("3000000004", PropHelper.GetInstance().GetProperty("sub4receiveid"));
			Assert.Equal("7", PropHelper.GetInstance().GetProperty("extra"));
		}
	}
}
