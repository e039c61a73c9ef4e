using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SDKTYPELIBLib;
using BelneDor;

namespace ModuleBaseActiveX
{
	/// <summary>
	/// M - SDK ActiveX Module base window class
	/// </summary>
	public class baseModuleMain : System.Windows.Forms.UserControl, SDKTYPELIBLib.ISDKModule, SDKTYPELIBLib.ISDKObserverCallback
	{
		/// <summary>
		/// Host interface for parameter lookup and observers; cleared on Disconnect and
		/// QueryDisconnect, so anything touching it after those calls sees null.
		/// </summary>
		public SDKTYPELIBLib.ISDKManager	m_SDKManager = null;
		public			string				m_moduleID;
		public			int					userLevel;
		public clsUserRoleControl			m_UserRole = new clsUserRoleControl();


		protected		long				m_lFunctionId;
		protected		string				m_bstrInitialization;

		/// <summary>
		/// Observer handle of the user-level subscription; Update compares incoming handles against
		/// it, and 0 means no subscription was attached.
		/// </summary>
		private			int					userLevelRefHandle = 0;
		private			SDKTYPELIBLib.ISDKDDObjectID objID;
		private			SDKTYPELIBLib.ISDKObjectObserver objObserver;
		private			SDKTYPELIBLib.ISDKObserver	attrObserver;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public baseModuleMain()
		{
			InitializeComponent();			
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
			base.Dispose( disposing );
		}

		/// <summary>
		/// Subscribes to the host's user-level parameter so Update receives the level once; must
		/// run after m_SDKManager is set, so Initialize calls it last.
		/// </summary>
		public void InitGetUserLevel () 
		{
			ParInfo info;
			info = new ParInfo ("__DDC__FDTUserLevel", TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_ENUMERATION, TValueType.VALTYPE_INT32);
			objID = m_SDKManager.GetObjectID (enumSDKAccessType.enumSDKAccessRead, info.NameID);
			// No object ID means no subscription; userLevel then stays 0 while m_UserRole keeps
			// its initial role.
			if (objID == null)
				return;
			objObserver = m_SDKManager.GetObjectObserver (objID);
			attrObserver = objObserver.GetStdAttributeObserver (enumSDKStdAttributeObserver.enumSDKStdAttrParamValue);
			if (attrObserver != null) 
			{
				userLevelRefHandle = objID.ID;
				// Attach returns the handle that Enable needs, so the two calls must stay nested
				// in this order.
				attrObserver.Enable (attrObserver.Attach (objID.ID, this));
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		}

		#endregion


		//
		//	ActiveX Setup
		//

		/// <summary>
		/// Called after the module has been instantiated.  The module window has already been created.
		/// </summary>
		public virtual void Initialize(string moduleID , int lFunctionId , string bstrInitialization , SDKTYPELIBLib.ISDKManager pSDKManager)
		{
			m_lFunctionId			= lFunctionId;
			m_moduleID				= moduleID ; 
			m_SDKManager			= pSDKManager;
			m_bstrInitialization	= bstrInitialization;
			// Needs m_SDKManager assigned above, since the user-level lookup goes through it.
			InitGetUserLevel ();
		}

		/// <summary>
		/// SDK requests module disconnect
		/// </summary>
		public virtual void Disconnect()
		{
			m_SDKManager		= null;
		}

		/// <summary>
		/// SDK requests the module to return the module key
		/// </summary>
		public virtual object GetModuleKey()
		{
			return "dummmy";
		}

		/// <summary>
		/// SDK requests module to save data in the persistent object
		/// </summary>
		public virtual object GetPersistentData()
		{
			return "dummy";
		}

		/// <summary>
		/// Module locks its user interface
		/// </summary>
		public virtual void LockGUI()
		{
		}

		/// <summary>
		/// SDK informs module about bus state change
		/// </summary>
		public virtual void OnConnectionStatusChange(string BusID, SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{

		}

		/// <summary>
		/// SDK or any other module requests printing
		/// </summary>
		public virtual bool OnFdtPrint(ref string xmlDocument)
		{
			return false;
		}

		/// <summary>
		/// SDK generates idels behavior for background calculation to prevent lookup table requests while device is busy
		/// </summary>
		public virtual bool OnIdle(int lCount)
		{
			return true;
		}

		/// <summary>
		/// SDK detects language change and calls the modules
		/// </summary>
		public virtual void OnLanguageIDChange(string bstrNewLanguageID)
		{
		}

		/// <summary>
		/// SDK asks module for disconnecting from certain module id
		/// </summary>
		public virtual enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
		{
			return enumSDKQueryDisconnectResult.enumQueryDisconPermit;
		}

		/// <summary>
		/// SDK asks module for disconnecting
		/// </summary>
		public virtual enumSDKQueryDisconnectResult QueryDisconnect()
		{ 
			// Dropping the manager here means any later host call from this module must check for
			// null first.
			m_SDKManager = null;

			return enumSDKQueryDisconnectResult.enumQueryDisconPermit;
		}

		/// <summary>
		/// SDK requests module to read persistent data and resore the previous state
		/// </summary>
		public virtual void SetPersistentData(object varData)
		{
		}

		/// <summary>
		/// SDK/module unlocks the user interface
		/// </summary>
		public virtual void UnlockGUI()
		{
		}


		//
		//	END: ActiveX Setup
		//

		/// <summary>
		/// SDK requests module to print
		/// </summary>
		public virtual bool OnPrint(ref object PrintData, int lType)
		{
			return false;
		}

		/// <summary>
		/// Observer callback; only the user-level handle is handled here, and other handles are
		/// ignored unless a subclass overrides this.
		/// </summary>
		public virtual void Update(int hObserver, object varNewValue)
		{
			if (hObserver == userLevelRefHandle) 
			{
				// Throws FormatException if the host sends a non-integer value.
				userLevel = Int32.Parse(varNewValue.ToString());
				// One-shot subscription: after the first value the observer is disabled and
				// detached, so later user-level changes are not received.
				attrObserver.Disable(hObserver);
				attrObserver.Detach(hObserver);
				attrObserver = null;
				objObserver = null;
				// Setting UserLevel fires userRoleChange, so listeners see the new level only
				// after the observer has been released.
				m_UserRole.UserLevel = userLevel;
			}
		}
		public virtual void CheckButton ()
		{
			m_UserRole.checkObserverRole (userLevel);
		}
	}
}
