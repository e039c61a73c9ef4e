using System.IO;

using BelneDor;

namespace DTMAxfServicePA
{
	public partial class ModAXFService
	{
		/// <summary>
		/// Called back by ValidateUser. A refused user gets a hidden page; a validated one joins
		/// the reader to the device, builds the page from its configuration and enters service
		/// mode (ReadFinishHandler then reads the parameters and the header).
		/// </summary>
		public void InitNormalFlow(bool bValidated)
		{
			if (bValidated == false)
			{
				this.ctlAXFService.Visible = false;
				return;
			}

			m_SDKAsyncStatus = new AsyncStatus();
			m_comModule = new ExclvPBCmm(m_SDKAsyncStatus);
			m_comModule.setCommServer(m_SDKManager);
			m_deviceReader.Initialize(this, m_comModule);
			m_SDKAsyncStatus.asyncResult += new AsyncResultHandler(m_deviceReader.SDKAsyncStatus_asyncResult);

			m_header = new HeaderReader();

			string dataPath = m_SDKManager.DDInformation.DataPath;
			CXMLReader reader = new CXMLReader(Path.Combine(dataPath, "SdkModuleConf_schema.xsd"));
			reader.Open(Path.Combine(dataPath, "AXFService.xml"));
			reader.Read();
			m_actXParList = reader.GetParList();
			m_actXParList.SDKManager = m_SDKManager;

			this.ctlAXFService.m_modParent = this;
			this.ctlAXFService.Initialize(m_SDKManager, m_actXParList, reader.GetObmeniaListNext(), reader.GetLabelList());
			m_actXParList.AttachListener(this.ctlAXFService);

			m_deviceReader.EnterServiceMode();
		}
	}
}
