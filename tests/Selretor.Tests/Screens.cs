using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Selretor.Tests
{
	/// <summary>
	/// Closes each message box that the code under test opens and records its text; reaches the
	/// screens' private controls.
	/// </summary>
	public sealed class MessageBoxes : IDisposable
	{
		public readonly List<string> Texts = new List<string>();
		private readonly Timer timer = new Timer();

		public MessageBoxes()
		{
			timer.Interval = 20;
			timer.Tick += delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
				{
					if (form.GetType().Name == "MessageBoxForm")
					{
						Texts.Add((string)Screens.Field(form, "msgbox_text"));
						form.Close();
					}
				}
			};
			timer.Start();
		}

		public string Last
		{
			get { return Texts.Count == 0 ? null : Texts[Texts.Count - 1]; }
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}

	public static class Screens
	{
		public static object Field(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
				{
					return field.GetValue(target);
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static T Get<T>(object target, string name)
		{
			return (T)Field(target, name);
		}

		/// <summary>
		/// A new folder with the given subfolders, for a screen that talks to the platform stand-in
		/// with the card code IC00000001.
		/// </summary>
		public static string Folders(params string[] folders)
		{
			// Worker threads must leave the screens' controls to the screens' own thread.
			Control.CheckForIllegalCrossThreadCalls = true;
			Platform.Start();
			Selretor.Framework.CommonFunc.IcCode = "IC00000001";
			string dir = Settings.NewDir();
			foreach (string folder in folders)
			{
				System.IO.Directory.CreateDirectory(dir + folder);
			}
			return dir;
		}

		/// <summary>
		/// A click on one of a service screen's toolbar buttons.
		/// </summary>
		public static void Click(Control screen, string button)
		{
			screen.GetType().GetMethod("operateToolBar_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(screen, new object[] { null, new ToolBarButtonClickEventArgs(Get<ToolBarButton>(screen, button)) });
		}

		/// <summary>
		/// The total, success and failure counters of a service screen.
		/// </summary>
		public static string Counters(Control screen)
		{
			return Get<Label>(screen, "lbTotal").Text + "," + Get<Label>(screen, "lbSuccess").Text + "," + Get<Label>(screen, "lbFail").Text;
		}

		/// <summary>
		/// Lets the screen's timers and pending events run for a while.
		/// </summary>
		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}
	}
}
