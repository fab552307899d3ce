/*
 * Windows Forms button that carries extra values set by callers: three integer indices and two
 * strings. The properties only store and return these fields, so the button behaves like its base
 * class and the values mean whatever the code that sets them intends.
 */
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// ModButton 描述.
	/// </summary>
	public class ModButton : System.Windows.Forms.Button
	{
		private int subMsgIndex;
		private int arrayindex;
		private string curContent;
		private int listViewIndex;
		private string control;

		public ModButton()
		{
		}

		public int SubMsgIndex
		{
			get{return this.subMsgIndex;}
			set{this.subMsgIndex=value;}
		}

		public int ArrayIndex
		{
			get{return this.arrayindex;}
			set{this.arrayindex=value;}
		}

		public string CurContent
		{
			get{return this.curContent;}
			set{this.curContent=value;}
		}
		public int ListViewIndex
		{
			get{return this.listViewIndex;}
			set{this.listViewIndex=value;}
		}
		public string Control
		{
			get{return this.control;}
			set{this.control=value;}
		}
	}
}
