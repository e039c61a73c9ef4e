/*
 * Builds a scrollable panel of read-only parameter rows grouped into titled boxes, and keeps their
 * values, units, labels and visibility current as parameter updates arrive. Initialize runs once.
 * For each ObmeniaGroup it creates an SCGroupBox with a label, a value text box and a unit control
 * per item, and records them as ActXItemEntry objects in m_ActXItemList. DisplayParameterByID and
 * UpdateParamDisplay find an entry by NameID and send the ParInfo to the plain-value or
 * enumeration display methods according to its variable type. In the NE107 layout, items whose ID
 * contains "status" get an icon and a shortened text. The full status text is kept in statusLists,
 * keyed by the control's Y position, and is shown in mouse-over tooltips.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using ModuleControls;
using BelneDor;
using SDKTYPELIBLib;

namespace ElteNex
{
	/// <summary>
	/// Initialize must run before the display and update methods, because they search
	/// m_ActXItemList, which only Initialize fills.
	/// </summary>
	public class ctlParameterView : System.Windows.Forms.UserControl, IActXDisplayParameter
	{
		/// <summary>
		/// Row geometry in pixels: a label line of CONST_CONTL_HEIGHT sits over a value and unit
		/// line, so each row step is 20 * 2 + 5 + 12 = 57.
		/// </summary>
		private const int CONST_VALUE_WIDTH = 90;
		private const int CONST_UNIT_WIDTH = 100;
		/// <summary>
		/// Side of the square status icons, used for both the ImageList size and the PictureBox
		/// size.
		/// </summary>
		private const int CONST_STATUS_HEIGHT_WIDTH = 32;
		private const int CONST_CONTL_HEIGHT = 20;
		private const int CONST_SPERATOR = 12;
		private const int CONST_NARROW_SEPERATOR = 5;

        private const int CONST_STATUS_X_POSITION = 20;				// 状態値表示の左の始点
		private const int CONST_STATUS_SUMMARY_X_POSITION = 200;		// 計器状態アイコン表示の左の始点
		/// <summary>
		/// Not const, so its value is read each time Initialize creates a label.
		/// </summary>
		protected int Current_Label_Width = 190;							// 文字列表示のデフォルトカラム幅
		private const int CONST_STATUS_WIDTH = 70;							// 状態値表示の左の始点

		// refer from Program 
		private SDKTYPELIBLib.ISDKManager m_SDKManager = null;

		// Parameters Values  
		private BelneDor.SdkActXParList m_ParCollection = null;
		/// <summary>
		/// LabelInfo entries; Initialize matches their ID against a group name to find the group
		/// box title.
		/// </summary>
		private ArrayList m_LabelList = null;

		// Display parameter combo box 
		private ArrayList m_ActXItemList = null;

		/// <summary>
		/// Set only at the end of Initialize and never cleared, so Disconnect does not allow a
		/// second Initialize.
		/// </summary>
		private bool m_bInitialized = false;		// to avoid initializing with the data list more than once

		private System.Windows.Forms.Panel panel1;
		private ModuleControls.SCGroupBox groupBox1;
		/// <summary>
		/// Chooses the layout in Initialize and enables the status handling in UpdateParamDisplay
		/// and ReOrganizeViewList.
		/// </summary>
		private bool isNE107 = false;
		/// <summary>
		/// Created only in the NE107 branch of Initialize, as are condensedStatus and
		/// statusIndicatortltp; otherwise they stay null.
		/// </summary>
		private ImageList statusIconList;
		private CondensedStatus condensedStatus;
		private ToolTip statusIndicatortltp;
		/// <summary>
		/// Full status texts, one slot for each Y band that searchIndex4StatusLists returns, read
		/// back by the mouse-over handlers.
		/// </summary>
		private string[] statusLists;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Captured in Initialize from the control's window; ChangeFontSize uses only the X value.
		/// </summary>
		private float m_DpiX, m_DpiY;

		public ctlParameterView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
            m_bInitialized = false;
			// Created empty here, so lookups on a control that has not been initialized find
			// nothing and return.
			m_ActXItemList = new ArrayList();
            panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);

			isNE107 = false;
			// Eleven slots, matching indexes 0 to 10 from searchIndex4StatusLists.
			statusLists = new string[11];
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
			}
			// Only drops the references to the parameter list and the SDK manager; neither object
			// is disposed here.
			if(m_ParCollection != null)
			{
				m_ParCollection = null;
			}
			if(m_SDKManager != null)
			{
				m_SDKManager = null;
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
			this.components = new System.ComponentModel.Container();
			this.Font = new System.Drawing.Font("Arial",9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new ModuleControls.SCGroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMargin = new System.Drawing.Size(0, 10);
			this.panel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.Location = new System.Drawing.Point(7, 14);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(270, 255);
			this.panel1.TabIndex = 1;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			//
			// groupBox1
			//
			this.groupBox1.BackgroundColor = System.Drawing.SystemColors.Control;
			this.groupBox1.BackgroundGradientColor = System.Drawing.SystemColors.Control;
			this.groupBox1.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.None;
			this.groupBox1.BorderColor = System.Drawing.Color.MediumBlue;
			this.groupBox1.BorderThickness = 1F;
			this.groupBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
			this.groupBox1.GroupImage = null;
			this.groupBox1.GroupTitle = "The Grouper";
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.PaintGroupBox = false;
			this.groupBox1.RoundCorners = 10;
			this.groupBox1.ShadowColor = System.Drawing.SystemColors.ControlDark;
			this.groupBox1.ShadowControl = false;
			this.groupBox1.ShadowThickness = 3;
			this.groupBox1.Size = new System.Drawing.Size(280, 277);
			this.groupBox1.spTextBox = false;
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			//
			// ctlParameterView
			//
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctlParameterView";
			this.Size = new System.Drawing.Size(280, 285);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region implementation of IActXDisplayParameter

		#region public void Disconnect()
		/// <summary>
		/// Drops only the SDK and parameter references. The built controls, m_ActXItemList and
		/// m_bInitialized stay as they are. ReOrganizeViewList reads m_ParCollection, so it relies
		/// on Disconnect not having been called.
		/// </summary>
		public void Disconnect()
		{
			m_ParCollection = null;
			m_SDKManager = null;
		}
		#endregion

		/// <summary>
		/// Divides the size by the display's X DPI relative to 96. At 96 dpi the size is unchanged;
		/// at 120 dpi a 9-point font becomes 9 / 1.25 = 7.2 points. The result is always Arial,
		/// whatever the family of f.
		/// </summary>
		private Font ChangeFontSize(Font f)
		{
			return new Font("Arial", f.Size / (m_DpiX / 96.0f));
		}


		#region public void Initialize(
		/// <summary>
		/// Later calls return at once. Groups are stacked down panel1 from posY 0, each followed by
		/// a 24-pixel gap. Items that are not ObmeniaGroup are skipped, and argActXItemList itself
		/// is not kept.
		/// </summary>
		public void Initialize(
			SDKTYPELIBLib.ISDKManager	pSDKManager,
			BelneDor.SdkActXParList		argParList,
			ArrayList					argActXItemList,			// list of ActXItem
			ArrayList					argLblList,				// list of label
			bool isNE107)
		{
			if (m_bInitialized == true)
				return;			// if already initialized, do nothing
			m_SDKManager = pSDKManager;
			m_ParCollection = argParList;
			m_LabelList = argLblList;
			this.isNE107 = isNE107;
			
			// Paired with ResumeLayout at the end, so the many control additions do not trigger
			// layout passes one by one.
			this.SuspendLayout();
			int posY = 0;

			BelneDor.ActXItemEntry aItemResource;

			// Reading Handle creates the window handle if it does not exist yet, so the DPI comes
			// from the actual display.
			Graphics gr = Graphics.FromHwnd(this.Handle);
			m_DpiX = gr.DpiX;		// display dpi X
			m_DpiY = gr.DpiY;		// display dpi Y
			gr.Dispose();

			// Starts every slot empty, so tooltips show no text until a status value arrives for
			// that band.
			for(int i = 0; i < statusLists.Length; i++){
				statusLists[i] = "";
			}

			// Resizes the panel, the group box and the control first. The five icons are then
			// added in the order GetStatusIconFromValue indexes them: good, failure, function
			// check, maintenance, out of specification.
			if(isNE107){		// 計器状態情報にも対応できるようにup
				modifyContentsPosition4NE107(isNE107);
				statusIconList = new ImageList(components);
				statusIconList.ImageSize = new Size(CONST_STATUS_HEIGHT_WIDTH, CONST_STATUS_HEIGHT_WIDTH);
				Bitmap bm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.Good_24.ico"));
				statusIconList.Images.Add(bm);
				bm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.Namur_Failure_32.ico"));
				statusIconList.Images.Add(bm);
				bm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.Namur_Function_check_32.ico"));
				statusIconList.Images.Add(bm);
				bm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.Namur_Maintenance_required_32.ico"));
				statusIconList.Images.Add(bm);
				bm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.Namur_Out_of_specification_32.ico"));
				statusIconList.Images.Add(bm);

				condensedStatus = new CondensedStatus();

				statusIndicatortltp = new ToolTip(components);
				// The tooltip appears without delay, stays for 10 seconds and also shows while the
				// form is inactive.
				statusIndicatortltp.InitialDelay = 0;
				statusIndicatortltp.AutoPopDelay = 10000;
				statusIndicatortltp.ShowAlways = true;

				#region processing for NE107
	
				foreach(object aItem in argActXItemList)
				{
					if(aItem is BelneDor.ObmeniaGroup)
					{
						// The displaying position of each parvar list is set initial value 25
						int posHeight4NE107 = 25;
		
						BelneDor.ObmeniaGroup part = 
							(BelneDor.ObmeniaGroup)aItem;

						// The title is the Data of the first LabelInfo whose ID equals the group
						// name; with no match the box gets an empty title.
						string msgText = "";
						foreach(BelneDor.LabelInfo label in m_LabelList){
							if(label.ID == part.Name){
								msgText = label.Data;
								break;
							}
						}
		
						// set the each parvar list group name  title
						ModuleControls.SCGroupBox gpBx =
							new ModuleControls.SCGroupBox();
						gpBx.BackgroundColor = Color.Transparent; // my colors, set to your likings
						gpBx.Name = part.Name;	// set the GropBox name
						gpBx.BorderColor = System.Drawing.Color.MediumBlue;
						gpBx.RoundCorners = 10;
						gpBx.ShadowControl = false;
						gpBx.Text = msgText; // set the each parvar list group name  title
						gpBx.SuspendLayout();
						gpBx.Paint +=new PaintEventHandler(grpBox_Paint);

						// display parvar items
						foreach(BelneDor.ActXItemID itemListID in part)
						{
							// Case-sensitive substring test. A status item puts its label and text
							// box at the same point and does not advance posHeight4NE107, so the
							// next item starts at the same Y until ReOrganizeViewList moves the
							// rows.
							if(HasString(itemListID.ParNameID, "status")){
								#region 計器状態(MeasureStatus, XMTSTATUS)
								Label aLabel = new Label();
								aLabel.Name = "lbl" + itemListID.ParNameID;
								aLabel.Location	= new Point(CONST_STATUS_WIDTH, posHeight4NE107);
								aLabel.Size =	new Size(Current_Label_Width, CONST_CONTL_HEIGHT);

								TextBox aText = new ModuleControls.SCTextBox();
								aText.Location	= new Point(CONST_STATUS_WIDTH, posHeight4NE107);
								aText.Name = "txt" + itemListID.ParNameID;
								aText.Size = new Size(210, CONST_CONTL_HEIGHT);
								aText.ReadOnly = true;
								aText.BorderStyle = BorderStyle.None;
								aText.ForeColor	= Color.Black;
								aText.BackColor	= SystemColors.Control;
								aText.Parent	= gpBx;		// SCGroubBox
								this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
								// Keeps the text box above the label that shares its location.
								aText.BringToFront();
								// Both the text box and the icon resolve their tooltip from
								// statusLists by their own Y position.
								aText.MouseMove += new MouseEventHandler(status4Text_onMouseMove);

								PictureBox aPicture = new PictureBox();
								aPicture.Location = new Point(185, posHeight4NE107);
								aPicture.Name = "unit" + itemListID.ParNameID;
								aPicture.Size = new Size(CONST_STATUS_HEIGHT_WIDTH, CONST_STATUS_HEIGHT_WIDTH);
								aPicture.MouseMove += new MouseEventHandler(status_onMouseMove);

								gpBx.Controls.Add(aLabel);
								gpBx.Controls.Add(aText);
								gpBx.Controls.Add(aPicture);
								gpBx.spTextBox = true;
						
								// The entry's position in m_ActXItemList is the index that the
								// display methods receive. Here UnitResID is a PictureBox, which
								// DisplayStatusEnumByIndex checks for.
								aItemResource = new BelneDor.ActXItemEntry(itemListID.ParNameID);
								aItemResource.LabelResID = aLabel;
								aItemResource.ValResID = aText;
								aItemResource.UnitResID = aPicture;
								m_ActXItemList.Add(aItemResource);
								#endregion
							} else {
								#region その他項目(during measurement, LifeData)
								Label aLabel = new Label();
								aLabel.Name = "lbl" + itemListID.ParNameID;
								aLabel.Location	= new Point(CONST_STATUS_WIDTH, posHeight4NE107);
								aLabel.Size =	new Size(Current_Label_Width, CONST_CONTL_HEIGHT);
								aLabel.Font = ChangeFontSize(aLabel.Font);

								TextBox aText = new ModuleControls.SCTextBox();
								// The value and unit sit one label line lower: 25 + 5 + 20 = 50
								// for the first row of a group.
								aText.Location	= new Point(CONST_STATUS_WIDTH, posHeight4NE107 + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT);
								aText.Name = "txt" + itemListID.ParNameID;
								aText.Size = new Size(CONST_VALUE_WIDTH, CONST_CONTL_HEIGHT);
								aText.ReadOnly = true;
								aText.BorderStyle = BorderStyle.None;
								aText.ForeColor	= Color.Black;
								aText.BackColor	= SystemColors.Control;
								aText.Parent	= gpBx;		// SCGroubBox

								Label aLabelUnit = new Label();
								aLabelUnit.Location	= new Point(165, posHeight4NE107 + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT);
								aLabelUnit.Name = "unit" + itemListID.ParNameID;
								aLabelUnit.Size = new Size(CONST_UNIT_WIDTH, CONST_CONTL_HEIGHT);

								gpBx.Controls.Add(aLabel);
								gpBx.Controls.Add(aText);
								gpBx.Controls.Add(aLabelUnit);
								gpBx.spTextBox = true;
						
								aItemResource = new BelneDor.ActXItemEntry(itemListID.ParNameID);
								aItemResource.LabelResID = aLabel;
								aItemResource.ValResID = aText;
								aItemResource.UnitResID = aLabelUnit;
								m_ActXItemList.Add(aItemResource);

								// Advances one 57-pixel step, so the second ordinary row's label
								// is at Y 82.
								posHeight4NE107 += CONST_CONTL_HEIGHT * 2 + CONST_NARROW_SEPERATOR + CONST_SPERATOR;
								#endregion
							}
						}
						// The box is as tall as the final offset: three ordinary rows give 25 + 3
						// * 57 = 196, and the next group starts at posY + 196 + 24.
						gpBx.Location = new Point(0, posY);
						gpBx.Size = new Size(370, posHeight4NE107);
						gpBx.ResumeLayout(false);
						
						panel1.Controls.Add(gpBx);
						posY += posHeight4NE107 + 24;
					}
				}
				#endregion
			}else{

			// The standard layout works like the NE107 branch, but with no status rows, labels at
			// X 12, units at X 107 and 226-pixel-wide boxes.
			foreach(object aItem in argActXItemList)
			{
				if(aItem is BelneDor.ObmeniaGroup)
				{
					// The displaying position of each parvar list is set initial value 25
					int posHeight = 25;
		
					BelneDor.ObmeniaGroup part = 
						(BelneDor.ObmeniaGroup)aItem;

					string msgText = "";
					foreach(BelneDor.LabelInfo label in m_LabelList){
						if(label.ID == part.Name){
							msgText = label.Data;
							break;
						}
					}
		
					// set the each parvar list group name  title
					ModuleControls.SCGroupBox gpBx =
						new ModuleControls.SCGroupBox();
					gpBx.BackgroundColor = Color.Transparent; // my colors, set to your likings
					gpBx.Name = part.Name;	// set the GropBox name
					gpBx.BorderColor = System.Drawing.Color.MediumBlue;
					gpBx.RoundCorners = 10;
					gpBx.ShadowControl = false;
					gpBx.Text = msgText; // set the each parvar list group name  title
					gpBx.SuspendLayout();
					gpBx.Paint +=new PaintEventHandler(grpBox_Paint);

					// display parvar items
					foreach(BelneDor.ActXItemID itemListID in part)
					{
						Label aLabel = new Label();
						aLabel.Name = "lbl" + itemListID.ParNameID;
						aLabel.Location	= new Point(CONST_SPERATOR, posHeight);
						aLabel.Size =	new Size(Current_Label_Width, CONST_CONTL_HEIGHT);
						aLabel.Font = ChangeFontSize(aLabel.Font);

						TextBox aText = new ModuleControls.SCTextBox();
						aText.Location	= new Point(CONST_SPERATOR, posHeight + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT);
						aText.Name = "txt" + itemListID.ParNameID;
						aText.Size = new Size(CONST_VALUE_WIDTH, CONST_CONTL_HEIGHT);
						aText.ReadOnly = true;
						aText.BorderStyle = BorderStyle.None;
						aText.ForeColor	= Color.Black;
						aText.BackColor	= SystemColors.Control;
						aText.Parent	= gpBx;		// SCGroubBox

						Label aLabelUnit = new Label();
						aLabelUnit.Location	= new Point(107, posHeight + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT);
						aLabelUnit.Name = "unit" + itemListID.ParNameID;
						aLabelUnit.Size = new Size(CONST_UNIT_WIDTH, CONST_CONTL_HEIGHT);

						gpBx.Controls.Add(aLabel);
						gpBx.Controls.Add(aText);
						gpBx.Controls.Add(aLabelUnit);
						gpBx.spTextBox = true;
						
						aItemResource = new BelneDor.ActXItemEntry(itemListID.ParNameID);
						aItemResource.LabelResID = aLabel;
						aItemResource.ValResID = aText;
						aItemResource.UnitResID = aLabelUnit;
						m_ActXItemList.Add(aItemResource);

						// Same 57-pixel step as in the NE107 layout.
						posHeight += CONST_CONTL_HEIGHT * 2 + CONST_NARROW_SEPERATOR + CONST_SPERATOR;
					}
					gpBx.Location = new Point(0, posY);
					gpBx.Size = new Size(226, posHeight);
					gpBx.ResumeLayout(false);
					
					panel1.Controls.Add(gpBx);
					posY += posHeight + 24;
				}
			}
			}
			this.ResumeLayout(false);
			// Set last, so an exception during building leaves the control able to try Initialize
			// again.
			m_bInitialized = true;
		}
		#endregion
		
		#region public void DisplayParameterByID(
        /// <summary>
        /// Linear search on an exact NameID, where the first match wins. Unknown IDs are ignored.
        /// varNewValue is cast straight to ParInfo, so any other type throws InvalidCastException.
        /// Variable types other than default and enumeration leave the controls unchanged.
        /// </summary>
        public void DisplayParameterByID(
			string nameID,			// parameter name
			Object varNewValue		//	Value	
            )
		{
			// Search data index
			int nCtrlIndex = -1;
			for(int i = 0; i < m_ActXItemList.Count; i++)
			{
				if( ((BelneDor.ActXItemEntry)m_ActXItemList[i]).NameID == nameID)
				{
					nCtrlIndex = i;
					break;
				}
			}
			if(nCtrlIndex < 0) return;		// search fale...

			BelneDor.ParInfo info = ((BelneDor.ParInfo)varNewValue);
			if(info.VariableType == BelneDor.TVariableType.VARIABLETYPE_DEFAULT)
			{
				DisplayValueByIndex(nCtrlIndex, info);
			}
			else if(info.VariableType == BelneDor.TVariableType.VARIABLETYPE_ENUMERATION)
			{
				//  If comBox, list plane index search, dispaly list		
				DisplayValEnumByIndex(nCtrlIndex, info);
			}
		}
		#endregion
			
		#region protected void DisplayValEnumByIndex(
		/// <summary>
		/// A ComboBox gets the index that the enum range finds for the value; a TextBox gets the
		/// caption. A null caption keeps the previous text. Default-type values return early and
		/// are left to DisplayValueByIndex.
		/// </summary>
		protected void DisplayValEnumByIndex(
			int		nCtrlIndex,
			BelneDor.ParInfo	pInfo)
		{
			if(nCtrlIndex < 0) return;
			if(pInfo.VariableType == BelneDor.TVariableType.VARIABLETYPE_DEFAULT)
				return;

			// Get Resource of Control
			BelneDor.ActXItemEntry  aResource = (BelneDor.ActXItemEntry)m_ActXItemList[nCtrlIndex];

			if(aResource != null && aResource.ValResID is ComboBox)
			{
				ComboBox aCombo = (ComboBox)aResource.ValResID;
				aCombo.SelectedIndex = pInfo.EnumRange.GetIndexByValue(pInfo.Value2Int64());
			}
			else if(aResource != null && aResource.ValResID is TextBox)
			{
				string strText = pInfo.EnumRange.GetCaptionByValue(pInfo.Value2Int64());
				if(strText != null)
				{
					aResource.ValResID.Text = strText;
				}
			}
		}
		#endregion

		#region protected void DisplayStatusEnumByIndex(
		/// <summary>
		/// Only rows whose unit control is a PictureBox, the NE107 status rows, are changed. The
		/// box text, just set to the full caption by DisplayValEnumByIndex, becomes the icon
		/// tooltip and goes into statusLists. The box then keeps only the text before the first ':'
		/// or ' -' plus "...", so "Failure: sensor" becomes "Failure...". A separator at position 0
		/// does not count. The icon is updated even when the caption is null.
		/// </summary>
		protected void DisplayStatusEnumByIndex(
			int		nCtrlIndex,
			BelneDor.ParInfo	pInfo)
		{
			if(nCtrlIndex < 0) return;
			if(pInfo.VariableType == BelneDor.TVariableType.VARIABLETYPE_DEFAULT)
				return;

			// Get Resource of Control
			BelneDor.ActXItemEntry  aResource = (BelneDor.ActXItemEntry)m_ActXItemList[nCtrlIndex];

			if(aResource != null && aResource.ValResID is ComboBox)
			{
				return;
			}
			else if(aResource != null && aResource.UnitResID is PictureBox)
			{
				string strText = pInfo.EnumRange.GetCaptionByValue(pInfo.Value2Int64());
				if(strText != null)
				{
					statusIndicatortltp.SetToolTip(aResource.UnitResID, aResource.ValResID.Text);
					statusIndicatortltp.Active = true;
					storeStatusFromPosition(aResource.ValResID.Location, aResource.ValResID.Text);

					if(strText.IndexOf(":") > 0){
						aResource.ValResID.Text = strText.Substring(0, strText.IndexOf(":")) + "...";
					}else if(strText.IndexOf(" -") > 0){
						aResource.ValResID.Text = strText.Substring(0, strText.IndexOf(" -")) + "...";
					}else{
						aResource.ValResID.Text = strText;
					}
				}
				((PictureBox)aResource.UnitResID).Image = GetStatusIconFromValue(pInfo.Value2Int64());
			}
		}
		#endregion

		/// <summary>
		/// Texts for positions outside every band are dropped.
		/// </summary>
		private void storeStatusFromPosition(Point p, string status){
			int index = searchIndex4StatusLists(p);
			if(index < 0){
				return;
			}
			statusLists[index] = status;
		}

		/// <summary>
		/// Maps a Y coordinate inside the parent group box to a slot. Band 0 spans 79 to 145 and
		/// each later band is 57 pixels wide, the same as the row step. For example, Y 146 to 202
		/// gives 1 and Y 260 gives 3. Y below 79 or above 715 gives -100. Controls in different
		/// groups at the same Y share a slot.
		/// </summary>
		private int searchIndex4StatusLists(Point p){
			if((p.Y >= 79) && (p.Y <= 145)){
				return 0;
			}else if((p.Y >= 146) && (p.Y <= 202)){
				return 1;
			}else if((p.Y >= 203) && (p.Y <= 259)){
				return 2;
			}else if((p.Y >= 260) && (p.Y <= 316)){
				return 3;
			}else if((p.Y >= 317) && (p.Y <= 373)){
				return 4;
			}else if((p.Y >= 374) && (p.Y <= 430)){
				return 5;
			}else if((p.Y >= 431) && (p.Y <= 487)){
				return 6;
			}else if((p.Y >= 488) && (p.Y <= 544)){
				return 7;
			}else if((p.Y >= 545) && (p.Y <= 601)){
				return 8;
			}else if((p.Y >= 602) && (p.Y <= 658)){
				return 9;
			}else if((p.Y >= 659) && (p.Y <= 715)){
				return 10;
			}else{
				return -100;
			}
		}

		#region public void DisplayValueByIndex(
		/// <summary>
		/// Only negative indexes are rejected, so nCtrlIndex must come from a search of
		/// m_ActXItemList. DisplayFormat is placed into a composite format: if it is ":F2", the
		/// format is "{0:F2}" and 3.14159 shows as "3.14". The unit text is written at the same
		/// time.
		/// </summary>
		public void DisplayValueByIndex(
			int		nCtrlIndex,
			BelneDor.ParInfo	pInfo)
		{
			if(nCtrlIndex < 0) return;
			// Get Resource of Control
			BelneDor.ActXItemEntry  aResource = (BelneDor.ActXItemEntry)m_ActXItemList[nCtrlIndex];

			if(aResource != null )
			{
				aResource.ValResID.Text = string.Format("{0"+pInfo.DisplayFormat+"}", pInfo.Value);
				aResource.UnitResID.Text = pInfo.Unit;
			}
		}
		#endregion

		#region public void UpdateParamDisplay(
		/// <summary>
		/// Dispatches on observeItem. A label change sets the label to Label plus ':'. A value or
		/// display-value change re-renders by variable type, and in NE107 mode enumerations also
		/// take the status path. A unit change re-renders only default-type values. A status change
		/// shows or hides the row from Validity and re-lays out all rows. Arrays and collections
		/// are ignored.
		/// </summary>
		public void UpdateParamDisplay(
			string			nameID,			// parameter name
			Object			varNewValue,	//	Value
			int				observeItem		//	Check
			)
		{
			BelneDor.ParInfo varInfo = ((BelneDor.ParInfo)varNewValue);

			// Collection cannot resolve. Only values handles at this time.
			if(varInfo is BelneDor.DDArray || varInfo is BelneDor.DDCollection) 
				return;

			// Search data index
			int nCtrlIndex = -1;
			// Holds the last entry examined, so after a miss it is not a match; the early return
			// below covers that case.
			BelneDor.ActXItemEntry  aResource = null;
			for(int i = 0; i < m_ActXItemList.Count; i++)
			{
				aResource = (BelneDor.ActXItemEntry)m_ActXItemList[i];
				if(aResource.NameID == nameID)
				{
					nCtrlIndex = i;
					break;
				}
			}
			if(nCtrlIndex < 0) return;			// search fale...

			// Not display will release
			if(observeItem == (int)TAttributeType.attributeLabel && aResource.LabelResID != null)
			{
				aResource.LabelResID.Text = varInfo.Label + ":";
			}


			// Display parameter renew
			if(observeItem == (int)TAttributeType.attributeValue || observeItem == (int)TAttributeType.attributeDisplayValue)
			{
				if(varInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
				{  
					DisplayValueByIndex(nCtrlIndex, varInfo);
				}
				else if(varInfo.VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
				{
					DisplayValEnumByIndex(nCtrlIndex, varInfo);
					// 計器状態の場合のみ
					if(isNE107){
						// Must follow DisplayValEnumByIndex, which writes the full caption that
						// the status path saves before shortening it.
						DisplayStatusEnumByIndex(nCtrlIndex, varInfo);
					}
				}
			}
			// Units renewal
			else if(observeItem == (int)TAttributeType.attributeUnit)
			{
				if(varInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
				{
					// DisplayValueByIndex writes the unit together with the value, so a unit
					// change re-renders both.
					DisplayValueByIndex(nCtrlIndex, varInfo);
				}
			}
			// Visibility(?)
			else if(observeItem == (int)TAttributeType.attributeStatus && aResource != null)
			{
				aResource.LabelResID.Visible = varInfo.Validity;
				aResource.ValResID.Visible = varInfo.Validity;
				aResource.UnitResID.Visible = varInfo.Validity;
				// Every status change re-stacks the whole list, not only the row that changed.
				this.ReOrganizeViewList();
			}
		}
		#endregion

		#region public void ReOrganizeViewList()
		/// <summary>
		/// Closes the gaps left by hidden rows. Each row whose parameter is valid in
		/// m_ParCollection keeps its X and moves to the next 57-pixel slot of its group. Invalid
		/// rows keep their old position and take no slot.
		/// </summary>
		public void ReOrganizeViewList()
		{
			//Search first label
			BelneDor.ActXItemEntry  aResource = null;
			int nCtrlIndex = 0;

			// Reads entry 0 without a count check, so this throws when the list is empty. Each
			// group box lays out its own rows from its top, where Initialize put the first label
			// (25), with the value row one label row lower.
			aResource = (BelneDor.ActXItemEntry)m_ActXItemList[0];

			BelneDor.ParInfo varInfo;
			int yLabel = 25;
			int yValue = yLabel + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT;
			Control group = aResource.LabelResID.Parent;
			
			groupBox1.SuspendLayout();

			for(int j =0; j < m_ActXItemList.Count; j++)
			{
				// item rearrangement
				aResource = (BelneDor.ActXItemEntry)m_ActXItemList[j];
				// Entries are in creation order, with each group's entries contiguous, so a change
				// of parent marks the next group and resets the slots to 25 and 50.
				if(aResource.LabelResID.Parent != group){
					group = aResource.LabelResID.Parent;
					yLabel = 25;
					yValue = yLabel + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT;
				}
				varInfo = m_ParCollection.GetItemByID(aResource.NameID);
				if(varInfo.Validity)
				{

					// Status items exist only in the NE107 layout; elsewhere an ID with "status" is
					// an ordinary row, as Initialize built it.
					if(isNE107 && HasString(aResource.NameID, "status")){
						// A status row takes no slot and is placed above the current slot. After
						// two rows, yLabel 139 and yValue 164 put the icon at Y 95 and the text at
						// Y 107. Its label is hidden and the text narrows to 70 pixels at X 270.
						aResource.LabelResID.Location = new Point(CONST_STATUS_SUMMARY_X_POSITION, yLabel - CONST_STATUS_HEIGHT_WIDTH - CONST_SPERATOR);
						aResource.LabelResID.Visible = false;
						aResource.ValResID.Location = new Point(270, yValue - CONST_NARROW_SEPERATOR - CONST_CONTL_HEIGHT * 2 - CONST_SPERATOR);
						aResource.ValResID.Size = new Size(CONST_VALUE_WIDTH - 20, CONST_CONTL_HEIGHT);
						aResource.UnitResID.Location = new Point(CONST_STATUS_X_POSITION, yLabel - CONST_STATUS_HEIGHT_WIDTH - CONST_SPERATOR);
						aResource.UnitResID.BringToFront();
			
						// The tooltip is reset to the box's current, possibly shortened, text; the
						// mouse-over handlers replace it with the full text from statusLists.
						statusIndicatortltp.SetToolTip(aResource.UnitResID, aResource.ValResID.Text);
						statusIndicatortltp.Active = true;
					}else{
						aResource.LabelResID.Location = new Point(aResource.LabelResID.Location.X, yLabel);
						aResource.ValResID.Location = new Point(aResource.ValResID.Location.X, yValue);
						aResource.UnitResID.Location = new Point(aResource.UnitResID.Location.X, yValue);

						yLabel =  yLabel + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT * 2 +  CONST_SPERATOR;
						yValue =  yValue + CONST_NARROW_SEPERATOR + CONST_CONTL_HEIGHT * 2 +  CONST_SPERATOR;
					}
					nCtrlIndex++;
				}
			} // for j
			groupBox1.ResumeLayout(false);
			// Repaints the control so the moved rows show at once.
			Refresh();
		}
		#endregion

		/// <summary>
		/// Enlarges the panel, the group box and the control to hold the 370-pixel-wide NE107 group
		/// boxes; passing false changes nothing.
		/// </summary>
		public void modifyContentsPosition4NE107(bool isNE107)
		{
			if(isNE107){
				this.panel1.AutoScrollMargin = new System.Drawing.Size(0, 10);
				this.panel1.Location = new System.Drawing.Point(7, 14);
				this.panel1.Size = new System.Drawing.Size(390, 390);
				//
				// groupBox1
				//
				this.groupBox1.Location = new System.Drawing.Point(0, 0);
				this.groupBox1.Size = new System.Drawing.Size(400, 412);
				// 
				// ctlParameterView
				//
				this.Size = new System.Drawing.Size(400, 420);
				
				Refresh();
			}
		}
		#endregion

		/// <summary>
		/// Resolves the slot from the icon's Y within its group, so an icon at Y 95 reads slot 0.
		/// Setting the tooltip on every move keeps it in step with the latest stored text.
		/// </summary>
		private void status_onMouseMove(object sender, System.Windows.Forms.MouseEventArgs e){
			PictureBox p = (PictureBox)sender;
			int index = searchIndex4StatusLists(p.Location);
			if(index < 0){
				return;
			}
			string msg = statusLists[index];

			statusIndicatortltp.SetToolTip(p, msg);
			statusIndicatortltp.Active = true;
		}

		/// <summary>
		/// Same lookup as for the icon, keyed by the text box's Y position.
		/// </summary>
		private void status4Text_onMouseMove(object sender, System.Windows.Forms.MouseEventArgs e){
			TextBox t = (TextBox)sender;
			int index = searchIndex4StatusLists(t.Location);
			if(index < 0){
				return;
			}
			string msg = statusLists[index];

			statusIndicatortltp.SetToolTip(t, msg);
			statusIndicatortltp.Active = true;
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void grpBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// Uses culture-sensitive, case-sensitive String.IndexOf; an empty word returns false
		/// rather than matching every target.
		/// </summary>
		private bool HasString(string target, string word){
			if(word.Equals("")){
				return false;
			}
			if(target.IndexOf(word) >= 0){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps the category string from condensedStatus to the icon order loaded in Initialize;
		/// unknown categories fall back to the good icon at index 0. Needs the NE107 branch of
		/// Initialize, which creates condensedStatus and statusIconList.
		/// </summary>
		private Bitmap GetStatusIconFromValue(Int64 statusValue){
			Bitmap bm;
			switch(condensedStatus.GetValueByKey(statusValue)){
				case "NORMAL":
					bm = (Bitmap)statusIconList.Images[0];
					break;
				case "FAILURE":
					bm = (Bitmap)statusIconList.Images[1];
					break;
				case "CHECK":
					bm = (Bitmap)statusIconList.Images[2];
					break;
				case "MAINTENANCE":
					bm = (Bitmap)statusIconList.Images[3];
					break;
				case "OUT OF SPECIFICATION":
					bm = (Bitmap)statusIconList.Images[4];
					break;
				default:
					bm = (Bitmap)statusIconList.Images[0];
					break;
			}
			return bm;
		}
	}
}
