using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using SDKTYPELIBLib;
using BelneDor;

namespace DTMEjxEjanextService2PA
{
	/// <summary>
	/// The ProgId and Guid here must equal DTM_PROGID and DTM_CLASSID in LocalDefinitions.
	/// </summary>
	[System.Runtime.InteropServices.ProgIdAttribute(LocalDefinitions.DTM_PROGID)]
	[System.Runtime.InteropServices.GuidAttribute(LocalDefinitions.DTM_CLASSID)]
	[ComVisible(true)]
	public class modEJXEJANEXTService2 : ModuleBaseActiveX.baseServiceModuleMain
	{
		
		// Async communication use status
		public AsyncStatus m_SDKAsyncStatus;

		// Header data for displaying or saving
		public HeaderReader m_header;
		protected ParList m_parList;

		// EJX Device information variable
	    protected EJXEJANEXTReader m_deviceReader;
		
        /// <summary> 
        /// Required designer variable.
        /// </summary>
		private ctlEJXEJANEXTService2 ctlEJXEJANEXTService2;

		private System.Windows.Forms.StatusBar statusBar;
        private SDKTYPELIBLib.enumSDKConnectionState _CState;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        public modEJXEJANEXTService2() 
        {
			InitializeComponent();

			//-------------------------------------
			ctlEJXEJANEXTService2.Visible = false;	// until we know we are using EJA or EJX

			m_header = new HeaderReader();
			m_header.InitParamList();

			m_deviceReader = new EJXEJANEXTReader();
			// Handlers are attached before PopulateParamList so any status or finish event raised
			// while loading reaches the status bar.
			m_deviceReader.actionFinish += new OnActionFinish(this.ReadFinishHandler);
			m_deviceReader.updateStatus += new OnUpdateStatus(this.StatusUpdateHandler);
			m_parList = new ParList();
			m_deviceReader.PopulateParamList(m_parList);

			// Runs last because the control needs the parameter list already filled by the reader.
			ctlEJXEJANEXTService2.Initialize(m_parList, this, m_deviceReader);

			this.Resize += new System.EventHandler(this.OnMod_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnMod_Paint);
		}

		#region VS included code
        /// <summary> 
        /// Clean up any resources being used.
		/// NOTE: For COM apps, do NOT call GC.Collect or GC.WaitToFinish as
		/// the .NET dlls are removed from memory before finalization has a
		/// chance to execute (the C# implementation knows this, if you are
		/// porting this, be forwarned）
        /// </summary>
        protected override void Dispose(bool disposing )
		{
			if( disposing )
			{			
				if(components != null)components.Dispose();
			}
			// These fields are released whether or not disposing is true, and each is nulled so a
			// second Dispose skips it.
			if (m_SDKAsyncStatus != null)
			{
				m_SDKAsyncStatus.Dispose();
				m_SDKAsyncStatus = null;
			}
			if (m_deviceReader != null)
			{
				m_deviceReader.Dispose();
				m_deviceReader = null;
			}

			if (m_parList != null) 
			{
				m_parList.Clear();
				m_parList = null;
			}
			if (m_header != null)
			{
				m_header.Dispose();
				m_header = null;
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
			this.ctlEJXEJANEXTService2 = new ctlEJXEJANEXTService2();
			this.statusBar = new StatusBar();
			this.SuspendLayout();
			// 
			// ctlEJXEJAService
			// 
			this.ctlEJXEJANEXTService2.Location = new System.Drawing.Point(0, 0);
			this.ctlEJXEJANEXTService2.Name = "ctlEJAService";
		    this.ctlEJXEJANEXTService2.Size = new System.Drawing.Size(632,896);
		    this.ctlEJXEJANEXTService2.TabIndex = 0;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 898);
			this.statusBar.Name = "statusBar";
		    this.statusBar.Size = new System.Drawing.Size(616, 22);
		    this.statusBar.TabIndex = 1;
			// 
			// modEJAService
			// 
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.ctlEJXEJANEXTService2);
			this.Name = "modEJAService";
			this.Size = new System.Drawing.Size(616, 920);
			this.ResumeLayout(false);

        }
		#endregion

		#endregion

		#region Service Status Change
		// DTM Disconnect process
		// Return 1(can close immediately) 2(local process needed before disconnect) 3(the binary will call disconnect later)
		override public SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// The reader is told to shut down first; returning SDK_QDR_WAIT means the host waits
			// rather than closing immediately.
			m_deviceReader.OnDTMClosing();

			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.SDK_QDR_WAIT;
		}


		override public void Disconnect()
		{
			// In this part, you should close dialog if you are using modaless type, and dispose resources you used.
			if (m_header != null) 
			{
				m_header.Dispose();
				m_header = null;
			}
			base.Disconnect();
		}

		// Monitor current connection status
		override public void OnConnectionStatusChange(string BusID,
			SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{
			// Save the new state
			_CState = iStatus;

			// Only the disconnected state triggers reader shutdown; every state is stored in
			// _CState.
			if (iStatus == SDKTYPELIBLib.enumSDKConnectionState.csDISCONNECTED)
			{
				// Null after Dispose, so a late status change must not touch the reader.
				if (m_deviceReader != null) 
				{
					m_deviceReader.OnDTMClosing();
				}
				return;
			}
		}

		#endregion
		 

		#region Actual service setup
		////----------------
		//// Main code where actual connection setup occurs
		//// if you do not want to call stanadalone check, do not implement this function
		override public void Initialize2() 
		{
			// *** IMPORTANT
			// when you selected this service, this function gets called twice for some reason
			// Very important to know this because you do not get the exit message from the
			//   links only once
			// so we skip the 2nd call here
            if (_bInitialize2Called)
                return;
            // The flag is set before any check, so a failed CheckButton is not retried on the
            // repeated call.
            _bInitialize2Called = true;

            if (!CheckButton())
            {
                ctlEJXEJANEXTService2.Visible = false;
                return;
            }

			// The normal flow starts only from the ValidateUser callback.
			ValidateUser(new ValidateUserCompleteDelegate(InitNormalFlow), null);
		}

		/// <summary>
		/// Called back by ValidateUser: a refused user keeps the page hidden; a validated one joins
		/// the reader to the device, reads the header and sees the page.
		/// </summary>
		public void InitNormalFlow(bool bValidated)
		{
			if (!bValidated)
			{
				ctlEJXEJANEXTService2.Visible = false;
				return;
			}

			m_SDKAsyncStatus = new AsyncStatus();
			m_comModule = new ExclvPBCmm(m_SDKAsyncStatus);
			m_comModule.setCommServer(m_SDKManager);
			m_deviceReader.Initialize(this, m_comModule);
			m_SDKAsyncStatus.asyncResult += new AsyncResultHandler(m_deviceReader.SDKAsyncStatus_asyncResult);

			m_header.StartReading(m_SDKManager);
			ctlEJXEJANEXTService2.Visible = true;
		}
		#endregion


		#region Utility methods
		private delegate void BeginReadDelegate();

	    public void ReadFinishHandler(object sender,ReaderEventArgs msg)
		{
			int result;

			// The message must hold an integer; non-numeric text throws here. 0 means done, -1 an
			// upload communication error, -2 a request to exit.
			result = Convert.ToInt32(msg.Message.ToString());

			if (result == CommunicationResult.RES_SUCCESS)	statusBar.Text="Done.";
			else if (result == CommunicationResult.RES_COMM_BROKEN)	statusBar.Text="Communication error occured during uploading. Please try again.";
			else if (result == CommunicationResult.RES_DTM_DISCONNECTED)
			{
				statusBar.Text="Disconnecting...";
				// Exit is routed back through the reader so it shuts down communication itself.
				m_deviceReader.OnExitService_Click();
			}
		}

		public void StatusUpdateHandler(object sender,ReaderEventArgs msg)
		{
			statusBar.Text = msg.Message.ToString();
		}


		#endregion


		#region DTM_SPECIFIC
		#region ComRegister
		[ComRegisterFunction()]
			private static void ComRegister(Type t)
		{
			// "B" format gives the braced GUID form used for CLSID registry keys.
			string keyName = @"CLSID\" + t.GUID.ToString("B");
			using(RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName, true))
			{
				// An empty Control subkey marks the class as an ActiveX control for containers
				// that list controls.
				using(key.CreateSubKey("Control")) { }        
				using(RegistryKey miscStatusKey = key.CreateSubKey("MiscStatus"))
				{
					miscStatusKey.SetValue("", "131457");
				}
				using(RegistryKey typeLibKey = key.CreateSubKey("TypeLib"))
				{
					Guid libGuid = System.Runtime.InteropServices.Marshal.GetTypeLibGuidForAssembly(t.Assembly);
					typeLibKey.SetValue("", libGuid.ToString("B"));
				}
				using(RegistryKey versionKey = key.CreateSubKey("Version"))
				{
					Version version = t.Assembly.GetName().Version;
					// Only major.minor is written; an assembly version of 0.0 is registered as
					// 1.0.
					string versionText = string.Format("{0}.{1}", 
						version.Major, version.Minor);
					// Version numbers are 1-based,so convert the zero from the assembly  ...
					if (versionText == "0.0") 
						versionText = "1.0";
					versionKey.SetValue("", versionText);
				}
			}
		}
		#endregion ComRegister

		#region ComUnegister
		[ComUnregisterFunction()]
			private static void ComUnregister(Type t)
		{
			string keyName = @"CLSID\" + t.GUID.ToString("B");
			// Removes the whole CLSID key, including the subkeys ComRegister created.
			Registry.ClassesRoot.DeleteSubKeyTree(keyName);
		}

		#endregion ComUnregister
		#endregion

		#region MODELESS SUPPORT
		// Repositioning of the controls based upon mod size
		private void OnMod_Resize  (object sender, System.EventArgs e)
		{
			if (sender is System.Windows.Forms.Control)
			{
				Control ctlTemp = (Control)sender;
				ctlEJXEJANEXTService2.Width = ctlTemp.ClientSize.Width;
				// 26 pixels are left at the bottom for the status bar; e.g. a client height of 920
				// gives the control 894.
				ctlEJXEJANEXTService2.Height = ctlTemp.ClientSize.Height - 26;
			}
		}

		private void OnMod_Paint   (object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The status bar is repainted on every paint so text set from events stays visible.
			statusBar.Refresh(); 
		}

		#endregion
	}
}
