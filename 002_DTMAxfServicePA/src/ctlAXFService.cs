/*
 * Builds and runs the parameter page. Initialize lays out one rounded group box for each group in
 * the area description and one row for each parameter found in the data set. A row holds a label,
 * a value box or list, an optional unit label and a status picture, and its controls are recorded
 * in m_ActXItemList. The order of that list is the index used by the other methods:
 * DisplayValueByIndex writes hex text for a fixed set of IDs, the Enter key path looks up the
 * write menu of the row's group, and the copy button turns header and row values into clipboard
 * text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using ModuleBaseActiveX;

namespace DTMAxfServicePA
{
	public class ctlAXFService : baseActiveXPage
	{
		private System.Windows.Forms.Panel panel1;
		private ModuleControls.SCButton btnCopy;
		private System.ComponentModel.Container components;

		// fields
		protected int Current_Label_Width = 150;
		private const int CONST_VALUE_WIDTH = 90;
		private const int CONST_UNIT_WIDTH = 70;
		private const int CONST_STATUS_WIDTH = 20;
		private const int CONST_CONTL_HEIGHT = 20;
		/// <summary>
		/// Layout constants are in pixels; rows are CONST_CONTL_HEIGHT tall and their tops are
		/// CONST_CONTL_HEIGHT + CONST_SPERATOR = 32 apart.
		/// </summary>
		private const int CONST_SPERATOR = 12;
		private const int CONST_NARROW_SEPERATOR = 5;
		private bool   m_bInitialized;
		/// <summary>
		/// The area description is kept so GetWriteMenu can search it after Initialize.
		/// </summary>
		private BelneDor.ObmeniaArea m_ObmeniaAreaDesc;

		/// <summary>
		/// Set from outside; when it is null, the copy leaves out the header block.
		/// </summary>
		public ModAXFService m_modParent;


		public ctlAXFService()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
 

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ctlAXFService";
			this.Size = new System.Drawing.Size(560, 536);
			
			this.Resize += new EventHandler(this.OnCtrl_Resize);
		}
		#endregion

		public void Initialize(SDKTYPELIBLib.ISDKManager pSDKManager, 
			BelneDor.SdkActXParList argParList, BelneDor.ObmeniaArea argActXItemList, 
			ArrayList argLblList)
		{
			// The page is built only once; a null parameter list returns before setting the flag,
			// so a later call can still build it.
			if (m_bInitialized == true) return;
			if (argParList == null) return;

			if (m_ActXItemList == null)
				m_ActXItemList = new ArrayList();

			m_ObmeniaAreaDesc = argActXItemList;
			this.panel1 = new Panel();
			panel1.AutoScroll = true;
			// A bottom scroll margin of one row height leaves space below the last control.
			panel1.AutoScrollMargin = new System.Drawing.Size(0, CONST_CONTL_HEIGHT);
			panel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = this.Size;
			panel1.TabIndex = 1;
			panel1.Click +=new EventHandler(panel1_Click);
			
			m_SDKManager = pSDKManager;
			m_DataSet = argParList;
			m_LabelList = argLblList;

			// Suspend Layout
			this.SuspendLayout();
			BelneDor.ParInfo pInfo;
			int verticalPos = 0;
			BelneDor.ActXItemEntry e;

			// Graphics taken from the window handle, used only to measure label text and disposed
			// after the loop.
			System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle);

			foreach (object item in argActXItemList)
			{
				// Only ObmeniaGroup items produce controls; other entries are skipped.
				if (item is BelneDor.ObmeniaGroup) 
				{
					// The first row starts below the group caption, at 20 + 5 = 25 pixels.
					int startTop = CONST_CONTL_HEIGHT + CONST_NARROW_SEPERATOR;
					int horizonPos = CONST_SPERATOR;
					BelneDor.ObmeniaGroup p = (BelneDor.ObmeniaGroup)item;
					string lbl = "";

					// The title is the first label whose ID equals the group name, or empty when
					// none matches.
					foreach (BelneDor.LabelInfo linfo in m_LabelList)
					{
						if (linfo.ID == p.Name)
						{
							lbl = linfo.Data;
							break;
						}
					}
					ModuleControls.SCGroupBox scGBtl = new ModuleControls.SCGroupBox();
					scGBtl.BackgroundColor = System.Drawing.Color.Transparent;
					scGBtl.Name = p.Name;
					scGBtl.BorderColor = System.Drawing.Color.MediumBlue;
					scGBtl.RoundCorners = 10;
					scGBtl.ShadowControl = false;
					scGBtl.Text = lbl;
					scGBtl.SuspendLayout();

					foreach (BelneDor.ActXItemID entry in p)
					{
						pInfo = m_DataSet.GetItemByID (entry.ParNameID);
						// A parameter missing from the data set gets no row and no entry in
						// m_ActXItemList.
						if (pInfo == null) continue;

						horizonPos = CONST_SPERATOR;
						
						System.Windows.Forms.Label lbuf = new Label();
						lbuf.Name = "lbl" + entry.ParNameID;
						lbuf.Location = new System.Drawing.Point(horizonPos, startTop);
						lbuf.Text = argParList.GetItemByID(entry.ParNameID).Label;
						System.Drawing.SizeF size = g.MeasureString(lbuf.Text, this.Font);
						System.Drawing.Size labelTextSize = size.ToSize();

						if (labelTextSize.Width > Current_Label_Width)
							Current_Label_Width = labelTextSize.Width;

						lbuf.Size = new System.Drawing.Size(Current_Label_Width, CONST_CONTL_HEIGHT);
	                    horizonPos += Current_Label_Width;
						Label ubuf = null;
						TextBox tbuf = null;
					    ComboBox cbuf = null;
						
						// A text box is used when the variable type is default or the parameter is
						// not writeable; every other parameter gets a drop-down list.
						if (pInfo.VariableType == BelneDor.TVariableType.VARIABLETYPE_DEFAULT ||
							(pInfo.Status & BelneDor.TStatusType.PS_WRITEABLE) == 0 )
						{
							tbuf = new ModuleControls.SCTextBox();
							tbuf.Location = new System.Drawing.Point(horizonPos + CONST_NARROW_SEPERATOR, startTop);
							tbuf.Name = "txt" + entry.ParNameID;
							// Non-default types reach this branch only when read-only and get a
							// 90-wide box with no unit. Default byte arrays and strings get a
							// 126-wide box. Other default types get 90 plus a unit label after it.
							if (pInfo.VariableType != BelneDor.TVariableType.VARIABLETYPE_DEFAULT)
							{
								tbuf.Size = new System.Drawing.Size( CONST_VALUE_WIDTH, CONST_CONTL_HEIGHT);
							}
							else if (pInfo.Type == BelneDor.TValueType.VALTYPE_BYTEARRAY ||
								pInfo.Type == BelneDor.TValueType.VALTYPE_STRING)
							{
								tbuf.Size = new System.Drawing.Size(126, CONST_CONTL_HEIGHT);
							}
							else
							{
								tbuf.Size = new System.Drawing.Size(CONST_VALUE_WIDTH, CONST_CONTL_HEIGHT);
								ubuf = new Label();
								ubuf.Location= new System.Drawing.Point(tbuf.Location.X + CONST_VALUE_WIDTH + CONST_NARROW_SEPERATOR, startTop);
								ubuf.Name = "unit" + entry.ParNameID;
								ubuf.Size = new System.Drawing.Size(CONST_UNIT_WIDTH, CONST_CONTL_HEIGHT);
							}
							
							// ReadOnly follows the writeable flag.
							if ((pInfo.Status & BelneDor.TStatusType.PS_WRITEABLE) != 0)
							{
								tbuf.ReadOnly = false;
							}
							else
							{
								tbuf.ReadOnly = true;
							}
							tbuf.BorderStyle = BorderStyle.None;
							tbuf.ForeColor = System.Drawing.Color.Black;
						}
						else
						{
							cbuf = new ComboBox();
						
							cbuf.Location = new System.Drawing.Point(horizonPos + CONST_NARROW_SEPERATOR, startTop);
							cbuf.Name = "cmb" + entry.ParNameID;
							cbuf.Size = new System.Drawing.Size(107, CONST_CONTL_HEIGHT);
							cbuf.DropDownStyle = ComboBoxStyle.DropDownList;

							BelneDor.EnumRange r = pInfo.EnumRange;
							// The first caption is preselected; without a range the list stays
							// empty.
							if (r != null)
							{
								for (int j = 0; j < r.Count; j++)
								{
									cbuf.Items.Add(r.GetCaptionByIndex(j));
								}
								cbuf.SelectedIndex = 0;
							}
						}

                        // Advances by a fixed 90 + 70 + 2*5 = 170 whichever control was placed.
                        // Example with label width 150: horizonPos 12 becomes 162, the value sits
                        // at 167, then 332, the status sits at 332 + 12 + 5 = 349, and the row
                        // ends at 369.
                        horizonPos += (CONST_VALUE_WIDTH + CONST_UNIT_WIDTH + 2 * CONST_NARROW_SEPERATOR);
						//edit Status
						PictureBox sbuf = new PictureBox();
						sbuf.Location = new System.Drawing.Point(horizonPos + CONST_SPERATOR + CONST_NARROW_SEPERATOR, startTop);
						sbuf.Name = "status" + entry.ParNameID;
						sbuf.Size = new System.Drawing.Size(CONST_STATUS_WIDTH, CONST_CONTL_HEIGHT);
						horizonPos = sbuf.Location.X + CONST_STATUS_WIDTH;
						// Ties the parameter ID to its row controls; ValResID is the text box or
						// list that the display and copy code read later.
						e = new BelneDor.ActXItemEntry(entry.ParNameID);
						e.LabelResID = lbuf;
						e.StatusResID = sbuf;
												
						scGBtl.Controls.Add(lbuf);
						if (tbuf != null)
						{
							scGBtl.Controls.Add(tbuf);
							e.ValResID = tbuf;
							// Text boxes and lists share the lost-focus and Enter handlers; only
							// the change event differs.
							tbuf.LostFocus += new EventHandler(this.OnCtrl_LostFocus);
							tbuf.TextChanged +=new EventHandler(this.OnTextBox_TextChanged);
							tbuf.KeyPress += new KeyPressEventHandler(this.OnEnter_Press);
						}
						else if (cbuf != null)
						{
							scGBtl.Controls.Add(cbuf);
							e.ValResID = cbuf;
							cbuf.LostFocus +=new EventHandler(this.OnCtrl_LostFocus);
							cbuf.SelectedIndexChanged +=new EventHandler(this.OnComboBox_SelChanged);
							cbuf.KeyPress += new KeyPressEventHandler(this.OnEnter_Press);
						}
						if (ubuf != null)
						{
							scGBtl.Controls.Add(ubuf);
							e.UnitResID = ubuf;
						}
						if (sbuf != null)
							scGBtl.Controls.Add(sbuf);

						scGBtl.spTextBox = true;

						// Entries are added in build order, so an entry's index is its position
						// across all groups.
						m_ActXItemList.Add(e);
						startTop += CONST_CONTL_HEIGHT + CONST_SPERATOR;
					}
					scGBtl.Location = new System.Drawing.Point(2 * CONST_SPERATOR, verticalPos);
					// Width is the end of the last row built plus 5, and height is the next row
					// top; two rows give 25 + 2*32 = 89. A group with no rows is 17 by 25.
					scGBtl.Size = new System.Drawing.Size(horizonPos + CONST_NARROW_SEPERATOR, startTop);
					scGBtl.ResumeLayout(false);
					panel1.Controls.Add(scGBtl);
					// The next group starts 24 pixels below this one.
					verticalPos += startTop + 2 * CONST_SPERATOR;
				}
			}
			
			g.Dispose();

			this.btnCopy = new ModuleControls.SCButton();
			this.btnCopy.Active = true;
			this.btnCopy.ButtonStyle = ModuleControls.SCButton.ButtonStyles.RoundEdges;
			this.btnCopy.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnCopy.GradientStyle = ModuleControls.SCButton.GradientStyles.BackwardDiagonal;
			this.btnCopy.HoverBorderColor = System.Drawing.Color.WhiteSmoke;
			this.btnCopy.HoverColorA = System.Drawing.Color.Gray;
			this.btnCopy.HoverColorB = System.Drawing.Color.White;
			// The copy button sits 12 pixels below the last group.
			this.btnCopy.Location = new System.Drawing.Point(130, verticalPos + CONST_SPERATOR);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnCopy.NormalColorA = System.Drawing.Color.Gray;
			this.btnCopy.NormalColorB = System.Drawing.Color.WhiteSmoke;
			this.btnCopy.Size = new System.Drawing.Size(150, 28);
			this.btnCopy.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.Medium;
			this.btnCopy.Text = "Copy to Clipboard";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);

			panel1.Controls.Add(this.btnCopy);
			
			this.Controls.Add(this.panel1);
			// Sizes the panel to the current control size now that it exists.
			OnCtrl_Resize(this, EventArgs.Empty);

			// Resume Layout
			this.ResumeLayout ( false );

			m_bInitialized = true;
		}

		public void Disconnect()
		{
			// Once m_DataSet is null, OnEnter_Press and btnCopy_Click return without acting.
			m_DataSet = null;
			m_SDKManager = null;
		}

		protected string GetWriteMenu(Control sender)
		{
			// Matches the group box that holds the control, since Initialize gave each box its
			// group's name.
			foreach (object item in m_ObmeniaAreaDesc)
			{
				BelneDor.ObmeniaGroup p = item as BelneDor.ObmeniaGroup;
				if (p != null && p.Name == sender.Parent.Name)
				{
					return p.WriteMenu;
				}
			}
			//top level is a write option block
			if (m_ObmeniaAreaDesc.Name == sender.Parent.Name) 
				return m_ObmeniaAreaDesc.WriteMenu;
			
			// Empty when neither a group nor the top-level area matches; OnEnter_Press then skips
			// the write.
			return "";
		}

		protected override void OnEnter_Press(object sender, KeyPressEventArgs e)
		{
			// Only the Enter key triggers a write.
			if (e.KeyChar != (char)Keys.Enter) return;

			if ( m_ActXItemList == null || m_DataSet == null)
				return;

			if ( sender is Control) 
			{
				Control ctrl = (Control) sender;
				string sMenu = GetWriteMenu(ctrl);
				if ( sMenu != string.Empty)
				{
					// The write menu is stored before the base handler is called.
					m_strWriteMenu = sMenu;
					base.OnEnter_Press(sender, e);
				}
			}
		}

		delegate void CopyClipboardDelegate(Object sender, EventArgs e);
		
		protected override void DisplayValueByIndex(int nCtrlIndex, BelneDor.ParInfo pInfo)
		{
			// These parameter IDs are shown as zero-padded hex instead of through the base
			// display.
			switch (pInfo.NameID)
			{
			case "trans1_test31":
			case "trans1_test32":
			case "trans1_test33":
			case "trans1_test78_element1":
			case "trans1_test78_element2":
			case "trans1_test78_element3":
			case "trans1_test78_element4":
			case "trans1_test79_element1":
			case "trans1_test79_element2":
			case "trans1_test79_element3":
			case "trans1_test79_element4":
			case "trans1_test80":
			case "trans1_test82_element1":
			case "trans1_test82_element2":
			case "trans1_test82_element3":
			case "trans1_test82_element4":
			case "trans1_test82_element5":
			case "trans1_test82_element6":
			case "trans1_test82_element7":
			case "trans1_test82_element8":
				BelneDor.ActXItemEntry e = 
					(BelneDor.ActXItemEntry)m_ActXItemList[nCtrlIndex];

				if (e == null) break;
				
				string stringValue = "";
				try
				{
					// Two hex digits per byte: ByteLength 2 builds "0x{0:X4}", so 255 shows as
					// 0x00FF. If the X format rejects the value, the text stays empty.
					stringValue = String.Format("0x{0:X" + (2 * pInfo.ByteLength) + "}", pInfo.Value);
				}
				catch{}
				e.ValResID.Text = stringValue;
				DisplayParameterStatusByIndex(nCtrlIndex, pInfo);
				break;
			default:
				base.DisplayValueByIndex(nCtrlIndex, pInfo);
				break;
			}
		}

		private void OnCtrl_Resize(object sender, System.EventArgs e)
		{
			Control theControl = (Control)sender;
			if (panel1 != null)
			{
				// Height is the control height minus 20 but never below 20; width is 5 less than
				// the control's when the control is wider than 20.
				panel1.Height = theControl.Height - CONST_CONTL_HEIGHT > 0 ?
					theControl.Height-CONST_CONTL_HEIGHT: CONST_CONTL_HEIGHT;

				panel1.Width = theControl.Width - CONST_CONTL_HEIGHT > 0 ?
					theControl.Width - CONST_NARROW_SEPERATOR: CONST_CONTL_HEIGHT;
			}
		}

		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			// When raised from another thread, the call is posted to the control's thread with
			// BeginInvoke, which returns without waiting.
			if (this.InvokeRequired)
			{
				CopyClipboardDelegate d = new CopyClipboardDelegate(btnCopy_Click);
				this.BeginInvoke(d, new object[] {sender, e});
				return;
			}


			if (m_DataSet == null) return;
			System.Windows.Forms.IDataObject objClipboard = new DataObject();
			string cpyString = "";
			
			if (m_modParent != null)
			{
				BelneDor.HeaderReader header = m_modParent.m_header;
				// Header parameters come first, one line each: label left-aligned in 20
				// characters, then the value in 13, ended with CRLF. Enumerations use their text
				// form instead of the raw value.
				for (int id = 0; id < header.Size; id++)
				{
					BelneDor.ParInfo pd = header.GetItemAtIndex(id);
					if (pd.VariableType == BelneDor.TVariableType.VARIABLETYPE_ENUMERATION)
						cpyString += String.Format("{0,-20:s}\t, {1,-13:s}\r\n", pd.Label, pd.PrintToString());
					else
						cpyString += String.Format("{0,-20:s}\t, {1,-13:s}\r\n", pd.Label, pd.Value.ToString());
				}
			}

			// Row values come from the text shown in each value control, except bit enumerations,
			// which use the parameter value.
			for (int id = 0; id < m_ActXItemList.Count; id ++)
			{
				BelneDor.ActXItemEntry e1 = 
					(BelneDor.ActXItemEntry)m_ActXItemList[id];
				
				BelneDor.ParInfo pd = m_DataSet.GetItemByID(e1.NameID) ;
				if (pd != null)
				{
					if (pd.VariableType == BelneDor.TVariableType.VARIABLETYPE_BITENUMERATION)
					{
						// Bit-enumeration values are written as a bit field: the value in hex, then one
						// True/False line for each enum entry, true when its bit is set.
						cpyString += String.Format("{0,-15:s}\t, 0x{1:X4}\r\n", pd.Label, pd.Value);
						BelneDor.EnumRange r = pd.EnumRange;
						for (int k = 0; k < r.Count; k++)
						{
							if ((r.GetValueByIndex(k) & pd.Value2Int64()) > 0)
								cpyString += String.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", r.GetCaptionByIndex(k), "True");
							else
								cpyString += String.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", r.GetCaptionByIndex(k), "False");
						}
					}
					else if (pd.Unit != String.Empty)
						cpyString += String.Format("{0,-15:s}\t, {1,-13:s}, {2:s}\r\n", 
							pd.Label, e1.ValResID.Text, pd.Unit);
					else
						cpyString += String.Format("{0,-15:s}\t, {1,-13:s}\r\n", 
							pd.Label, e1.ValResID.Text);
				}
			}
			try
			{
				// Any clipboard failure is swallowed, so a failed copy shows no message.
				objClipboard.SetData(DataFormats.Text, true, cpyString);
				Clipboard.SetDataObject(objClipboard, true);
			}
			catch (Exception)
			{
			}
		}

		private void panel1_Click(object sender, System.EventArgs e)
		{
			// A click on empty panel area moves focus to the panel.
			panel1.Focus();
		}
	}
}
