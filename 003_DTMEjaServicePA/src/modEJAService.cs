using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using SDKTYPELIBLib;
using BelneDor;

namespace DTMEjaServicePA
{
	/// <summary>
	/// The EJA service module: hosts ctlEJAService, the EJAReader and the header.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("366A33D7-34D0-492D-9BC8-8032EB5FE797")]
	[ComVisible(true)]
	public class modEJAService : ModuleBaseActiveX.baseServiceModuleMain
	{
		// Async communication use status
		public AsyncStatus m_SDKAsyncStatus;

		// Header data for displaying or saving
		public HeaderReader m_header;
		protected ParList m_parList;

		protected EJAReader m_deviceReader;

		private ctlEJAService ctlEJAService;
		private System.Windows.Forms.StatusBar statusBar;
		private SDKTYPELIBLib.enumSDKConnectionState _CState;

		private System.ComponentModel.Container components = null;

		public modEJAService()
		{
			InitializeComponent();

			ctlEJAService.Visible = false;	// until the user is validated

			m_header = new HeaderReader();
			m_header.InitParamList();

			m_deviceReader = new EJAReader();
			m_deviceReader.actionFinish += new OnActionFinish(this.ReadFinishHandler);
			m_deviceReader.updateStatus += new OnUpdateStatus(this.StatusUpdateHandler);
			m_parList = new ParList();
			// The page's InitGUI reads err_record_1's enum range, so the list is filled first.
			m_deviceReader.PopulateParamList(m_parList);

			ctlEJAService.Initialize(m_parList, this, m_deviceReader);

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
			if (m_header != null)
			{
				m_header.Dispose();
				m_header = null;
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.ctlEJAService = new ctlEJAService();
			this.statusBar = new StatusBar();
			this.SuspendLayout();
			// 
			// ctlEJAService
			// 
			this.ctlEJAService.Location = new System.Drawing.Point(0, 0);
			this.ctlEJAService.Name = "ctlEJAService";
			this.ctlEJAService.Size = new System.Drawing.Size(632, 904);
			this.ctlEJAService.TabIndex = 0;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 908);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(632, 22);
			this.statusBar.TabIndex = 1;
			// 
			// modEJAService
			// 
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.ctlEJAService);
			this.Name = "modEJAService";
			this.Size = new System.Drawing.Size(632, 930);
			this.ResumeLayout(false);
		}
		#endregion

		#region Service Status Change
		// The reader leaves service mode (or aborts a running read); the host waits for it.
		override public SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDisconnect()
		{
			m_deviceReader.OnDTMClosing();

			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.SDK_QDR_WAIT;
		}

		override public void Disconnect()
		{
			if (m_header != null)
			{
				m_header.Dispose();
				m_header = null;
			}
			base.Disconnect();
		}

		override public void OnConnectionStatusChange(string BusID,
			SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{
			_CState = iStatus;

			if (iStatus == SDKTYPELIBLib.enumSDKConnectionState.csDISCONNECTED)
			{
				// Null after Dispose, so a late status change must not touch the reader.
				if (m_deviceReader != null)
				{
					m_deviceReader.OnDTMClosing();
				}
			}
		}
		#endregion

		#region Actual service setup
		override public void Initialize2()
		{
			// Runs once; the flag is set before the check so a refused user is not retried.
			if (_bInitialize2Called)
				return;
			_bInitialize2Called = true;

			if (!CheckButton())
			{
				ctlEJAService.Visible = false;
				return;
			}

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
				ctlEJAService.Visible = false;
				return;
			}

			m_SDKAsyncStatus = new AsyncStatus();
			m_comModule = new ExclvPBCmm(m_SDKAsyncStatus);
			m_comModule.setCommServer(m_SDKManager);
			m_deviceReader.Initialize(this, m_comModule);
			m_SDKAsyncStatus.asyncResult += new AsyncResultHandler(m_deviceReader.SDKAsyncStatus_asyncResult);

			m_header.StartReading(m_SDKManager);
			ctlEJAService.Visible = true;
		}
		#endregion

		#region Utility methods
		public void ReadFinishHandler(object sender, ReaderEventArgs msg)
		{
			// 0 means done, -1 a communication error, -2 a disconnect that leaves service mode.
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
				// Control and MiscStatus let hosts list the class as an ActiveX control.
				using (key.CreateSubKey("Control")) { }
				using (RegistryKey miscStatusKey = key.CreateSubKey("MiscStatus"))
					miscStatusKey.SetValue("", "131457");
				using (RegistryKey typeLibKey = key.CreateSubKey("TypeLib"))
					typeLibKey.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));
				using (RegistryKey versionKey = key.CreateSubKey("Version"))
				{
					Version version = t.Assembly.GetName().Version;
					string versionText = string.Format("{0}.{1}", version.Major, version.Minor);
					// An unversioned assembly registers as 1.0 rather than 0.0.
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
				ctlEJAService.Width = ctlTemp.ClientSize.Width;
				// 26 pixels are left at the bottom for the status bar.
				ctlEJAService.Height = ctlTemp.ClientSize.Height - 26;
			}
		}

		private void OnMod_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Keeps status text set from events visible.
			statusBar.Refresh();
		}
		#endregion
	}
}
