/*
 * WinForms control that shows text produced by an EJXEJANEXTReader in a read-only rich text box
 * and lets the user copy it to the clipboard or save it as CSV. Initialize must be called after
 * construction; it takes the parameter list, parent module and reader and subscribes to the
 * reader's events. When the reader reports a communication state of 0, the buttons are enabled and
 * the reader's rTextString is copied into the text box; any other state disables them. Buttons sit
 * MARGIN_BTN above the bottom edge, and the text box height is the control height minus
 * MARGIN_TXT.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using ModuleControls;
using BelneDor;
using ServiceCommonUtils;
using DTMEjxEjanextService2PA;

namespace DTMEjxEjanextService1PA
{
	/// <summary>
	// 	Module control for Smart Device Module Service: EJXEJANEXTService1
	// 	該モジュールコントロールは、PC-Windows-OS上で動作かつマイクロソフト.ＮＥＴに
	// 	より記述されている。
	// 	DeviceMasterⅡ 製品から呼び出され表示される。
	//	(コントロールのロードやコントロールの閉じる/終了する動作に反応する場合は、別途 Handler を記述することで実装できます)
	/// </summary>
	/// 
	public class ctlEJXEJANEXTService1 : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// At the designed height of 476, buttons land at y 406 and the text box is 346 tall.
		/// </summary>
		private const int MARGIN_BTN = 70;
		private const int MARGIN_TXT = 130;

		protected modEJXEJANEXTService1 m_modParent;	//	メインのモジュール

		protected BelneDor.ParList m_parList;		//	パラメータリスト
		/// <summary>
		/// Searched by UpdateParamStatusDisplay; entries are cast to ActXItemEntry and matched on
		/// NameID.
		/// </summary>
		private System.Collections.ArrayList m_ActXItemList;

		public EJXEJANEXTReader m_deviceReader;

		private System.Windows.Forms.Panel panel1;
		
		private ModuleControls.SCButton btnPrint;
		private ModuleControls.SCButton btnRead;
		private System.Windows.Forms.RichTextBox rTxtMessage;
		private ModuleControls.SCButton btnCSV;
		private System.ComponentModel.Container components = null;

		//コンストラクタ
		public ctlEJXEJANEXTService1()
		{
			InitializeComponent();
			m_ActXItemList = new ArrayList();

		}//ctlEJXEJANEXTService1
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			if ( m_parList != null )
			{
				m_parList = null;
			}
			if ( m_deviceReader != null )
			{
				m_deviceReader = null;
			}
			if( m_ActXItemList != null)
			{
				m_ActXItemList.Clear();
				m_ActXItemList = null;
			}
			base.Dispose( disposing );
		}

		#region このセクションのコードは、Windows フォーム デザイナでの必要なメソッドです。
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容は、 
		/// コード エディタを使用して変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCSV = new ModuleControls.SCButton();
			this.rTxtMessage = new System.Windows.Forms.RichTextBox();
			this.btnRead = new ModuleControls.SCButton();
			this.btnPrint = new ModuleControls.SCButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMinSize = new System.Drawing.Size(620, 476);
			this.panel1.Controls.Add(this.btnCSV);
			this.panel1.Controls.Add(this.rTxtMessage);
			this.panel1.Controls.Add(this.btnRead);
			this.panel1.Controls.Add(this.btnPrint);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(620, 476);
			this.panel1.TabIndex = 3;
			// 
			// btnCSV
			// 
			this.btnCSV.Active = true;
			this.btnCSV.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Round;
			this.btnCSV.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnCSV.GradientStyle = ModuleControls.SCButton.GradientStyles.Linear;
			this.btnCSV.HoverBorderColor = System.Drawing.Color.White;
			this.btnCSV.HoverColorA = System.Drawing.Color.Gray;
			this.btnCSV.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnCSV.Location = new System.Drawing.Point(338, 414);
			this.btnCSV.Name = "btnCSV";
			this.btnCSV.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnCSV.NormalColorA = System.Drawing.Color.Gray;
			this.btnCSV.NormalColorB = System.Drawing.Color.White;
			this.btnCSV.Size = new System.Drawing.Size(150, 28);
			this.btnCSV.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnCSV.TabIndex = 11;
			this.btnCSV.Text = "Save to CSV";
			this.btnCSV.Click += new System.EventHandler(this.btnCSV_Click);
			// 
			// rTxtMessage
			// 
			this.rTxtMessage.Location = new System.Drawing.Point(40, 37);
			this.rTxtMessage.Name = "rTxtMessage";
			this.rTxtMessage.ReadOnly = true;
			this.rTxtMessage.Size = new System.Drawing.Size(508, 345);
			this.rTxtMessage.TabIndex = 10;
			this.rTxtMessage.Text = "";
			// 
			// btnRead
			// 
			this.btnRead.Active = true;
			this.btnRead.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Round;
			this.btnRead.Enabled = false;
			this.btnRead.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnRead.GradientStyle = ModuleControls.SCButton.GradientStyles.Linear;
			this.btnRead.HoverBorderColor = System.Drawing.Color.White;
			this.btnRead.HoverColorA = System.Drawing.Color.Gray;
			this.btnRead.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnRead.Location = new System.Drawing.Point(458, 388);
			this.btnRead.Name = "btnRead";
			this.btnRead.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnRead.NormalColorA = System.Drawing.Color.Gray;
			this.btnRead.NormalColorB = System.Drawing.Color.White;
			this.btnRead.Size = new System.Drawing.Size(90, 28);
			this.btnRead.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnRead.TabIndex = 8;
			this.btnRead.Text = "Read";
			this.btnRead.Visible = false;
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Active = true;
			this.btnPrint.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Round;
			this.btnPrint.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnPrint.GradientStyle = ModuleControls.SCButton.GradientStyles.Linear;
			this.btnPrint.HoverBorderColor = System.Drawing.Color.White;
			this.btnPrint.HoverColorA = System.Drawing.Color.Gray;
			this.btnPrint.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnPrint.Location = new System.Drawing.Point(111, 414);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnPrint.NormalColorA = System.Drawing.Color.Gray;
			this.btnPrint.NormalColorB = System.Drawing.Color.White;
			this.btnPrint.Size = new System.Drawing.Size(150, 28);
			this.btnPrint.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnPrint.TabIndex = 6;
			this.btnPrint.Text = "Copy to Clipboard";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// ctlEJXEJANEXTService1
			// 
			this.Controls.Add(this.panel1);
			this.Name = "ctlEJXEJANEXTService1";
			this.Size = new System.Drawing.Size(620, 476);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// argReader must not be null, since handlers are attached at once; each call adds another
		/// pair of handlers, so calling twice makes each reader event run twice.
		/// </summary>
		public void Initialize(BelneDor.ParList argParList, modEJXEJANEXTService1 modParent, EJXEJANEXTReader argReader)
		{
			/*接続されたデバイスも分析したパラメータリストのオブジェクトを使用すること */
			m_parList = argParList;

			/*　モジュールのパラメータを保存する　*/
			m_modParent = modParent;

			m_deviceReader = argReader;
			m_deviceReader.commStateChange += new OnCommStateChange(this.btnEnable_Disable);
			m_deviceReader.updateParam += new BelneDor.OnUpdateParam( ParamUpdateHandler );

			// Positions depend on ClientSize at this moment; resizeControl repeats the same
			// arithmetic for later sizes.
			btnPrint.Location = new System.Drawing.Point( btnPrint.Location.X, this.ClientSize.Height - MARGIN_BTN );
			btnCSV.Location = new System.Drawing.Point( btnCSV.Location.X, this.ClientSize.Height - MARGIN_BTN );
			this.rTxtMessage.Size = new System.Drawing.Size(this.rTxtMessage.Size.Width,this.ClientSize.Height - MARGIN_TXT );

			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ctlEJXEJANEXTService1_Paint);

		}//Initialize

		public void ParamUpdateHandler( object sender, BelneDor.ReaderEventArgs msg )
		{
			// Use for single parameter update, with updating all ActXparam_change method 
			BelneDor.ParInfo parInfo = (BelneDor.ParInfo)msg.Message;
			UpdateParamDisplay( parInfo.NameID, parInfo );

		}//ParamUpdateHandler
		// status display
		public void UpdateParamStatusDisplay(string nameID,BelneDor.ParInfo pInfo)
		{
			int itemListIndex = -1;
			BelneDor.ActXItemEntry entry = null;
			// If no entry matches, entry still holds the last one examined, but the itemListIndex
			// check below returns first; with an empty list entry stays null and is never
			// dereferenced.
			for(int i=0; i<m_ActXItemList.Count; i++)
			{
				entry = (BelneDor.ActXItemEntry)(m_ActXItemList[i]);
				if(entry.NameID==nameID)
				{
					itemListIndex = i;
					break;
				}
			}
			if(itemListIndex < 0 || entry.StatusResID==null)
			{
				return ;
			}
			// PS_INVALID is checked first, so a value that is both invalid and locked shows the
			// red !.
			if((pInfo.Status & BelneDor.TStatusType.PS_INVALID)>0)
			{
				entry.StatusResID.Text = "!";
				entry.StatusResID.ForeColor = Color.Red;
				entry.ValResID.ForeColor = Color.Red;
			}
			else if((pInfo.Status & BelneDor.TStatusType.PS_LOCKED)>0)
			{
				entry.StatusResID.Text = "*";
				entry.StatusResID.ForeColor = Color.Blue;
				entry.ValResID.ForeColor = Color.Black;
			}
			else
			{
				entry.StatusResID.Text = "";
				entry.ValResID.ForeColor = Color.Black;
			}
		}//UpdateParamStatusDisplay
		public void UpdateParamDisplay( string nameID, BelneDor.ParInfo pInfo )
		{
		}//UpdateParamDisplay


		public void resizeControl(int width, int height) 
		{
			btnCSV.Location = new System.Drawing.Point(btnCSV.Location.X , height - MARGIN_BTN );
			btnPrint.Location = new System.Drawing.Point(btnPrint.Location.X , height - MARGIN_BTN );
			this.rTxtMessage.Height = height - MARGIN_TXT;
		}

		private void btnEnable_Disable(object sender, AsyncStatusEventArgs e)
		{
			if ( e.AsyncStatusType == TAsyncStatusEventArg.EVNTARG_OTHERS )
			{
				// Convert.ToByte throws if the message is outside 0 to 255 or cannot be converted.
				if( System.Convert.ToByte(e.Message) == 0)
				{
					btnPrint.Enabled = true;
					btnRead.Enabled = true;
					btnCSV.Enabled = true;
					enterRichText();
				}
				else
				{
					btnPrint.Enabled = false;
					btnRead.Enabled = false;
					btnCSV.Enabled = false;
				}
			}
		}

		private void enterRichText()
		{
			this.rTxtMessage.Text = m_deviceReader.rTextString;
		}

		private delegate void CopyClipboardDelegate(object sender, System.EventArgs e);

		#region Event Handlers

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Copy takes only the selection, so all text is selected first, and it stays selected
			// afterwards.
			rTxtMessage.SelectAll();
			rTxtMessage.Copy();
		}//btnPrint_Click()

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			if(m_deviceReader != null)
			{
				m_deviceReader.OnDTMClosing();
			}
		}//btnExit_Click



		private void btnRead_Click(object sender, System.EventArgs e)
		{

			if(m_deviceReader != null)
			{
				m_deviceReader.OnRead_Click();
			}
		}

		#endregion

		private void ctlEJXEJANEXTService1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			this.panel1.Refresh();
		}

		private void btnCSV_Click(object sender, System.EventArgs e)
		{
			// Both buttons are disabled during the synchronous save and re-enabled only after
			// SaveToCSVFile returns.
			btnPrint.Enabled = false;
			btnCSV.Enabled = false;

			FileWriter writer = new FileWriter();
			writer.SaveToCSVFile(this.rTxtMessage.Text);

			btnPrint.Enabled = true;
			btnCSV.Enabled = true;
		}
	}
}
