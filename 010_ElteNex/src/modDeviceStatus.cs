using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using SDKTYPELIBLib;
using BelneDor;
using ModuleBaseActiveX;

namespace ElteNex
{
	/// <summary>
	/// Device status module: a parameter list, the diagnosis tree with its error/warning filter
	/// and the NE107 icon area. ctlCondStatusDiag sets them up once the device reports its status
	/// model (0 = plain status, non-zero = NE107).
	/// </summary>
	[ComVisible(true), ProgId("ElteNex.modDeviceStatus"), Guid("99F33863-9A9D-4F9B-A702-8810182093C5")]
	public class modDeviceStatus : baseModuleMain
	{
		/// <summary>
		/// The device parameter that tells the status model.
		/// </summary>
		public const string STATUS_MODEL_NAMEID = "phys_cond_status_diag";

		private DeviceStatus deviceStatus1;
		private ctlParameterView ctlParameterView1;
		private CheckErrorWarning checkErrorWarning1;
		private ctlNE107IconView ctlNE107IconView1;
		private ctlCondStatusDiag ctlCondStatusDiag1;

		// holds only the status-model parameter, observed for ctlCondStatusDiag
		protected SdkActXParList m_statusModelParList;

		private System.ComponentModel.Container components = null;

		public modDeviceStatus()
		{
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
				if (ctlCondStatusDiag1 != null)
				{
					ctlCondStatusDiag1.Dispose();
					ctlCondStatusDiag1 = null;
				}
			}
			m_statusModelParList = null;
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Name = "modDeviceStatus";
			this.Size = new System.Drawing.Size(810, 560);
		}
		#endregion

		public override void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
		{
			base.Initialize(moduleID, lFunctionId, bstrInitialization, pSDKManager);

			deviceStatus1 = new DeviceStatus();
			ctlParameterView1 = new ctlParameterView();
			checkErrorWarning1 = new CheckErrorWarning();
			ctlNE107IconView1 = new ctlNE107IconView();
			ctlCondStatusDiag1 = new ctlCondStatusDiag(this, deviceStatus1, ctlParameterView1,
				checkErrorWarning1, ctlNE107IconView1, bstrInitialization, pSDKManager);

			// Plain layout: the parameter list and the filter lie over the empty left part of the
			// status view, so they are added first (in front).
			this.SuspendLayout();
			ctlParameterView1.Location = new Point(8, 8);
			ctlParameterView1.Name = "ctlParameterView1";
			checkErrorWarning1.Location = new Point(8, 325);
			checkErrorWarning1.Name = "checkErrorWarning1";
			ctlNE107IconView1.Location = new Point(8, 428);
			ctlNE107IconView1.Visible = false;
			deviceStatus1.Dock = DockStyle.Fill;
			deviceStatus1.Name = "deviceStatus1";
			this.Controls.Add(ctlParameterView1);
			this.Controls.Add(checkErrorWarning1);
			this.Controls.Add(ctlNE107IconView1);
			this.Controls.Add(deviceStatus1);
			this.ResumeLayout(false);

			ParInfo statusModel = new ParInfo(STATUS_MODEL_NAMEID, TStatusType.PS_READABLE,
				TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE);
			statusModel.Label = "Status Model";
			m_statusModelParList = new SdkActXParList();
			m_statusModelParList.AddParameter(statusModel);
			m_statusModelParList.SDKManager = pSDKManager;
			m_statusModelParList.AttachListener(ctlCondStatusDiag1);
			m_statusModelParList.InitParamSet(enumSDKAccessType.SDKACCESS_READONLY);
		}

		/// <summary>
		/// The full paths of the files in dir that match pattern, in name order, added to fileList.
		/// </summary>
		public static void GetAllFiles(string dir, string pattern, ref ArrayList fileList)
		{
			string[] files = Directory.GetFiles(dir, pattern);
			Array.Sort(files);
			foreach (string file in files)
			{
				fileList.Add(Path.GetFullPath(file));
			}
		}

		/// <summary>
		/// NE107 layout: the wider parameter list at the left, its status items beside the values
		/// they belong to, the filter below the diagnosis list and the icon view below the
		/// parameter list. Passing false changes nothing.
		/// </summary>
		public void modifyContentsPosition4NE107(bool isNE107)
		{
			if (isNE107)
			{
				ctlParameterView1.Location = new Point(8, 8);
				ctlParameterView1.ReOrganizeViewList();
				checkErrorWarning1.Location = new Point(420, 428);
				ctlNE107IconView1.Location = new Point(8, 428);
				ctlNE107IconView1.Visible = true;
			}
		}

		public override void Disconnect()
		{
			if (m_statusModelParList != null)
				m_statusModelParList.Dispose();

			if (deviceStatus1 != null)
				deviceStatus1.Disconnect();

			if (ctlParameterView1 != null)
				ctlParameterView1.Disconnect();

			base.Disconnect();
		}
	}
}
