/*
 * Hosts a service module as a Windows Forms user control that a host SDK manager drives through
 * the ISDKModule and ISDKObserverCallback interfaces. Initialize stores the manager and module
 * data, then InitGetUserLevel attaches value and status observers for a user-level item and a tag.
 * Update receives their notifications on the UI thread, records the level, detaches each observer
 * once it has answered, and calls the overridable Initialize2 after both have answered.
 * ValidateUser gates access behind a password dialog, and Disconnect passes on to any child module
 * before releasing the manager references.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ModuleBaseActiveX
{
	/// <summary>
	/// Base user control for service modules.
	/// </summary>
	public class baseServiceModuleMain : System.Windows.Forms.UserControl , SDKTYPELIBLib.ISDKModule, SDKTYPELIBLib.ISDKObserverCallback
	{
		/// <summary>
		/// Invoked by ValidateUser with the password outcome. It is not invoked when private
		/// dialogs are disabled.
		/// </summary>
		public delegate void ValidateUserCompleteDelegate(bool bResult);
		public delegate void PrivateDlgDisabledDelegate();

		/// <summary>
		/// CheckButton passes userLevel to this object to decide whether the module is refused.
		/// </summary>
		public clsUserRoleControl m_UserRole = new clsUserRoleControl();
		
		public baseServiceModuleMain()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}



		#region Component Designer generated code
		protected SDKTYPELIBLib.ISDKManager m_SDKManager;		
		protected long m_lFunctionId;
		protected string m_moduleID;
		protected string m_bstrInitialization;
		protected bool _bInitialize2Called;
		/// <summary>
		/// Looked up by ID in InitGetUserLevel to find the tag whose status is observed.
		/// </summary>
		protected string tagId="phys_tag_desc";
		/// <summary>
		/// Holds the object ID the user-level observer was attached with. Update compares incoming
		/// handles against it to route each notification.
		/// </summary>
		private int userLevelRefHandle;
		private SDKTYPELIBLib.ISDKDDObjectID objID;

		public int userLevel;
		private SDKTYPELIBLib.ISDKObjectObserver userLevelObjObserver;
		private SDKTYPELIBLib.ISDKObserver userLevelAttrObserver;
		protected BelneDor.ExclvPBCmm m_comModule;
		protected int tagRefHandle;
		protected SDKTYPELIBLib.ISDKObjectObserver tagObjObserver;
		protected SDKTYPELIBLib.ISDKObserver tagAttrObserver;
		/// <summary>
		/// Together with bUserLevelRead, this flag gates Initialize2. InitGetUserLevel clears both,
		/// and Update sets them.
		/// </summary>
		private bool bTagRead;
		private bool bUserLevelRead;


		// references to the child SDK module, client or service module
		// use only in OEM_STYLE_2
		protected SDKTYPELIBLib.ISDKModule m_comModuleSDK;	


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#endregion

		/// <summary>
		/// Each call adds a new label with the same name. Repeated calls therefore stack labels
		/// rather than reuse one.
		/// </summary>
		private void OnPrivateDlgDisabled()
		{
			Label msg = new Label();

			msg.Name = "lbl_msgPrivateDlgDisabled";
			msg.Font = new Font("Verdana", 10, FontStyle.Bold) ;
			msg.Location = new Point(10, 10);
			msg.Size = new Size(450, 60) ;

			this.Controls.Add(msg);            

			// The text is set after the label has been added to Controls. BringToFront keeps it
			// above any controls a subclass has placed.
			msg.Text = BelneDor.DTMResourcePool.GetString("IDM_MSG_PRIVATE_DLG_DISABLED");
			msg.BringToFront();
		}


		/// <summary>
		/// Requires Initialize to have run, because m_SDKManager is cast here. Returns false at
		/// once when the host disallows private dialogs. In that case only errorCB runs, and
		/// normalCB is skipped.
		/// </summary>
		protected bool ValidateUser(ValidateUserCompleteDelegate normalCB, PrivateDlgDisabledDelegate errorCB)
		{
			SDKTYPELIBLib.ISDKUserInteraction	uif = (SDKTYPELIBLib.ISDKUserInteraction) m_SDKManager;

			if(!uif.PrivateDialogEnabled())
			{
				OnPrivateDlgDisabled();
				if(errorCB != null)
					errorCB();
				return false;
			}

			// Blocks on the modal password loop. Its result, true for a matching password and
			// false for cancel, goes both to normalCB and to the caller.
			bool bValidate = ValidateUser();		
			if(normalCB != null)
				normalCB(bValidate);	

			return bValidate;
		}

		/// <summary>
		/// Repeats the dialog until the entry matches or the user closes it without OK. A wrong
		/// entry shows a warning and loops again.
		/// </summary>
		private bool ValidateUser()
		{
			
			baseServicePassword dlg;
			string password = "";
		
			BelneDor.DTMServiceSecurity DTMSecurity = new BelneDor.DTMServiceSecurity();
			// Fetched once before the loop, so every attempt compares against the same key text.
			string	ServicePassword=DTMSecurity.GetKey().ToString();

			do
			{
				dlg = new baseServicePassword();
			
				DialogResult res = dlg.ShowDialog(this);
				// The password is read before Dispose, because the dialog cannot be queried
				// afterwards.
				password = dlg.GetPassword();
				dlg.Dispose();

				if(res != DialogResult.OK)
					return false;
			
	
				if(password == ServicePassword)
					break;

				SDKTYPELIBLib.ISDKUserInteraction	uif = (SDKTYPELIBLib.ISDKUserInteraction) m_SDKManager;
				uif.MessageBox(m_moduleID, BelneDor.DTMResourcePool.GetString("IDM_SERVICE_PASSWORD_MSG"), SDKTYPELIBLib.enumSDKMessageBoxTypes.smbtWARNING, SDKTYPELIBLib.enumSDKMessageBoxButtonGroup.smbtOK, SDKTYPELIBLib.enumSDKMessageBoxButton.smbbOk);
			}
			while(true);

			return true;
		}
		#region ISDKModule Members
		// SDK interface functions
		public virtual void Initialize(string moduleID, int lFunctionId, string bstrInitialization, SDKTYPELIBLib.ISDKManager pSDKManager)
		{
			m_lFunctionId = lFunctionId;
			m_moduleID = moduleID;
			m_SDKManager = pSDKManager;     
			m_bstrInitialization = bstrInitialization;
			_bInitialize2Called=false;

			// Starts the asynchronous observer setup. Initialize2 runs later from Update, not from
			// here.
			InitGetUserLevel();
		}

		/// <summary>
		/// Disconnects the child first. It then asks the manager to destroy this module by its ID
		/// and clears the references, so a second call skips both calls.
		/// </summary>
		public virtual void Disconnect()
		{
			// disconnect from child there might be one child in OEM_2 mode..
			if(m_comModuleSDK != null)
				m_comModuleSDK.Disconnect();

			if(m_SDKManager != null)
				m_SDKManager.DestroyModule(m_moduleID);

			m_comModuleSDK = null;
			m_comModule = null;
			m_SDKManager = null;
		}

		public virtual object GetModuleKey()
		{
			return "dummmy";
		}

		public virtual object GetPersistentData()
		{
			return "dummy";
		}

		public virtual void LockGUI()
		{
		}

		public virtual void OnConnectionStatusChange(string BusID, SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{
		}

		public virtual bool OnFdtPrint(ref string xmlDocument)
		{
			return false;
		}

		public virtual bool OnIdle(int lCount)
		{
			return true;
		}

		public virtual void OnLanguageIDChange(string bstrNewLanguageID)
		{
		}

		public virtual SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
		{
			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.sqrDENY;
		}

		/// <summary>
		/// The child's answer is not used. This base returns sqrDENY regardless.
		/// </summary>
		public virtual SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// query disconnect on child	
			if(m_comModuleSDK != null)
					m_comModuleSDK.QueryDisconnect();

			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.sqrDENY;
		}

		public virtual void SetPersistentData(object varData)
		{}

		public virtual void UnlockGUI()
		{
		}
		#endregion


		public virtual bool OnPrint(ref object PrintData, int lType)
		{
			return false;
		}
		#region ISDKObserverCallback Members


		delegate void CallBackDelegate(int hObserver,Object varNewValue);

		void SDKTYPELIBLib.ISDKObserverCallback.Update(int hObserver,Object varNewValue)
		{
			
			
			// Observer callbacks can arrive on another thread. BeginInvoke re-enters this same
			// method on the control's thread without waiting.
			if (this.InvokeRequired==true)
			{
				//This code is called since this object was created by another thread
				SDKTYPELIBLib.ISDKObserverCallback cb=this;
				this.BeginInvoke(new CallBackDelegate(cb.Update),new object[]{hObserver,varNewValue});
			}
			else
			{


				// Routes by handle. An unknown handle changes no flag but still reaches the
				// Initialize2 check below.
				if (hObserver==userLevelRefHandle)
				{
					// A second queued update finds the observer already detached.
					if (userLevelAttrObserver==null)
						return;
					// int.Parse throws if the value's text is not an integer. In that case the
					// observer stays attached and the flag stays false.
					userLevel=int.Parse(varNewValue.ToString());
					userLevelAttrObserver.Disable(hObserver);
					userLevelAttrObserver.Detach(hObserver);
					userLevelAttrObserver=null;
					userLevelObjObserver=null;
					bUserLevelRead=true;
				}
				else if (hObserver==tagRefHandle)
				{
					
					if (this.tagAttrObserver==null)
					{
						return;
					}
				
					// Only status values 3, 4, 6 and 7 detach the tag observer and mark the tag as
					// read. Any other status leaves it attached, waiting for a later update.
					switch ( System.Convert.ToInt32(varNewValue.ToString())) 
					{
						case 3:
						case 4:
						case 6:
						case 7:
							tagAttrObserver.Disable(hObserver);
							tagAttrObserver.Detach(hObserver);
							tagAttrObserver=null;
							tagObjObserver=null;
							bTagRead=true;
							break;
					}
				}

				// Both observers answer independently and in either order. Whichever arrives
				// second triggers Initialize2, and because the answered observers are set to null,
				// later notifications return early before reaching this check.
				if (bUserLevelRead && bTagRead )
					Initialize2();
			}
			

		}
		#endregion

		/// <summary>
		/// Override point for subclasses. It runs once both the user level and the tag status are
		/// known.
		/// </summary>
		public virtual void Initialize2()
		{}
		/// <summary>
		/// Returns false and warns when checkObserverRole reports true for the current userLevel.
		/// Until the user-level update arrives, userLevel is still 0.
		/// </summary>
		public virtual bool CheckButton()
		{
			if (m_UserRole.checkObserverRole(userLevel))
			{
				SDKTYPELIBLib.ISDKUserInteraction	uif = (SDKTYPELIBLib.ISDKUserInteraction) m_SDKManager;
				uif.MessageBox(m_moduleID, "Service module is not available for current user level", SDKTYPELIBLib.enumSDKMessageBoxTypes.smbtWARNING, SDKTYPELIBLib.enumSDKMessageBoxButtonGroup.smbtOK, SDKTYPELIBLib.enumSDKMessageBoxButton.smbbOk);
				return false;
			}
			else
				
				return true;
		}


		public void InitGetUserLevel()
		{
			// The flags are cleared before any lookup, so an early return below leaves them false.
			// Update then never reaches Initialize2.
			bUserLevelRead=false;
			bTagRead=false;

			BelneDor.ParInfo ParUserLevelControl = new BelneDor.ParInfo ( "__DDC__FDTUserLevel", BelneDor.TStatusType.PS_READABLE, BelneDor.TVariableType.VARIABLETYPE_DEFAULT, BelneDor.TValueType.VALTYPE_INT32);
		
			objID = m_SDKManager.GetObjectID (SDKTYPELIBLib.enumSDKAccessType.satNAME, ParUserLevelControl.NameID);
			if (objID==null)
				return;
			this.userLevelObjObserver = m_SDKManager.GetObjectObserver(objID);

			// start to watch request DD Item...
			this.userLevelAttrObserver = userLevelObjObserver.GetStdAttributeObserver(SDKTYPELIBLib.enumSDKStdAttributeObserver.soaVALUE);
			if (this.userLevelAttrObserver!=null)
			{
                // The handle is recorded before Attach. Enable and Attach happen in a single
                // statement.
                userLevelRefHandle=objID.ID;
				userLevelAttrObserver.Enable (userLevelAttrObserver.Attach (objID.ID, this));
			}



			
			// objID is reused for the tag lookup. It now holds the tag's ID, not the user-level
			// item's.
			objID = m_SDKManager.GetObjectID (SDKTYPELIBLib.enumSDKAccessType.satID, tagId);
			if (objID==null)
				return;
				this.tagObjObserver = m_SDKManager.GetObjectObserver(objID);
				this.tagAttrObserver = tagObjObserver.GetStdAttributeObserver(SDKTYPELIBLib.enumSDKStdAttributeObserver.soaSTATUS);

			if (this.tagAttrObserver!=null)
			{
                tagRefHandle=objID.ID;
				tagAttrObserver.Enable(tagAttrObserver.Attach(objID.ID, this));
			}
		}
	}
	public delegate void UserRoleHandler(object sender,BelneDor.AsyncStatusEventArgs msg);
}
