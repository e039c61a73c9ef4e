/*
 * COM-visible control that hosts the AXF service page. It owns an AXFReader and passes connection
 * changes and disconnect queries on to it, and ctlAXFService fills its area. The COM register
 * hooks add control keys under its CLSID. Initialize2 runs once, and after user validation it
 * hands over to InitNormalFlow. ReadFinishHandler, subscribed in the constructor, restarts
 * parameter and header reading one time once the connection has been recorded as disconnected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using SDKTYPELIBLib;

using BelneDor;
using ModuleBaseActiveX;

namespace DTMAxfServicePA
{
	/// <summary>
	/// Summary description for modAXFService.
	/// </summary>
	[ComVisible(true), ProgId(LocalDefinitions.DTM_PROGID), Guid(LocalDefinitions.DTM_CLASSID)]
	public partial class ModAXFService : baseServiceModuleMain
	{
		private System.ComponentModel.Container components;
		private ctlAXFService ctlAXFService;
	    /// <summary>
	    /// Last connection state passed to OnConnectionStatusChange; ReadFinishHandler checks it.
	    /// </summary>
	    private enumSDKConnectionState _CState;

		protected SdkActXParList m_actXParList;
		public HeaderReader m_header;
		public AsyncStatus m_SDKAsyncStatus;
		protected AXFReader m_deviceReader;

		public ModAXFService()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			m_deviceReader = new AXFReader();
			// Subscribed here and removed by ReadFinishHandler itself after its first run that
			// takes effect.
			m_deviceReader.actionFinish += new OnActionFinish(ReadFinishHandler);
			m_deviceReader.PopulateParamList(new BelneDor.ParList());
			this.Resize += new System.EventHandler(this.OnMod_Resize);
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

			// Released whether or not disposing is set, unlike components.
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
			
			m_actXParList = null;
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctlAXFService = new DTMAxfServicePA.ctlAXFService();
			this.SuspendLayout();

			this.ctlAXFService.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlAXFService.DockPadding.Bottom = 20;
			this.ctlAXFService.Location = new System.Drawing.Point(0, 0);
			this.ctlAXFService.Name = "ctlAXFService";
			this.ctlAXFService.Size = new System.Drawing.Size(600, 592);
			this.ctlAXFService.TabIndex = 0;
			this.Controls.Add(this.ctlAXFService);

			this.Name = "ModAXFService";
			this.Size = new System.Drawing.Size(600, 592);
			this.ResumeLayout(false);
		}
		#endregion

		[ComRegisterFunction]
		private static void ComRegister(Type t)
		{
			// The "B" format wraps the GUID in braces, the form used for CLSID key names.
			string keyName = @"CLSID\" + t.GUID.ToString("B");
			using (RegistryKey cRk = Registry.ClassesRoot.OpenSubKey(keyName, true))
			{
				cRk.CreateSubKey("Control").Close();
				using (RegistryKey k = cRk.CreateSubKey("MiscStatus"))
					k.SetValue("",  "131457");
				
				using (RegistryKey k = cRk.CreateSubKey("TypeLib"))
					k.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));
				
				using (RegistryKey k = cRk.CreateSubKey("Version"))
				{
					Version v = t.Assembly.GetName().Version;
					string version = String.Format("{0}.{1}", v.Major, v.Minor);
					// Example: assembly version 2.3.x.y writes "2.3", while version 0.0 is written
					// as "1.0".
					if (version == "0.0") version = "1.0";
					k.SetValue("",  version);
				}
			}
		}

		[ComUnregisterFunction]
		private static void ComUnregister(Type t)
		{
			string keyName = @"CLSID\" + t.GUID.ToString("B");
			// Removes the whole CLSID key, including every subkey that ComRegister created.
			Registry.ClassesRoot.DeleteSubKeyTree(keyName);
		}

		// call once a user is validated
		public override void Initialize2()
		{
			// Runs at most once per instance; the flag is set before the button check, so a hidden
			// page is never retried.
			if (_bInitialize2Called == true) 
				return;

			_bInitialize2Called = true;

			if (this.CheckButton() == false)
			{
				this.ctlAXFService.Visible = false;
				return;
			}

			ValidateUser(new ValidateUserCompleteDelegate(InitNormalFlow), null);
		}

		// Overriden
        // - object release
		public override void Disconnect()
		{
			if (m_actXParList != null)
				m_actXParList.Dispose();

			if (m_header != null)
				m_header.Dispose();
			
			if (this.ctlAXFService != null)
				this.ctlAXFService.Disconnect();
			
			base.Disconnect();
		}

		public override void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
		{
			// Stored before the check, so ReadFinishHandler always sees the latest reported state.
			_CState = iStatus;
			// state is changing to disconnectiong, so clean up
			if (iStatus == enumSDKConnectionState.SDKCONN_DISCONNECTING && m_deviceReader != null)
				m_deviceReader.OnDTMClosing();
		}

		public override enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// call Axf reader to prepare for the closing
			m_deviceReader.OnDTMClosing();
			// Disconnect is always allowed at once, after the reader has been told to leave
			// service mode or abort.
			return enumSDKQueryDisconnectResult.SDK_QUERY_DISCONNECT_ALLOW_NOW;
		}

		public void ReadFinishHandler(object sender, ReaderEventArgs msg)
		{
			if (_CState == enumSDKConnectionState.SDKCONN_DISCONNECTED)
			{
				// Acts only when the last reported state is disconnected; otherwise the finish is
				// ignored and the handler stays subscribed.
				m_actXParList.InitParamSet(enumSDKAccessType.SDKACCESS_DIRECT);
				m_header.InitParamList();
				m_header.StartReading(m_SDKManager);
				// Removing a new delegate with the same method and target detaches the one added
				// in the constructor.
				m_deviceReader.actionFinish -= new OnActionFinish(ReadFinishHandler);
			}
		}


		private void OnMod_Resize(object sender, System.EventArgs e)
		{
			if (sender is System.Windows.Forms.Control)
			{
				System.Windows.Forms.Control c = (System.Windows.Forms.Control)sender;
                
                this.ctlAXFService.Width = c.ClientSize.Width;
				// Keeps 20 pixels free at the bottom, matching the child control's bottom padding.
				this.ctlAXFService.Height = c.ClientSize.Height - 20;
			}
		}

	}
}
