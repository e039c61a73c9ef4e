/*
 * A user control that waits for the first value report whose label is non-empty, reads from it
 * whether the device uses the NE107 status model, and then builds the status display. It finds the
 * matching status XML files under the SDK data path, reads the first one, and hands the parameter
 * list and named areas to the injected parameter view and tree view. It then adjusts the layout of
 * the injected controls, initializes the parameter set read-only, and swaps in NE107 icons when
 * needed. Finally it routes filter changes to the tree and registers both views for value changes.
 * The injected controls and SDK manager come from the second constructor, which must be used
 * before any report arrives.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;

using BelneDor;
using SDKTYPELIBLib;

namespace ElteNex
{
    public class ctlCondStatusDiag : System.Windows.Forms.UserControl, IActXDisplayParameter
    {
        private modDeviceStatus modDeviceStatus1;

        private DeviceStatus deviceStatus1;

        private ctlParameterView ctlParameterView1;

        private string bstrInitialization;

        private ISDKManager pSDKManager;

        private CheckErrorWarning checkErrorWarning1;

        private ctlNE107IconView ctlNE107IconView1;

        private int comingValueCount=0;

        private int comingStatusCount=0;

        /// <summary>
        /// Set by the first value report with a non-empty label; once true, it blocks every later
        /// setup.
        /// </summary>
        private bool statusModelReceived=false;

        /// <summary>
        /// True when that first report's value is nonzero; it chooses the file pattern, the icons
        /// and the layout of each injected control.
        /// </summary>
        private bool isNE107=false;

        /// <summary>
        /// Leaves every injected field null, and a value report would make UpdateParamDisplay
        /// dereference them.
        /// </summary>
        public ctlCondStatusDiag()
            : base()
        {
            //この呼び出しはデザイナーに必要です。
            InitializeComponent();
            //InitializeComponentだったあとから書くこと！
        }
        /// <summary>
        /// Only stores the references; it does not add the passed controls to this control's
        /// Controls collection.
        /// </summary>
        public ctlCondStatusDiag(modDeviceStatus modDeviceStatus1,
                DeviceStatus deviceStatus1,
                ctlParameterView ctlParameterView1,
                CheckErrorWarning checkErrorWarning1, ctlNE107IconView ctlNE107IconView1,
                 string bstrInitialization, ISDKManager pSDKManager)
        {
            //この呼び出しはデザイナーに必要です。
            InitializeComponent();
            //InitializeComponentだったあとから書くこと！
            this.checkErrorWarning1 = checkErrorWarning1;
            this.modDeviceStatus1 = modDeviceStatus1;
            this.deviceStatus1 = deviceStatus1;
            this.ctlParameterView1 = ctlParameterView1;
            this.bstrInitialization = bstrInitialization;
            this.ctlNE107IconView1 = ctlNE107IconView1;

            this.pSDKManager = pSDKManager;
        }

        public void UpdateParamDisplay(string nameID, Object varNewValue, int observeItem)
        {
            ParInfo parInfo = new ParInfo();

            // Only value reports carry the status-model parameter; an empty label means no model is
            // reported yet, so nothing is set up. Once a model has been seen, later reports are
            // ignored.
            if (observeItem == (int)TAttributeType.attributeValue)
            {

                        parInfo = (ParInfo)varNewValue;

                        if (parInfo.Label == "" || statusModelReceived)
                        {
                            return;
                        }
                        else
                        {
                            statusModelReceived = true;

                            // For example, a value of 1 gives NE107 and the search pattern
                            // "NE107_DeviceStatus_*.xml", while 0 gives "DeviceStatus_*.xml".
                            isNE107 = (parInfo.Value2Int64() != 0);
                        }

            }
            // The setup runs once, on the report that first sets statusModelReceived.
            if (statusModelReceived && observeItem == (int)TAttributeType.attributeValue)
            {
                // Debug.Listeners is shared by the whole process, so each instance that reaches
                // this point adds another console listener.
                Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));

                System.Collections.ArrayList xmlPathList = new System.Collections.ArrayList();

                if (isNE107)
                {
                    modDeviceStatus.GetAllFiles(pSDKManager.DDInformation.DataPath, "NE107_DeviceStatus_*.xml",
                        ref xmlPathList);

                }
                else
                {
                    modDeviceStatus.GetAllFiles(pSDKManager.DDInformation.DataPath, "DeviceStatus_*.xml",
                        ref xmlPathList);
                }

                // The schema file is taken from the same data path as the status files.
                CXMLReader reader = new CXMLReader(pSDKManager.DDInformation.DataPath + @"\SdkModuleConf_schema.xsd");

                // Only the first path that GetAllFiles put in the list is read.
                reader.Open((string)xmlPathList[0]);
                reader.Read();

                SdkActXParList parList = reader.GetParList();

                // Areas are read one by one until null comes back. A "parameter_list" area goes to
                // the parameter view and a "tree_view" area to the tree. Other names are skipped,
                // and a name that repeats initializes its view again.
                ObmeniaArea area = reader.GetObmeniaListNext();
                while (area != null)
                {
                    if (area.Name == "parameter_list")
                    {
                        ctlParameterView1.Initialize(pSDKManager, parList, area, reader.GetLabelList(), isNE107);
                    }
                    if (area.Name == "tree_view")
                    {
                        deviceStatus1.Initialize(pSDKManager, parList, area, reader.GetLabelList(), isNE107);
                    }
                    area = reader.GetObmeniaListNext();
                }

                // The same flag goes to all four controls so that their layouts stay consistent;
                // the NE107 icon view is not adjusted here.
                modDeviceStatus1.modifyContentsPosition4NE107(isNE107);
                ctlParameterView1.modifyContentsPosition4NE107(isNE107);
                deviceStatus1.modifyContentsPosition4NE107(isNE107);

                checkErrorWarning1.modifyContentsPosition4NE107(isNE107);
               


                // 再びカーソルをデフォルト（砂時計→矢印）に戻す
                Cursor.Current = System.Windows.Forms.Cursors.Default;

                // The manager is assigned before InitParamSet, which runs with read-only access.
                parList.SDKManager = pSDKManager;
                // パラメータセットを初期化する
                parList.InitParamSet(enumSDKAccessType.SDKACCESS_READONLY);

                if (isNE107)
                {
                    // The icons are embedded resources addressed by their namespace-qualified
                    // names; without NE107, checkErrorWarning1 keeps the images it already has.
                    Bitmap imgNormal = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevStatusNormal.ico"));

                    checkErrorWarning1.setImage("Normal", imgNormal);

                    Bitmap imgError = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevStatusBlink2.ico"));

                    checkErrorWarning1.setImage("Error", imgError);

                    Bitmap imgWarning = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevWarnBlink2.ico"));

                    checkErrorWarning1.setImage("Warning", imgWarning);



                }


                // When the filter flag in checkErrorWarning1 changes, the tree view is notified.
                checkErrorWarning1.checkErrorWarningHandler += new CheckErrorWarning.CheckErrorWarningEventHandler(deviceStatus1.onFilterFlagChanged);

                // 値の変化の監視に登録する
                parList.AttachListener(deviceStatus1);
                // The listeners are attached only after both views are initialized, so they
                // receive value changes only once they are set up.
                parList.AttachListener(ctlParameterView1);
            }
        }

        /// <summary>
        /// Left empty, so reports made by ID change nothing here.
        /// </summary>
        public void DisplayParameterByID(string nameID, Object varNewValue)
        {
        }

        /// <summary>
        /// Disposes only the designer container; the injected controls are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            // 
            // ctlCondStatusDiag
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

        }
        #endregion
    }
}
