/*
 * Binds Windows Forms controls to parameters in m_DataSet through ActXItemEntry records in
 * m_ActXItemList, each pairing a parameter NameID with its value, label, unit and status controls.
 * Values come in through UpdateParamDisplay, which writes the formatted value or enumeration
 * caption and picks a status icon and text color from the status bits. Edits go back through the
 * event handlers: typing or selecting sets PS_MODIFIED or PS_INVALID, losing focus redraws the
 * stored value, and Enter writes the displayed value with WriteParamByID. Derived pages must fill
 * m_DataSet and m_ActXItemList; while either is null most methods return early.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

using SDKTYPELIBLib;
using BelneDor;

namespace ModuleBaseActiveX
{
	public class baseActiveXPage : System.Windows.Forms.UserControl, IActXDisplayParameter
	{
		protected	ISDKManager			m_SDKManager		= null;
		public		SdkActXParList		m_DataSet			= null;

		protected	ArrayList			m_LabelList			= null;
		/// <summary>
		/// Ordered ActXItemEntry records, looked up either by NameID or by matching a sending
		/// control's Name against ValResID.Name; the first match wins, so both names must be unique
		/// within a page.
		/// </summary>
		protected	ArrayList			m_ActXItemList		= null;
		/// <summary>
		/// Menu argument passed to WriteParamByID when Enter commits a value; the constructor sets
		/// it empty and derived pages may replace it.
		/// </summary>
		protected	string				m_strWriteMenu;

		public Bitmap imgEdit		= null;	//Value not yet committed
		public Bitmap imgError		= null;		//Invalid value read from field device
		public Bitmap imgValid		= null;		//Valid value read from field device
		public Bitmap imgUndefined	= null;		//Value undefined, will be read from device
		public Bitmap imgToBeWritten= null;		//Value accepted, will be written to device
		public Bitmap imgInvalid	= null;		//Invalid value entered by user

		protected Bitmap imgToggle1;
		protected Bitmap imgToggle2;
	
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public baseActiveXPage()
		{
			InitializeComponent();

			// Each state icon is an embedded resource of this assembly, so a resource name that
			// does not match gives no stream and the Bitmap constructor throws.
			imgEdit			= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_edit.bmp"));
			imgValid		= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_valid.bmp"));
			imgUndefined	= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_undefined.bmp"));
			imgToBeWritten	= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_toBeWritten.bmp"));
			imgError		= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_error.bmp"));
			imgInvalid		= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_Invalid.bmp"));
			imgToggle1		= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_Toggle1.bmp"));
			imgToggle2		= new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ModuleBaseActiveX.state_Toggle2.bmp"));
			
			// White pixels are made transparent so the icons blend with whatever background the
			// status PictureBox has.
			TransparentImage (ref imgEdit);
			TransparentImage (ref imgValid);
			TransparentImage (ref imgError);
			TransparentImage (ref imgUndefined);
			TransparentImage (ref imgToBeWritten);
			TransparentImage (ref imgInvalid);
			TransparentImage (ref imgToggle1);
			TransparentImage (ref imgToggle2);
			m_strWriteMenu	= "";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			m_SDKManager				= null;
			m_DataSet					= null;

			if (m_ActXItemList != null)
			{
				m_ActXItemList.Clear();
				m_ActXItemList			= null;
			}
			if (m_LabelList != null)
			{
				m_LabelList.Clear();
				m_LabelList				= null;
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
		}
		#endregion


		/**************/
		/*   Common   */
		/**************/

		/// <summary>
		/// Make pixel which is white(255,255,255) to transparent
		/// </summary>
		private void TransparentImage (ref Bitmap bitmap)
		{
			int intIconWidth	= bitmap.Width;		
			int intIconHeigth	= bitmap.Height;		

			// Scans every pixel and, on finding pure white (255,255,255), passes that color to
			// MakeTransparent, which makes all pixels of that color transparent; a bitmap with no
			// white pixels stays unchanged.
			for(int i=0 ; i < intIconWidth ; i++){
				for(int j=0 ; j < intIconHeigth ; j++){
					//White color
					System.Drawing.Color ret = bitmap.GetPixel(i,j);
					if( ret.R == 255 && ret.B == 255 && ret.G == 255 )
					{
						bitmap.MakeTransparent(bitmap.GetPixel(i,j));
					}
				}
			}
		}


		/// <summary>
		/// Finds the first entry with a matching NameID and dispatches on the type of its value
		/// control; a name not in the list, or a control that is neither ComboBox nor TextBox,
		/// yields null.
		/// </summary>
		protected virtual object ReadParameterFromDisplay(string nameID)
		{
			if((m_DataSet == null) || (m_ActXItemList == null))
			{
				return null;
			}
			int				nIndex		= -1;
			ActXItemEntry	pActXItem	= null;

			for (int i=0; i<m_ActXItemList.Count;i++)
			{
				pActXItem = (ActXItemEntry)m_ActXItemList[i];
				if (pActXItem.NameID == nameID)
				{
					nIndex = i;
					break;
				}
			}

			if (nIndex < 0)
			{
				return null;
			}

			if (pActXItem.ValResID is ComboBox)
			{
				return ReadComboDisplayByIndex(nIndex, nameID);			
			}
			else if (pActXItem.ValResID is TextBox)
			{
				return ReadTextBoxDisplayByIndex(nIndex, nameID);
			}

			return null;
		}


		protected virtual object	ReadComboDisplayByIndex(int nCtrlIndex, string nameID)
		{
			if(nCtrlIndex < 0)	
			{
				return null;
			}

			//have to retrieve the EnumRange from m_DataSet, 
			//because the ComboBox may be transposed
			ParInfo	pInfo	= m_DataSet.GetItemByID(nameID);	
			EnumRange	iEnum	= pInfo.EnumRange;
			// A parameter without an enumeration range has nothing to map the selected position
			// to, so null is returned.
			if(iEnum == null)
			{
				return null;
			}

			ActXItemEntry	pActXItem	= (ActXItemEntry)m_ActXItemList[nCtrlIndex];
			
			object		ret;

			if(pActXItem != null)
			{
				try
				{
					ComboBox pCombo = (ComboBox)pActXItem.ValResID;
					// The combo position is mapped back to an enumeration value, e.g. the third
					// entry asks the range for index 2; an index outside the range is caught and
					// gives null.
					ret = iEnum.GetValueByIndex (pCombo.SelectedIndex);
				}
				catch (ArgumentOutOfRangeException)
				{
					ret = null;
				}
			}
			else
			{
				return null;
			}

			return ret;
		}


		protected virtual object ReadTextBoxDisplayByIndex(int nCtrlIndex, string nameID)
		{
			if(nCtrlIndex < 0)	
			{
				return null;
			}

			ParInfo pInfo = m_DataSet.GetItemByID (nameID);
			ActXItemEntry	pActXItem	= (ActXItemEntry)m_ActXItemList[nCtrlIndex];
			if(pActXItem != null)	
			{
				string		sText	= ((TextBox)pActXItem.ValResID).Text;
				// String parameters are upper-cased, so typing "abc" yields "ABC" both for
				// validation and for writing.
				if (pInfo.Type == TValueType.VALTYPE_STRING)
				{
					sText = sText.ToUpper();
				}
				// Only default-type parameters return the typed text; for other variable types the
				// stored pInfo.Value is returned and the text box content is ignored.
				if (pInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
				{
					return sText;
				}
				else
				{
					return pInfo.Value;
				}
			}

			return null;
		}

		
		/// <summary>
		/// Returns true if valid
		/// </summary>
		public virtual bool ValidateParameterByID(string nameID, object varNewValue)
		{
			if(m_DataSet == null)
			{
				return false;
			}

			// An unknown nameID counts as invalid instead of throwing; otherwise the parameter's
			// own IsValidInput decides.
			ParInfo	pInfo = m_DataSet.GetItemByID(nameID);
			if(pInfo == null)
			{
				return false;
			}

			return pInfo.IsValidInput (varNewValue);
		}

		/// <summary>
		/// Display a parameter on the control specified by nameID, not yet committed (no dd-request or instrument query)
		/// </summary>
		public virtual void DisplayParameterByID(string nameID, object varNewValue)
		{	
		}


		/// <summary>
		/// Refreshes the display of the specified parameter
		/// </summary>
		public virtual void UpdateParamDisplay(string nameID, object varNewValue, int observeItem)
		{
			if ((m_ActXItemList == null) || (varNewValue == null))
			{
				return;
			}

			// varNewValue must be a ParInfo; observeItem names the attribute that changed, and
			// only the branch for that attribute runs against the entry found below.
			ParInfo	pInfo		= (ParInfo)varNewValue;
			int			nIndex	= -1;
			ActXItemEntry	pActXItem	= null;

			for (int i=0; i<m_ActXItemList.Count;i++)
			{
				pActXItem = (ActXItemEntry)m_ActXItemList[i];
				if (pActXItem.NameID == nameID)
				{
					nIndex = i;
					break;
				}
			}
			if (nIndex < 0)
			{
				return;
			}

			if ((observeItem == (int)TAttributeType.attributeLabel) && (pActXItem.LabelResID != null))
			{
				pActXItem.LabelResID.Text	= pInfo.Label;
			}
			// Raw value changes redraw only default-type parameters; enumerations are redrawn only
			// when attributeDisplayValue is observed.
			if ((observeItem == (int)TAttributeType.attributeValue) && (pInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT))
			{
				DisplayValueByIndex (nIndex, pInfo);
			}

			if (observeItem == (int)TAttributeType.attributeDisplayValue)
			{
				if (pInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
				{
					DisplayValueByIndex (nIndex, pInfo);
				}
				else if (pInfo.VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
				{
					DisplayValEnumByIndex (nIndex, pInfo);
				}
			}

			if ((observeItem == (int)TAttributeType.attributeUnit) && (pActXItem.UnitResID != null))
			{					
				pActXItem.UnitResID.Text	= pInfo.Unit;
			}

			if (observeItem == (int)TAttributeType.attributeStatus)
			{
				DisplayParameterStatusByIndex (nIndex, pInfo);
			}
		}


		protected virtual void DisplayValueByIndex(int nCtrlIndex, ParInfo pInfo)
		{
			if((nCtrlIndex < 0))
			{
				return;
			}

			ActXItemEntry	pActXItem		= (ActXItemEntry)m_ActXItemList[nCtrlIndex];

			if(pActXItem != null)	
			{
				string  sVal = "";
				try
				{
					// DisplayFormat is spliced into a composite format item, e.g. ":F2" gives
					// "{0:F2}" and shows 3.14159 as "3.14"; a format that string.Format rejects
					// drops into the type-based fallback below.
					sVal	= string.Format("{0"+pInfo.DisplayFormat+"}", pInfo.Value);
				}
				catch
				{
					//Deal with old format infomation
					switch (pInfo.Type)
					{
						case TValueType.VALTYPE_SINGLE:
							sVal = DTMDataConverter.Float2String ((float)pInfo.Value);
							break;
						case TValueType.VALTYPE_STRING:
						case TValueType.VALTYPE_PACKEDASCII:
							sVal = pInfo.Value.ToString ().Trim();
							break;
						default:
							sVal = pInfo.Value.ToString ();
							break;
					}
				}

				pActXItem.ValResID.Text		= sVal;						
				// Writing the value also refreshes the status icon, so callers do not need a
				// separate DisplayParameterStatusByIndex call.
				DisplayParameterStatusByIndex (nCtrlIndex, pInfo);
			}
		}


		protected virtual void DisplayValEnumByIndex(int nCtrlIndex, ParInfo pInfo)
		{
			if((nCtrlIndex < 0))
			{
				return;
			}

			if (pInfo.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
			{
				return;
			}

			ActXItemEntry	pActXItem		= (ActXItemEntry)m_ActXItemList[nCtrlIndex];

			if((pActXItem != null) && (pActXItem.ValResID is ComboBox))	
			{
				ComboBox	pCtrl		= (ComboBox)pActXItem.ValResID;

				// The stored value is converted to Int64 and looked up in the enumeration range: a
				// ComboBox gets the matching index, a TextBox the matching caption.
				pCtrl.SelectedIndex		= pInfo.EnumRange.GetIndexByValue(pInfo.Value2Int64());  
			}
			else if((pActXItem != null) && (pActXItem.ValResID is TextBox))	
			{
				pActXItem.ValResID.Text		= pInfo.EnumRange.GetCaptionByValue(pInfo.Value2Int64());  
			}

			// The status icon is refreshed even when the value control is neither a ComboBox nor a
			// TextBox.
			DisplayParameterStatusByIndex (nCtrlIndex, pInfo);
		}


		/// <summary>
		/// Name-based wrapper around DisplayParameterStatusByIndex; an unknown name or a null value
		/// is ignored.
		/// </summary>
		protected virtual void DisplayParameterStatus(string nameID, object varNewValue)
		{
			if ((m_ActXItemList == null) || (varNewValue == null))
			{
				return;
			}

			ParInfo	pInfo		= (ParInfo)varNewValue;
			int			nIndex	= -1;
			ActXItemEntry	pActXItem	= null;

			for (int i=0; i<m_ActXItemList.Count;i++)
			{
				pActXItem = (ActXItemEntry)m_ActXItemList[i];
				if (pActXItem.NameID == nameID)
				{
					nIndex = i;
					break;
				}
			}

			if (nIndex < 0)
			{
				return;
			}

			DisplayParameterStatusByIndex(nIndex, pInfo);
		}


		protected virtual void DisplayParameterStatusByIndex(int nCtrlIndex, ParInfo pInfo)
		{
			if((nCtrlIndex < 0) || (m_ActXItemList == null))
			{
				return;
			}
			
			ActXItemEntry	pActXItem		= (ActXItemEntry)m_ActXItemList[nCtrlIndex];

			// Entries without a status control get no icon and keep their current text color.
			if((pActXItem != null) && (pActXItem.StatusResID != null))	
			{
				TStatusType	iStatus	= pInfo.Status;
				PictureBox pStatus = (PictureBox)pActXItem.StatusResID;

				// Status bits are tested in priority order and only the first set bit decides: a
				// value both modified and invalid shows the invalid icon in red, and the parameter
				// state below is used only when none of these five bits is set.
				if((iStatus & TStatusType.PS_UNINITIALIZED) != 0)	//statusUnspecified
				{
					pStatus.Image				= imgUndefined;			//image=undefined
					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Black;
				}
				else if((iStatus & TStatusType.PS_INVALID) != 0)
				{
					pStatus.Image				= imgInvalid;
					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Red;
				}
				else if((iStatus & TStatusType.PS_MODIFIED) != 0)
				{
					pStatus.Image				= imgEdit;				//image=model_modified
					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Blue;
				}
				else if((iStatus & TStatusType.PS_TRANSIENT) != 0)	//statusTransmissionInProgress (for the time being use this bit for "To be written")
				{
					pStatus.Image				= imgToBeWritten;		//image=model_tobewritten
					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Black;
				}
				else if((iStatus & TStatusType.PS_WRITEERROR) != 0)
				{
					pStatus.Image				= imgError;
					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Black;
				}
				else
				{
					// A state not listed here leaves the previous icon in place, though the text
					// color is still reset to black.
					switch(pInfo.State)
					{
						case TParamStateType.STTYPE_Undefined:
						case TParamStateType.STTYPE_Red:
							pStatus.Image		= imgUndefined;			//image=undefined
							break;
						case TParamStateType.STTYPE_Green:
						case TParamStateType.STTYPE_Yellow:
							pStatus.Image		= imgValid;				//image=model_valid
							break;
						case TParamStateType.STTYPE_Valid1:
							pStatus.Image		= imgToggle1;
							break;
						case TParamStateType.STTYPE_Valid2:
							pStatus.Image		= imgToggle2;
							break;
					}

					pActXItem.ValResID.ForeColor	= System.Drawing.Color.Black;
				}
			}
		}


		protected virtual void OnTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if((m_ActXItemList == null) || (m_DataSet == null))
			{
				return;
			}

			if (sender	is TextBox)
			{
				TextBox	pEdit		= (TextBox)sender;

				if (m_ActXItemList == null)
				{
					return;
				}

				int				nIndex		= -1;
				ActXItemEntry	pActXItem	= null;

				for (int i=0; i<m_ActXItemList.Count;i++)
				{
					pActXItem = (ActXItemEntry)m_ActXItemList[i];
					if (pActXItem.ValResID.Name		== pEdit.Name)
					{
						nIndex = i;
						break;
					}
				}
				if (nIndex < 0)
				{
					return;
				}
				// Setting Text from code clears Modified, so values drawn by DisplayValueByIndex
				// are skipped here; resetting it below makes the next keystroke get validated
				// again.
				if (pEdit.Modified == false)
				{
					return;
				}

				object		newval		= ReadTextBoxDisplayByIndex(nIndex, pActXItem.NameID);		//0:must pass String newval. 
				ParInfo		pInfo		= m_DataSet.GetItemByID(pActXItem.NameID);

				bool		bValidNUI	= pInfo.IsValidInput (newval);	//SDK calls Dll`s IBS Extension Function to check for entered value validity at CNUI level

				// Any user edit sets PS_MODIFIED, while PS_INVALID follows the latest validation,
				// so the icon switches between the blue edit state and the red invalid state while
				// typing.
				pInfo.Status		|= TStatusType.PS_MODIFIED;

				if (!bValidNUI)
				{
					pInfo.Status	|= TStatusType.PS_INVALID;		//statusInvalid
				}
				else
				{
					pInfo.Status	&= ~(TStatusType.PS_INVALID);	//statusInvalid
				}

				pEdit.Modified	= false;
				DisplayParameterStatusByIndex (nIndex, pInfo);
			}
		}		


		protected virtual void OnComboBox_SelChanged(object sender, System.EventArgs e)
		{
			if((m_ActXItemList == null) || (m_DataSet == null))
			{
				return;
			}

			if (sender	is ComboBox)
			{
				ComboBox	pCombo		= (ComboBox)sender;

				if (m_ActXItemList == null)
				{
					return;
				}

				int				nIndex		= -1;
				ActXItemEntry	pActXItem	= null;

				for (int i=0; i<m_ActXItemList.Count;i++)
				{
					pActXItem = (ActXItemEntry)m_ActXItemList[i];
					if (pActXItem.ValResID.Name == pCombo.Name)
					{
						nIndex = i;
						break;
					}
				}

				if (nIndex < 0)
				{
					return;
				}

				object		newval		= ReadComboDisplayByIndex(nIndex, pActXItem.NameID);  

				ParInfo		pInfo		= m_DataSet.GetItemByID(pActXItem.NameID);

				if ((pInfo == null) || (newval == null))
				{
					return;
				}

				// Both sides are compared as Int64, so choosing the entry equal to the stored
				// value clears PS_MODIFIED and the icon returns to the parameter's state image.
				if(pInfo.Value2Int64() != Convert.ToInt64(newval))
				{
					pInfo.Status	|= TStatusType.PS_MODIFIED;
				}
				else
				{
					pInfo.Status	&= ~(TStatusType.PS_MODIFIED);
				}

				DisplayParameterStatusByIndex(nIndex, pInfo);
			}
		}


		protected virtual void OnCtrl_LostFocus(object sender, System.EventArgs e)
		{
			if((m_ActXItemList == null) || (m_DataSet == null))
			{
				return;
			}

			if (sender	is Control)
			{
				Control			pCtrl		= (Control)sender;

				if (m_ActXItemList == null)
				{
					return;
				}

				int				nIndex		= -1;
				ActXItemEntry	pActXItem	= null;

				for (int i=0; i<m_ActXItemList.Count;i++)
				{
					pActXItem = (ActXItemEntry)m_ActXItemList[i];
					if (pActXItem.ValResID.Name == pCtrl.Name)
					{
						nIndex = i;
						break;
					}
				}

				if (nIndex < 0)
				{
					return;
				}

				ParInfo	pParam			= m_DataSet.GetItemByID(pActXItem.NameID);

				// Leaving a control abandons an uncommitted edit: both flags are cleared and the
				// stored value is drawn over what the user entered.
				pParam.Status	&= ~(TStatusType.PS_MODIFIED);
				pParam.Status	&= ~(TStatusType.PS_INVALID);

				if (pParam.VariableType == TVariableType.VARIABLETYPE_DEFAULT)
				{
					DisplayValueByIndex(nIndex, pParam);
				}
				else if (pParam.VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
				{
					DisplayValEnumByIndex (nIndex, pParam);
				}
			}
		}


		protected virtual void OnEnter_Press(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if ((m_ActXItemList == null) || (m_DataSet == null))
			{
				return;
			}

			// Only the Enter key commits; other keys are left to the control.
			if (e.KeyChar		== (char)Keys.Enter)
			{
				Control			pCtrl		= (Control)sender;

				int				nIndex		= -1;
				ActXItemEntry	pActXItem	= null;

				for (int i=0; i<m_ActXItemList.Count;i++)
				{
					pActXItem = (ActXItemEntry)m_ActXItemList[i];
					if (pActXItem.ValResID.Name == pCtrl.Name)
					{
						nIndex = i;
						break;
					}
				}

				if (nIndex < 0)
				{
					return;
				}

				ParInfo			pParam		= m_DataSet.GetItemByID(pActXItem.NameID);
				// Input flagged invalid is not written; the user must first correct it so that
				// PS_INVALID is cleared.
				if((pParam.Status & TStatusType.PS_INVALID) != 0)
				{
					return;
				}

				// A write is sent only for a pending edit or to retry after PS_WRITEERROR, so
				// pressing Enter on an unchanged value sends nothing.
				if(((pParam.Status & TStatusType.PS_MODIFIED) != 0) || 
					((pParam.Status & TStatusType.PS_WRITEERROR) != 0))
				{
					object			value		= ReadParameterFromDisplay(pActXItem.NameID);

					m_DataSet.WriteParamByID(m_strWriteMenu, pParam.NameID, value);
				}
			}
		}
	}
}
