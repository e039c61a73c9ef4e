using System;
using System.IO;
using System.Runtime.InteropServices;

using SDKTYPELIBLib;

using BelneDor;
using ModuleBaseActiveX;

namespace DTMSignalCharacterization
{
	/// <summary>
	/// The signal characterization module: hosts DrawGraph, which edits, draws and downloads the
	/// characterization table.
	/// </summary>
	[ComVisible(true), ProgId(LocalDefinitions.DTM_PROGID), Guid(LocalDefinitions.DTM_CLASSID)]
	public class modSignalCharacterization : baseModuleMain
	{
		private System.ComponentModel.Container components = null;
		private DrawGraph drawGraph;

		protected SdkActXParList m_actXParList;

		public modSignalCharacterization()
		{
			// This call is required by the Windows.Forms Designer.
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
			this.drawGraph = new DTMSignalCharacterization.DrawGraph();
			this.SuspendLayout();

			this.drawGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.drawGraph.Location = new System.Drawing.Point(0, 0);
			this.drawGraph.Name = "drawGraph";
			this.drawGraph.Size = new System.Drawing.Size(722, 530);
			this.drawGraph.TabIndex = 0;
			this.Controls.Add(this.drawGraph);

			this.Name = "modSignalCharacterization";
			this.Size = new System.Drawing.Size(722, 530);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// After the base (which asks for the user level) the page is built from its configuration
		/// and observes the device's parameters; DrawGraph shares the module's user role and hears
		/// its changes.
		/// </summary>
		public override void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
		{
			base.Initialize(moduleID, lFunctionId, bstrInitialization, pSDKManager);

			string dataPath = m_SDKManager.DDInformation.DataPath;
			CXMLReader reader = new CXMLReader(Path.Combine(dataPath, "SdkModuleConf_schema.xsd"));
			reader.Open(Path.Combine(dataPath, "SignalCharacterization.xml"));
			reader.Read();
			m_actXParList = reader.GetParList();

			this.drawGraph.Initialize(m_SDKManager, m_actXParList, reader);
			m_actXParList.AttachListener(this.drawGraph);
			m_actXParList.SDKManager = m_SDKManager;
			m_actXParList.InitParamSet(enumSDKAccessType.enumSDKAccessRead);

			this.drawGraph.m_UserRole = m_UserRole;
			m_UserRole.userRoleChange += new UserRoleHandler(this.drawGraph.OnUserRoleChange);
		}

		public override void Disconnect()
		{
			this.drawGraph.Disconnect();
			if (m_actXParList != null)
			{
				m_actXParList.Dispose();
			}
			base.Disconnect();
		}
	}
}
