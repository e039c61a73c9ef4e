/*
 * A Windows Forms user control that shows device parameters from an EJXEJANEXTReader in 36 label
 * and text box pairs spread over four group boxes, and offers buttons to read, read memory, clear,
 * copy to the clipboard and save to CSV. Initialize must be called after construction: it stores
 * the parameter list, parent module and reader, subscribes to the reader's events, labels the
 * boxes and builds the list of entries that bind parameter IDs to text boxes. Reader updates reach
 * ParamUpdateHandler and then UpdateParamDisplay, which finds the matching entry and writes the
 * formatted value into its box. Most buttons forward to the reader, and the reader's communication
 * state enables or disables all seven buttons. The clipboard and CSV outputs build text from the
 * parent's header and the parameter list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BelneDor;

namespace DTMEjxEjanextService2PA
{
    /// <summary>
    /// ctlEJXEJANEXTService2 の概要の説明です。
    /// </summary>
    public class ctlEJXEJANEXTService2 : System.Windows.Forms.UserControl
    {
        // 表示項目数（ラベル・入力・結果文字列）
        protected const int NUM_OF_PAIR_STRUCTS = 36;   // Address, Length, data, Update Status Byteの分３つ追加
        // ラベルのサイズ
        protected const int X_SIZE_LABEL = 146;
        protected const int Y_SIZE_LABEL = 19;
        // 入力テキストのサイズ
        protected const int X_SIZE_TEXT = 134;
        protected const int Y_SIZE_TEXT = 19;
        // 行間パラメータ
        protected const int ROW_DISTANCE = 30;


        /// <summary>
        /// プロパティ
        /// </summary>
        protected modEJXEJANEXTService2 m_modParent;
        /// <summary>
        /// Parameter list that the clipboard and CSV outputs read values, labels and units from;
        /// null until Initialize runs, and btnCSV_Click does nothing while it is null.
        /// </summary>
        protected ParList m_parList;
        /// <summary>
        /// ActXItemEntry objects in a fixed order: entries 0 to 32 bind to textBoxes 0 to 32, and
        /// the last entry binds the update status byte parameter to textBoxes[35].
        /// </summary>
        private ArrayList m_ActXItemList;

        /// <summary>
        /// Set by Initialize; every button handler checks it for null before forwarding, so clicks
        /// before Initialize do nothing.
        /// </summary>
        public EJXEJANEXTReader m_deviceReader = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ColumnHeader Message;
        private System.Windows.Forms.ColumnHeader Value1;
        private System.Windows.Forms.ColumnHeader Value2;
        private System.Windows.Forms.ColumnHeader Value3;
        private System.Windows.Forms.ColumnHeader Value4;
        private ModuleControls.SCButton btnPrint;
        private ModuleControls.SCButton btnRead;
        private ModuleControls.SCButton btnExit;

        // テキストボックスの配列
        private TextBox[] textBoxes;
        // ラベルの配列
        private Label[] labels;
        private ModuleControls.SCGroupBox scGroupBox1;
        private ModuleControls.SCGroupBox scGroupBox2;
        private ModuleControls.SCGroupBox scGroupBox3;
        private ModuleControls.SCGroupBox scGroupBox4;
        private ModuleControls.SCButton btnRead4ReadMemory;
        private ModuleControls.SCButton btnReadGeneral;
        private ModuleControls.SCButton btnClear;
        private ModuleControls.SCButton btnCSV;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// ctlEJXEJANEXTService2 クラスのコンストラクタです。
        /// </summary>
        public ctlEJXEJANEXTService2()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();

            // ラベルとテキストボックスを配列にセットする
            textBoxes = new TextBox[NUM_OF_PAIR_STRUCTS];
            labels = new Label[NUM_OF_PAIR_STRUCTS];

            // Each text box gets an even tab index and its label the next odd one, so pair 5 gets
            // 10 and 11.
            for (int i = 0; i < NUM_OF_PAIR_STRUCTS; i++)
            {
                textBoxes[i] = new TextBox();
                textBoxes[i].Name = "textBox" + i.ToString();
                textBoxes[i].Size = new Size(X_SIZE_TEXT, Y_SIZE_TEXT);
                textBoxes[i].TabIndex = i * 2;
                textBoxes[i].Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));

                labels[i] = new Label();
                labels[i].Name = "label" + i.ToString();
                labels[i].Size = new Size(X_SIZE_LABEL, Y_SIZE_LABEL);
                labels[i].TabIndex = (i * 2) + 1;
                labels[i].Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            }

            // Add Textbox and label to GroupBox1
            for (int i = 0; i < 17; i++)
            {
                this.scGroupBox1.Controls.Add(textBoxes[i]);
                this.scGroupBox1.Controls.Add(labels[i]);
                if (i < 9)
                {
                    textBoxes[i].Location = new System.Drawing.Point(165, 20 + (i * ROW_DISTANCE));
                    labels[i].Location = new System.Drawing.Point(10, 20 + (i * ROW_DISTANCE));
                }
                else
                {
                    textBoxes[i].Location = new System.Drawing.Point(460, 20 + ((i - 9) * ROW_DISTANCE));
                    labels[i].Location = new System.Drawing.Point(320, 20 + ((i - 9) * ROW_DISTANCE));
                }
            }

            // Add Textbox and label to GroupBox2
            for (int i = 0; i < 15; i++)
            {
                this.scGroupBox2.Controls.Add(textBoxes[i+17]);
                this.scGroupBox2.Controls.Add(labels[i+17]);
                if (i < 8)
                {
                    textBoxes[i + 17].Location = new System.Drawing.Point(165, 20 + (i * ROW_DISTANCE));
                    labels[i + 17].Location = new System.Drawing.Point(10, 20 + (i * ROW_DISTANCE));
                }
                else
                {
                    textBoxes[i + 17].Location = new System.Drawing.Point(460, 20 + ((i - 8) * ROW_DISTANCE));
                    labels[i + 17].Location = new System.Drawing.Point(320, 20 + ((i - 8) * ROW_DISTANCE));
                }
            }

            // Pair 32 stands alone in the third box, which matches the separator printed before
            // row 32 in CreateTextData.
            this.scGroupBox3.Controls.Add(textBoxes[32]);
            this.scGroupBox3.Controls.Add(labels[32]);
            textBoxes[32].Location = new System.Drawing.Point(130, 20 );
            labels[32].Location = new System.Drawing.Point(10, 20 );

            // Pairs 33 to 35 stack in the fourth box at y = 20, 50 and 80; Initialize turns them
            // into the address, length and data fields of the read memory request.
            for (int i = 0; i < 3; i++)
            {
                this.scGroupBox4.Controls.Add(textBoxes[i + 33]);
                this.scGroupBox4.Controls.Add(labels[i + 33]);
                textBoxes[i + 33].Location = new System.Drawing.Point(130, 20 + (i * ROW_DISTANCE));
                labels[i + 33].Location = new System.Drawing.Point(10, 20 + (i * ROW_DISTANCE));
            }

            // Created empty here so Initialize can append to it; nothing is displayed until
            // Initialize fills it.
            m_ActXItemList = new ArrayList();
        }
        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not from a
            // finalizer; the other fields are just released.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (m_parList != null)
            {
                m_parList = null;
            }

            if (m_deviceReader != null)
            {
                m_deviceReader = null;
            }

            if (m_ActXItemList != null)
            {
                m_ActXItemList.Clear();
                m_ActXItemList = null;
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.Message = new System.Windows.Forms.ColumnHeader();
            this.Value1 = new System.Windows.Forms.ColumnHeader();
            this.Value2 = new System.Windows.Forms.ColumnHeader();
            this.Value3 = new System.Windows.Forms.ColumnHeader();
            this.Value4 = new System.Windows.Forms.ColumnHeader();
            this.btnCSV = new ModuleControls.SCButton();
            this.scGroupBox4 = new ModuleControls.SCGroupBox();
            this.btnRead4ReadMemory = new ModuleControls.SCButton();
            this.scGroupBox3 = new ModuleControls.SCGroupBox();
            this.btnClear = new ModuleControls.SCButton();
            this.scGroupBox2 = new ModuleControls.SCGroupBox();
            this.btnReadGeneral = new ModuleControls.SCButton();
            this.scGroupBox1 = new ModuleControls.SCGroupBox();
            this.btnRead = new ModuleControls.SCButton();
            this.btnExit = new ModuleControls.SCButton();
            this.btnPrint = new ModuleControls.SCButton();
            this.panel1.SuspendLayout();
            this.scGroupBox4.SuspendLayout();
            this.scGroupBox3.SuspendLayout();
            this.scGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoScrollMinSize = new System.Drawing.Size(632, 890);
            this.panel1.Controls.Add(this.btnCSV);
            this.panel1.Controls.Add(this.scGroupBox4);
            this.panel1.Controls.Add(this.scGroupBox3);
            this.panel1.Controls.Add(this.scGroupBox2);
            this.panel1.Controls.Add(this.scGroupBox1);
            this.panel1.Controls.Add(this.btnRead);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(632, 904);
            this.panel1.TabIndex = 3;
            // 
            // Message
            // 
            this.Message.Text = "Message";
            this.Message.Width = 275;
            // 
            // Value1
            // 
            this.Value1.Text = "Value1";
            this.Value1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Value1.Width = 75;
            // 
            // Value2
            // 
            this.Value2.Text = "Value2";
            this.Value2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Value2.Width = 75;
            // 
            // Value3
            // 
            this.Value3.Text = "Value3";
            this.Value3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Value3.Width = 75;
            // 
            // Value4
            // 
            this.Value4.Text = "Value4";
            this.Value4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Value4.Width = 75;
            // 
            // btnCSV
            // 
            this.btnCSV.Active = true;
            this.btnCSV.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnCSV.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnCSV.GradientStyle = ModuleControls.SCButton.GradientStyles.Horizontal_;
            this.btnCSV.HoverBorderColor = System.Drawing.Color.White;
            this.btnCSV.HoverColorA = System.Drawing.Color.Gray;
            this.btnCSV.HoverColorB = System.Drawing.Color.WhiteSmoke;
            this.btnCSV.Location = new System.Drawing.Point(330, 785);
            this.btnCSV.Name = "btnCSV";
            this.btnCSV.NormalBorderColor = System.Drawing.Color.DarkGray;
            this.btnCSV.NormalColorA = System.Drawing.Color.Gray;
            this.btnCSV.NormalColorB = System.Drawing.Color.White;
            this.btnCSV.Size = new System.Drawing.Size(150, 28);
            this.btnCSV.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnCSV.TabIndex = 57;
            this.btnCSV.Text = "Save to CSV";
            this.btnCSV.Click += new System.EventHandler(this.btnCSV_Click);
            // 
            // scGroupBox4
            // 
            this.scGroupBox4.BackgroundColor = System.Drawing.SystemColors.Control;
            this.scGroupBox4.BackgroundGradientColor = System.Drawing.SystemColors.Control;
            this.scGroupBox4.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Horizontal;
            this.scGroupBox4.BorderColor = System.Drawing.Color.MediumBlue;
            this.scGroupBox4.BorderThickness = 1F;
            this.scGroupBox4.Controls.Add(this.btnRead4ReadMemory);
            this.scGroupBox4.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
            this.scGroupBox4.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.scGroupBox4.GroupImage = null;
            this.scGroupBox4.GroupTitle = "The Grouper";
            this.scGroupBox4.Location = new System.Drawing.Point(318, 607);
            this.scGroupBox4.Name = "scGroupBox4";
            this.scGroupBox4.PaintGroupBox = false;
            this.scGroupBox4.RoundCorners = 10;
            this.scGroupBox4.ShadowColor = System.Drawing.SystemColors.ControlDark;
            this.scGroupBox4.ShadowControl = false;
            this.scGroupBox4.ShadowThickness = 3;
            this.scGroupBox4.Size = new System.Drawing.Size(301, 148);
            this.scGroupBox4.spTextBox = false;
            this.scGroupBox4.TabIndex = 56;
            this.scGroupBox4.TabStop = false;
            this.scGroupBox4.Text = "Read Memory";
            // 
            // btnRead4ReadMemory
            // 
            this.btnRead4ReadMemory.Active = true;
            this.btnRead4ReadMemory.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnRead4ReadMemory.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnRead4ReadMemory.GradientStyle = ModuleControls.SCButton.GradientStyles.Diagonal_;
            this.btnRead4ReadMemory.HoverBorderColor = System.Drawing.Color.Gray;
            this.btnRead4ReadMemory.HoverColorA = System.Drawing.Color.Silver;
            this.btnRead4ReadMemory.HoverColorB = System.Drawing.Color.White;
            this.btnRead4ReadMemory.Location = new System.Drawing.Point(178, 114);
            this.btnRead4ReadMemory.Name = "btnRead4ReadMemory";
            this.btnRead4ReadMemory.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnRead4ReadMemory.NormalColorA = System.Drawing.Color.Silver;
            this.btnRead4ReadMemory.NormalColorB = System.Drawing.Color.WhiteSmoke;
            this.btnRead4ReadMemory.Size = new System.Drawing.Size(90, 28);
            this.btnRead4ReadMemory.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnRead4ReadMemory.TabIndex = 0;
            this.btnRead4ReadMemory.Text = "Read";
            this.btnRead4ReadMemory.Click += new System.EventHandler(this.btnRead4ReadMemory_Click);
            // 
            // scGroupBox3
            // 
            this.scGroupBox3.BackgroundColor = System.Drawing.SystemColors.Control;
            this.scGroupBox3.BackgroundGradientColor = System.Drawing.SystemColors.Control;
            this.scGroupBox3.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Horizontal;
            this.scGroupBox3.BorderColor = System.Drawing.Color.MediumBlue;
            this.scGroupBox3.BorderThickness = 1F;
            this.scGroupBox3.Controls.Add(this.btnClear);
            this.scGroupBox3.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
            this.scGroupBox3.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.scGroupBox3.GroupImage = null;
            this.scGroupBox3.GroupTitle = "The Grouper";
            this.scGroupBox3.Location = new System.Drawing.Point(11, 607);
            this.scGroupBox3.Name = "scGroupBox3";
            this.scGroupBox3.PaintGroupBox = false;
            this.scGroupBox3.RoundCorners = 10;
            this.scGroupBox3.ShadowColor = System.Drawing.SystemColors.ControlDark;
            this.scGroupBox3.ShadowControl = false;
            this.scGroupBox3.ShadowThickness = 3;
            this.scGroupBox3.Size = new System.Drawing.Size(301, 148);
            this.scGroupBox3.spTextBox = false;
            this.scGroupBox3.TabIndex = 55;
            this.scGroupBox3.TabStop = false;
            this.scGroupBox3.Text = "Auto Recover Count";
            // 
            // btnClear
            // 
            this.btnClear.Active = true;
            this.btnClear.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnClear.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnClear.GradientStyle = ModuleControls.SCButton.GradientStyles.Diagonal_;
            this.btnClear.HoverBorderColor = System.Drawing.Color.Gray;
            this.btnClear.HoverColorA = System.Drawing.Color.Silver;
            this.btnClear.HoverColorB = System.Drawing.Color.White;
            this.btnClear.Location = new System.Drawing.Point(176, 52);
            this.btnClear.Name = "btnClear";
            this.btnClear.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnClear.NormalColorA = System.Drawing.Color.Silver;
            this.btnClear.NormalColorB = System.Drawing.Color.WhiteSmoke;
            this.btnClear.Size = new System.Drawing.Size(90, 28);
            this.btnClear.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // scGroupBox2
            // 
            this.scGroupBox2.BackgroundColor = System.Drawing.SystemColors.Control;
            this.scGroupBox2.BackgroundGradientColor = System.Drawing.SystemColors.Control;
            this.scGroupBox2.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Horizontal;
            this.scGroupBox2.BorderColor = System.Drawing.Color.MediumBlue;
            this.scGroupBox2.BorderThickness = 1F;
            this.scGroupBox2.Controls.Add(this.btnReadGeneral);
            this.scGroupBox2.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
            this.scGroupBox2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.scGroupBox2.GroupImage = null;
            this.scGroupBox2.GroupTitle = "The Grouper";
            this.scGroupBox2.Location = new System.Drawing.Point(11, 334);
            this.scGroupBox2.Name = "scGroupBox2";
            this.scGroupBox2.PaintGroupBox = false;
            this.scGroupBox2.RoundCorners = 10;
            this.scGroupBox2.ShadowColor = System.Drawing.SystemColors.ControlDark;
            this.scGroupBox2.ShadowControl = false;
            this.scGroupBox2.ShadowThickness = 3;
            this.scGroupBox2.Size = new System.Drawing.Size(610, 267);
            this.scGroupBox2.spTextBox = false;
            this.scGroupBox2.TabIndex = 54;
            this.scGroupBox2.TabStop = false;
            this.scGroupBox2.Text = "Internal Data";
            // 
            // btnReadGeneral
            // 
            this.btnReadGeneral.Active = true;
            this.btnReadGeneral.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnReadGeneral.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnReadGeneral.GradientStyle = ModuleControls.SCButton.GradientStyles.Diagonal_;
            this.btnReadGeneral.HoverBorderColor = System.Drawing.Color.Gray;
            this.btnReadGeneral.HoverColorA = System.Drawing.Color.Silver;
            this.btnReadGeneral.HoverColorB = System.Drawing.Color.White;
            this.btnReadGeneral.Location = new System.Drawing.Point(485, 233);
            this.btnReadGeneral.Name = "btnReadGeneral";
            this.btnReadGeneral.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnReadGeneral.NormalColorA = System.Drawing.Color.Silver;
            this.btnReadGeneral.NormalColorB = System.Drawing.Color.WhiteSmoke;
            this.btnReadGeneral.Size = new System.Drawing.Size(90, 28);
            this.btnReadGeneral.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnReadGeneral.TabIndex = 1;
            this.btnReadGeneral.Text = "Read";
            this.btnReadGeneral.Click += new System.EventHandler(this.btnReadGeneral_Click);
            // 
            // scGroupBox1
            // 
            this.scGroupBox1.BackgroundColor = System.Drawing.SystemColors.Control;
            this.scGroupBox1.BackgroundGradientColor = System.Drawing.SystemColors.Control;
            this.scGroupBox1.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Horizontal;
            this.scGroupBox1.BorderColor = System.Drawing.Color.MediumBlue;
            this.scGroupBox1.BorderThickness = 1F;
            this.scGroupBox1.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
            this.scGroupBox1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.scGroupBox1.GroupImage = null;
            this.scGroupBox1.GroupTitle = "The Grouper";
            this.scGroupBox1.Location = new System.Drawing.Point(11, 14);
            this.scGroupBox1.Name = "scGroupBox1";
            this.scGroupBox1.PaintGroupBox = false;
            this.scGroupBox1.RoundCorners = 10;
            this.scGroupBox1.ShadowColor = System.Drawing.SystemColors.ControlDark;
            this.scGroupBox1.ShadowControl = false;
            this.scGroupBox1.ShadowThickness = 3;
            this.scGroupBox1.Size = new System.Drawing.Size(610, 314);
            this.scGroupBox1.spTextBox = false;
            this.scGroupBox1.TabIndex = 53;
            this.scGroupBox1.TabStop = false;
            this.scGroupBox1.Text = "Detailed Device Information";
            // 
            // btnRead
            // 
            this.btnRead.Active = true;
            this.btnRead.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnRead.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnRead.GradientStyle = ModuleControls.SCButton.GradientStyles.Horizontal_;
            this.btnRead.HoverBorderColor = System.Drawing.Color.White;
            this.btnRead.HoverColorA = System.Drawing.Color.Gray;
            this.btnRead.HoverColorB = System.Drawing.Color.WhiteSmoke;
            this.btnRead.Location = new System.Drawing.Point(34, 785);
            this.btnRead.Name = "btnRead";
            this.btnRead.NormalBorderColor = System.Drawing.Color.DarkGray;
            this.btnRead.NormalColorA = System.Drawing.Color.Gray;
            this.btnRead.NormalColorB = System.Drawing.Color.White;
            this.btnRead.Size = new System.Drawing.Size(90, 28);
            this.btnRead.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnRead.TabIndex = 8;
            this.btnRead.Text = "Read";
            this.btnRead.Visible = false;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnExit
            // 
            this.btnExit.Active = true;
            this.btnExit.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnExit.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnExit.GradientStyle = ModuleControls.SCButton.GradientStyles.Horizontal_;
            this.btnExit.HoverBorderColor = System.Drawing.Color.White;
            this.btnExit.HoverColorA = System.Drawing.Color.Gray;
            this.btnExit.HoverColorB = System.Drawing.Color.WhiteSmoke;
            this.btnExit.Location = new System.Drawing.Point(510, 785);
            this.btnExit.Name = "btnExit";
            this.btnExit.NormalBorderColor = System.Drawing.Color.DarkGray;
            this.btnExit.NormalColorA = System.Drawing.Color.Gray;
            this.btnExit.NormalColorB = System.Drawing.Color.White;
            this.btnExit.Size = new System.Drawing.Size(90, 28);
            this.btnExit.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnExit.TabIndex = 7;
            this.btnExit.Text = "Exit";
            this.btnExit.Visible = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Active = true;
            this.btnPrint.ButtonStyle = ModuleControls.SCButton.ButtonStyles.Flat_;
            this.btnPrint.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.btnPrint.GradientStyle = ModuleControls.SCButton.GradientStyles.Horizontal_;
            this.btnPrint.HoverBorderColor = System.Drawing.Color.White;
            this.btnPrint.HoverColorA = System.Drawing.Color.Gray;
            this.btnPrint.HoverColorB = System.Drawing.Color.WhiteSmoke;
            this.btnPrint.Location = new System.Drawing.Point(151, 785);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.NormalBorderColor = System.Drawing.Color.DarkGray;
            this.btnPrint.NormalColorA = System.Drawing.Color.Gray;
            this.btnPrint.NormalColorB = System.Drawing.Color.White;
            this.btnPrint.Size = new System.Drawing.Size(150, 28);
            this.btnPrint.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.AntiAlias_;
            this.btnPrint.TabIndex = 6;
            this.btnPrint.Text = "Copy to Clipboard";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ctlEJXEJANEXTService2
            // 
            this.Controls.Add(this.panel1);
            this.Name = "ctlEJXEJANEXTService2";
            this.Size = new System.Drawing.Size(632, 904);
            this.panel1.ResumeLayout(false);
            this.scGroupBox4.ResumeLayout(false);
            this.scGroupBox3.ResumeLayout(false);
            this.scGroupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Requires a non-null reader, since its events are subscribed at once, and a labelsOrder
        /// with at least 33 entries.
        /// </summary>
        public void Initialize(ParList argParList, modEJXEJANEXTService2 modParent, EJXEJANEXTReader argReader)
        {
            m_parList = argParList;
            m_modParent = modParent;
            m_deviceReader = argReader;

            m_deviceReader.commStateChange += new OnCommStateChange(btnEnable_Disable);
            m_deviceReader.updateParam += new OnUpdateParam(ParamUpdateHandler);

            // Pairs 0 to 32 take their label text and parameter ID from labelsOrder and are
            // read-only; since entries are appended in index order, m_ActXItemList[i] matches
            // textBoxes[i] here.
            for (int i = 0; i < 33; i++)    // default data
            {
                this.labels[i].Text = m_deviceReader.labelsOrder[i].ToString(); //パラメータ要領
                m_ActXItemList.Add(new ActXItemEntry(m_deviceReader.labelsOrder[i].ToString(), this.textBoxes[i], null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
                this.textBoxes[i].ReadOnly = true;
            }
            //store data 
            m_ActXItemList.Add(new ActXItemEntry(m_deviceReader.ParIDLookup[(int)UDT_PAR.UPDATE_STATUS_BYTE].StrLabel, this.textBoxes[35], null, null, null, TDlgModeType.IS_DLGMODE_EDIT));

            this.labels[(int)GUI_INDEX.GUI4READMEMORY_ADDRESS].Text = "Address(Hex)";
            this.labels[(int)GUI_INDEX.GUI4READMEMORY_LENGTH].Text = "Length(1-4)";
            this.labels[35].Text = "Data(Hex)";

            // Only the address and length boxes stay editable, because btnRead4ReadMemory_Click
            // reads their text as the request.
            this.textBoxes[(int)GUI_INDEX.GUI4READMEMORY_ADDRESS].ReadOnly = false;
            this.textBoxes[(int)GUI_INDEX.GUI4READMEMORY_LENGTH].ReadOnly = false;
            // "---" marks values not read yet; it stays until the reader's first update for that
            // parameter.
            foreach(ActXItemEntry actXItem in m_ActXItemList){
                if(actXItem.ValResID != null)   actXItem.ValResID.Text = "---";
            }
            // Defaults for the read memory request: address zero and the largest length, 4 bytes.
            this.textBoxes[(int)GUI_INDEX.GUI4READMEMORY_ADDRESS].Text = "00000000";
            this.textBoxes[(int)GUI_INDEX.GUI4READMEMORY_LENGTH].Text = "4";
            this.textBoxes[35].Text = "---";

            // Hooked here rather than in the constructor, so the panel refresh starts only once
            // the control is initialized.
            this.Paint += new PaintEventHandler(ctlEJXEJANEXTService2_Paint);
        }



        /// <summary>
        /// パラメータ更新イベント処理ハンドラ
        /// </summary>
        public void ParamUpdateHandler(object sender, ReaderEventArgs msg)
        {
            // The event's message must be a ParInfo; a message of any other type makes the cast
            // throw an InvalidCastException.
            ParInfo pInfo = (ParInfo)msg.Message;
            UpdateParamDisplay(pInfo.NameID, pInfo);
        }

        /// <summary>
        /// パラメータ更新イベント処理
        /// </summary>
        /// <param name="nameID">パラメータ名ID</param>
        /// <param name="pInfo">更新するパラメータ情報</param>
        public void UpdateParamStatusDisplay(string nameID, ParInfo pInfo)
        {
            // Linear search by parameter ID; the first entry with a matching NameID wins.
            int nIndex = -1;
            ActXItemEntry curActXItem = null;
            for (int i = 0; i < m_ActXItemList.Count; i++)
            {
                curActXItem = (ActXItemEntry)m_ActXItemList[i];
                if (curActXItem.NameID == nameID)
                {
                    nIndex = i;
                    break;
                }
            }
            // リストになければリターン
            if (nIndex < 0 || curActXItem.StatusResID == null) return;
            // PS_INVALID is checked before PS_MODIFIED, so a value that is both failing and updating
            // shows the red "!" mark.
            if ((pInfo.Status & TStatusType.PS_INVALID) > 0) 
            {
                curActXItem.StatusResID.Text = "!";
                curActXItem.StatusResID.ForeColor = Color.Red;
                curActXItem.ValResID.ForeColor = Color.Red;
                
                return;
            }
            if ((pInfo.Status & TStatusType.PS_MODIFIED) > 0)
            {
                curActXItem.StatusResID.Text = "*";
                curActXItem.StatusResID.ForeColor = Color.Blue;
                curActXItem.ValResID.ForeColor = Color.Black;
                return;
            }
            // Neither bit set: the mark is cleared and the value turns black, while the mark's own
            // colour is left as it was.
            curActXItem.StatusResID.Text = "";
            curActXItem.ValResID.ForeColor = Color.Black;

        }

        public void UpdateParamDisplay(string nameID, ParInfo pInfo)
        {
            // Ver.2 READだけのパラメータ: WRITE失敗（ベンダ定義エラー）時に値を画面に反映させない
            if (pInfo == null)  return;
            // A write error keeps the text already shown, so the box keeps the last value read.
            if ((pInfo.Status & TStatusType.PS_WRITEERROR) != 0) return;

            // リストから対象のエントリを探す
            int nIndex = -1;
            ActXItemEntry curActXItem = null;
            for (int i = 0; i < m_ActXItemList.Count; i++)
            {
                curActXItem = (ActXItemEntry)m_ActXItemList[i];
                if (curActXItem.NameID == nameID)
                {
                    nIndex = i;
                    break;
                }
            }
            // リストになければリターン
            if (nIndex < 0) return;

            string strValue = "";
            // Both conditions must hold; a value under this name that arrives while the reader's
            // flag is off goes through the type switch below.
            if(pInfo.NameID == "read_memory_data" && m_deviceReader.isReadMemoryNow == true)    // for ReadMemory event
            {
                uint outputData = 0;
                // The length is the one the request carried (the reader sets it as the byte
                // length), so editing the box before the reply changes nothing.
                byte length = (byte)pInfo.ByteLength; 
                // A value whose text is "0" is shown as zero without conversion.
                if (pInfo.Value.ToString() == "0")
                {
                    outputData = 0;
                }
                else
                {
                    switch (length)
                    {
                        // The reader puts the bytes read in the low end of the value: for length 1
                        // only the low byte is kept, e.g. 0x12345678 gives 0x78, and length 2
                        // gives 0x5678. Convert also takes the UInt16 command word reported under
                        // the same name.
                        case 1: outputData = Convert.ToUInt32(pInfo.Value) & 0x000000FF; break;
                        case 2: outputData = Convert.ToUInt32(pInfo.Value) & 0x0000FFFF; break;
                        case 3: outputData = Convert.ToUInt32(pInfo.Value) & 0x00FFFFFF; break;
                        default: outputData = Convert.ToUInt32(pInfo.Value); break;
                    }
                }
                
                // The hex width is two digits per byte, padded with zeros: length 4 with 0xAB
                // gives "000000AB", and length 2 with 0x5678 gives "5678".
                strValue = String.Format("{0:X" + (length*2) + "}", outputData);
            }
            else
            {
                switch( pInfo.Type){
                    case(TValueType.VALTYPE_DATEANDTIME):
                        {
                            DTMDataConverter.DateAndTimeDisplayValue((ulong)pInfo.Value, ref strValue);
                            break;
                        }
                    case(TValueType.VALTYPE_DATE):
                        {
                            DTMDataConverter.DateDisplayValue((uint)pInfo.Value, ref strValue);
                            break;
                        }
                    case (TValueType.VALTYPE_PACKEDASCII):
                        {
                            strValue = pInfo.Value.ToString().Trim();
                            break;
                        }
                    case (TValueType.VALTYPE_STRING):
                        {
                            strValue = pInfo.Value.ToString().Trim();
                            break;
                        }
                    case (TValueType.VALTYPE_SINGLE):
                        {
                            if (pInfo.DisplayFormat != "")
                            {
                                // The format item is "{0" + DisplayFormat + "}", so DisplayFormat
                                // must be an alignment or format suffix such as ":F2"; anything
                                // else makes String.Format throw a FormatException.
                                strValue = String.Format("{0" + pInfo.DisplayFormat + "}", pInfo.Value);
                            }
                            else
                            {
                                strValue = DTMDataConverter.Float2String((float)pInfo.Value);
                            }
                            break;
                        }
                    case (TValueType.VALTYPE_DOUBLE):
                        {
                            strValue = pInfo.Value.ToString();
                            break;
                        }
                    case (TValueType.VALTYPE_UINT32):
                        {
                            // UINT32 values are turned into a float by GetEJAServiceFloat before
                            // formatting; an empty DisplayFormat gives "{0}", the float's default
                            // text.
                            float floatValue = DTMDataConverter.GetEJAServiceFloat((uint)pInfo.Value);
                            strValue = String.Format("{0" + pInfo.DisplayFormat + "}", floatValue);

                            break;
                        }
                    case (TValueType.VALTYPE_BYTE):
                        {
                            strValue = pInfo.Value.ToString();
                            break;
                        }
                    // A value type this switch does not handle shows "not found" instead of a
                    // value.
                    default: {  
                            strValue = "not found";
                            break;
                        }   
                }
                
            }
            // ValResID is the control bound to the entry in Initialize, so the text lands in that
            // pair's box.
            curActXItem.ValResID.Text = strValue;

            return;
        }



        /// <summary>
        /// Converts a value to text exactly as the type switch in UpdateParamDisplay does, but
        /// returns it instead of writing a box; CreateTextData uses it for the CSV text, and it has
        /// no null or write error check.
        /// </summary>
        public string outputString4Value(ParInfo pInfo)
        {
            string strValue = "";
            switch (pInfo.Type)
            {
                case (TValueType.VALTYPE_DATEANDTIME):
                    {
                        DTMDataConverter.DateAndTimeDisplayValue((ulong)pInfo.Value, ref strValue);
                        break;
                    }
                case (TValueType.VALTYPE_DATE):
                    {
                        DTMDataConverter.DateDisplayValue((uint)pInfo.Value, ref strValue);
                        break;
                    }
                case (TValueType.VALTYPE_PACKEDASCII):
                    {
                        strValue = pInfo.Value.ToString().Trim();
                        break;
                    }
                case (TValueType.VALTYPE_STRING):
                    {
                        strValue = pInfo.Value.ToString().Trim();
                        break;
                    }
                case (TValueType.VALTYPE_SINGLE):
                    {
                        if (pInfo.DisplayFormat != "")
                        {
                            strValue = string.Format("{0" + pInfo.DisplayFormat + "}", pInfo.Value);
                        }
                        else
                        {
                            strValue = DTMDataConverter.Float2String((float)pInfo.Value);
                        }
                        break;
                    }
                case (TValueType.VALTYPE_DOUBLE):
                    {
                        strValue = pInfo.Value.ToString();
                        break;
                    }
                case (TValueType.VALTYPE_UINT32):
                    {
                        float floatValue = DTMDataConverter.GetEJAServiceFloat((uint)pInfo.Value);
                        strValue = String.Format("{0" + pInfo.DisplayFormat + "}", floatValue);
                        break;
                    }
                case (TValueType.VALTYPE_BYTE):
                    {
                        strValue = pInfo.Value.ToString();
                        break;
                    }
                default:
                    {
                        strValue = "not found";
                        break;
                    }
            }
            return strValue;
        }

        /// <summary>
        /// Button enable / disable
        /// </summary>
        /// <param name="e">AsyncStatusEventArgs</param>
        private void btnEnable_Disable(object sender, AsyncStatusEventArgs e)
        {
            // Only EVNTARG_OTHERS events carry a state; all other event types leave the buttons
            // unchanged.
            if (e.AsyncStatusType == TAsyncStatusEventArg.EVNTARG_OTHERS)
            {
                // A state of 0 (SVCSTATE_IDLE) means communication is idle, which enables every button;
                // any other value disables them all so no new command is sent while busy.
                if(Convert.ToByte(e.Message) == 0)
                {
                    this.btnPrint.Enabled = true;
                    this.btnRead.Enabled = true;
                    this.btnExit.Enabled = true;
                    btnRead4ReadMemory.Enabled = true;
                    btnClear.Enabled = true;
                    btnReadGeneral.Enabled = true;
                    btnCSV.Enabled = true;
                }
                else
                {
                    this.btnPrint.Enabled = false;
                    this.btnRead.Enabled = false;
                    this.btnExit.Enabled = false;
                    btnRead4ReadMemory.Enabled = false;
                    btnClear.Enabled = false;
                    btnReadGeneral.Enabled = false;
                    btnCSV.Enabled = false;
                }
            }
        }

        /// <summary>
        /// コピー クリック イベント ハンドラ
        /// </summary>
        /// <param name="sender">イベント送信</param>
        /// <param name="e">イベント情報</param>
        private void btnPrint_Click(object sender, System.EventArgs e)
        {
            // When called from a thread other than the control's, the handler posts itself to the
            // UI thread with BeginInvoke and returns, so the copy runs later on the thread that
            // owns the clipboard.
            if (this.InvokeRequired)
            {
                CopyClipboardDelegate dlgt = new CopyClipboardDelegate(btnPrint_Click);
                this.BeginInvoke(dlgt, new object[] { sender, e });
                return;
            }
            IDataObject data = new DataObject();
            string strValue = "";
            ParInfo parInfo;
            /* 表示処理 */
            HeaderReader header = m_modParent.m_header;

            // ヘッダーラベルの出力
            for (int i = 0; i < header.Size; i++)
            {
                parInfo = header.GetItemAtIndex(i);
                // ENUMERATEデータはテキスト文字列として出力
                if (parInfo.VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
                {
                    strValue += string.Format("{0,-20:s}\t, {1,-13:s}\r\n", parInfo.Label, parInfo.PrintToString());
                }
                else
                {   // それ以外はそのまま出力
                    strValue += string.Format("{0,-20:s}\t, {1,-13:s}\r\n", parInfo.Label, parInfo.Value.ToString());
                }
            }

            ActXItemEntry actXItem;
            // Count - 1 skips the last entry, the update status byte one, so only the 33 displayed
            // parameters are copied.
            for (int i = 0; i < m_ActXItemList.Count - 1; i++)
            {
                // ラベルの出力
                actXItem = (ActXItemEntry)m_ActXItemList[i];
                // Entries with no matching parameter in the list are left out of the copy.
                parInfo = m_parList.GetItemByID(actXItem.NameID);
                if (parInfo != null)
                {
                    //DATAの場合はBit単位表示
                    if( parInfo.VariableType == TVariableType.VARIABLETYPE_BITENUMERATION){
                        uint bitsValue;
                        ushort lowWord;
                        EnumRange range;
                        // Only the low 16 bits are printed, as four hex digits: 0x12345 prints as
                        // "0x2345". Each enumeration item then gets a True or False line, tested
                        // against the full value.
                        bitsValue = System.Convert.ToUInt32(parInfo.Value.ToString());
                        lowWord = (ushort)(bitsValue & 0xFFFF);
                        strValue += string.Format("{0,-15:s}\t, 0x{1:X4}\r\n", parInfo.Label, lowWord);
                        // Enumeration文字列を(Bit単位でandを取る)であれば、後に続けて出力する。
                        range = parInfo.EnumRange;
                        for (int j = 0; j < range.Count; j++)
                        {
                            if ((range.GetValueByIndex(j) & parInfo.Value2Int64()) > 0)
                            {
                                strValue += string.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", range.GetCaptionByIndex(j), bool.TrueString);
                            }
                            else
                            {
                                strValue += string.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", range.GetCaptionByIndex(j), bool.FalseString);
                            }
                        }
                    }
                    else if (parInfo.Unit != string.Empty)
                    {
                        // Other parameters copy the text currently shown in the box, so a value
                        // not read yet copies as "---"; the unit is added as a third column when
                        // it is not empty.
                        strValue += string.Format("{0,-15:s}\t, {1,-13:s}, {2:s}\r\n", parInfo.Label, actXItem.ValResID.Text, parInfo.Unit);
                    }
                    else
                    {
                        strValue += string.Format("{0,-15:s}\t, {1,-13:s}\r\n", parInfo.Label, actXItem.ValResID.Text);
                    }
                }
            }

            // A clipboard failure is ignored, so the click then ends with nothing copied and no
            // message.
            try
            {
                data.SetData(DataFormats.Text, true, strValue);
                Clipboard.SetDataObject(data, true);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The button starts hidden, so this runs only if something shows it; the reader handles
        /// the closing.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            //モニタ終了処理
            if (m_deviceReader != null)
            {
                m_deviceReader.OnDTMClosing();
            }
        }


        private void ctlEJXEJANEXTService2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The panel that covers the control is repainted with its children; refreshing the
            // control itself from its own Paint would paint it again without end.
            panel1.Refresh();
        }

        //「Read」ボタンを押した時の処理
        private void btnRead_Click(object sender, System.EventArgs e)
        {
            if (m_deviceReader != null)
            {
                m_deviceReader.OnRead_Click();
            }
        }

        /// <summary>
        /// The length box is parsed before the reader is called, so a bad length sends nothing;
        /// exceptions other than the two caught here still propagate.
        /// </summary>
        private void btnRead4ReadMemory_Click(object sender, System.EventArgs e)
        {
            // An empty or non-numeric length, or an address that is not hex, sends no request and
            // is reported in the status bar; the 1 to 4 range shown in the label is not enforced here.
            if (m_deviceReader != null)
            {
                try
                {
                    m_deviceReader.OnRead_Click4ReadMemory(  textBoxes[(int)GUI_INDEX.GUI4READMEMORY_ADDRESS].Text, 
                                                             byte.Parse(textBoxes[(int)GUI_INDEX.GUI4READMEMORY_LENGTH].Text));
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    m_modParent.StatusUpdateHandler(this, new ReaderEventArgs(ex.Message));
                }
            }

        }

        private void btnReadGeneral_Click(object sender, System.EventArgs e)
        {
            if (m_deviceReader != null)
            {
                m_deviceReader.OnRead_Click4ReadGeneral();
            }
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            if (m_deviceReader != null)
            {
                m_deviceReader.OnRead_Click4Clear();
            }
        }

        /// <summary>
        /// Matches btnPrint_Click's signature so the handler can marshal a call to itself through
        /// BeginInvoke.
        /// </summary>
        delegate void CopyClipboardDelegate(object sender, System.EventArgs e);


        private void btnCSV_Click(object sender, EventArgs e)
        {
            //点滅防止のためにコマンド送信操作はしない。　→代わりにPrintボタンを無効化。
            BtnEnable(false);

            // The buttons are enabled again on every way out, the early return and a failed save
            // included.
            try
            {
                // Without a parameter list there is nothing to write; the finally block still
                // re-enables the buttons.
                if (m_parList == null){  return;  }

                string printStr = string.Empty;

                // The whole text is built before the save, so a failure while building writes no
                // file.
                CreateTextData(ref printStr);

                ServiceCommonUtils.FileWriter fw = new ServiceCommonUtils.FileWriter();
                //CSVを保存
                fw.SaveToCSVFile(printStr);
            }
            finally
            {
                BtnEnable(true);
            }
        }

        /// <summary>
        /// Switches the same seven buttons as btnEnable_Disable; a new button has to be added to
        /// both.
        /// </summary>
        private void BtnEnable(bool enable)
        {
            if (enable)
            {
                this.btnPrint.Enabled = true;
                this.btnRead.Enabled = true;
                this.btnExit.Enabled = true;
                btnRead4ReadMemory.Enabled = true;
                btnClear.Enabled = true;
                btnReadGeneral.Enabled = true;
                btnCSV.Enabled = true;
            }
            else
            {
                this.btnPrint.Enabled = false;
                this.btnRead.Enabled = false;
                this.btnExit.Enabled = false;
                btnRead4ReadMemory.Enabled = false;
                btnClear.Enabled = false;
                btnReadGeneral.Enabled = false;
                btnCSV.Enabled = false;
            }
        }


        private void CreateTextData(ref string printStr)
        {  // ヘッダー + Enumeration以外
            // Month and day are padded to two digits but the year and the time parts are not, so
            // five past nine prints as "9:5".
            printStr += string.Format(@" - Diagnosis Information  {0:00}/{1:00}/{2:d} {3:d}:{4:d}:{5:d}", 
                                      DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            printStr += string.Format("{0}{0}", Environment.NewLine);

            ParInfo parInfo;
            int nIndex;
            // Walks the first Size - 3 parameters in labelsOrder's order, so labelsOrder needs at
            // least that many entries.
            for (int i = 0; i < m_parList.Size-3; i++)
            {
                nIndex = m_parList.GetIndexByID(m_deviceReader.labelsOrder[i].ToString());   //パラメーター要領
                parInfo = m_parList[nIndex];
                // Rows labelled "dummy" are skipped, and the separators below come with their row,
                // so a skipped row at 0, 17 or 32 also drops its heading.
                if ((parInfo != null) && (parInfo.Label != "dummy"))
                {
                    // 区切り　
                    if (i == 0)
                    {
                        printStr += string.Format("{0}************************************************************************{0}", Environment.NewLine);
                        // The extra argument is not used by the format, so this line adds only the
                        // text; the next line starts with the line break.
                        printStr += string.Format("General Data", Environment.NewLine);
                        printStr += string.Format("{0}************************************************************************{0}", Environment.NewLine);
                        printStr += string.Format("{0}------------ Detailed Device Information -------------------------------{0}", Environment.NewLine);
                    }

                    // Rows 17 and 32 start the same groups as the second and third group boxes on
                    // screen.
                    if (i == 17)
                    {
                        printStr += string.Format("{0}------------ Internal Data ---------------------------------------------{0}", Environment.NewLine);

                    }
                    if (i == 32)
                    {
                        printStr += string.Format("{0}------------ Auto Recover Count ----------------------------------------{0}", Environment.NewLine);
                    }

                    // A value not read yet is written as the page shows it, "---".
                    printStr += string.Format("{0,-15:s}\t, {1}\r\n", parInfo.Label, (parInfo.Status & TStatusType.PS_UNINITIALIZED) != 0 ? "---" : outputString4Value(parInfo));
                }
            }
        }
    }
}
