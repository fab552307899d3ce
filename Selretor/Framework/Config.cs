/*
 * Loads a system XML file that defines the configuration entries and a per-subfolder field
 * template, overlays values from a user XML file, and lets the user edit them in two switchable
 * panels before writing the user file back. InitConfig runs once from the constructor:
 * ReadConfigStruct fills BaseConfigStruct and MsgTypeStruct, then ReadUserConfig appends one block
 * per subfolder to MsgTypeAllInfo, and ShowConfigStruct fills the lists. Each block in
 * MsgTypeAllInfo holds MsgStructCount slots: a header slot carrying the subfolder name, then one
 * copy of each template field. The two ModButton instances carry the edit state between a list
 * selection and the Modify click: row index, array index, control type, shown text and block
 * start. Every edit sets ModFlag, and btEffect_Click checks for empty values and rewrites the user
 * file through WriteFile.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Selretor.Framework
{
	/// <summary>
	/// Both base and subfolder editing live in this one control; their arrays and counters are
	/// shared by every handler below.
	/// </summary>
	public class Config : BaseUserControl
	{
		private Button btEffect;

		private System.Windows.Forms.GroupBox groupBoxBaseShow;
		private System.Windows.Forms.ListView listViewBase;
		private System.Windows.Forms.GroupBox groupBoxBaseMod;

		private Label lbBaseMod;
		private Panel panelBaseCmb;
		private ComboBox cmbBaseValue;
		private Panel panelBaseTxb;
		private TextBox txbBaseValue;

		private TextBox txbBaseName;
		private Label lbBaseName;
		private Label lbBaseValue;

		private Panel panelBaseBrowse;
		private TextBox txbBaseBrowse;
		private Button btBaseBrowse;

		private Button btSubDel;
		private TextBox txbSubAdd;
		private Label lbSubChoose;
		private ComboBox cmbSubChoose;
		private Button btSubAdd;
		private System.Windows.Forms.GroupBox groupBoxSubShow;
		private System.Windows.Forms.ListView listViewSub;
		private System.Windows.Forms.GroupBox groupBoxSubMod;
		private Label lbSubMod;
		private Panel panelSubCmb;
		private ComboBox cmbSubValue;
		private Panel panelSubTxb;
		private TextBox txbSubValue;
		private TextBox txbSubName;
		private Label lbSubName;
		private Label lbSubValue;
		private Panel panelSubBrowse;
		private TextBox txbSubBrowse;
		private Button btSubBrowse;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Panel panelSub;
		private System.Windows.Forms.Panel panelBase;
		private System.Windows.Forms.Panel panelInfoBase;
		private System.Windows.Forms.Panel panelInfoSub;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private ModButton btBaseMod;
		private ModButton btSubMod;
		private System.Windows.Forms.Button buttonSub;
		private System.Windows.Forms.Button buttonBase;
		private System.ComponentModel.IContainer components = null;

#region 全局变量
		public readonly string StrChooseMsg = "请选择一个子目录！";
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

		/// <summary>
		/// Capacity of MsgTypeAllInfo, MaxMsgCategory times MsgStructCount; for example, 30
		/// subfolders of 5 slots each gives 150.
		/// </summary>
		public int MsgInfoArrayCount;			// 消息节点信息数组大小
		
		private Hashtable HTShowType = new Hashtable();			// 配置值 与 显示内容 映射列表
		private Hashtable HTBaseAliasValue = new Hashtable();			// 通用配置 别名 与 配置值 映射列表
		private Hashtable HTMsgAliasValue = new Hashtable();			// 每条 配置 名称 与 配置值 映射列表
		
		private int BaseConfigCount;			// 基本配置条数
		/// <summary>
		/// Includes the header slot, so it is the number of template children plus one.
		/// </summary>
		private int MsgStructCount;				// 每条消息信息条数
		/// <summary>
		/// Counts only template children with a non-empty alias, which are the rows listViewSub
		/// shows.
		/// </summary>
		private int MsgStructShowCount;				// 每条消息信息条数
		/// <summary>
		/// Slots used so far in MsgTypeAllInfo; it is always a whole number of blocks, so i %
		/// MsgStructCount == 0 marks a header.
		/// </summary>
		private int MsgTypeInfoCount;			// 现有消息节点信息条数

		public readonly int MaxMsgCategory = 30;
		/// <summary>
		/// Set by every accepted modify, add or delete; btEffect_Click refuses to write while it is
		/// false.
		/// </summary>
		public bool ModFlag;

		/// <summary>
		/// One entry per base node of the system file, in file order; listViewBase row i shows
		/// entry i.
		/// </summary>
		public ConfigStruct[] BaseConfigStruct;
		/// <summary>
		/// Slot 0 comes from the template element itself, and slots 1 and up from its children;
		/// AddMsgInfoCopyStruct copies only slots 1 and up.
		/// </summary>
		public ConfigStruct[] MsgTypeStruct;
		/// <summary>
		/// Flat array of subfolder blocks; a header's Name is the subfolder name and its fields
		/// have ParentName set to that name.
		/// </summary>
		public ConfigStruct[] MsgTypeAllInfo;
#endregion		// 全局变量

		#region 构造函数

		/// <summary>
		/// Controls must exist before InitConfig, because it fills the lists and may disable
		/// btEffect on a read failure.
		/// </summary>
		public Config():base()
		{
			InitializeComponent();
			AddInitComponent();
			InitConfig();
		}

		#endregion		// 构造函数

		#region 内部动态添加组件
		/// <summary>
		/// Both ModButtons are created here instead of in the designer method, and they also store
		/// the selection state that the Modify handlers read back.
		/// </summary>
		private void AddInitComponent()
		{
			this.btBaseMod = new ModButton();
			this.btSubMod = new ModButton();
			this.btBaseMod.SuspendLayout();
			this.btSubMod.SuspendLayout();
			this.SuspendLayout();
			//
			this.groupBoxBaseMod.Controls.Add(this.btBaseMod);
			// Each ModButton goes inside its own edit group box, under the value panels.
			this.groupBoxSubMod.Controls.Add(this.btSubMod);
			// 
			// 修改按钮
			// 
			this.btBaseMod.Location = new System.Drawing.Point(104, 220);
			this.btBaseMod.Name = "btBaseMod";
			this.btBaseMod.Size = new System.Drawing.Size(75, 24);
			this.btBaseMod.TabIndex = 22;
			this.btBaseMod.Text = "修改";
			this.btBaseMod.BackColor = Color.SkyBlue;
			this.btBaseMod.Click += new System.EventHandler(this.btBaseMod_Click);
			//
			this.btSubMod.Location = new System.Drawing.Point(104, 247);
			this.btSubMod.Name = "btSubMod";
			this.btSubMod.Size = new System.Drawing.Size(75, 24);
			this.btSubMod.TabIndex = 22;
			this.btSubMod.Text = "修改";
			this.btSubMod.BackColor = Color.SkyBlue;
			this.btSubMod.Click += new System.EventHandler(this.btSubMod_Click);
			//
			this.btBaseMod.Enabled = false;
			// Modify and Delete stay disabled until a row or a subfolder is selected.
			this.btSubMod.Enabled = false;
			this.btSubDel.Enabled = false;
			
			this.btBaseMod.ResumeLayout(false);
			this.btSubMod.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion		// 内部动态添加组件

		#region 窗体变量初始化

		/// <summary>
		/// The combo, text and browse panels of each edit group share one location; the code picks
		/// the visible input by calling BringToFront on one of them. panelBase and panelSub also
		/// overlap, and the two tab buttons switch between them the same way.
		/// </summary>
		private void InitializeComponent()
		{ 
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Config));
			this.btEffect = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.panelSub = new System.Windows.Forms.Panel();
			this.groupBoxSubMod = new System.Windows.Forms.GroupBox();
			this.panelInfoSub = new System.Windows.Forms.Panel();
			this.lbSubMod = new System.Windows.Forms.Label();
			this.panelSubCmb = new System.Windows.Forms.Panel();
			this.cmbSubValue = new System.Windows.Forms.ComboBox();
			this.panelSubTxb = new System.Windows.Forms.Panel();
			this.txbSubValue = new System.Windows.Forms.TextBox();
			this.txbSubName = new System.Windows.Forms.TextBox();
			this.lbSubName = new System.Windows.Forms.Label();
			this.lbSubValue = new System.Windows.Forms.Label();
			this.panelSubBrowse = new System.Windows.Forms.Panel();
			this.txbSubBrowse = new System.Windows.Forms.TextBox();
			this.btSubBrowse = new System.Windows.Forms.Button();
			this.lbSubChoose = new System.Windows.Forms.Label();
			this.cmbSubChoose = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btSubAdd = new System.Windows.Forms.Button();
			this.btSubDel = new System.Windows.Forms.Button();
			this.txbSubAdd = new System.Windows.Forms.TextBox();
			this.groupBoxSubShow = new System.Windows.Forms.GroupBox();
			this.listViewSub = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.groupBoxBaseShow = new System.Windows.Forms.GroupBox();
			this.listViewBase = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.groupBoxBaseMod = new System.Windows.Forms.GroupBox();
			this.panelInfoBase = new System.Windows.Forms.Panel();
			this.lbBaseMod = new System.Windows.Forms.Label();
			this.panelBaseCmb = new System.Windows.Forms.Panel();
			this.cmbBaseValue = new System.Windows.Forms.ComboBox();
			this.panelBaseTxb = new System.Windows.Forms.Panel();
			this.txbBaseValue = new System.Windows.Forms.TextBox();
			this.txbBaseName = new System.Windows.Forms.TextBox();
			this.lbBaseName = new System.Windows.Forms.Label();
			this.lbBaseValue = new System.Windows.Forms.Label();
			this.panelBaseBrowse = new System.Windows.Forms.Panel();
			this.txbBaseBrowse = new System.Windows.Forms.TextBox();
			this.btBaseBrowse = new System.Windows.Forms.Button();
			this.buttonSub = new System.Windows.Forms.Button();
			this.buttonBase = new System.Windows.Forms.Button();
			this.panelBase = new System.Windows.Forms.Panel();
			this.panelSub.SuspendLayout();
			this.groupBoxSubMod.SuspendLayout();
			this.panelInfoSub.SuspendLayout();
			this.panelSubCmb.SuspendLayout();
			this.panelSubTxb.SuspendLayout();
			this.panelSubBrowse.SuspendLayout();
			this.panel1.SuspendLayout();
			this.groupBoxSubShow.SuspendLayout();
			this.groupBoxBaseShow.SuspendLayout();
			this.groupBoxBaseMod.SuspendLayout();
			this.panelInfoBase.SuspendLayout();
			this.panelBaseCmb.SuspendLayout();
			this.panelBaseTxb.SuspendLayout();
			this.panelBaseBrowse.SuspendLayout();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// btEffect
			// 
			this.btEffect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btEffect.BackgroundImage")));
			this.btEffect.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btEffect.Location = new System.Drawing.Point(248, 40);
			this.btEffect.Name = "btEffect";
			this.btEffect.Size = new System.Drawing.Size(118, 30);
			this.btEffect.TabIndex = 6;
			this.btEffect.Text = "配置生效";
			this.btEffect.Click += new System.EventHandler(this.btEffect_Click);
			// 
			// panelSub
			// 
			this.panelSub.BackColor = System.Drawing.Color.AliceBlue;
			this.panelSub.Controls.Add(this.groupBoxSubMod);
			this.panelSub.Controls.Add(this.groupBoxSubShow);
			this.panelSub.Location = new System.Drawing.Point(8, 70);
			this.panelSub.Name = "panelSub";
			this.panelSub.Size = new System.Drawing.Size(728, 312);
			this.panelSub.TabIndex = 7;
			// 
			// groupBoxSubMod
			// 
			this.groupBoxSubMod.Controls.Add(this.panelInfoSub);
			this.groupBoxSubMod.Controls.Add(this.panelSubCmb);
			this.groupBoxSubMod.Controls.Add(this.panelSubTxb);
			this.groupBoxSubMod.Controls.Add(this.txbSubName);
			this.groupBoxSubMod.Controls.Add(this.lbSubName);
			this.groupBoxSubMod.Controls.Add(this.lbSubValue);
			this.groupBoxSubMod.Controls.Add(this.panelSubBrowse);
			this.groupBoxSubMod.Controls.Add(this.lbSubChoose);
			this.groupBoxSubMod.Controls.Add(this.cmbSubChoose);
			this.groupBoxSubMod.Controls.Add(this.panel1);
			this.groupBoxSubMod.Controls.Add(this.btSubAdd);
			this.groupBoxSubMod.Controls.Add(this.btSubDel);
			this.groupBoxSubMod.Controls.Add(this.txbSubAdd);
			this.groupBoxSubMod.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBoxSubMod.Location = new System.Drawing.Point(448, 16);
			this.groupBoxSubMod.Name = "groupBoxSubMod";
			this.groupBoxSubMod.Size = new System.Drawing.Size(272, 288);
			this.groupBoxSubMod.TabIndex = 11;
			this.groupBoxSubMod.TabStop = false;
			// 
			// panelInfoSub
			// 
			this.panelInfoSub.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelInfoSub.BackgroundImage")));
			this.panelInfoSub.Controls.Add(this.lbSubMod);
			this.panelInfoSub.Location = new System.Drawing.Point(0, 136);
			this.panelInfoSub.Name = "panelInfoSub";
			this.panelInfoSub.Size = new System.Drawing.Size(270, 23);
			this.panelInfoSub.TabIndex = 19;
			// 
			// lbSubMod
			// 
			this.lbSubMod.BackColor = System.Drawing.Color.Transparent;
			this.lbSubMod.Location = new System.Drawing.Point(112, 8);
			this.lbSubMod.Name = "lbSubMod";
			this.lbSubMod.Size = new System.Drawing.Size(64, 16);
			this.lbSubMod.TabIndex = 18;
			this.lbSubMod.Text = "信息修改";
			// 
			// panelSubCmb
			// 
			this.panelSubCmb.Controls.Add(this.cmbSubValue);
			this.panelSubCmb.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelSubCmb.Location = new System.Drawing.Point(64, 208);
			this.panelSubCmb.Name = "panelSubCmb";
			this.panelSubCmb.Size = new System.Drawing.Size(184, 32);
			this.panelSubCmb.TabIndex = 16;
			// 
			// cmbSubValue
			// 
			this.cmbSubValue.Location = new System.Drawing.Point(8, 8);
			this.cmbSubValue.Name = "cmbSubValue";
			this.cmbSubValue.Size = new System.Drawing.Size(168, 20);
			this.cmbSubValue.TabIndex = 0;
			// 
			// panelSubTxb
			// 
			this.panelSubTxb.Controls.Add(this.txbSubValue);
			this.panelSubTxb.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelSubTxb.Location = new System.Drawing.Point(64, 208);
			this.panelSubTxb.Name = "panelSubTxb";
			this.panelSubTxb.Size = new System.Drawing.Size(184, 32);
			this.panelSubTxb.TabIndex = 15;
			// 
			// txbSubValue
			// 
			this.txbSubValue.Location = new System.Drawing.Point(8, 8);
			this.txbSubValue.Name = "txbSubValue";
			this.txbSubValue.Size = new System.Drawing.Size(168, 21);
			this.txbSubValue.TabIndex = 12;
			this.txbSubValue.Text = "";
			// 
			// txbSubName
			// 
			this.txbSubName.Location = new System.Drawing.Point(72, 176);
			this.txbSubName.Name = "txbSubName";
			this.txbSubName.ReadOnly = true;
			this.txbSubName.Size = new System.Drawing.Size(168, 21);
			this.txbSubName.TabIndex = 13;
			this.txbSubName.Text = "";
			// 
			// lbSubName
			// 
			this.lbSubName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbSubName.Location = new System.Drawing.Point(16, 176);
			this.lbSubName.Name = "lbSubName";
			this.lbSubName.Size = new System.Drawing.Size(48, 24);
			this.lbSubName.TabIndex = 11;
			this.lbSubName.Text = "名  称:";
			this.lbSubName.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lbSubValue
			// 
			this.lbSubValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbSubValue.Location = new System.Drawing.Point(16, 208);
			this.lbSubValue.Name = "lbSubValue";
			this.lbSubValue.Size = new System.Drawing.Size(48, 24);
			this.lbSubValue.TabIndex = 10;
			this.lbSubValue.Text = "配置值:";
			this.lbSubValue.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// panelSubBrowse
			// 
			this.panelSubBrowse.Controls.Add(this.txbSubBrowse);
			this.panelSubBrowse.Controls.Add(this.btSubBrowse);
			this.panelSubBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelSubBrowse.Location = new System.Drawing.Point(64, 208);
			this.panelSubBrowse.Name = "panelSubBrowse";
			this.panelSubBrowse.Size = new System.Drawing.Size(184, 32);
			this.panelSubBrowse.TabIndex = 17;
			// 
			// txbSubBrowse
			// 
			this.txbSubBrowse.Enabled = false;
			this.txbSubBrowse.Location = new System.Drawing.Point(8, 8);
			this.txbSubBrowse.Name = "txbSubBrowse";
			this.txbSubBrowse.Size = new System.Drawing.Size(128, 21);
			this.txbSubBrowse.TabIndex = 2;
			this.txbSubBrowse.Text = "";
			// 
			// btSubBrowse
			// 
			this.btSubBrowse.BackColor = Color.SkyBlue;
			this.btSubBrowse.Location = new System.Drawing.Point(136, 8);
			this.btSubBrowse.Name = "btSubBrowse";
			this.btSubBrowse.Size = new System.Drawing.Size(40, 24);
			this.btSubBrowse.TabIndex = 1;
			this.btSubBrowse.Text = "浏览";
			this.btSubBrowse.Click += new System.EventHandler(this.btSubBrowse_Click);
			// 
			// lbSubChoose
			// 
			this.lbSubChoose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbSubChoose.Location = new System.Drawing.Point(16, 48);
			this.lbSubChoose.Name = "lbSubChoose";
			this.lbSubChoose.Size = new System.Drawing.Size(72, 23);
			this.lbSubChoose.TabIndex = 20;
			this.lbSubChoose.Text = "子目录选择:";
			this.lbSubChoose.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cmbSubChoose
			// 
			this.cmbSubChoose.Location = new System.Drawing.Point(88, 48);
			this.cmbSubChoose.Name = "cmbSubChoose";
			this.cmbSubChoose.Size = new System.Drawing.Size(160, 20);
			this.cmbSubChoose.TabIndex = 18;
			this.cmbSubChoose.Text = "请选择一个子目录！";
			this.cmbSubChoose.SelectedIndexChanged += new System.EventHandler(this.cmbSubChoose_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(0, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 23);
			this.panel1.TabIndex = 23;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(96, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 18;
			this.label1.Text = "子目录选择";
			// 
			// btSubAdd
			// 
			this.btSubAdd.BackColor = Color.SkyBlue;
			this.btSubAdd.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btSubAdd.Location = new System.Drawing.Point(144, 88);
			this.btSubAdd.Name = "btSubAdd";
			this.btSubAdd.Size = new System.Drawing.Size(56, 23);
			this.btSubAdd.TabIndex = 19;
			this.btSubAdd.Text = "增加";
			this.btSubAdd.Click += new System.EventHandler(this.btSubAdd_Click);
			// 
			// btSubDel
			// 
			this.btSubDel.BackColor = Color.SkyBlue;
			this.btSubDel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btSubDel.Location = new System.Drawing.Point(200, 88);
			this.btSubDel.Name = "btSubDel";
			this.btSubDel.Size = new System.Drawing.Size(48, 23);
			this.btSubDel.TabIndex = 22;
			this.btSubDel.Text = "删除";
			this.btSubDel.Click += new System.EventHandler(this.btSubDel_Click);
			// 
			// txbSubAdd
			// 
			this.txbSubAdd.Location = new System.Drawing.Point(16, 88);
			this.txbSubAdd.Name = "txbSubAdd";
			this.txbSubAdd.Size = new System.Drawing.Size(128, 21);
			this.txbSubAdd.TabIndex = 21;
			this.txbSubAdd.Text = "";
			// 
			// groupBoxSubShow
			// 
			this.groupBoxSubShow.Controls.Add(this.listViewSub);
			this.groupBoxSubShow.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBoxSubShow.Location = new System.Drawing.Point(16, 16);
			this.groupBoxSubShow.Name = "groupBoxSubShow";
			this.groupBoxSubShow.Size = new System.Drawing.Size(424, 288);
			this.groupBoxSubShow.TabIndex = 12;
			this.groupBoxSubShow.TabStop = false;
			// 
			// listViewSub
			// 
			this.listViewSub.BackColor = System.Drawing.Color.WhiteSmoke;
			this.listViewSub.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader3,
																						   this.columnHeader4});
			this.listViewSub.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listViewSub.GridLines = true;
			this.listViewSub.Location = new System.Drawing.Point(0, 12);
			this.listViewSub.MultiSelect = false;
			this.listViewSub.Name = "listViewSub";
			this.listViewSub.Size = new System.Drawing.Size(416, 260);
			this.listViewSub.TabIndex = 5;
			this.listViewSub.View = System.Windows.Forms.View.Details;
			this.listViewSub.SelectedIndexChanged += new System.EventHandler(this.listViewSub_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "名称";
			this.columnHeader3.Width = 177;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "配置值";
			this.columnHeader4.Width = 230;
			// 
			// groupBoxBaseShow
			// 
			this.groupBoxBaseShow.Controls.Add(this.listViewBase);
			this.groupBoxBaseShow.Location = new System.Drawing.Point(16, 16);
			this.groupBoxBaseShow.Name = "groupBoxBaseShow";
			this.groupBoxBaseShow.Size = new System.Drawing.Size(424, 288);
			this.groupBoxBaseShow.TabIndex = 5;
			this.groupBoxBaseShow.TabStop = false;
			// 
			// listViewBase
			// 
			this.listViewBase.BackColor = System.Drawing.Color.Ivory;
			this.listViewBase.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader1,
																						   this.columnHeader2});
			this.listViewBase.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listViewBase.ForeColor = System.Drawing.SystemColors.WindowText;
			this.listViewBase.GridLines = true;
			this.listViewBase.Location = new System.Drawing.Point(3, 12);
			this.listViewBase.Name = "listViewBase";
			this.listViewBase.Size = new System.Drawing.Size(416, 268);
			this.listViewBase.TabIndex = 1;
			this.listViewBase.View = System.Windows.Forms.View.Details;
			this.listViewBase.SelectedIndexChanged += new System.EventHandler(this.listViewBase_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "名称";
			this.columnHeader1.Width = 177;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "配置值";
			this.columnHeader2.Width = 225;
			// 
			// groupBoxBaseMod
			// 
			this.groupBoxBaseMod.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxBaseMod.Controls.Add(this.panelInfoBase);
			this.groupBoxBaseMod.Controls.Add(this.panelBaseCmb);
			this.groupBoxBaseMod.Controls.Add(this.panelBaseTxb);
			this.groupBoxBaseMod.Controls.Add(this.txbBaseName);
			this.groupBoxBaseMod.Controls.Add(this.lbBaseName);
			this.groupBoxBaseMod.Controls.Add(this.lbBaseValue);
			this.groupBoxBaseMod.Controls.Add(this.panelBaseBrowse);
			this.groupBoxBaseMod.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBoxBaseMod.Location = new System.Drawing.Point(448, 16);
			this.groupBoxBaseMod.Name = "groupBoxBaseMod";
			this.groupBoxBaseMod.Size = new System.Drawing.Size(264, 288);
			this.groupBoxBaseMod.TabIndex = 4;
			this.groupBoxBaseMod.TabStop = false;
			// 
			// panelInfoBase
			// 
			this.panelInfoBase.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelInfoBase.BackgroundImage")));
			this.panelInfoBase.Controls.Add(this.lbBaseMod);
			this.panelInfoBase.Location = new System.Drawing.Point(0, 8);
			this.panelInfoBase.Name = "panelInfoBase";
			this.panelInfoBase.Size = new System.Drawing.Size(264, 23);
			this.panelInfoBase.TabIndex = 12;
			// 
			// lbBaseMod
			// 
			this.lbBaseMod.BackColor = System.Drawing.Color.Transparent;
			this.lbBaseMod.Location = new System.Drawing.Point(96, 8);
			this.lbBaseMod.Name = "lbBaseMod";
			this.lbBaseMod.Size = new System.Drawing.Size(64, 16);
			this.lbBaseMod.TabIndex = 12;
			this.lbBaseMod.Text = "信息修改";
			// 
			// panelBaseCmb
			// 
			this.panelBaseCmb.Controls.Add(this.cmbBaseValue);
			this.panelBaseCmb.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelBaseCmb.Location = new System.Drawing.Point(64, 128);
			this.panelBaseCmb.Name = "panelBaseCmb";
			this.panelBaseCmb.Size = new System.Drawing.Size(184, 32);
			this.panelBaseCmb.TabIndex = 10;
			// 
			// cmbBaseValue
			// 
			this.cmbBaseValue.Location = new System.Drawing.Point(8, 8);
			this.cmbBaseValue.Name = "cmbBaseValue";
			this.cmbBaseValue.Size = new System.Drawing.Size(168, 20);
			this.cmbBaseValue.TabIndex = 0;
			this.cmbBaseValue.Text = "请选择";
			// 
			// panelBaseTxb
			// 
			this.panelBaseTxb.Controls.Add(this.txbBaseValue);
			this.panelBaseTxb.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelBaseTxb.Location = new System.Drawing.Point(64, 128);
			this.panelBaseTxb.Name = "panelBaseTxb";
			this.panelBaseTxb.Size = new System.Drawing.Size(184, 32);
			this.panelBaseTxb.TabIndex = 9;
			// 
			// txbBaseValue
			// 
			this.txbBaseValue.Location = new System.Drawing.Point(8, 8);
			this.txbBaseValue.Name = "txbBaseValue";
			this.txbBaseValue.Size = new System.Drawing.Size(168, 21);
			this.txbBaseValue.TabIndex = 6;
			this.txbBaseValue.Text = "";
			// 
			// txbBaseName
			// 
			this.txbBaseName.Location = new System.Drawing.Point(72, 64);
			this.txbBaseName.Name = "txbBaseName";
			this.txbBaseName.ReadOnly = true;
			this.txbBaseName.Size = new System.Drawing.Size(168, 21);
			this.txbBaseName.TabIndex = 7;
			this.txbBaseName.Text = "";
			// 
			// lbBaseName
			// 
			this.lbBaseName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbBaseName.Location = new System.Drawing.Point(16, 64);
			this.lbBaseName.Name = "lbBaseName";
			this.lbBaseName.Size = new System.Drawing.Size(48, 24);
			this.lbBaseName.TabIndex = 4;
			this.lbBaseName.Text = "名  称:";
			this.lbBaseName.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lbBaseValue
			// 
			this.lbBaseValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbBaseValue.Location = new System.Drawing.Point(16, 136);
			this.lbBaseValue.Name = "lbBaseValue";
			this.lbBaseValue.Size = new System.Drawing.Size(48, 24);
			this.lbBaseValue.TabIndex = 5;
			this.lbBaseValue.Text = "配置值:";
			this.lbBaseValue.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// panelBaseBrowse
			// 
			this.panelBaseBrowse.Controls.Add(this.txbBaseBrowse);
			this.panelBaseBrowse.Controls.Add(this.btBaseBrowse);
			this.panelBaseBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelBaseBrowse.Location = new System.Drawing.Point(64, 128);
			this.panelBaseBrowse.Name = "panelBaseBrowse";
			this.panelBaseBrowse.Size = new System.Drawing.Size(184, 32);
			this.panelBaseBrowse.TabIndex = 11;
			// 
			// txbBaseBrowse
			// 
			this.txbBaseBrowse.Enabled = false;
			this.txbBaseBrowse.Location = new System.Drawing.Point(8, 8);
			this.txbBaseBrowse.Name = "txbBaseBrowse";
			this.txbBaseBrowse.Size = new System.Drawing.Size(128, 21);
			this.txbBaseBrowse.TabIndex = 2;
			this.txbBaseBrowse.Text = "";
			// 
			// btBaseBrowse
			// 
			this.btBaseBrowse.BackColor = Color.SkyBlue;
			this.btBaseBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btBaseBrowse.Location = new System.Drawing.Point(136, 8);
			this.btBaseBrowse.Name = "btBaseBrowse";
			this.btBaseBrowse.Size = new System.Drawing.Size(40, 24);
			this.btBaseBrowse.TabIndex = 1;
			this.btBaseBrowse.Text = "浏览";
			this.btBaseBrowse.Click += new System.EventHandler(this.btBaseBrowse_Click);
			// 
			// buttonSub
			// 
			this.buttonSub.BackColor = System.Drawing.SystemColors.Control;
			this.buttonSub.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSub.BackgroundImage")));
			this.buttonSub.Location = new System.Drawing.Point(128, 40);
			this.buttonSub.Name = "buttonSub";
			this.buttonSub.Size = new System.Drawing.Size(118, 30);
			this.buttonSub.TabIndex = 61;
			this.buttonSub.Text = "子目录信息";
			this.buttonSub.Click += new System.EventHandler(this.buttonSub_Click);
			// 
			// buttonBase
			// 
			this.buttonBase.BackColor = System.Drawing.SystemColors.Control;
			this.buttonBase.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBase.BackgroundImage")));
			this.buttonBase.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.buttonBase.Location = new System.Drawing.Point(8, 40);
			this.buttonBase.Name = "buttonBase";
			this.buttonBase.Size = new System.Drawing.Size(118, 30);
			this.buttonBase.TabIndex = 60;
			this.buttonBase.Text = "基本配置信息";
			this.buttonBase.Click += new System.EventHandler(this.buttonBase_Click);
			// 
			// panelBase
			// 
			this.panelBase.BackColor = System.Drawing.Color.Azure;
			this.panelBase.Controls.Add(this.groupBoxBaseShow);
			this.panelBase.Controls.Add(this.groupBoxBaseMod);
			this.panelBase.Location = new System.Drawing.Point(8, 70);
			this.panelBase.Name = "panelBase";
			this.panelBase.Size = new System.Drawing.Size(728, 312);
			this.panelBase.TabIndex = 62;
			// 
			// Config
			// 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panelBase);
			this.Controls.Add(this.buttonSub);
			this.Controls.Add(this.buttonBase);
			this.Controls.Add(this.panelSub);
			this.Controls.Add(this.btEffect);
			this.Name = "Config";
			this.Size = new System.Drawing.Size(750, 412);
			this.panelSub.ResumeLayout(false);
			this.groupBoxSubMod.ResumeLayout(false);
			this.panelInfoSub.ResumeLayout(false);
			this.panelSubCmb.ResumeLayout(false);
			this.panelSubTxb.ResumeLayout(false);
			this.panelSubBrowse.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.groupBoxSubShow.ResumeLayout(false);
			this.groupBoxBaseShow.ResumeLayout(false);
			this.groupBoxBaseMod.ResumeLayout(false);
			this.panelInfoBase.ResumeLayout(false);
			this.panelBaseCmb.ResumeLayout(false);
			this.panelBaseTxb.ResumeLayout(false);
			this.panelBaseBrowse.ResumeLayout(false);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion		// 窗体变量初始化

		#region 重写Dispose
		/// <summary>
		/// Only the designer container is disposed here; the base class disposes the child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion		// 重写Dispose

#region 界面初始化
		/// <summary>
		/// 读取系统基本配置文件
		/// 生成系统的默认配置信息
		/// </summary>
		private void InitConfig()
		{
			// The system file must be read first, because MsgStructCount from it sizes the
			// subfolder array used by ReadUserConfig.
			bool status = ReadConfigStruct();
			if ( !status )
				return;

			// If the template has no children, MsgStructCount stays 0 and the array is empty.
			MsgInfoArrayCount = MaxMsgCategory * MsgStructCount;
			MsgTypeAllInfo = new ConfigStruct[MsgInfoArrayCount];
			status = ReadUserConfig();
			if ( !status )
				return;
			
			ShowConfigStruct();
		}		// 界面初始化

		/// <summary>
		/// 清空界面元素内容
		/// </summary>
		private void ClearShow(bool allFlag)
		{
			// With allFlag false, the base list and subfolder choices stay, so saved values remain
			// visible.
			if ( allFlag )
			{
				listViewBase.Items.Clear();
				cmbSubChoose.Items.Clear();
			}

			listViewSub.Items.Clear();
			txbSubName.Text = "";
			txbSubValue.Text = "";
			txbSubName.Text = "";
			txbSubValue.Text = "";
			txbSubAdd.Text = "";
			cmbSubChoose.Text = this.StrChooseMsg;
			// Makes the text input the visible one again in both edit groups.
			panelBaseTxb.BringToFront();
			panelSubTxb.BringToFront();

			btBaseMod.Enabled=false;
			btSubMod.Enabled=false;
			btSubDel.Enabled=false;
		}

		/// <summary>
		/// 重启服务后 生效配置信息
		/// </summary>
		private void btEffect_Click(object sender, System.EventArgs e)
		{
			// Empty values are checked before ModFlag, so this warning appears even when nothing
			// was changed.
			bool result = CheckConfigEmpty();
			if ( !result )
				return;
			if ( !ModFlag )
			{
				MessageBox.Show("没有修改！");
				return;
			}

			// On a write failure the screen and ModFlag are left as they are, so the user can
			// retry.
			result = WriteFile();
			if ( !result )
				return;
			// The subfolder view is reset because btSubMod's indices may no longer match a shown
			// list.
			ClearShow(false);
			ModFlag = false;

			MessageBox.Show("重新启动服务后配置将生效！");
		}
#endregion		// 界面初始化

#region 界面处理
		/// <summary>
		/// Clears the base list and subfolder choices as well, so that Init does not add entries
		/// twice.
		/// </summary>
		private void btReload_Click(object sender, System.EventArgs e)
		{
			ClearShow(true);
			Init();
		}

		/// <summary>
		/// 界面跳转 配置 子目录信息界面
		/// </summary>
		private void buttonSub_Click(object sender, System.EventArgs e)
		{
			panelSub.BringToFront();
		}

		/// <summary>
		/// 界面跳转 配置 基本信息界面
		/// </summary>
		private void buttonBase_Click(object sender, System.EventArgs e)
		{
			panelBase.BringToFront();
		}
		/// <summary>
		/// 保存目录信息到检查服务的配置文件中
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Unlike btEffect_Click, this does not check ModFlag.
			bool result = CheckConfigEmpty();
			if ( !result )
				return;

			// The result is not checked, so ClearShow runs whether or not the write succeeded.
			WriteFile();

			ClearShow(false);
		}
#endregion		// 界面处理

#region 检查配置

		/// <summary>
		/// 修改配置信息时 禁止配置信息为空
		/// </summary>
		private bool CheckConfigEmpty()
		{
			// Only entries with an alias are shown to the user, so only those must have a value;
			// entries without an alias may stay empty.
			foreach ( ConfigStruct config in BaseConfigStruct )
			{
				if ( "" != config.Alias && "" == config.Value )
				{
					MessageBox.Show("基本配置信息中有空项！");
					return false;
				}
			}

			for ( int i=0;i<MsgTypeInfoCount;i++ )
			{
				ConfigStruct config = MsgTypeAllInfo[i];

				if ( "" != config.Alias && "" == config.Value )
				{
					// For field slots, ParentName is the subfolder name, so the message names the
					// subfolder that needs a value.
					MessageBox.Show(config.ParentName + "子目录配置信息中有空项！");
					return false;
				}
			}
			return true;
		}
#endregion		// 检查配置

#region 读取系统基本配置文件 读取用户配置文件

		/// <summary>
		/// 读取系统配置中的通用部分
		/// </summary>
		private bool ReadConfigStruct()
		{
			// OpenFile leaves the stream open on success; the finally block below closes it.
			System.IO.FileStream fileStream;
			XmlElement root;
			bool status = OpenFile(ConfigConstants.SystemConfigFileName, out fileStream, out root);
			if ( !status )
			{
				MessageBox.Show("加载系统配置文件失败！", "警告");
				btEffect.Enabled = false;
				return false;
			}

			try
			{
				// 读取通用信息列表
				XmlElement elem;
				// All base nodes are found at any depth, and they keep document order.
				XmlNodeList nodeList = root.GetElementsByTagName(ConfigConstants.SystemBaseNodeName);
				this.BaseConfigCount = nodeList.Count;
				BaseConfigStruct = new ConfigStruct[ this.BaseConfigCount ];
				for ( int i=0;i<this.BaseConfigCount;i++ )
				{
					elem = (XmlElement)nodeList[i];
					BaseConfigStruct[i] = new ConfigStruct();
					BaseConfigStruct[i].ParentName = ConfigConstants.RootName;
					FillInfo(ref BaseConfigStruct[i], elem);
				}

				// 读取每条消息信息列表
				XmlNodeList nodeList2 = root.GetElementsByTagName(ConfigConstants.SystemMsgNodeName);
				// Only the first template element is used; if there is none, elem is null and the
				// exception goes to the catch below.
				elem = (XmlElement)nodeList2[0];
				if ( elem.HasChildNodes )
				{
					this.MsgStructShowCount = elem.ChildNodes.Count;
					// The extra slot is for the per-subfolder header. For example, 4 children, one
					// of them without an alias, give MsgStructCount 5 and MsgStructShowCount 3.
					this.MsgStructCount = elem.ChildNodes.Count + 1;

					this.MsgTypeStruct = new ConfigStruct[this.MsgStructCount];
					this.MsgTypeStruct[0] = new ConfigStruct();
					this.MsgTypeStruct[0].ParentName = ConfigConstants.RootName;
					FillInfo(ref MsgTypeStruct[0], elem);

					XmlElement elem2;
					for ( int i=1;i<=elem.ChildNodes.Count;i++ )
					{
						// A child that is not an element, such as a comment, fails this cast, and
						// the whole read is reported as a system file error.
						elem2 = (XmlElement)elem.ChildNodes[i-1];
						this.MsgTypeStruct[i] = new ConfigStruct();
						this.MsgTypeStruct[i].ParentName = ConfigConstants.SystemMsgNodeName;
						FillInfo(ref MsgTypeStruct[i], elem2);

						if ( MsgTypeStruct[i].Alias == "" )
							this.MsgStructShowCount--;
					}
				}
			}
			catch ( Exception exp)
			{
				// Any parse, cast or duplicate-key error ends the load, and saving stays disabled.
				MessageBox.Show("系统配置文件错误！" + exp.Message, "警告");
				btEffect.Enabled = false;
				return false;
			}
			finally
			{
				fileStream.Close();
			}

			return true;
		}		// 读取系统配置中的通用部分

		/// <summary>
		/// 填充一个配置信息单元
		/// </summary>
		private void FillInfo(ref ConfigStruct config, XmlElement elem)
		{
			// A missing attribute reads as an empty string, so an entry without an alias becomes a
			// hidden entry.
			config.Name = elem.GetAttribute(ConfigConstants.NameAttriName);
			config.Alias = elem.GetAttribute(ConfigConstants.AliasAttriName);
			config.Value = elem.GetAttribute(ConfigConstants.ValueAttriName);
			// The template value is kept as DefaultValue; new subfolders start from it, even after
			// Value is overwritten from the user file.
			config.DefaultValue = elem.GetAttribute(ConfigConstants.ValueAttriName);
			config.Control = elem.GetAttribute(ConfigConstants.ControlAtrriName);
			string show = elem.GetAttribute(ConfigConstants.ShowAttriName);

			// The display table is built only for combo entries that have a show attribute.
			if ( ConfigConstants.StrComboBox == config.Control && show != "" )
			{
				FillConfigHT(ref config, show);
			}
		}		// 填充一个配置信息单元

		/// <summary>
		/// 填充一个组合框的配置 即 如 “启动：start;停止：stop;重启：restart　”
		/// </summary>
		private void FillConfigHT(ref ConfigStruct config, string show)
		{
			// Each part gives a key, which is the display text, and a value, which is the stored
			// value. For example, a part split into "Start" and "start" adds Start→start. A part
			// without CorreSplit leaves values[1] out of range, and a repeated display text makes
			// Add throw; both reach the caller's catch.
			string[] showPart = show.Split( ConfigConstants.ChooseSplit );
			foreach ( string showTheme in showPart )
			{
				string[] values = showTheme.Split( ConfigConstants.CorreSplit );
				config.htShow.Add(values[0], values[1]);
			}
		}		// 填充一个组合框的配置

		/// <summary>
		/// 读取用户配置文件中的消息部分以及 基本配置部分
		/// 若该信息配置不存在 采用默认信息
		/// </summary>
		private bool ReadUserConfig()
		{
			// Values found here only overwrite the defaults that are already loaded; unknown names
			// are ignored.
			System.IO.FileStream fileStream;
			XmlElement root;
			bool status = OpenFile(ConfigConstants.UserConfigFileName, out fileStream, out root);
			if ( !status )
			{
				MessageBox.Show("加载配置文件失败！", "警告");
				btEffect.Enabled = false;
				return false;
			}

			try
			{
				XmlElement elem;

				XmlNodeList nodeList = root.GetElementsByTagName(ConfigConstants.UserBaseNodeName);
				for ( int i=0;i<nodeList.Count;i++ )
				{
					elem = (XmlElement)nodeList[i];
					string attriname = elem.GetAttribute(ConfigConstants.NameAttriName);
					string attrivalue = elem.GetAttribute(ConfigConstants.ValueAttriName);

					for ( int j=0;j<BaseConfigCount;j++ )
					{
						// Names are compared without regard to case, and only the first matching
						// base entry is updated.
						if ( BaseConfigStruct[j].Name.ToLower() == attriname.ToLower() )
						{
							// An empty user value keeps the system default.
							if ( attrivalue == "" )
								break;
							BaseConfigStruct[j].Value = attrivalue;
							break;
						}
					}
				}

				XmlNodeList nodeList2 = root.GetElementsByTagName(ConfigConstants.UserMsgNodeName);
				for ( int i=0;i<nodeList2.Count;i++ )
				{
					elem = (XmlElement) nodeList2[i];
					Hashtable ht = new Hashtable();
					// A subfolder element with no children is skipped, so that subfolder is
					// neither listed nor written back.
					if ( elem.HasChildNodes )
					{
						string msgType = elem.GetAttribute(ConfigConstants.NameAttriName);

						// The new block is appended with default values before any user values are
						// applied.
						AddMsgInfoCopyStruct(msgType);

						XmlElement elem2;
						for ( int j=0;j<elem.ChildNodes.Count;j++ )
						{
							elem2 = (XmlElement)elem.ChildNodes[j];
							// Field tags are not checked; only the name attribute, in lower case,
							// matches fields. A repeated name makes Add throw.
							ht.Add( elem2.GetAttribute
										(ConfigConstants.NameAttriName).ToLower(),
										elem2.GetAttribute(ConfigConstants.ValueAttriName) );
						}

						// 消息配置只修改最具体的一部分
						int begin = this.MsgTypeInfoCount - this.MsgStructCount + 1;
						// The range covers the fields of the block just appended. For example,
						// with MsgStructCount 5 and MsgTypeInfoCount 10 after the second block,
						// begin is 6 and j runs from 6 to 9.
						for ( int j=begin;j<MsgTypeInfoCount;j++ )
						{
							string attriname = this.MsgTypeAllInfo[j].Name;
							if ( this.MsgTypeAllInfo[j].Alias != "" &&
								ht.ContainsKey(attriname.ToLower()) )
							{
								string attrivalue = ht[attriname.ToLower()].ToString();
								if ( attrivalue != "" )
									this.MsgTypeAllInfo[j].Value = attrivalue;
							}
						}
					}
				}
			}
			catch ( Exception exp)
			{
				MessageBox.Show("配置文件错误！\n" + exp.Message, "警告");
				btEffect.Enabled = false;
				return false;
			}
			finally
			{
				fileStream.Close();
			}

			return true;
		}		// 读取用户配置文件 
#endregion		// 读取系统基本配置文件 读取用户配置文件
#region 成员函数操作

		/// <summary>
		///  当配置文件中配置了一个新的消息类型 则拷贝其各个配置
		/// </summary>
		private void AddMsgInfoCopyStruct(string msgType)
		{
			// Appends at the current end. The array is sized for MaxMsgCategory blocks, and
			// writing past it throws.
			int begin = this.MsgTypeInfoCount;

			this.MsgTypeAllInfo[begin] = new ConfigStruct();
			MsgTypeAllInfo[begin].ParentName = ConfigConstants.RootName;
			// The header keeps the subfolder name, which ShowConfigStruct, ShowMsgTypeDetail and
			// WriteFile read back.
			MsgTypeAllInfo[begin].Name = msgType;
			
			begin++;

			for ( int j=1;j<MsgStructCount;j++ )
			{
				this.MsgTypeAllInfo[begin] = new ConfigStruct();
				CopyConfigStruct(ref MsgTypeAllInfo[begin], MsgTypeStruct[j]);
				this.MsgTypeAllInfo[begin].ParentName = msgType;
				// Fields start from the template default, not from any value read from the user
				// file.
				this.MsgTypeAllInfo[begin].Value = MsgTypeStruct[j].DefaultValue;
				begin++;
			}
			this.MsgTypeInfoCount = begin;
		}		// 拷贝消息类型

		/// <summary>
		/// 将源配置赋予目标配置 以保证 即使某消息改变 也不对其他消息造成影响
		/// </summary>
		private void CopyConfigStruct(ref ConfigStruct dest, ConfigStruct source)
		{
			// ParentName and Value are overwritten by the caller right after this copy.
			dest.ParentName = source.ParentName;
			dest.Name = source.Name;
			dest.Alias = source.Alias;
			dest.Value = source.Value;
			dest.DefaultValue = source.DefaultValue;
			dest.Control = source.Control;
			// Hashtable is a reference type, so every copied field shares the template's display
			// table.
			dest.htShow = source.htShow;
		}		// 将源配置赋予目标配置

		/// <summary>
		/// 打开xml配置文件
		/// </summary>
		private bool OpenFile(string fileName, out System.IO.FileStream fileStream, out XmlElement root)
		{
			fileStream = null;
			root = null;
			XmlDocument doc = new XmlDocument();
			// With no resolver, DTDs and external entities referenced by the file are not fetched.
			doc.XmlResolver = null;
			try
			{
				// FileMode.Open throws if the file is missing; that is reported as a false result.
				fileStream = new System.IO.FileStream(fileName , System.IO.FileMode.Open);
				doc.Load(fileStream);
				root = doc.DocumentElement;
			}
			catch
			{
				// On failure, both outputs stay null and any opened stream is closed here.
				if ( fileStream != null )
					fileStream.Close();
				return false;
			}
			return true;
		}

#endregion 成员函数操作

		/// <summary>
		/// 将ConfigStruct 中的信息 显示到对应的界面元素中
		/// </summary>
		private void ShowConfigStruct()
		{
			// Entries without an alias still get a row, with a blank name, which keeps row index
			// equal to array index.
			ListViewItem[] baseItems = new ListViewItem[BaseConfigCount];
			for ( int i=0;i<BaseConfigCount;i++ )
			{
				// A combo entry shows the display text for its stored value; a value missing from
				// the table shows as blank.
				string showConten = BaseConfigStruct[i].Value;
				if ( BaseConfigStruct[i].Control == ConfigConstants.StrComboBox )
				{
					showConten = ShearchKeyFromHT( BaseConfigStruct[i].htShow, showConten );
				}
						
				baseItems[i] = new ListViewItem( new string[] {
																BaseConfigStruct[i].Alias,
																showConten
															}
												, -1);
			}
			listViewBase.Items.AddRange(baseItems);

			// Steps over whole blocks, so only header slots are read, and their names fill the
			// subfolder chooser.
			for ( int i=0;i<MsgTypeInfoCount;i+=MsgStructCount )
			{
				cmbSubChoose.Items.Add(this.MsgTypeAllInfo[i].Name);
			}
		}		// 将ConfigStruct 中的信息 显示到对应的界面元素中

#region 控件事件响应函数
		#region 基本配置列表选中后执行
		/// <summary>
		/// listViewBase allows multiple selection, so with several rows selected the last one
		/// handled sets the edit state.
		/// </summary>
		private void listViewBase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selectedItems = listViewBase.SelectedItems;
			foreach (ListViewItem item in selectedItems)
			{
				int index = item.Index;
				if ( index == -1)
					continue;
				string strName = item.SubItems[0].Text;
				string showValue = item.SubItems[1].Text;
				// The shown text is kept so that Modify can skip unchanged input and restore it
				// after a refused combo choice.
				btBaseMod.CurContent = showValue;
				btBaseMod.ListViewIndex = index;

				btBaseMod.Enabled=true;

				txbBaseName.Text = strName;

				DealBaseShow(strName, showValue);
			}
		}		// 基本配置列表选中后执行
		/// <summary>
		/// 基本配置列表选择 则会相应变化配置信息显示区域外观
		/// </summary>
		private void DealBaseShow(string alias, string showValue)
		{
			// If no entry matches the row index, control stays empty and the plain text panel is
			// shown.
			string control = "";
			Hashtable htShow = new Hashtable();
			int index = 0;
			// The entry of the selected row is used. Every base entry is listed in order, so the
			// row index matches the array slot, also for entries without an alias.
			foreach ( ConfigStruct config in this.BaseConfigStruct )
			{
				if ( index == btBaseMod.ListViewIndex )
				{
					control = config.Control;
					btBaseMod.Control = control;
					if ( control == ConfigConstants.StrComboBox )
						htShow = config.htShow;
					btBaseMod.ArrayIndex = index;
					break;
				}
				index ++;
			}
			// Only one of the three stacked panels is brought to the front, and its input is
			// cleared each time a row is selected.
			if ( ConfigConstants.StrFolderBrowsDialog == control )
			{
				panelBaseBrowse.BringToFront();
				txbBaseBrowse.Text = "";
			}
			else if ( ConfigConstants.StrComboBox == control )
			{
				panelBaseCmb.BringToFront();
				cmbBaseValue.Text = "请选择";
				cmbBaseValue.Items.Clear();
				ArrayList listKey = GetAllKeyFormHT(htShow);
				foreach ( string str in listKey )
				{
					cmbBaseValue.Items.Add(str);
				}
			}
			else
			{
				// Send ids are limited to AppIdLen characters; every other text entry allows up to
				// 1000.
				if ( ConfigConstants.StrTxbSendId == control )
				{
					txbBaseValue.MaxLength = ConfigConstants.AppIdLen;
				}
				else
				{
					txbBaseValue.MaxLength = 1000;
				}
				panelBaseTxb.BringToFront();
				txbBaseValue.Text = "";
			}
		}		// 基本配置列表选择 则会相应变化配置信息显示区域外观

		/// <summary>
		/// 基本配置 浏览按钮
		/// </summary>
		private void btBaseBrowse_Click(object sender, System.EventArgs e)
		{
			// The path goes only into the disabled text box; btBaseMod_Click reads it from there.
			DialogResult result = folderBrowserDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				txbBaseBrowse.Text = folderBrowserDialog1.SelectedPath;
			}
		}		// 基本配置 浏览按钮

		/// <summary>
		/// 基本配置 修改按钮
		/// </summary>
		private void btBaseMod_Click(object sender, System.EventArgs e)
		{
			// A control type outside the five handled below leaves showValue empty, so the change
			// is refused with the empty-content message.
			string showValue = "";
			string control = btBaseMod.Control;
			string oldString = btBaseMod.CurContent;
			if ( ConfigConstants.StrTxbSendId == control )
			{
				showValue = txbBaseValue.Text.Trim();
				// Validation runs only on changed text, so an unchanged value is accepted as it
				// is, without being checked again.
				if ( showValue != oldString )
				{
					bool result = VerifyAppId( showValue );
					if ( !result )
						return;
				}
			}
			else if ( ConfigConstants.StrTxbRecId == control )
			{
				showValue = txbBaseValue.Text.Trim();
				if ( showValue != oldString )
				{
					bool result = VerifyAppId( showValue, true );
					if ( !result )
						return;
				}
			}
			else if ( ConfigConstants.StrTxbNum == control )
			{
				showValue = txbBaseValue.Text.Trim();
				if ( showValue != oldString )
				{
					bool result = VerifyNumFormat( showValue );
					if ( !result )
						return;
				}
			}
			else if ( ConfigConstants.StrComboBox == control )
			{
				// With no selection, the old text is used again, so the method returns quietly at
				// the unchanged check below.
				if ( cmbBaseValue.SelectedIndex == -1 )
				{
					MessageBox.Show("请选择信息！");
					showValue = oldString;
				}
				else
				{
					showValue = cmbBaseValue.Text;
				}
			}
			else if ( ConfigConstants.StrFolderBrowsDialog == control )
			{
				showValue = txbBaseBrowse.Text.Trim();
			}

			// This check also covers a folder entry left empty because the user never browsed.
			if ( showValue == "" )
			{
				MessageBox.Show("信息内容不能为空！");
				return;
			}
			// Nothing is marked modified when the value equals the text already shown.
			if ( showValue == oldString )
				return;

			listViewBase.Items[btBaseMod.ListViewIndex].SubItems[1].Text = showValue;
			int pos = btBaseMod.ArrayIndex;
			// The list shows the display text, and the stored value is looked up from it. For
			// example, choosing Start stores start.
			if ( control == ConfigConstants.StrComboBox )
			{
				Hashtable htShow = BaseConfigStruct[pos].htShow;
				BaseConfigStruct[pos].Value = htShow[showValue].ToString();
			}
			else
			{
				BaseConfigStruct[pos].Value = showValue;
			}

			this.ModFlag = true;
		}		// 基本配置 修改按钮
		#endregion		// 基本配置列表选中后执行

		#region 子目录配置列表选中后执行
		/// <summary>
		/// listViewSub has MultiSelect off, so at most one row is handled.
		/// </summary>
		private void listViewSub_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rows are handled only once a subfolder is chosen, because DealSubShow needs
			// SubMsgIndex from that choice.
			if ( cmbSubChoose.Text == this.StrChooseMsg )
				return;
			ListView.SelectedListViewItemCollection selectedItems = listViewSub.SelectedItems;
			foreach (ListViewItem item in selectedItems)
			{
				int index = item.Index;
				if ( index == -1)
					continue;
				string strName = item.SubItems[0].Text;
				string showValue = item.SubItems[1].Text;
				btSubMod.CurContent = showValue;
				btSubMod.ListViewIndex = index;
				
				btSubMod.Enabled=true;

				txbSubName.Text = strName;
				
				DealSubShow(strName, showValue);
			}		
		}		// 子目录配置列表选中后执行

		/// <summary>
		/// 子目录配置列表选择 则会相应变化配置信息显示区域外观
		/// </summary>
		private void DealSubShow(string alias, string showValue)
		{
			string control="";
			Hashtable htShow = new Hashtable();
			// Rows skip fields without an alias, so the field is found by alias and not by row
			// number. With a repeated alias, the first one wins.
			for ( int i=btSubMod.SubMsgIndex;i<(btSubMod.SubMsgIndex+this.MsgStructCount);i++ )
			{
				ConfigStruct config = this.MsgTypeAllInfo[i];
				if ( config.Alias == alias )
				{
					control = config.Control;
					btSubMod.Control = control;
					if ( control == ConfigConstants.StrComboBox )
						htShow = config.htShow;
					// Unlike the base side, ArrayIndex here is an absolute slot in MsgTypeAllInfo.
					btSubMod.ArrayIndex = i;
					break;
				}
			}
			if ( ConfigConstants.StrFolderBrowsDialog == control )
			{
				panelSubBrowse.BringToFront();
				txbSubBrowse.Text = "";
				return;
			}

			if ( ConfigConstants.StrComboBox == control )
			{
				panelSubCmb.BringToFront();
				cmbSubValue.Text = "请选择";
				cmbSubValue.Items.Clear();
				ArrayList listKey = GetAllKeyFormHT(htShow);
				foreach ( string str in listKey )
				{
					cmbSubValue.Items.Add(str);
				}
			}
			else
			{
				if ( ConfigConstants.StrTxbSendId == control )
				{
					txbSubValue.MaxLength = ConfigConstants.AppIdLen;
				}
				else
				{
					txbSubValue.MaxLength = 1000;
				}
				panelSubTxb.BringToFront();
				txbSubValue.Text = "";
			}
		}		
		
		/// <summary>
		/// 子目录配置 浏览按钮
		/// </summary>
		private void btSubBrowse_Click(object sender, System.EventArgs e)
		{
			DialogResult result = folderBrowserDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				txbSubBrowse.Text = folderBrowserDialog1.SelectedPath;
			}
		}		// 子目录配置 浏览按钮

		/// <summary>
		/// 子目录配置 修改按钮
		/// </summary>
		private void btSubMod_Click(object sender, System.EventArgs e)
		{
			// Follows the same flow as btBaseMod_Click, but writes into MsgTypeAllInfo, and folder
			// paths must lie under ph.SendDir.
			string showValue="";
			string control = btSubMod.Control;
			string oldString = btSubMod.CurContent;
			if ( ConfigConstants.StrTxbSendId == control )
			{
				showValue = txbSubValue.Text.Trim();
				if ( showValue != oldString )
				{
					bool result = VerifyAppId( showValue );
					if ( !result )
						return;
				}

			}
			else if ( ConfigConstants.StrTxbRecId == control )
			{
				showValue = txbSubValue.Text.Trim();
				if ( showValue != oldString )
				{
					bool result = VerifyAppId( showValue, true );
					if ( !result )
						return;
				}
			}
			else if ( ConfigConstants.StrTxbNum == control )
			{
				showValue = txbSubValue.Text.Trim();
				if ( showValue != oldString )
				{
					bool result = VerifyNumFormat( showValue );
					if ( !result )
						return;
				}
			}
			else if ( ConfigConstants.StrComboBox == control )
			{
				if ( cmbSubValue.SelectedIndex == -1 )
				{
					MessageBox.Show("请选择信息！");
					showValue = oldString;
				}
				else
				{
					showValue = cmbSubValue.Text;
				}
			}
			else if ( ConfigConstants.StrFolderBrowsDialog == control )
			{
				showValue = txbSubBrowse.Text.Trim();
				// The path is normalized before it is compared with ph.SendDir.
				showValue = CommonFunc.Convert2UniformPath( showValue );
				try
				{
					// ph.GetSendEnv is called only while SendDir is still null.
					if ( ph.SendDir == null )
					{
						string sendEnv = null;
						ph.GetSendEnv(out sendEnv);
					}
					// The checks are ordered. For example, with SendDir "C:/a", the path "C:/a/b"
					// passes, "C:/b" fails the prefix test, and "C:/a" fails the equality test;
					// each refusal restores the old text.
					if ( ph.SendDir == "" )
					{
						MessageBox.Show("请先配置根目录！", "警告");
						showValue = oldString;
					}
					else if ( showValue != "" && showValue.IndexOf(ph.SendDir) != 0 )
					{
						MessageBox.Show("选择的路径应在根目录下！", "警告");
						showValue = oldString;
					}
					else if ( ph.SendDir == showValue )
					{
						MessageBox.Show("不能与根目录相同！", "警告");
						showValue = oldString;
					}
				}
				catch
				{
					MessageBox.Show("选择的路径应在根目录下！", "警告");
					showValue = oldString;
				}
			}
			
			if ( showValue == "" )
			{
				MessageBox.Show("信息内容不能为空！");
				return;
			}
			// Also catches refusals above that restored oldString, so neither the list nor the
			// array changes.
			if ( showValue == oldString )
				return;

			listViewSub.Items[btSubMod.ListViewIndex].SubItems[1].Text = showValue;
			int pos = btSubMod.ArrayIndex;
			if ( control == ConfigConstants.StrComboBox )
			{
				Hashtable htShow = this.MsgTypeAllInfo[pos].htShow;
				// pos is an absolute slot; see DealSubShow.
				this.MsgTypeAllInfo[pos].Value = htShow[showValue].ToString();
			}
			else
			{
				this.MsgTypeAllInfo[pos].Value = showValue;
			}
			this.ModFlag = true;
		}		// 子目录配置 修改按钮

		/// <summary>
		/// 子目录配置 显示子目录配置列表 
		/// </summary>
		private void cmbSubChoose_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// 删除选中的子目录时选择被清空
			if ( cmbSubChoose.SelectedItem == null )
				return;
			// Delete becomes available once a subfolder is chosen; Modify waits for a row of it.
			this.btSubDel.Enabled = true;
			this.btSubMod.Enabled = false;

			txbSubName.Text = "";
			txbSubValue.Text = "";
			listViewSub.Items.Clear();
			ShowMsgTypeDetail(cmbSubChoose.SelectedItem.ToString());
		}		// 子目录配置 显示子目录配置列表 

		/// <summary>
		/// 显示子目录配置列表
		/// </summary>
		private void ShowMsgTypeDetail(string msgType)
		{
			// pos stays 0 when no header matches, which selects the first block.
			int pos=0;
			for ( int i=0;i<this.MsgTypeInfoCount;i+=MsgStructCount )
			{
				if ( this.MsgTypeAllInfo[i].Name == msgType )
				{
					pos = i;
					break;
				}
			}
			btSubMod.SubMsgIndex = pos;

			// Sized from the template count of aliased fields; every block copies the template
			// aliases, so index ends at exactly this size.
			ListViewItem[] items = new ListViewItem[MsgStructShowCount];
			int index=0;
			// Starts after the header slot and stops before the next block's header.
			for ( int i=(pos+1);i<(pos+MsgStructCount);i++ )
			{
				if ( this.MsgTypeAllInfo[i].Alias != "" )
				{
					string showConten = this.MsgTypeAllInfo[i].Value;
					if ( this.MsgTypeAllInfo[i].Control == ConfigConstants.StrComboBox )
					{
						showConten = ShearchKeyFromHT( this.MsgTypeAllInfo[i].htShow, showConten );
					}
					items[index] = new ListViewItem ( new string[] { 
																	this.MsgTypeAllInfo[i].Alias,
																	showConten
																   }
													, -1 );
					index ++;
				}
			}
			listViewSub.Items.AddRange ( items );
		}		// 显示子目录配置列表

		/// <summary>
		/// 子目录配置 删除按钮
		/// </summary>
		private void btSubDel_Click(object sender, System.EventArgs e)
		{
			// Nothing happens while the chooser still shows the prompt.
			if ( cmbSubChoose.Text == this.StrChooseMsg )
				return;
			listViewSub.Items.Clear();
			cmbSubChoose.Items.Remove(cmbSubChoose.SelectedItem);
			cmbSubChoose.Text = this.StrChooseMsg;

			if ( cmbSubChoose.Items.Count == 0 )
			{
				btSubDel.Enabled = false;
			}

			// SubMsgIndex was set by ShowMsgTypeDetail when this subfolder was chosen, so the
			// block removed is the one that was shown.
			RemoveConfigStruct(btSubMod.SubMsgIndex, this.MsgStructCount);
			this.ModFlag = true;
		}		// 子目录配置 删除按钮
		
		/// <summary>
		/// 从信息配置列表中除去一个消息类型的配置
		/// </summary>
		private void RemoveConfigStruct(int pos, int len)
		{
			// Later blocks move down over the removed one. For example, with 15 slots in use and
			// len 5, deleting the block at 5 copies 10–14 to 5–9 and leaves 10 slots in use.
			for ( int i=pos+len;i<this.MsgTypeInfoCount;i++ )
			{
				this.MsgTypeAllInfo[i-len] = this.MsgTypeAllInfo[i];
			}
			// The only caller passes MsgStructCount as len, so the two amounts match; slots past
			// the new count are ignored.
			this.MsgTypeInfoCount -=  this.MsgStructCount;
		}		// 从信息配置列表中除去一个消息类型的配置

		/// <summary>
		/// 子目录配置 增加按钮
		/// </summary>
		private void btSubAdd_Click(object sender, System.EventArgs e)
		{
			// Surrounding spaces are trimmed before every check, and the trimmed name is stored.
			string newMsg = txbSubAdd.Text.Trim();
			if ( newMsg == "" )
			{
				MessageBox.Show("请填写子目录名称！");
				return;
			}
			// The name becomes an element name in the user config file.
			try
			{
				XmlConvert.VerifyNCName(newMsg);
			}
			catch
			{
				MessageBox.Show("子目录名称不合法！");
				return;
			}

			// Duplicates are checked without regard to case, because ReadUserConfig and the list
			// compare names the same way.
			for ( int i=0;i<cmbSubChoose.Items.Count;i++ )
			{
				if ( cmbSubChoose.Items[i].ToString().ToLower() == newMsg.ToLower() )
				{
					MessageBox.Show("该子目录信息已存在！", "警告");
					return;
				}
			}

			// The new block gets template defaults and goes after every existing block, in the
			// same order the chooser shows.
			AddMsgInfoCopyStruct(newMsg);
			this.ModFlag = true;
			listViewSub.Items.Clear();
			cmbSubChoose.Items.Add(newMsg);
			cmbSubChoose.Text = newMsg;
			txbSubAdd.Text = "";
		}		// 子目录配置 增加按钮
		#endregion
#endregion		// 控件事件响应函数

#region 哈希表操作
		/// <summary>
		/// Reverse lookup from a stored value to its display text, returning "" when none matches.
		/// If two display texts share a value, Hashtable enumeration order decides which one is
		/// returned.
		/// </summary>
		private string ShearchKeyFromHT(Hashtable ht, string htValue)
		{
			string strKey="";
			IDictionaryEnumerator iterator = ht.GetEnumerator();
			while( iterator.MoveNext() )
			{
				if ( iterator.Value.ToString() == htValue )
				{
					strKey = iterator.Key.ToString();
					break;
				}
			}
			return strKey;
		}

		/// <summary>
		/// Keys come out in Hashtable enumeration order, not in the order the show attribute lists
		/// them.
		/// </summary>
		private ArrayList GetAllKeyFormHT(Hashtable ht)
		{
			ArrayList list = new ArrayList();
			IDictionaryEnumerator iterator = ht.GetEnumerator();
			while( iterator.MoveNext() )
			{
				list.Add(iterator.Key);
			}
			return list;
		}

#endregion		// 哈希表操作

#region 写文件

		/// <summary>
		/// 写入Xml配置文件
		/// </summary>
		private bool WriteFile()
		{
			// The whole user file is rebuilt from the in-memory arrays, not patched.
			System.IO.FileStream fileStream=null;
			try
			{
				fileStream = new System.IO.FileStream(ConfigConstants.UserConfigFileName , System.IO.FileMode.Open);

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileStream);

				XmlElement root = doc.DocumentElement;
				// XmlElement.RemoveAll drops the root's attributes as well as its children.
				root.RemoveAll();


				XmlElement publicElem = null;
				XmlElement subElem = null;

				for (int i=0;i<this.BaseConfigCount;i++)
				{
					publicElem = doc.CreateElement(ConfigConstants.UserBaseNodeName);
					publicElem.SetAttribute( ConfigConstants.NameAttriName, BaseConfigStruct[i].Name);
					publicElem.SetAttribute( ConfigConstants.ValueAttriName, BaseConfigStruct[i].Value);
					root.AppendChild(publicElem);
				}

				for ( int i=0;i<this.MsgTypeInfoCount;i++ )
				{
					// Blocks are contiguous from slot 0, so every multiple of MsgStructCount is a
					// header and starts a new subfolder element.
					if ( i % MsgStructCount == 0 )
					{
						subElem = doc.CreateElement(ConfigConstants.UserMsgNodeName);
						subElem.SetAttribute( ConfigConstants.NameAttriName, MsgTypeAllInfo[i].Name);
						root.AppendChild(subElem);
					}
					else
					{
						// The tag comes from ParentName, which for copied fields is the subfolder
						// name; btSubAdd_Click accepts only names that are valid XML names.
						XmlElement elem = doc.CreateElement(this.MsgTypeAllInfo[i].ParentName);
						elem.SetAttribute(ConfigConstants.NameAttriName, this.MsgTypeAllInfo[i].Name);
						elem.SetAttribute(ConfigConstants.ValueAttriName, this.MsgTypeAllInfo[i].Value);
						subElem.AppendChild(elem);
					}
				}
				
				// The read stream is closed before Save, which reopens the same path for writing.
				fileStream.Close();
				doc.Save(ConfigConstants.UserConfigFileName);
			}
			catch ( Exception e )
			{
				MessageBox.Show ( "系统错误！\n" + e.Message );
				return false;
			}
			finally
			{
				if ( fileStream != null )
					fileStream.Close();
			}

			return true;
		}		// 写入Xml配置文件
#endregion		// 写文件

#region 校验
		/// <summary>
		/// 节点号校验 多个节点时使用
		/// </summary>
		private bool VerifyAppId(string appId, bool multiFlag)
		{
			// The only caller passes multiFlag true; with false, the input is refused outright.
			string[] appIds;
			bool result;
			try
			{
				appIds = appId.Split(ConfigConstants.ChooseSplit);
				result = false;

				// Split always returns at least one part. Each part must pass the single-id length
				// check, so an empty part, such as after a trailing separator, fails.
				if ( multiFlag && appIds.Length > 0 )
				{
					foreach ( string strId in appIds )
					{
						result = VerifyAppId(strId);
						if ( !result )
							return false;
					}
				}
				else
				{
					MessageBox.Show("节点Id格式不正确！");
					return false;
				}
			}
			catch
			{
				MessageBox.Show("多个接收Id之间应以\"" + ConfigConstants.ChooseSplit + "\"号分隔！");
				return false;
			}
			return true;
		}		// 节点号校验

		/// <summary>
		/// 节点号校验 单个节点时使用
		/// </summary>
		private bool VerifyAppId(string appId)
		{
			// Only the length is checked, not the characters.
			int length = appId.Length;
			if (length != ConfigConstants.AppIdLen)
			{
				MessageBox.Show( "Id必须为" + ConfigConstants.AppIdLen.ToString() + "位");
				return false;
			}
			return true;
		}		// 节点号校验

		/// <summary>
		/// 校验输入内容是否为数字
		/// </summary>
		private bool VerifyNumFormat(string putStr)
		{
			// A result equal to CommonFunc.String2NumErro is treated as unparseable input.
			double num = CommonFunc.String2Double ( putStr );
			
			if ( num == CommonFunc.String2NumErro )
			{
				MessageBox.Show("输入内容格式不正确，应为数字！");
				return false;
			}
			// Zero and negative numbers are refused; for example, input that parses to 0 or to -3
			// fails here.
			if ( num <= 0 )
			{
				MessageBox.Show("输入参数应大于0！");
				return false;
			}

			return true;
		}		// 校验输入内容是否为数字
#endregion		// 校验
	}
}
