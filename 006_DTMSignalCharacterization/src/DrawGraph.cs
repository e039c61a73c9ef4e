/*
 * Shows a signal characterization table of up to ENTRY_NUM X/Y percentage pairs, lets the user
 * edit it with a status icon per cell, draws it as a line graph, and downloads it to the device as
 * a series of parameter writes. Initialize binds each parameter of the "signalCharacterization"
 * area to a control by matching control names and keeps the pairs in m_ActXItemList;
 * UpdateParamDisplay then fills those controls from device values, turning stored fractions into
 * percents. Edit, key and focus handlers set the PS_MODIFIED and PS_INVALID bits on the shared
 * ParInfo objects, and BitmapChange turns those bits into icons and text colours. The Download
 * button checks the table, writes op code 1, then one entry per complete row, then op code 3, and
 * clears the table. A byte-valued handshake in UpdateParamDisplay then enables Refresh, which
 * reads the values back on three threads and re-arms Download.
 */
using SDKTYPELIBLib;
using BelneDor;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Configuration.Install;
using System.Windows;
using System.Windows.Forms;
using System.Reflection;

namespace DTMSignalCharacterization
{
    /// <summary>
    /// Its public methods Initialize, UpdateParamDisplay, Disconnect and OnUserRoleChange are what
    /// a host calls. Until Initialize sets m_ParCollection, the edit and update handlers return at
    /// once.
    /// </summary>
    public class DrawGraph : System.Windows.Forms.UserControl, BelneDor.IActXDisplayParameter
    {
        /// <summary>
        /// X_START and X_END are the percent bounds of the X axis. DrawGraphic pads the curve with
        /// a point at each of them, so the line always spans the full width.
        /// </summary>
        const int X_START = 0;
        const int Y_START = 0;
        const int X_END = 100;
        const int Y_END = 100;
        /// <summary>
        /// This is the size of every row array. With eight rows per tab it fills tabs 1-8, 9-16 and
        /// 17-24, and leaves 25-31 on the fourth. It is also the upper limit of the count box.
        /// </summary>
        const int ENTRY_NUM = 31;

        /// <summary>
        /// Null before Initialize and after Disconnect. Every handler that touches parameters
        /// checks it first.
        /// </summary>
        private BelneDor.SdkActXParList m_ParCollection;
        /// <summary>
        /// Holds ActXItemEntry objects that tie a parameter NameID to its value control (ValResID)
        /// and, where one exists, its status picture (StatusResID). Enables, setAllXY and
        /// EnableXYPair address entries by position, treating indices 0 to 5 apart from index 6
        /// onward. The order in which Initialize adds entries therefore decides which controls they
        /// reach.
        /// </summary>
        private System.Collections.ArrayList m_ActXItemList;
        private SDKTYPELIBLib.ISDKManager m_SDKManager;
        /// <summary>
        /// When checkObserverRole returns true, EnableXYPairWrite_protect locks editing just as
        /// write protection does.
        /// </summary>
        public ModuleBaseActiveX.clsUserRoleControl m_UserRole = new ModuleBaseActiveX.clsUserRoleControl();
        private System.Windows.Forms.Label lblNumPoints;
        private System.Windows.Forms.Label lblSC;
        private System.Windows.Forms.Label lblStartX;
        private System.Windows.Forms.Label lblStartY;
        private System.Windows.Forms.Label lblEndY;
        private System.Windows.Forms.Label lblEndX;
        private System.Windows.Forms.Label lblSignal;
        private System.Windows.Forms.Label lblActualNum;
        private System.Windows.Forms.Label lblRealNumPoints;
        /// <summary>
        /// Index i of each row array belongs to row i+1. The controls are named with that 1-based
        /// number, and Initialize uses the names to match parameters.
        /// </summary>
        private System.Windows.Forms.Label[] lblX;
        private System.Windows.Forms.Label[] lblY;
        private ModuleControls.SCTextBox[] ctrlTextX;
        private ModuleControls.SCTextBox[] ctrlTextY;
        private System.Windows.Forms.PictureBox[] pictureBoxX;
        private System.Windows.Forms.PictureBox[] pictureBoxY;
        private GraphControl graphControl;
        /// <summary>
        /// ctrlGraph2 is the editable count of rows, valid from 2 to ENTRY_NUM. ctrlGraph3 to
        /// ctrlGraph6 are hidden and read-only, and a change to any of them only redraws the graph.
        /// ctrlGraph1 is the hidden drop-down for sc_enable. Initialize binds the parameters
        /// outside the table to "ctrlGraph" plus their 1-based position in the area.
        /// </summary>
        private ModuleControls.SCTextBox ctrlGraph2;
        private ModuleControls.SCTextBox ctrlGraph3;
        private ModuleControls.SCTextBox ctrlGraph4;
        private ModuleControls.SCTextBox ctrlGraph6;
        private ModuleControls.SCTextBox ctrlGraph5;
        private ModuleControls.SCTextBox ctrlGraph7;
        private ModuleControls.SCTextBox ctrlGraph8;
        private System.Windows.Forms.ComboBox ctrlGraph1;
        /// <summary>
        /// Button 1 starts a download. Button 2 refreshes and starts disabled. The two are toggled
        /// against each other: Download disables itself, the end-of-download handshake enables
        /// Refresh, and Refresh re-enables Download.
        /// </summary>
        private ModuleControls.SCButton ctrlButton1;
        private ModuleControls.SCButton ctrlButton2;
        private BelneDor.CXMLReader m_xrdr;
        /// <summary>
        /// Counts label updates of trans1_tab_actual_number. The one-time row enabling waits until
        /// at least the second update.
        /// </summary>
        private int actualNumberUpdateCount = 0;
        private int numBeforeSended = 0;
        /// <summary>
        /// Last value received for write_protect. A value of 1 locks the table, the count and the
        /// drop-down.
        /// </summary>
        private int nWrite_Protect = 0;
        /// <summary>
        /// The state icons are loaded and made transparent in the constructor. BitmapChange assigns
        /// them to the status pictures.
        /// </summary>
        public Bitmap imgEdit;
        public Bitmap imgError;
        public Bitmap imgValid;
        public Bitmap imgToBeWritten;
        public Bitmap imgInvalid;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        /// <summary>
        /// Message line for download results and for the status alarm shown by UpdateParamDisplay.
        /// Any key press in an edit control hides it.
        /// </summary>
        private System.Windows.Forms.Label lblAL60;
        private System.Windows.Forms.TabControl tabControl1;
        /// <summary>
        /// Four pages are built in the constructor; row i lands on page i/8.
        /// </summary>
        private System.Windows.Forms.TabPage[] tabPage;
        /// <summary>
        /// tooltip shows the percent range on every cell. tooltip4Numof shows the count range on
        /// ctrlGraph2.
        /// </summary>
        private System.Windows.Forms.ToolTip tooltip;
        private System.Windows.Forms.ToolTip tooltip4Numof;

        /// <summary>
        /// Each communication module gets its own AsyncStatus object; both pairs are created in the
        /// constructor.
        /// </summary>
        public BelneDor.AsyncStatus m_SDKAsyncStatus;
        public BelneDor.AsyncStatus m_SDKAsyncStatus2;
        protected BelneDor.ExclvPBCmm m_comModule;
        protected BelneDor.ExclvPBCmm m_comModule2;

        protected System.Collections.ArrayList m_replyPacket;
        protected System.Collections.ArrayList m_replyPacket2;

        protected BelneDor.PBCommand m_currentCmd;
        private SDKTYPELIBLib.ISDKCommServer m_SDKCommServer;

        protected int m_nReaderState;
        /// <summary>
        /// The constructor subscribes ParamUpdateHandler. UpdateParamEvent raises the event when
        /// there are subscribers.
        /// </summary>
        public event BelneDor.OnUpdateParam updateParam;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Taken from the WriteMenu of each area that Initialize reads, so the last area read
        /// decides it. Every WriteParamByID call passes it first.
        /// </summary>
        private string m_strWriteMenu = "";

        /// <summary>
        /// downloadEndArmed is set by a byte value of 2. downloadEndCount then counts byte values
        /// of 1. Both only change while both buttons are disabled, and both reset once the count
        /// reaches 2.
        /// </summary>
        private int downloadEndCount = 0;
        private int downloadEndArmed = 0;
        /// <summary>
        /// True only during ctrlButton1_Click. While it is set, a target mode update of 0x08 sets
        /// isAutoModeInitial.
        /// </summary>
        private bool isDownloading = false;
        /// <summary>
        /// Set by Download and cleared by Refresh. In between, incoming cell values and
        /// count-driven row enabling are ignored, so the cleared table stays empty.
        /// </summary>
        private bool isDownloadingSequenceNow = false;
        private bool isAutoModeInitial = false;

        /// <summary>
        /// Allows the row enabling driven by trans1_tab_actual_number to run only once.
        /// </summary>
        private bool isfirst = true;
        public bool m_bImage = true;

        public DrawGraph()
        {
            // InitializeComponent must run first, because the lines below use graphControl and the
            // picture boxes it creates.
            this.InitializeComponent();
            m_ActXItemList = new System.Collections.ArrayList();

            //Initialize prefixes
            graphControl.GRAPHSTRUCT.PointsOnXAxis = 10;
            // Replaces the one-unit axis setup from InitializeComponent with ten points in steps
            // of ten, starting at X_START and Y_START.
            graphControl.GRAPHSTRUCT.PointsOnYAxis = 10;
            graphControl.GRAPHSTRUCT.StepXAxis = 10;
            graphControl.GRAPHSTRUCT.StepYAxis = 10;
            graphControl.GRAPHSTRUCT.StartValueXAxis = X_START;		//the smallest value on x axis
            graphControl.GRAPHSTRUCT.StartValueYAxis = Y_START;		  //the smallest value on y axis

            // Each icon comes from an embedded resource whose name must match exactly. A missing
            // name gives a null stream, which the Bitmap constructor rejects.
            imgEdit = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMSignalCharacterization.state_edit.bmp"));
            imgValid = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMSignalCharacterization.state_valid.bmp"));
            imgToBeWritten = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMSignalCharacterization.state_toBeWritten.bmp"));
            imgError = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMSignalCharacterization.state_error.bmp"));
            imgInvalid = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMSignalCharacterization.state_Invalid.bmp"));

            // Makes the pure white background of each icon transparent before any picture box
            // shows it.
            TransparentImage(ref imgEdit);
            TransparentImage(ref imgValid);
            TransparentImage(ref imgError);
            TransparentImage(ref imgToBeWritten);
            TransparentImage(ref imgInvalid);

            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawGraph_Paint);
            if (imgValid != null)
            {
               pictureBox1.Image = imgValid;
               pictureBox2.Image = imgValid;
               pictureBox3.Image = imgValid;

            }  
            // One slot per possible row. The loop below fills every slot, so later code can index
            // up to ENTRY_NUM - 1 without null checks.
            lblX = new System.Windows.Forms.Label[ENTRY_NUM];
            lblY = new System.Windows.Forms.Label[ENTRY_NUM];
            ctrlTextX = new ModuleControls.SCTextBox[ENTRY_NUM];
            ctrlTextY = new ModuleControls.SCTextBox[ENTRY_NUM];
            pictureBoxX = new PictureBox[ENTRY_NUM];
            pictureBoxY = new PictureBox[ENTRY_NUM];

            // Four pages hold 31 rows at eight per page.
            tabPage = new System.Windows.Forms.TabPage[4];
            tabPage[0] = new System.Windows.Forms.TabPage();
            tabPage[1] = new System.Windows.Forms.TabPage();
            tabPage[2] = new System.Windows.Forms.TabPage();
            tabPage[3] = new System.Windows.Forms.TabPage();

            tooltip = new System.Windows.Forms.ToolTip();
            tooltip4Numof = new System.Windows.Forms.ToolTip();

            // A 100 ms delay shows the range hint almost as soon as the pointer rests on a
            // control.
            tooltip.InitialDelay = 100;
            tooltip4Numof.InitialDelay = 100;

            // Suspends layout so that adding 31 rows of six controls lays the pages out once, not
            // after each Add.
            SuspendLayout();

            for (int i = 0; i < ENTRY_NUM; i++)
            {
                lblX[i] = new System.Windows.Forms.Label();
                ctrlTextX[i] = new ModuleControls.SCTextBox(); 
                pictureBoxX[i] = new PictureBox();

                lblY[i] = new System.Windows.Forms.Label();
                ctrlTextY[i] = new ModuleControls.SCTextBox();
                pictureBoxY[i] = new PictureBox();

                tooltip.SetToolTip(ctrlTextX[i], "Range: 00.00%-100.00%");
                tooltip.SetToolTip(ctrlTextY[i], "Range: 00.00%-100.00%");
                // Sets the same tooltip on the same box on each pass, so the result is as if it
                // were set once.
                tooltip4Numof.SetToolTip(ctrlGraph2, "Range: 2-31");

                // Begin initialization.
                ((System.ComponentModel.ISupportInitialize)(pictureBoxX[i])).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(pictureBoxY[i])).BeginInit();

                // Takes a 1-based row number; the method turns it back into the array index.
                InitializeControlsForXY(i + 1);
                if(imgValid != null)
                {
                    pictureBoxX[i].Image = imgValid;
                    pictureBoxY[i].Image = imgValid;
                }
                // Integer division picks the page. Indices 0-7 go to page 0 and 24-30 to page 3;
                // for example, i = 30 gives 30/8 = 3.
                tabPage[i/8].Controls.Add(lblX[i]);
                tabPage[i/8].Controls.Add(ctrlTextX[i]);
                tabPage[i/8].Controls.Add(pictureBoxX[i]);

                tabPage[i/8].Controls.Add(lblY[i]);
                tabPage[i/8].Controls.Add(ctrlTextY[i]);
                tabPage[i/8].Controls.Add(pictureBoxY[i]);
            }

            for (int i = 0; i < 4; i++)
            {
                tabPage[i].Location = new System.Drawing.Point(4, 22);
                tabPage[i].Name = "tabPage" + (i + 1).ToString();
                tabPage[i].Padding = new System.Windows.Forms.Padding(3);
                tabPage[i].Size = new System.Drawing.Size(260, 74);
                tabPage[i].TabIndex = 0;
                // The last page holds only seven rows. For i = 3 the title is 1+24 = 25 to 8*4-1 =
                // 31, while i = 1 gives "9-16".
                if (i == 3)
                {
                    tabPage[i].Text = (1 + 8 * i).ToString() + "-" + (8 * (i + 1) - 1).ToString();
                }
                else
                {
                    tabPage[i].Text = (1 + 8 * i).ToString() + "-" + (8 * (i + 1)).ToString();
                }

                tabPage[i].UseVisualStyleBackColor = true;
                tabControl1.Controls.Add(tabPage[i]);
            }

            ResumeLayout();

            // Each communication module is built around its own status object. These must exist
            // before the modules are created.
            m_SDKAsyncStatus = new BelneDor.AsyncStatus();
            m_SDKAsyncStatus2 = new BelneDor.AsyncStatus();
            m_comModule = new BelneDor.ExclvPBCmm(this.m_SDKAsyncStatus);
            m_comModule2 = new BelneDor.ExclvPBCmm(this.m_SDKAsyncStatus2);
            // Routes the control's own updateParam event to ParamUpdateHandler.
            updateParam += new BelneDor.OnUpdateParam(this.ParamUpdateHandler);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs the container's cleanup before the base control releases its child controls.
            if (disposing)
            {
                if (components != null)
                components.Dispose();
            }
            base.Dispose(disposing);
            // The state images and tool tips made in the constructor go with the page.
            if (disposing)
            {
                imgEdit?.Dispose(); imgValid?.Dispose(); imgToBeWritten?.Dispose(); imgError?.Dispose(); imgInvalid?.Dispose();
                tooltip?.Dispose(); tooltip4Numof?.Dispose();
            }
        }

        /// <summary>
        /// Designer layout of the fixed controls. It wires ctrlGraph2 to textBox_Changed_num,
        /// textBox_KeyPress and TextBox_LostFocus; ctrlGraph3-6 to XYRange_Changed; and ctrlGraph1
        /// to its selection, key and focus handlers. Several controls start hidden: the range boxes
        /// and their labels, ctrlGraph1, ctrlGraph8, lblSC, and pictureBox1 and 3. Refresh starts
        /// disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlGraph2 = new ModuleControls.SCTextBox();
            this.lblNumPoints = new System.Windows.Forms.Label();
            this.lblStartX = new System.Windows.Forms.Label();
            this.ctrlGraph3 = new ModuleControls.SCTextBox();
            this.lblStartY = new System.Windows.Forms.Label();
            this.ctrlGraph4 = new ModuleControls.SCTextBox();
            this.lblEndY = new System.Windows.Forms.Label();
            this.ctrlGraph6 = new ModuleControls.SCTextBox();
            this.lblEndX = new System.Windows.Forms.Label();
            this.ctrlGraph5 = new ModuleControls.SCTextBox();
            this.lblActualNum = new System.Windows.Forms.Label();
            this.ctrlGraph7 = new ModuleControls.SCTextBox();
            this.ctrlGraph8 = new ModuleControls.SCTextBox();
            this.lblRealNumPoints = new System.Windows.Forms.Label();
            this.lblSignal = new System.Windows.Forms.Label();
            this.lblSC = new System.Windows.Forms.Label();
            this.ctrlGraph1 = new System.Windows.Forms.ComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblAL60 = new System.Windows.Forms.Label();
            this.ctrlButton1 = new ModuleControls.SCButton();
            this.ctrlButton2 = new ModuleControls.SCButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.graphControl = new DTMSignalCharacterization.GraphControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrlGraph2
            // 
            this.ctrlGraph2.BorderColor = System.Drawing.Color.Blue;
            this.ctrlGraph2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph2.BorderWidth = 1;
            this.ctrlGraph2.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph2.Location = new System.Drawing.Point(148, 16);
            this.ctrlGraph2.Name = "ctrlGraph2";
            this.ctrlGraph2.Size = new System.Drawing.Size(80, 12);
            this.ctrlGraph2.TabIndex = 1;
            this.ctrlGraph2.TextChanged += new System.EventHandler(this.textBox_Changed_num);
            this.ctrlGraph2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.ctrlGraph2.LostFocus += new System.EventHandler(this.TextBox_LostFocus);
            // 
            // lblNumPoints
            // 
            this.lblNumPoints.Location = new System.Drawing.Point(10, 13);
            this.lblNumPoints.Name = "lblNumPoints";
            this.lblNumPoints.Size = new System.Drawing.Size(132, 20);
            this.lblNumPoints.TabIndex = 2;
            this.lblNumPoints.Text = "Num of points";
            this.lblNumPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStartX
            // 
            this.lblStartX.Location = new System.Drawing.Point(400, 40);
            this.lblStartX.Name = "lblStartX";
            this.lblStartX.Size = new System.Drawing.Size(56, 11);
            this.lblStartX.TabIndex = 4;
            this.lblStartX.Text = "X Start";
            this.lblStartX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStartX.Visible = false;
            // 
            // ctrlGraph3
            // 
            this.ctrlGraph3.BorderColor = System.Drawing.Color.RoyalBlue;
            this.ctrlGraph3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph3.BorderWidth = 1;
            this.ctrlGraph3.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph3.Location = new System.Drawing.Point(464, 40);
            this.ctrlGraph3.Name = "ctrlGraph3";
            this.ctrlGraph3.ReadOnly = true;
            this.ctrlGraph3.Size = new System.Drawing.Size(48, 12);
            this.ctrlGraph3.TabIndex = 3;
            this.ctrlGraph3.Visible = false;
            this.ctrlGraph3.TextChanged += new System.EventHandler(this.XYRange_Changed);
            // 
            // lblStartY
            // 
            this.lblStartY.Location = new System.Drawing.Point(400, 104);
            this.lblStartY.Name = "lblStartY";
            this.lblStartY.Size = new System.Drawing.Size(56, 11);
            this.lblStartY.TabIndex = 6;
            this.lblStartY.Text = "Y Start";
            this.lblStartY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStartY.Visible = false;
            // 
            // ctrlGraph4
            // 
            this.ctrlGraph4.BorderColor = System.Drawing.Color.RoyalBlue;
            this.ctrlGraph4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph4.BorderWidth = 1;
            this.ctrlGraph4.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph4.Location = new System.Drawing.Point(464, 104);
            this.ctrlGraph4.Name = "ctrlGraph4";
            this.ctrlGraph4.ReadOnly = true;
            this.ctrlGraph4.Size = new System.Drawing.Size(48, 12);
            this.ctrlGraph4.TabIndex = 5;
            this.ctrlGraph4.Visible = false;
            this.ctrlGraph4.TextChanged += new System.EventHandler(this.XYRange_Changed);
            // 
            // lblEndY
            // 
            this.lblEndY.Location = new System.Drawing.Point(400, 136);
            this.lblEndY.Name = "lblEndY";
            this.lblEndY.Size = new System.Drawing.Size(56, 11);
            this.lblEndY.TabIndex = 21;
            this.lblEndY.Text = "Y End";
            this.lblEndY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblEndY.Visible = false;
            // 
            // ctrlGraph6
            // 
            this.ctrlGraph6.BorderColor = System.Drawing.Color.RoyalBlue;
            this.ctrlGraph6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph6.BorderWidth = 1;
            this.ctrlGraph6.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph6.Location = new System.Drawing.Point(464, 136);
            this.ctrlGraph6.Name = "ctrlGraph6";
            this.ctrlGraph6.ReadOnly = true;
            this.ctrlGraph6.Size = new System.Drawing.Size(48, 12);
            this.ctrlGraph6.TabIndex = 20;
            this.ctrlGraph6.Visible = false;
            this.ctrlGraph6.TextChanged += new System.EventHandler(this.XYRange_Changed);
            // 
            // lblEndX
            // 
            this.lblEndX.Location = new System.Drawing.Point(400, 72);
            this.lblEndX.Name = "lblEndX";
            this.lblEndX.Size = new System.Drawing.Size(56, 11);
            this.lblEndX.TabIndex = 19;
            this.lblEndX.Text = "X End";
            this.lblEndX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblEndX.Visible = false;
            // 
            // ctrlGraph5
            // 
            this.ctrlGraph5.BorderColor = System.Drawing.Color.RoyalBlue;
            this.ctrlGraph5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph5.BorderWidth = 1;
            this.ctrlGraph5.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph5.Location = new System.Drawing.Point(464, 72);
            this.ctrlGraph5.Name = "ctrlGraph5";
            this.ctrlGraph5.ReadOnly = true;
            this.ctrlGraph5.Size = new System.Drawing.Size(48, 12);
            this.ctrlGraph5.TabIndex = 18;
            this.ctrlGraph5.Visible = false;
            this.ctrlGraph5.TextChanged += new System.EventHandler(this.XYRange_Changed);
            // 
            // lblActualNum
            // 
            this.lblActualNum.Location = new System.Drawing.Point(318, 12);
            this.lblActualNum.Name = "lblActualNum";
            this.lblActualNum.Size = new System.Drawing.Size(183, 20);
            this.lblActualNum.TabIndex = 22;
            this.lblActualNum.Text = "Number of Coordinates";
            this.lblActualNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctrlGraph7
            // 
            this.ctrlGraph7.BorderColor = System.Drawing.Color.RoyalBlue;
            this.ctrlGraph7.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph7.BorderWidth = 1;
            this.ctrlGraph7.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph7.Location = new System.Drawing.Point(507, 16);
            this.ctrlGraph7.Name = "ctrlGraph7";
            this.ctrlGraph7.ReadOnly = true;
            this.ctrlGraph7.Size = new System.Drawing.Size(48, 12);
            this.ctrlGraph7.TabIndex = 23;
            // 
            // ctrlGraph8
            // 
            this.ctrlGraph8.BorderColor = System.Drawing.Color.Blue;
            this.ctrlGraph8.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctrlGraph8.BorderWidth = 1;
            this.ctrlGraph8.InnerBorderColor = System.Drawing.Color.White;
            this.ctrlGraph8.Location = new System.Drawing.Point(124, 36);
            this.ctrlGraph8.Name = "ctrlGraph8";
            this.ctrlGraph8.Size = new System.Drawing.Size(80, 12);
            this.ctrlGraph8.TabIndex = 108;
            this.ctrlGraph8.Visible = false;
            // 
            // lblRealNumPoints
            // 
            this.lblRealNumPoints.Location = new System.Drawing.Point(36, 36);
            this.lblRealNumPoints.Name = "lblRealNumPoints";
            this.lblRealNumPoints.Size = new System.Drawing.Size(80, 20);
            this.lblRealNumPoints.TabIndex = 109;
            this.lblRealNumPoints.Text = " RealNum of points";
            this.lblRealNumPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRealNumPoints.Visible = false;
            // 
            // lblSignal
            // 
            this.lblSignal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSignal.Location = new System.Drawing.Point(0, 80);
            this.lblSignal.Name = "lblSignal";
            this.lblSignal.Size = new System.Drawing.Size(400, 19);
            this.lblSignal.TabIndex = 79;
            this.lblSignal.Text = "Characterization Table";
            this.lblSignal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSC
            // 
            this.lblSC.Location = new System.Drawing.Point(8, 16);
            this.lblSC.Name = "lblSC";
            this.lblSC.Size = new System.Drawing.Size(32, 23);
            this.lblSC.TabIndex = 80;
            this.lblSC.Text = "S.C.";
            this.lblSC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSC.Visible = false;
            // 
            // ctrlGraph1
            // 
            this.ctrlGraph1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlGraph1.Location = new System.Drawing.Point(3, 3);
            this.ctrlGraph1.Name = "ctrlGraph1";
            this.ctrlGraph1.Size = new System.Drawing.Size(96, 20);
            this.ctrlGraph1.TabIndex = 81;
            this.ctrlGraph1.Visible = false;
            this.ctrlGraph1.LostFocus += new System.EventHandler(this.ComboBox_LostFocus);
            this.ctrlGraph1.SelectedIndexChanged += new System.EventHandler(this.ctrlGraph1_SelectedIndexChanged);
            this.ctrlGraph1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);

            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(144, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 102;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(236, 16);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 103;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Location = new System.Drawing.Point(244, 16);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 16);
            this.pictureBox3.TabIndex = 107;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            // 
            // lblAL60
            // 
            this.lblAL60.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAL60.ForeColor = System.Drawing.Color.Red;
            this.lblAL60.Location = new System.Drawing.Point(8, 40);
            this.lblAL60.Name = "lblAL60";
            this.lblAL60.Size = new System.Drawing.Size(529, 31);
            this.lblAL60.TabIndex = 104;
            this.lblAL60.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAL60.Visible = this.Visible;
            // 
            // ctrlButton1
            // 
            this.ctrlButton1.Active = true;
            this.ctrlButton1.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Standard;
            this.ctrlButton1.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.ctrlButton1.GradientStyle = ModuleControls.SCButton.GradientStyles.Vertical;
            this.ctrlButton1.HoverBorderColor = System.Drawing.Color.Gray;
            this.ctrlButton1.HoverColorA = System.Drawing.Color.Silver;
            this.ctrlButton1.HoverColorB = System.Drawing.Color.White;
            this.ctrlButton1.Location = new System.Drawing.Point(440, 423);
            this.ctrlButton1.Name = "ctrlButton1";
            this.ctrlButton1.NormalBorderColor = System.Drawing.Color.Gray;
            this.ctrlButton1.NormalColorA = System.Drawing.Color.Silver;
            this.ctrlButton1.NormalColorB = System.Drawing.Color.WhiteSmoke;
            this.ctrlButton1.Size = new System.Drawing.Size(240, 24);
            this.ctrlButton1.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias;
            this.ctrlButton1.TabIndex = 105;
            this.ctrlButton1.Text = "Download to device";
            this.ctrlButton1.Click += new System.EventHandler(this.ctrlButton1_Click);
            // 
            // ctrlButton2
            // 
            this.ctrlButton2.Active = true;
            this.ctrlButton2.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Standard;
            this.ctrlButton2.Enabled = false;
            this.ctrlButton2.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.ctrlButton2.GradientStyle = ModuleControls.SCButton.GradientStyles.Vertical;
            this.ctrlButton2.HoverBorderColor = System.Drawing.Color.Gray;
            this.ctrlButton2.HoverColorA = System.Drawing.Color.Silver;
            this.ctrlButton2.HoverColorB = System.Drawing.Color.White;
            this.ctrlButton2.Location = new System.Drawing.Point(440, 453);
            this.ctrlButton2.Name = "ctrlButton2";
            this.ctrlButton2.NormalBorderColor = System.Drawing.Color.Gray;
            this.ctrlButton2.NormalColorA = System.Drawing.Color.Silver;
            this.ctrlButton2.NormalColorB = System.Drawing.Color.WhiteSmoke;
            this.ctrlButton2.Size = new System.Drawing.Size(240, 25);
            this.ctrlButton2.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias;
            this.ctrlButton2.TabIndex = 110;
            this.ctrlButton2.Text = "Refresh";
            this.ctrlButton2.Click += new System.EventHandler(this.ctrlButton2_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Location = new System.Drawing.Point(430, 100);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(250, 300);
            this.tabControl1.TabIndex = 106;
            // 
            // graphControl
            // 
            this.graphControl.AxesColor = System.Drawing.Color.Black;
            this.graphControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.graphControl.GraphColor = System.Drawing.Color.Black;
            this.graphControl.GraphStyle = DTMSignalCharacterization.GraphType.Line;
            this.graphControl.GridColor = System.Drawing.Color.DarkGray;
            this.graphControl.Location = new System.Drawing.Point(0, 104);
            this.graphControl.Name = "graphControl";
            this.graphControl.PointsOnXAxis = 10;
            this.graphControl.PointsOnYAxis = 10;
            this.graphControl.ShowPointsOnGraph = false;
            this.graphControl.Size = new System.Drawing.Size(400, 404);
            this.graphControl.StartValueXAxis = 1F;
            this.graphControl.StartValueYAxis = 1F;
            this.graphControl.StepXAxis = 1;
            this.graphControl.StepYAxis = 1;
            this.graphControl.TabIndex = 83;
            this.graphControl.TextColor = System.Drawing.Color.Black;
            this.graphControl.TitleXAxis = "None";
            this.graphControl.TitleYAxis = "None";
            // 
            // DrawGraph
            // 
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ctrlButton1);
            this.Controls.Add(this.ctrlButton2);
            this.Controls.Add(this.lblAL60);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.graphControl);
            this.Controls.Add(this.ctrlGraph1);
            this.Controls.Add(this.lblSC);
            this.Controls.Add(this.lblSignal);
            this.Controls.Add(this.lblEndY);
            this.Controls.Add(this.ctrlGraph6);
            this.Controls.Add(this.lblEndX);
            this.Controls.Add(this.ctrlGraph5);
            this.Controls.Add(this.lblActualNum);
            this.Controls.Add(this.ctrlGraph7);
            this.Controls.Add(this.lblStartY);
            this.Controls.Add(this.ctrlGraph4);
            this.Controls.Add(this.lblStartX);
            this.Controls.Add(this.ctrlGraph3);
            this.Controls.Add(this.lblNumPoints);
            this.Controls.Add(this.ctrlGraph2);
            this.Controls.Add(this.lblRealNumPoints);
            this.Controls.Add(this.ctrlGraph8);
            this.Name = "DrawGraph";
            this.Size = new System.Drawing.Size(722, 530);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

	    /// <summary>
	    /// Drops the manager and collection so that the handlers stop at their null checks. It also
	    /// empties the item list, so a later Initialize starts from no bindings.
	    /// </summary>
	    public void Disconnect()
	    {
		    this.m_SDKManager = null;
		    this.m_ParCollection = null;
		    m_ActXItemList.Clear();
	    }

        /// <summary>
        /// Turns the first ctrlGraph2 rows into graph points. It skips rows whose X or Y is blank
        /// or outside 0-100 and truncates each kept value to an integer. Any exception, such as an
        /// unparsable cell or count, leaves the previous points in place and only repaints.
        /// </summary>
        private void DrawGraphic()
        {
            if (this.m_ParCollection == null)
                return;
            int entry = 0;
            try
            {
                entry = int.Parse(ctrlGraph2.Text);
            }
            catch
            {
                return;
            }
            // Counts from 0 to ENTRY_NUM are drawn here, even though the count box itself accepts
            // only 2 to ENTRY_NUM.
            if (entry < 0 || entry > ENTRY_NUM)
                return;
            Point[] arrayOfPoints = null;
            int pointIndex = 0;

            try
            {
                // Two slots beyond the valid pairs: one for the lead point at X_START and one for
                // the end point at X_END. For valid rows (20,10) and (60,80) the array holds
                // (0,10), (20,10), (60,80), (100,80).
                arrayOfPoints = new Point[CountInputtedEntry() + 2];
                graphControl.ShowPointsOnGraph = true;
                int devX = 0;
                int devY = 0;
                bool isFirst = true;
                for (int i = 0; i < entry; i++)
                {
                    // A valid X sets the flag, and an out-of-range Y clears it. A row with a bad X
                    // and a good Y therefore stays unplotted.
                    bool isFine4XY = false;
                    if (ctrlTextX[i].Text == "" || ctrlTextY[i].Text == "")
                    {
                        isFine4XY = false;
                    }
                    else
                    {
                        if (0 <= float.Parse(ctrlTextX[i].Text) && float.Parse(ctrlTextX[i].Text) <= 100)
                        {
                            // Decimal parsing followed by a cast truncates toward zero, so "45.99"
                            // plots at 45.
                            devX = (int)(decimal.Parse(ctrlTextX[i].Text));
                            isFine4XY = true;
                        }
                        if (0 <= float.Parse(ctrlTextY[i].Text) && float.Parse(ctrlTextY[i].Text) <= 100)
                        {
                            devY = (int)(decimal.Parse(ctrlTextY[i].Text));
                        }
                        else
                        {
                            isFine4XY = false;
                        }
                    }

                    if (isFine4XY == true)
                    {
                        // The first plotted row also gets a copy at X_START with the same Y, so
                        // the curve starts flat from the left axis.
                        if (isFirst)
                        {
                            arrayOfPoints.SetValue(new Point(X_START, devY), pointIndex++);
                            isFirst = false;
                        }
                        arrayOfPoints.SetValue(new Point(devX, devY), pointIndex++);
                    }
                    // Resets both values so that a skipped row cannot carry values into the next
                    // one.
                    devX = devY = 0;
                }
                // Length - 2 is the slot of the last real point, because the final slot is still
                // free for the end point.
                Point ep = arrayOfPoints[arrayOfPoints.Length - 2];
                arrayOfPoints.SetValue(new Point(X_END, ep.Y), pointIndex++);
                // Clears the old points before adding the new array, so the graph shows only the
                // current table.
                graphControl.ClearAll();
                graphControl.AddPoints(arrayOfPoints);
                graphControl.Invalidate();
            }
            catch (Exception)
            {
                graphControl.Invalidate();
                return;
            }
        }

        /// <summary>
        /// Counts valid X cells and valid Y cells separately over the first ctrlGraph2 rows and
        /// returns the smaller count. For example, X filled in rows 1-3 and Y in rows 1-2 gives 2.
        /// A non-numeric cell or count throws; DrawGraphic calls this inside its try.
        /// </summary>
        private int CountInputtedEntry()
        {
            int cnt_x = 0;
            int cnt_y = 0;
            int entryCount = int.Parse(ctrlGraph2.Text);
            for (int i = 0; i < entryCount; i++)
            {
                if (ctrlTextX[i].Text != "" && 0 <= float.Parse(ctrlTextX[i].Text) && float.Parse(ctrlTextX[i].Text) <= 100)
                {
                    cnt_x += 1;
                }
                if (ctrlTextY[i].Text != "" && 0 <= float.Parse(ctrlTextY[i].Text) && float.Parse(ctrlTextY[i].Text) <= 100)
                {
                    cnt_y += 1;
                }
            }
            if(cnt_x <= cnt_y) return cnt_x;
            else return cnt_y;
        }

        /// <summary>
        /// Binds the parameters of each "signalCharacterization" area to controls, then asks for
        /// the current value of every bound parameter. The answers arrive later through
        /// UpdateParamDisplay. Must run after the constructor has built the tab pages, since the
        /// search walks their controls.
        /// </summary>
        public void Initialize(SDKTYPELIBLib.ISDKManager pSDKManager, BelneDor.SdkActXParList argParList, BelneDor.CXMLReader xrdr)
        {
            m_SDKManager = pSDKManager;
            m_ParCollection = argParList;

            m_xrdr = xrdr;

            for (BelneDor.ObmeniaArea area = xrdr.GetObmeniaListNext(); area != null; area = xrdr.GetObmeniaListNext())
            {
                    // Overwritten for every area, so writes use the menu of the last area read.
                    this.m_strWriteMenu = area.WriteMenu;

                if (area.Name == "signalCharacterization")//array of obmenia
                {
                    for (int i = 0; i < area.Count; i++)
                    {
                        // One entry per parameter ID. The same object is added to the list and
                        // then gets its controls filled in, so a picture box found after the text
                        // box still reaches the listed entry.
                        BelneDor.ActXItemEntry ae = new BelneDor.ActXItemEntry(((BelneDor.ActXItemID)area[i]).ParNameID);      
                        

                        if (ae.NameID.Contains("trans1_table_value"))  
                        {
                            // The offsets count from the start of the name. A name shaped like
                            // trans1_table_value_x_12 gives axis "x" from index 19 and row "12"
                            // from index 21 onward.
                            string axis = ae.NameID.Substring(19,1);//X or Y
                            string rowNumber = ae.NameID.Substring(21);

                            for (int j = 0; j < 4; j++)
                            {
                                // The row's controls sit on one page, but every page is scanned,
                                // and names match exactly, so "ctrlTextX1" does not also match row
                                // 12.
                                foreach (Control child in tabPage[j].Controls)
                                {
                                    if (axis.ToLower() == "x")
                                    {
                                        if (child.Name == "pictureBoxX" + rowNumber)
                                        {
                                            ae.StatusResID = child;
                                        }
                                        if (child.Name == "ctrlTextX" + rowNumber)
                                        {
                                            // The entry is listed when its text box is found.
                                            // Parameters whose row has no text box are never
                                            // listed and get no updates.
                                            ae.ValResID = child;
                                            m_ActXItemList.Add(ae);
                                        }
                                    }
                                    else if (axis.ToLower() == "y")
                                    {
                                        if (child.Name == "pictureBoxY" + rowNumber)
                                        {
                                            ae.StatusResID = child;
                                        }
                                        if (child.Name == "ctrlTextY" + rowNumber)
                                        {
                                            ae.ValResID = child;
                                            m_ActXItemList.Add(ae);
                                        }
                                    }
                                }
                            } // end j
                        }
                        else 
                        {
                            // Parameters outside the table bind by their position i in the area:
                            // item i goes to "ctrlGraph" and "pictureBox" with i+1 appended. Only
                            // pictureBox1 to 3 exist, so items from the fourth on get no status
                            // icon.
                            foreach (Control child in Controls)
                            {
                                if (child.Name == "pictureBox" + (i + 1))
                                {
                                    ae.StatusResID = child;
                                }
                                if (child.Name == "ctrlGraph" + (i + 1))
                                {
                                    ae.ValResID = child;
                                    m_ActXItemList.Add(ae);
                                }
                            }
                        }
                    }
                }
            }
            // Requests the current value of every bound parameter; each reply updates the display
            // through UpdateParamDisplay.
            foreach (BelneDor.ActXItemEntry ae2 in m_ActXItemList)
            {
                m_ParCollection.ReadParamAttrByID(ae2.NameID, SDKTYPELIBLib.enumSDKStdAttributeObserver.opCurrVal);
            }
        }

        /// <summary>
        /// Places row i (1-based) on its tab page. X label, box and icon sit at left offsets 0, 38
        /// and 90, and the Y set starts at 114. Each row within the page is 32 pixels below the one
        /// above: row 10 (index 9) is at 9 % 8 = 1, so it lands at y = 10 + 32 = 42. Tab indices
        /// come in six bands of ENTRY_NUM, from 24 + i + 1 upward.
        /// </summary>
        public void InitializeControlsForXY(int i)
        {
            // Turns the 1-based row number back into an array index.
            i--;

            // location parameters for the controls on the tab pages
            int locationXWidth = 36;
            int textboxXWidth = 48;
            int textboxOffsetX = 38;
            int picboxOffsetX = 90;
            int locationY = 10;
            int textboxY = 32 ;
            int startX = 0;
            int columnYStartX = 114;
            int locationX = startX;

            // how many describing controls are on the same vertical line
            int verticalCtrlNum = 8;

            // label "X"
            // show the index of the control
            lblX[i].Location = new System.Drawing.Point(locationX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            // These names, with the 1-based row number appended, are what Initialize matches
            // against parameter IDs.
            lblX[i].Name = "lblX" + (i + 1).ToString();
            lblX[i].Size = new System.Drawing.Size(locationXWidth, 16);
            lblX[i].TabIndex = 24 + ENTRY_NUM * 0 + i + 1;
            lblX[i].Text = "X" + (i + 1).ToString();
            lblX[i].TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // textbox "X"
            //
            ctrlTextX[i].BorderColor = System.Drawing.Color.RoyalBlue;
            ctrlTextX[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
            ctrlTextX[i].BorderWidth = 1;
            ctrlTextX[i].InnerBorderColor = System.Drawing.Color.White;
            ctrlTextX[i].Location = new System.Drawing.Point(locationX + textboxOffsetX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            ctrlTextX[i].Name = "ctrlTextX" + (i + 1).ToString();
            ctrlTextX[i].Size = new System.Drawing.Size(textboxXWidth, 12);
            ctrlTextX[i].TabIndex = 24 + ENTRY_NUM * 1 + i + 1;
            // User edits go to textBox_Changed, Enter goes to textBox_KeyPress to commit, and
            // losing focus goes to TextBox_LostFocus to restore the stored value.
            ctrlTextX[i].TextChanged += new System.EventHandler(this.textBox_Changed);
            ctrlTextX[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            ctrlTextX[i].LostFocus += new System.EventHandler(this.TextBox_LostFocus);
            //
            // picturebox to control the textbox "X"
            //
            pictureBoxX[i].Location = new System.Drawing.Point(locationX + picboxOffsetX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            pictureBoxX[i].Name = "pictureBoxX" + (i + 1).ToString();
            pictureBoxX[i].Size = new System.Drawing.Size(16, 16);
            pictureBoxX[i].TabIndex = 24 + ENTRY_NUM * 2 + i + 1;
            pictureBoxX[i].TabStop = false;

            //
            // label "Y"
            //
            lblY[i].Location = new System.Drawing.Point(columnYStartX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            lblY[i].Name = "lblY" + (i + 1).ToString();
            lblY[i].Size = new System.Drawing.Size(locationXWidth, 16);
            lblY[i].TabIndex = 24 + ENTRY_NUM * 3 + i + 1;
            lblY[i].Text = "Y" + (i + 1).ToString();
            lblY[i].TextAlign = System.Drawing.ContentAlignment.MiddleLeft;


            //
            // textbox "Y"
            //
            ctrlTextY[i].BorderColor = System.Drawing.Color.RoyalBlue;
            ctrlTextY[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
            ctrlTextY[i].BorderWidth = 1;
            ctrlTextY[i].InnerBorderColor = System.Drawing.Color.White;
            ctrlTextY[i].Location = new System.Drawing.Point(columnYStartX + textboxOffsetX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            ctrlTextY[i].Name = "ctrlTextY" + (i + 1).ToString();
            ctrlTextY[i].Size = new System.Drawing.Size(textboxXWidth, 12);
            ctrlTextY[i].TabIndex = 24 + ENTRY_NUM * 4 + i + 1;
            ctrlTextY[i].TextChanged += new System.EventHandler(this.textBox_Changed);
            ctrlTextY[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            ctrlTextY[i].LostFocus += new System.EventHandler(this.TextBox_LostFocus);
            //
            // picturebox to control the textbox "Y"
            //
            pictureBoxY[i].Location = new System.Drawing.Point(columnYStartX + picboxOffsetX, locationY + (i % verticalCtrlNum) * textboxY * 1);
            pictureBoxY[i].Name = "pictureBoxY" + (i + 1).ToString();
            pictureBoxY[i].Size = new System.Drawing.Size(16, 16);
            pictureBoxY[i].TabIndex = 24 + ENTRY_NUM * 5 + i + 1;
            pictureBoxY[i].TabStop = false;			
        }


        /// <summary>
        /// Has no body; values reach the display only through UpdateParamDisplay.
        /// </summary>
        public void DisplayParameterByID(string nameID, object varNewValue)
        {

        }

        /// <summary>
        /// Handles one parameter update. A few names first drive control state directly. Then every
        /// listed entry with the same NameID is updated: a current-value notice only refreshes its
        /// icon, while a label notice also writes the value into its control. Any exception, from a
        /// cast, a parse or a missing item, ends the update without a message.
        /// </summary>
        public void UpdateParamDisplay(string nameID, object varNewValue, int observeItem)
        {
            if (this.m_ParCollection == null)
                return;
            try
            {
                if (nameID == "write_protect")
                {
                    BelneDor.ParInfo parInfo = (BelneDor.ParInfo)varNewValue;
                    // Stores the flag, then re-applies the lock or unlock to every control.
                    nWrite_Protect = int.Parse(parInfo.Value.ToString());
                    EnableXYPairWrite_protect();
                }
                else if (nameID == "xmtr_specific_status_6")
                {
                    BelneDor.ParInfo parInfo = (BelneDor.ParInfo)varNewValue;
                    int nStatus6 = System.Convert.ToInt32(parInfo.Value.ToString());
                    BelneDor.ParInfo sc_enable_parinfo = this.m_ParCollection.GetItemByID("sc_enable");
                    int sc_enable_value = System.Convert.ToInt32(sc_enable_parinfo.Value.ToString());
                    // The alarm text is shown only while bit 0x08 of the status is set and
                    // sc_enable reads 1.
                    if ((nStatus6 & 0x08) != 0 && sc_enable_value == 1)
                    {
                        lblAL60.Visible = true;
                    }
                    else
                    {
                        lblAL60.Visible = false;
                    }
                }
                else if (nameID == "trans1_target_mode")
                {
                    BelneDor.ParInfo parInfo = (BelneDor.ParInfo)varNewValue;
                    int tgtMode = System.Convert.ToInt32(parInfo.Value.ToString());
                    if (tgtMode == 0x80 && this.isDownloading == true)
                    {
                    }
                    else if (tgtMode == 0x08 && this.isDownloading == true)
                    {
                        // Only while a download is running; ctrlButton1_Click checks this flag to
                        // stop before writing.
                        this.isAutoModeInitial = true;
                    }
                }

                for (int i = 0; i < m_ActXItemList.Count; i++)
                {
                    if (((BelneDor.ActXItemEntry)m_ActXItemList[i]).NameID == nameID)
                    {
                        BelneDor.ParInfo par_info = (BelneDor.ParInfo)varNewValue;
                        BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[i];

                        // A current-value notice changes only the icon. Every branch passes the
                        // full status to BitmapChange, which picks the icon by its own priority.
                        if (observeItem == (int)SDKTYPELIBLib.enumSDKStdAttributeObserver.opCurrVal)
                        {
                            if (ae.StatusResID != null)
                            {
                                PictureBox p = (PictureBox)ae.StatusResID;
                                if ((par_info.Status & BelneDor.TStatusType.PS_TRANSIENT) != 0)
                                {
                                    BitmapChange(par_info.Status, ae);
                                }
                                else if ((par_info.Status & BelneDor.TStatusType.PS_UNINITIALIZED) != 0)
                                {
                                    BitmapChange(par_info.Status, ae);
                                }
                                else
                                {
                                    BitmapChange(par_info.Status, ae);
                                }
                            }
                        }
                        else if (observeItem == (int)SDKTYPELIBLib.enumSDKStdAttributeObserver.opLabel)
                        {
                            if (nameID == "sc_enable")
                            {
                                //enum based.
                                BelneDor.EnumRange enumRangeList = par_info.EnumRange;
                                ComboBox cmb = (ComboBox)ae.ValResID;
                                // The captions are loaded only once, on the first update. Later
                                // updates only move the selection to the index of the received
                                // value.
                                if (cmb.Items.Count == 0)
                                {
                                    for (int j = 0; j < enumRangeList.Count; j++)
                                    {
                                        cmb.Items.Add(enumRangeList.GetCaptionByIndex(j));
                                    }
                                }
                                cmb.SelectedIndex = enumRangeList.GetIndexByValue(par_info.Value2Int64());
                                try
                                {
                                    // The selection can change whether the table is editable, so
                                    // the lock state is applied again.
                                    EnableXYPairWrite_protect();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (nameID == "trans1_tab_actual_number")
                            {
                                BelneDor.ParInfo par_info4Num = m_ParCollection.GetItemByID("trans1_tab_actual_number");
                                // The first update is never used for the one-time enabling; only a
                                // later, non-zero count enables rows while isfirst is still set.
                                ++actualNumberUpdateCount;
                                if (par_info4Num.Value.ToString() != "0" && isfirst && actualNumberUpdateCount > 1)
                                {
                                    EnableXYPairForLoop(int.Parse(par_info4Num.Value.ToString()));
                                    isfirst = false;
                                }
                                ae.ValResID.Text = par_info.Value.ToString();
                                // Mirrors the device count into the count box. Setting Text from
                                // code leaves Modified false, so textBox_Changed_num re-checks the
                                // range without marking the count as edited.
                                this.ctrlGraph2.Text = par_info.Value.ToString();
                                BelneDor.ParInfo par_info_num = m_ParCollection.GetItemByID("trans1_tab_entry");
                                // The device count also becomes the value of trans1_tab_entry, so
                                // a later Enter or focus loss on that entry sees a valid stored
                                // count.
                                par_info_num.Status &= (~BelneDor.TStatusType.PS_INVALID);
                                par_info_num.Value = int.Parse(this.ctrlGraph2.Text);
                                
                                for (int j = 0; j < m_ActXItemList.Count; j++)
                                {
                                    if (((BelneDor.ActXItemEntry)m_ActXItemList[j]).NameID == "trans1_tab_entry")
                                    {
                                        BelneDor.ActXItemEntry ae_num = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                                        ae_num.ValResID.Text = this.ctrlGraph2.Text;
                                    }
                                }
                                // During a download sequence the cleared rows stay disabled even
                                // though the count has arrived.
                                if (this.isDownloadingSequenceNow == false)
                                {
                                    EnableXYPairForLoop(int.Parse(this.ctrlGraph2.Text));
                                }
                            }
                            else if (par_info.Type == BelneDor.TValueType.VALTYPE_SINGLE)
                            {
                                if (this.isDownloadingSequenceNow == false)
                                {
                                    // The device keeps fractions and the cells show percents with
                                    // two decimals, so 0.4567 is shown as "45.67". Text set from
                                    // code leaves Modified false, so textBox_Changed only redraws.
                                    double sdev = System.Convert.ToDouble(((float)par_info.Value) * 100);
                                    ae.ValResID.Text = string.Format("{0:0.00}", sdev);
                                }
                            }
                            else if (par_info.Type == BelneDor.TValueType.VALTYPE_BYTE)
                            {
                                // Detects the end of a download while both buttons are disabled. A
                                // value of 2 arms the detector, and two later values of 1 finish
                                // it; the sequence 2, 1, 1 ends the download on the second 1.
                                if (this.ctrlButton2.Enabled == false &&
                                    this.ctrlButton1.Enabled == false &&
                                    ((byte)par_info.Value) == 2)
                                {
                                    downloadEndArmed = 1;
                                }

                                if (this.ctrlButton2.Enabled == false &&
                                    this.ctrlButton1.Enabled == false &&
                                    downloadEndArmed == 1 && 
                                    ((byte)par_info.Value) == 1)
                                {
                                    downloadEndCount += 1;
                                }
                                if(downloadEndCount == 2)
                                {
                                    // Empties and disables the whole table and then enables
                                    // Refresh, so the next values shown come from a fresh read.
                                    for (int j = 0; j < ENTRY_NUM; j++)
                                    {
                                        this.ctrlTextX[j].Text = "";
                                        this.ctrlTextY[j].Text = "";
                                        this.ctrlTextX[j].Enabled = false;
                                        this.ctrlTextY[j].Enabled = false;
                                    }
                                    downloadEndCount = 0;
                                    downloadEndArmed = 0;
                                    lblAL60.Text = "Finish downloading. Push Refresh button.";
                                    ctrlButton2.Enabled = true;
                                }
                            }
                            else if (par_info.Type == BelneDor.TValueType.VALTYPE_STRING)
                            {
                                if (this.isDownloadingSequenceNow == false)
                                {
                                    // A string value is parsed as a fraction and shown as a
                                    // percent, in the same format as the single-precision case.
                                    Double tmpdev = System.Convert.ToDouble(float.Parse((string)par_info.Value) * 100);
                                    ae.ValResID.Text = string.Format("{0:0.00}", tmpdev);
                                }
                            }
                            if (ae.StatusResID != null)
                            {
                                BitmapChange(par_info.Status, ae);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Walks the X cells in order and stops at the first parsable value above 1. It returns the
        /// 1-based number of the last parsable row at or below 1; cells that do not parse are
        /// skipped. For "0.2", "0.5", "45" it returns "2".
        /// </summary>
        public string readEntryNum()
        {
            int ret_num = 0;

            float xValue;
            for (int i = 0; i < ENTRY_NUM; i++)
            {
                if (float.TryParse(ctrlTextX[i].Text, out xValue))
                {
                    if (xValue <= 1)
                    {
                        ret_num = i + 1;
                    }
                    else 
                    {
                        return ret_num.ToString();
                    }
                }
            }
            return ret_num.ToString();
        }

        /// <summary>
        /// Redraws the curve from the cell texts on every paint of the control.
        /// </summary>
        private void DrawGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            DrawGraphic();
        }

        private void XYRange_Changed(object sender, System.EventArgs e) {
            DrawGraphic();
        }

        /// <summary>
        /// Validates a user edit of an X or Y cell. Text set from code leaves Modified false and
        /// only redraws. A user edit marks the bound parameter modified, checks the range 0-100,
        /// and either flags the parameter invalid in red or clears the flag and redraws. The icon
        /// is refreshed at the end.
        /// </summary>
        private void textBox_Changed(object sender, System.EventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            Control ctrl = (Control)sender;
            if (((TextBox)ctrl).Modified == true)
            {
                BelneDor.ParInfo parInfo = null;
                ((TextBox)ctrl).Modified = false;
                BelneDor.ActXItemEntry ae = null;
                for (int j = 0; j < m_ActXItemList.Count; j++)
                {
                    if (((BelneDor.ActXItemEntry)m_ActXItemList[j]).ValResID.Name == ctrl.Name)
                    {
                        ae = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                        parInfo = m_ParCollection.GetItemByID(ae.NameID);
                        if (ae != null && ae.StatusResID != null)
                        {
                            // The modified mark is set only for entries that have a status
                            // picture, which all table cells do.
                            parInfo.Status |= BelneDor.TStatusType.PS_MODIFIED;
                        }
                    }
                }
                float InputtedVal = -1;
                bool isOK4Graph = true;
                // A blank cell returns early without the invalid mark or an icon refresh.
                // DrawGraphic then skips that row.
                if (ctrl.Text == "")
                {
                    isOK4Graph = false;
                    DrawGraphic();
                    return;
                }
                try
                {
                    InputtedVal = float.Parse(ctrl.Text);
                }
                catch (Exception)
                {
                    isOK4Graph = false;
                }
                if (isOK4Graph == true)
                {
                    float minX = 0;
                    float minY = 0;
                    float maxX = 100;
                    float maxY = 100;
                    // X and Y share the same bounds, so this is a plain 0 to 100 check on the
                    // typed percent.
                    if (InputtedVal < minX || InputtedVal < minY || InputtedVal > maxX || InputtedVal > maxY)
                    {
                        isOK4Graph = false;
                    }
                }
                // With no bound parameter, even invalid text takes the else branch and only
                // redraws.
                if (isOK4Graph == false && parInfo != null)
                {
                    ctrl.ForeColor = Color.Red;
                    parInfo.Status |= BelneDor.TStatusType.PS_INVALID;
                }
                else
                {
                    DrawGraphic();
                    if (parInfo != null)
                    {
                        parInfo.Status &= (~BelneDor.TStatusType.PS_INVALID);
                        // The edit mark is dropped when the typed percent and the stored fraction, as a
                        // percent, print the same to two decimals.
                        string disp_format = ":0.00";
                        string tempStr = String.Format("{0" + disp_format + "}", InputtedVal);
                        // The stored value is a fraction; 0.456 becomes "45.60", which equals a
                        // typed 45.6 formatted the same way.
                        string tempStr1 = String.Format("{0" + disp_format + "}", parInfo.Value is float ? (float)parInfo.Value * 100 : parInfo.Value);
                        if (tempStr1 == tempStr)
                        {
                            parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                        }
                    }
                }
                if (parInfo != null && ae != null)
                {
                    BitmapChange(parInfo.Status, ae);
                    return;
                }
            }
            else
            {
                DrawGraphic();
            }
        }

        /// <summary>
        /// Returns 0 when the table can be written, 100 when fewer than two rows have both X and Y
        /// filled (Download sends only those rows), or else the index j of the later of two equal X
        /// values. Since j is at most 30, a duplicate can never be mistaken for 100.
        /// </summary>
        private int isOK4Write()
        {
            int ret = 0; //OK
            int null_numX = 0;
            // Counts rows among the first ctrlGraph2 that lack X or Y. Download skips those rows,
            // so they do not count toward the two needed.
            for (int i = 0; i < int.Parse(this.ctrlGraph2.Text); i++)
            {
                if (ctrlTextX[i].Text == "" || ctrlTextY[i].Text == "")
                {
                    null_numX += 1;
                }
            }
            // With 5 rows and 4 of them missing X or Y only one point remains, and a single point
            // can't form a table.
            if (int.Parse(this.ctrlGraph2.Text) - null_numX <= 1)
            {
                ret = 100;
                return ret;
            }
            // Compares every pair of non-blank X cells by parsed value, so "12" and "12.0" count
            // as duplicates. Cells holding one of the listed infinity texts are left out of the
            // comparison.
            for (int i = 0; i < int.Parse(this.ctrlGraph2.Text); i++)
            {
                if (ctrlTextX[i].Text != ""
                    && ctrlTextX[i].Text != "+∞"
                    && ctrlTextX[i].Text != "正无穷大" // Chinese
                    && ctrlTextX[i].Text != "+unendlich" // German
                    && ctrlTextX[i].Text != "+Infini"    // French
                    && ctrlTextX[i].Text != "Infinity")    // English
                {
                    for (int j = i + 1; j < int.Parse(this.ctrlGraph2.Text); j++)
                    {
                        if (ctrlTextX[j].Text != ""
                        && ctrlTextX[j].Text != "+∞"
                        && ctrlTextX[j].Text != "正无穷大" // Chinese
                        && ctrlTextX[j].Text != "+unendlich" // German
                        && ctrlTextX[j].Text != "+Infini"    // French
                        && ctrlTextX[j].Text != "Infinity")    // English
                        {
                            if (float.Parse(ctrlTextX[i].Text) == float.Parse(ctrlTextX[j].Text))
                            {
                                ret = j;
                                return j;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the enabled state of text-box entries from list index 6 up to nCount*2 - 1; for
        /// example, nCount = 5 covers indices 6 to 9. It returns without change when nCount exceeds
        /// the list size.
        /// </summary>
        private void Enables(int nCount, bool bEnable)
        {
            if (nCount > m_ActXItemList.Count)
                return;
            for (int i = 6; i < (nCount * 2); i++)
            {
                BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[i];
                if (ae.ValResID is TextBox)
                {
                    ae.ValResID.Enabled = bEnable;
                }
                
            }
        }

        /// <summary>
        /// Enables two entries by their list positions, not by row number.
        /// </summary>
        private void EnableXYPair(int nX, int nY)
        {
            BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[nX];
            ae.ValResID.Enabled = true;
            ae = (BelneDor.ActXItemEntry)m_ActXItemList[nY];
            ae.ValResID.Enabled = true;
        }
        /// <summary>
        /// write_protect
        /// </summary>
        private void EnableXYPairWrite_protect()
        {
            // Applies the lock state: write protection or the observer role disables every bound
            // control except list entries 2 to 5. Otherwise a drop-down reading "Enabled" leaves
            // only the drop-down editable. In every other case entries 0 and 1 are enabled and the
            // rows follow the count.
            if (this.m_ActXItemList.Count == 0)
            {
                return;
            }

            if (this.nWrite_Protect == 1 || this.m_UserRole.checkObserverRole())
            {
                for (int i = 0; i < m_ActXItemList.Count; i++)
                {
                    BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[i];
                    ae.ValResID.Enabled = false;
                }
                EnableXYPair(2, 3);     //For X numpairs = 0 case 
                EnableXYPair(4, 5);     //For Y
                return;

            }
            // With sc_enable selected as "Enabled" the count and all table cells are disabled, so
            // the table can't be edited.
            if ((this.ctrlGraph1.SelectedItem != null) && (this.ctrlGraph1.SelectedItem.ToString() == "Enabled"))
            {
                this.ctrlGraph1.Enabled = true;
                this.ctrlGraph2.Enabled = false;
                this.setAllXY(false);
            }
            else
            {
                EnableXYPair(0, 1);     //num pair
                UpdateDisplayForNoOfPts();
            }
        }


        /// <summary>
        /// Disables every table entry and then enables the first ctrlGraph2 rows; for example, a
        /// count of "5" enables rows 1-5. A blank or non-numeric count leaves all rows disabled.
        /// </summary>
        private void UpdateDisplayForNoOfPts()
        {
            if (this.m_ActXItemList.Count == 0)
            {
                return;
            }

            int nPair = 0;


            try
            {
                nPair = Int32.Parse(ctrlGraph2.Text);
            }
            catch
            {
                nPair = 0;
            }

            if (nPair == 0)
            {
                this.setAllXY(false);
                return;
            }

            // Disabling first makes a smaller count lock the rows beyond it, because
            // EnableXYPairForLoop only ever enables.
            this.setAllXY(false);
            EnableXYPairForLoop(nPair);


        }

        /// <summary>
        /// Enables the X and Y boxes of the first x rows and leaves the rest as they are. Values of
        /// x above ENTRY_NUM index past the arrays.
        /// </summary>
        private void EnableXYPairForLoop(int x)
        {
            for (int i = 0; i < x; i++)
            {
                this.ctrlTextX[i].Enabled = true;
                this.ctrlTextY[i].Enabled = true;
            }
        }
        private void setAllXY(bool bAllXY)
        {
            if (this.m_ActXItemList.Count == 0)
            {
                return;
            }

            // Starts at list index 6, leaving the first six entries as they are.
            for (int i = 6; i < (m_ActXItemList.Count); i++)
            {
                BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[i];
                ae.ValResID.Enabled = bAllXY;
            }
        }
        #region TextMethod
        /// <summary>
        /// Any key hides the message line. Enter commits the control's text into its ParInfo: the
        /// drop-down writes sc_enable to the device, the count is stored as text, a blank cell is
        /// stored as an empty string, and a number is stored as its fraction. A parameter still
        /// marked invalid is not committed.
        /// </summary>
        private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            this.lblAL60.Visible = false;
            if (e.KeyChar == 13)
            {
                Control ctrl = (Control)sender;
                for (int j = 0; j < m_ActXItemList.Count; j++)
                {
                    if (((BelneDor.ActXItemEntry)m_ActXItemList[j]).ValResID.Name == ctrl.Name)
                    {
                        BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                        BelneDor.ParInfo parInfo = m_ParCollection.GetItemByID(ae.NameID);
                        if ((parInfo.Status & BelneDor.TStatusType.PS_INVALID) != 0)
                        {
                            return;
                        }
                        // A new committed value replaces an earlier write error, so that mark is
                        // cleared before the icon is refreshed.
                        if (ae.StatusResID != null && (parInfo.Status & BelneDor.TStatusType.PS_MODIFIED) != 0)
                        {
                            parInfo.Status &= (~BelneDor.TStatusType.PS_WRITEERROR);
                            BitmapChange(parInfo.Status, ae);
                        }

                        if (ae.ValResID is ComboBox && ctrlGraph1.SelectedItem != null)
                        {
                            BelneDor.ParInfo par_Info = m_ParCollection.GetItemByID("sc_enable");
                            // The selected index is turned back into the enum value the device
                            // expects before it is written.
                            long tmpLongVal = par_Info.EnumRange.GetValueByIndex(((ComboBox)ctrl).SelectedIndex);
                            m_ParCollection.WriteParamByID(this.m_strWriteMenu, "sc_enable", tmpLongVal);
                        }
                        else if (ae.NameID == "trans1_tab_entry")
                        {
                            parInfo.Value = ae.ValResID.Text;
                            parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                            BitmapChange(parInfo.Status, ae);
                        }
                        else if (ae.ValResID.Text == "")
                        {
                            ae.ValResID.Text = "";
                            // A blank cell becomes a string-typed empty value, which
                            // TextBox_LostFocus later shows as blank.
                            parInfo.Type = BelneDor.TValueType.VALTYPE_STRING;
                            parInfo.Value = ae.ValResID.Text;
                            parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                            BitmapChange(parInfo.Status, ae);
                        }
                        else
                        {
                            // The typed percent is stored as a fraction; "45.67" becomes "0.4567".
                            // A string-typed cell switches back to single precision.
                            parInfo.Value = (float.Parse(ae.ValResID.Text) / 100).ToString();
                            if (parInfo.Type == BelneDor.TValueType.VALTYPE_STRING)
                            {
                                parInfo.Type = BelneDor.TValueType.VALTYPE_SINGLE;
                            }
                            parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                            BitmapChange(parInfo.Status, ae);
                        }
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Losing focus throws away any selection not committed with Enter: the drop-down returns
        /// to the stored sc_enable value and its marks are cleared.
        /// </summary>
        private void ComboBox_LostFocus(object sender, System.EventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            Control ctrl = (Control)sender;
            for (int j = 0; j < m_ActXItemList.Count; j++)
            {
                BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                if (ae.ValResID.Name == ctrl.Name)
                {
                    BelneDor.ParInfo par_info = m_ParCollection.GetItemByID("sc_enable");
                    ((ComboBox)ae.ValResID).SelectedIndex = par_info.EnumRange.GetIndexByValue(par_info.Value2Int64());
                    par_info.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                    par_info.Status &= (~BelneDor.TStatusType.PS_INVALID);
                    BitmapChange(par_info.Status, ae);
                    return;
                }
            }
        }

        /// <summary>
        /// Losing focus replaces the text with the stored value, so an edit not committed with
        /// Enter is undone and the marks are cleared. This is skipped when the status is exactly
        /// PS_WRITEERROR; a status with more bits set is still reset.
        /// </summary>
        private void TextBox_LostFocus(object sender, System.EventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            Control ctrl = (Control)sender;
            for (int i = 0; i < m_ActXItemList.Count; i++)
            {
                BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[i];
                BelneDor.ParInfo parInfo = m_ParCollection.GetItemByID(ae.NameID);
                if (ae.ValResID.Name == ctrl.Name &&
                    this.m_ParCollection != null &&
                    parInfo.Status != BelneDor.TStatusType.PS_WRITEERROR)
                {
                    if (ae.StatusResID != null)
                    {
                        parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                        parInfo.Status &= (~BelneDor.TStatusType.PS_INVALID);
                        BitmapChange(parInfo.Status, ae);
                    }
                    if (parInfo.Type == BelneDor.TValueType.VALTYPE_SINGLE)
                    {
                        Double sdev = System.Convert.ToDouble(((float)parInfo.Value) * 100);

                        ae.ValResID.Text = String.Format("{0:0.00}", sdev);
                    }
                    else if (parInfo.Type == BelneDor.TValueType.VALTYPE_BYTE)
                    {//trans1_tab_entry
                        // The count entry goes through the byte branch, which also redraws and
                        // enables the first rows up to the stored count.
                        ae.ValResID.Text = parInfo.Value.ToString();
                        DrawGraphic();
                        EnableXYPairForLoop(int.Parse(ae.ValResID.Text));
                    }
                    else if (parInfo.Type == BelneDor.TValueType.VALTYPE_STRING)
                    {// a cell committed blank
                        ae.ValResID.Text = parInfo.Value.ToString();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Picks the icon and text colour by priority: invalid, then modified, then transient, then
        /// write error, then valid. A status with both PS_MODIFIED and PS_WRITEERROR set therefore
        /// shows the edit icon.
        /// </summary>
        private void BitmapChange(BelneDor.TStatusType statusType, BelneDor.ActXItemEntry ae)
        {
            if (ae.StatusResID != null)
            {
                PictureBox p = (PictureBox)ae.StatusResID;
                if ((statusType & BelneDor.TStatusType.PS_INVALID) != 0)
                {
                    ae.ValResID.ForeColor = Color.Red;
                    p.Image = imgInvalid;
                    return;
                }
                else if ((statusType & BelneDor.TStatusType.PS_MODIFIED) != 0)
                {
                    ae.ValResID.ForeColor = Color.Black;
                    p.Image = imgEdit;
                    return;
                }
                else if ((statusType & BelneDor.TStatusType.PS_TRANSIENT) != 0)
                {
                    ae.ValResID.ForeColor = Color.Black;
                    p.Image = imgToBeWritten;
                    return;
                }
                else if ((statusType & BelneDor.TStatusType.PS_WRITEERROR) != 0)
                {
                    //Update the bitmap to ReadWriteError icon
                    ae.ValResID.ForeColor = Color.Red;
                    p.Image = imgError;
                    return;
                }
                //Update the bitmap to VALID
                else
                {
                    ae.ValResID.ForeColor = Color.Black;
                    p.Image = imgValid;
                    return;

                }
            }
        }
        #endregion TextMethod

        #region util

        /// <summary>
        /// Checks every pixel and makes exact white (255, 255, 255) transparent. MakeTransparent
        /// acts on all pixels of that colour, so each later white pixel repeats the same change.
        /// </summary>
        private void TransparentImage(ref Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color color = bitmap.GetPixel(i, j);
                    if (color.R == 255 && color.B == 255 && color.G == 255)
                    {
                        bitmap.MakeTransparent(bitmap.GetPixel(i, j));
                    }
                }
            }
        }
        #endregion util

        /// <summary>
        /// Compares the selection with the index of the stored sc_enable value. A difference marks
        /// it modified; a match clears the modified and invalid marks. Nothing is written until
        /// Enter.
        /// </summary>
        private void ctrlGraph1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            Control ctrl = (Control)sender;
            for (int j = 0; j < m_ActXItemList.Count; j++)
            {
                BelneDor.ActXItemEntry ae = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                if (ae.ValResID == ctrl)
                {
                    BelneDor.ParInfo par_Info = m_ParCollection.GetItemByID("sc_enable");
                    int selectedIndex = par_Info.EnumRange.GetIndexByValue(par_Info.Value2Int64());
                    if (((ComboBox)ctrl).SelectedIndex != selectedIndex)
                    {
                        par_Info.Status |= BelneDor.TStatusType.PS_MODIFIED;
                    }
                    else
                    {
                        par_Info.Status &= (~BelneDor.TStatusType.PS_MODIFIED);
                        par_Info.Status &= (~BelneDor.TStatusType.PS_INVALID);
                    }
                    BitmapChange(par_Info.Status, ae);
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the count box on every change. A user edit is marked modified. Text that is not a
        /// plain number from 2 to ENTRY_NUM turns red and is marked invalid. Text equal to the
        /// stored value clears the modified mark. Only a valid count re-applies the lock state and
        /// redraws.
        /// </summary>
        private void textBox_Changed_num(object sender, System.EventArgs e)
        {
            if (this.m_ParCollection == null)
                return;
            Control ctrl = (Control)sender;
            ctrl.ForeColor = Color.Black;
            BelneDor.ParInfo parInfo = null;
            BelneDor.ActXItemEntry ae = null;
            for (int j = 0; j < m_ActXItemList.Count; j++)
            {
                if (((BelneDor.ActXItemEntry)m_ActXItemList[j]).ValResID.Name == ctrl.Name)
                {
                    ae = (BelneDor.ActXItemEntry)m_ActXItemList[j];
                    parInfo = m_ParCollection.GetItemByID(ae.NameID);
                    break;
                }
            }
            if (parInfo == null)
                return;
            if(((TextBox)ctrl).Modified == true)
            {
                ((TextBox)ctrl).Modified = false;
                parInfo.Status |= BelneDor.TStatusType.PS_MODIFIED;
                parInfo.Status &= (~BelneDor.TStatusType.PS_INVALID);
            }

            int num_pairs_int = -1;
            // NumberStyles.None accepts digits only, so "+5", " 5" and "5.0" all fail the parse
            // and fall back to -1, which is out of range.
            try
            {   num_pairs_int = int.Parse(this.ctrlGraph2.Text, System.Globalization.NumberStyles.None);   }
            catch
            {   num_pairs_int = -1; }
            if (num_pairs_int < 2 || num_pairs_int > ENTRY_NUM)
            {
                ctrl.ForeColor = Color.Red;
                parInfo.Status |= BelneDor.TStatusType.PS_INVALID;
            }
            long tmpVal = parInfo.Value2Int64();
            if (ctrl.Text == tmpVal.ToString())
            {   parInfo.Status &= (~BelneDor.TStatusType.PS_MODIFIED);   }
            BitmapChange(parInfo.Status, ae);
            if ((parInfo.Status & BelneDor.TStatusType.PS_INVALID) == 0)
            {
                EnableXYPairWrite_protect();
                DrawGraphic();
            }
        }

        /// <summary>
        /// A role change can lock or unlock editing, so the lock state is evaluated again.
        /// </summary>
        public void OnUserRoleChange(object sender, BelneDor.AsyncStatusEventArgs msg)
        {
            EnableXYPairWrite_protect();
        }

        private void ctrlButton1_Click(object sender, EventArgs e)
        {
            // A count or cell still marked invalid (blank, not a number or out of range) is not
            // downloaded.
            foreach (BelneDor.ActXItemEntry ae in m_ActXItemList)
            {
                if ((m_ParCollection.GetItemByID(ae.NameID).Status & BelneDor.TStatusType.PS_INVALID) != 0)
                {
                    this.lblAL60.Text = "Entry is out of range.";
                    this.lblAL60.Visible = true;
                    return;
                }
            }
            // Zero clears the message and goes on; 100 reports missing rows; any other value is
            // the index of a duplicate X.
            switch (isOK4Write())
            {
                case 0:
                    {
                        this.lblAL60.Text = "";
                        this.lblAL60.Visible = true;
                        break;
                    }
                case 100:
                    {
                        this.lblAL60.Text = "Entry is lack.";
                        this.lblAL60.Visible = true;
                        return;
                    }
                default:
                    {
                        this.lblAL60.Text = "X Entry coordinates are duplicated.";
                        this.lblAL60.Visible = true;
                        return;
                    }
            }
            this.isDownloading = true;
            this.isDownloadingSequenceNow = true;
            // isAutoModeInitial is set only by UpdateParamDisplay. The check below sees it only if
            // that mode update has arrived by the time this read call returns.
            m_ParCollection.ReadParamAttrByID("trans1_target_mode", SDKTYPELIBLib.enumSDKStdAttributeObserver.opCurrVal);
            if (this.isAutoModeInitial == true)
            {
                this.isDownloading = false;
                this.isDownloadingSequenceNow = false;
                this.isAutoModeInitial = false;
                this.lblAL60.Text = "Please change target mode to O/S.";
                return;
            }


            this.lblAL60.Text = "Now downloading...";
            // op code 1: start
            m_ParCollection.WriteParamByID(this.m_strWriteMenu, "trans1_tab_op_code", "1");
            int entryCount = int.Parse(this.ctrlGraph2.Text);
            int dl_num = 1;
            for (int i = 0; i < entryCount; i++)
            {
                if(ctrlTextX[i].Text != "" && ctrlTextY[i].Text != "" &&
                    ctrlTextX[i].Text != "+∞"
                    && ctrlTextY[i].Text != "+∞"
                    && ctrlTextX[i].Text != "正无穷大" // Chinese
                    && ctrlTextY[i].Text != "正无穷大" // Chinese
                    && ctrlTextX[i].Text != "+unendlich" // German
                    && ctrlTextY[i].Text != "+unendlich" // German
                    && ctrlTextX[i].Text != "+Infini"    // French
                    && ctrlTextY[i].Text != "+Infini"    // French
                    && ctrlTextX[i].Text != "Infinity"    // English
                    && ctrlTextY[i].Text != "Infinity")    // English

                {
                    // op code 2: entries
                    m_ParCollection.WriteParamByID(this.m_strWriteMenu, "trans1_tab_entry", dl_num.ToString());
                    float tmpptX = float.Parse(ctrlTextX[i].Text) / 100;
                    float tmpptY = float.Parse(ctrlTextY[i].Text) / 100;
                    m_ParCollection.WriteParamByID(this.m_strWriteMenu, "trans1_tab_x_value", tmpptX);
                    m_ParCollection.WriteParamByID(this.m_strWriteMenu, "trans1_tab_y_value", tmpptY);
                    dl_num = dl_num + 1;
                }
            }
            // op code 3: end
            m_ParCollection.WriteParamByID(this.m_strWriteMenu, "trans1_tab_op_code", "3");
            // Empties and disables the table right after sending. isDownloadingSequenceNow stays
            // set, so incoming values can't refill it before Refresh.
            for (int i = 0; i < ENTRY_NUM; i++)
            {
                this.ctrlTextX[i].Text = "";
                this.ctrlTextY[i].Text = "";
                this.ctrlTextX[i].Enabled = false;
                this.ctrlTextY[i].Enabled = false;
            }

            ctrlButton1.Enabled = false ;	
            this.isDownloading = false;
        }



        /// <summary>
        /// Starts three ReadParameter workers, given this control, the manager, the collection and
        /// an index of 0, 1 or 2. It joins all of them on the calling thread, so the control waits
        /// until they finish. Then it clears the download sequence flag and hands control back to
        /// Download.
        /// </summary>
        private void ctrlButton2_Click(object sender, EventArgs e)
        {
            this.lblAL60.Text = "";

            int numOfThread = 3;
            System.Threading.Thread[] thread = new System.Threading.Thread[numOfThread];
            for (int i = 0; i < numOfThread; i++)
            {
                ReadParameter rp = new ReadParameter(this, this.m_SDKManager, this.m_ParCollection, i);
                thread[i] = new System.Threading.Thread(rp.Run);
                thread[i].Start();
            }
            for (int i = 0; i < numOfThread; i++)
            {   thread[i].Join();   }
            this.isDownloadingSequenceNow = false;
            this.ctrlButton2.Enabled = false;
            this.ctrlButton1.Enabled = true;
            // Removes any selection from the count box after the refresh.
            this.ctrlGraph2.SelectionLength = 0;
        }

        /// <summary>
        /// Casts the message to ParInfo and keeps nothing, so this subscriber has no effect on the
        /// display.
        /// </summary>
        public void ParamUpdateHandler(object sender, BelneDor.ReaderEventArgs msg)
        {  BelneDor.ParInfo par_info = (BelneDor.ParInfo) msg.Message;  }

        /// <summary>
        /// Raises updateParam only when it has subscribers; the constructor always adds
        /// ParamUpdateHandler.
        /// </summary>
        protected void UpdateParamEvent(object sender, BelneDor.ReaderEventArgs msg)
        {   if (this.updateParam != null) updateParam(sender, msg);  }
    }
}
