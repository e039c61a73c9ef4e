using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using SDKTYPELIBLib;
using BelneDor;

namespace DTMEjxEjanextService1PA
{
	/// <summary>
	/// Service module that uploads the device's service records and shows them decoded as a text
	/// report (ctlEJXEJANEXTService1).
	/// </summary>
	[ComVisible(true), ProgId(LocalDefinitions.DTM_PROGID), Guid(LocalDefinitions.DTM_CLASSID)]
	public class modEJXEJANEXTService1 : ModuleBaseActiveX.baseServiceModuleMain
	{
		// Async communication use status
		public AsyncStatus m_SDKAsyncStatus;
		protected ParList m_parList;
		protected EJXEJANEXTReader m_deviceReader;

		private ctlEJXEJANEXTService1 ctlEJXEJANEXTService1;
		private System.Windows.Forms.StatusBar statusBar;
		private SDKTYPELIBLib.enumSDKConnectionState _CState;
		private System.ComponentModel.Container components = null;

		public modEJXEJANEXTService1()
		{
			InitializeComponent();

			ctlEJXEJANEXTService1.Visible = false;	// until the user is validated

			m_deviceReader = new EJXEJANEXTReader();
			m_deviceReader.actionFinish += new OnActionFinish(this.ReadFinishHandler);
			m_deviceReader.updateStatus += new OnUpdateStatus(this.StatusUpdateHandler);
			m_parList = new ParList();
			m_deviceReader.PopulateParamList(m_parList);

			// The page needs the parameter list already filled by the reader.
			ctlEJXEJANEXTService1.Initialize(m_parList, this, m_deviceReader);

			this.Resize += new System.EventHandler(this.OnMod_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnMod_Paint);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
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
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.ctlEJXEJANEXTService1 = new ctlEJXEJANEXTService1();
			this.statusBar = new StatusBar();
			this.SuspendLayout();
			// 
			// ctlEJXEJANEXTService1
			// 
			this.ctlEJXEJANEXTService1.Location = new System.Drawing.Point(0, 0);
			this.ctlEJXEJANEXTService1.Name = "ctlEJXEJANEXTService1";
			this.ctlEJXEJANEXTService1.Size = new System.Drawing.Size(620, 476);
			this.ctlEJXEJANEXTService1.TabIndex = 0;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 480);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(620, 22);
			this.statusBar.TabIndex = 1;
			// 
			// modEJXEJANEXTService1
			// 
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.ctlEJXEJANEXTService1);
			this.Name = "modEJXEJANEXTService1";
			this.Size = new System.Drawing.Size(620, 502);
			this.ResumeLayout(false);
		}
		#endregion

		#region Service Status Change
		override public SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// The reader leaves service mode (or aborts a running upload) before the host closes.
			m_deviceReader.OnDTMClosing();

			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.SDK_QDR_WAIT;
		}

		override public void OnConnectionStatusChange(string BusID, SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{
			_CState = iStatus;

			if (iStatus == SDKTYPELIBLib.enumSDKConnectionState.csDISCONNECTED && m_deviceReader != null)
				m_deviceReader.OnDTMClosing();
		}
		#endregion

		#region Actual service setup
		override public void Initialize2()
		{
			// Runs once; the flag is set before the check so a refused user is not asked again.
			if (_bInitialize2Called)
				return;
			_bInitialize2Called = true;

			if (!CheckButton())
			{
				ctlEJXEJANEXTService1.Visible = false;
				return;
			}

			ValidateUser(new ValidateUserCompleteDelegate(InitNormalFlow), null);
		}

		/// <summary>
		/// Called back by ValidateUser: a refused user keeps the page hidden; a validated one joins
		/// the reader to the device, sees the page and starts the upload (the page's Read button is
		/// hidden).
		/// </summary>
		public void InitNormalFlow(bool bValidated)
		{
			if (!bValidated)
			{
				ctlEJXEJANEXTService1.Visible = false;
				return;
			}

			m_SDKAsyncStatus = new AsyncStatus();
			m_comModule = new ExclvPBCmm(m_SDKAsyncStatus);
			m_comModule.setCommServer(m_SDKManager);
			m_deviceReader.Initialize(this, m_comModule);
			m_SDKAsyncStatus.asyncResult += new AsyncResultHandler(m_deviceReader.SDKAsyncStatus_asyncResult);

			ctlEJXEJANEXTService1.Visible = true;
			m_deviceReader.OnRead_Click();
		}
		#endregion

		#region Utility methods
		public void ReadFinishHandler(object sender, ReaderEventArgs msg)
		{
			// 0 means done, -1 an upload communication error, -2 a request to exit.
			int result = Convert.ToInt32(msg.Message.ToString());

			if (result == CommunicationResult.RES_SUCCESS) statusBar.Text = "Done.";
			else if (result == CommunicationResult.RES_COMM_BROKEN) statusBar.Text = "Communication error occured during uploading. Please try again.";
			else if (result == CommunicationResult.RES_DTM_DISCONNECTED)
			{
				statusBar.Text = "Disconnecting...";
				m_deviceReader.OnExitService_Click();
			}
		}

		public void StatusUpdateHandler(object sender, ReaderEventArgs msg)
		{
			statusBar.Text = msg.Message.ToString();
		}
		#endregion

		#region ComRegister
		[ComRegisterFunction()]
		private static void ComRegister(Type t)
		{
			string keyName = @"CLSID\" + t.GUID.ToString("B");
			using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName, true))
			{
				using (key.CreateSubKey("Control")) { }
				using (RegistryKey miscStatusKey = key.CreateSubKey("MiscStatus"))
					miscStatusKey.SetValue("", "131457");
				using (RegistryKey typeLibKey = key.CreateSubKey("TypeLib"))
					typeLibKey.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));
				using (RegistryKey versionKey = key.CreateSubKey("Version"))
				{
					Version version = t.Assembly.GetName().Version;
					string versionText = string.Format("{0}.{1}", version.Major, version.Minor);
					if (versionText == "0.0")
						versionText = "1.0";
					versionKey.SetValue("", versionText);
				}
			}
		}

		[ComUnregisterFunction()]
		private static void ComUnregister(Type t)
		{
			Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + t.GUID.ToString("B"));
		}
		#endregion

		#region MODELESS SUPPORT
		private void OnMod_Resize(object sender, System.EventArgs e)
		{
			if (sender is System.Windows.Forms.Control)
			{
				Control ctlTemp = (Control)sender;
				ctlEJXEJANEXTService1.Width = ctlTemp.ClientSize.Width;
				// 26 pixels are left at the bottom for the status bar.
				ctlEJXEJANEXTService1.Height = ctlTemp.ClientSize.Height - 26;
				ctlEJXEJANEXTService1.resizeControl(ctlEJXEJANEXTService1.Width, ctlEJXEJANEXTService1.Height);
			}
		}

		private void OnMod_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			statusBar.Refresh();
		}
		#endregion
	}
}
