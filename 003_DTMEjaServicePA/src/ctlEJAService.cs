/*
 * A Windows Forms user control that shows service data read from a device: frequency and range
 * values, communication counters, and four error-record words laid out as bit tables. Initialize
 * connects the control to a parameter list, a parent module and a reader. It fills m_ActXItemList,
 * which maps each parameter name ID to the control that shows it, and subscribes to the reader's
 * events. The reader then pushes each parameter through ParamUpdateHandler. That handler finds the
 * mapped control by name and writes the formatted value, except that error records go to a list
 * view whose cells are labels embedded by InitGUI. Initialize has to run before updates arrive or
 * the copy button is used, because the map, the table rows and m_parList are all set there.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;

using BelneDor;
using ModuleControls;
using DTMEjxEjanextService2PA;

namespace DTMEjaServicePA
{
	/// <summary>
	/// User control showing the device service data.
	/// </summary>
	public class ctlEJAService : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Parent module; its m_header supplies the header lines that btnPrint_Click copies before
		/// the displayed values.
		/// </summary>
		protected modEJAService m_modParent;
		/// <summary>
		/// Parameter definitions looked up by name ID. InitGUI reads err_record_1's enum range from
		/// it to build the table rows, and the clipboard copy reads labels, units and raw values
		/// from it.
		/// </summary>
		protected BelneDor.ParList    m_parList;
		/// <summary>
		/// One ActXItemEntry per displayed parameter. Lookups scan it in order and stop at the
		/// first matching NameID; the four error records all point at scListView1.
		/// </summary>
		ArrayList m_ActXItemList;  // list of ActX controls reference info
		/// <summary>
		/// Set in Initialize; its event subscriptions are removed and the reference cleared in
		/// Dispose.
		/// </summary>
		public EJAReader m_deviceReader;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		private ModuleControls.SCGroupBox scGroupBox1;
		private ModuleControls.SCGroupBox scGroupBox2;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Label label28;
		private ModuleControls.SCTextBox textBox1;
		private ModuleControls.SCTextBox textBox2;
		private ModuleControls.SCTextBox textBox3;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.Label label38;
		/// <summary>
		/// These five headers are not attached by the designer code; InitGUI adds them to
		/// scListView1, so Message is column 0 and Value1 to Value4 are columns 1 to 4.
		/// </summary>
		private System.Windows.Forms.ColumnHeader Message;
		private System.Windows.Forms.ColumnHeader Value1;
		private System.Windows.Forms.ColumnHeader Value2;
		private System.Windows.Forms.ColumnHeader Value3;
		private System.Windows.Forms.ColumnHeader Value4;
		/// <summary>
		/// The error-record table: row 0 holds each record's hex word and every later row holds one
		/// bit, with the cells being embedded labels.
		/// </summary>
		private ModuleControls.SCListView scListView1;
		private ModuleControls.SCButton btnPrint;
		private ModuleControls.SCButton btnRead;
		private ModuleControls.SCButton btnExit;
		private ModuleControls.SCGroupBox scGroupBox3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private ModuleControls.SCTextBox textBox8;
		private ModuleControls.SCTextBox textBox7;
		private ModuleControls.SCTextBox textBox6;
		private ModuleControls.SCTextBox textBox5;
		private ModuleControls.SCTextBox textBox4;
		private ModuleControls.SCTextBox textBox13;
		private ModuleControls.SCTextBox textBox12;
		private ModuleControls.SCTextBox textBox11;
		private ModuleControls.SCTextBox textBox10;
		private ModuleControls.SCTextBox textBox9;
		private ModuleControls.SCTextBox textBox22;
		private ModuleControls.SCTextBox textBox21;
		private ModuleControls.SCTextBox textBox20;
		private ModuleControls.SCTextBox textBox19;
		private ModuleControls.SCTextBox textBox18;
		private ModuleControls.SCTextBox textBox25;
		private ModuleControls.SCTextBox textBox24;
		private ModuleControls.SCTextBox textBox23;
		private ModuleControls.SCTextBox textBox15;
		private ModuleControls.SCTextBox textBox14;
		private ModuleControls.SCTextBox textBox16;
		private ModuleControls.SCTextBox textBox17;
		private System.ComponentModel.Container components = null;

		public ctlEJAService()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Starts empty and is filled only by Initialize.
			m_ActXItemList = new ArrayList();

		}

		

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose; the code below runs on
			// both paths.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			// The references are released even when disposing is false, and the reader's event
			// subscriptions made in Initialize are removed.
			if (m_parList != null)
			{
				m_parList = null;
			} 

			if (m_deviceReader != null)
			{
				// A new delegate instance removes the earlier subscription because delegates
				// compare equal by target and method.
				m_deviceReader.commStateChange -= new OnCommStateChange(btnEnable_Disable);
				m_deviceReader.updateParam -= new OnUpdateParam (this.ParamUpdateHandler);
				m_deviceReader = null;
			}

			if (m_ActXItemList != null)
			{
				m_ActXItemList.Clear();
				m_ActXItemList = null;
			}

			// The list view is disposed and its field cleared here; later calls that use
			// scListView1 would find null.
			if (scListView1 != null)
			{
				scListView1.Dispose();
				scListView1 = null;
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.scGroupBox3 = new ModuleControls.SCGroupBox();
			this.textBox17 = new ModuleControls.SCTextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.textBox16 = new ModuleControls.SCTextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.textBox25 = new ModuleControls.SCTextBox();
			this.textBox24 = new ModuleControls.SCTextBox();
			this.textBox23 = new ModuleControls.SCTextBox();
			this.textBox15 = new ModuleControls.SCTextBox();
			this.textBox14 = new ModuleControls.SCTextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.textBox22 = new ModuleControls.SCTextBox();
			this.textBox21 = new ModuleControls.SCTextBox();
			this.textBox20 = new ModuleControls.SCTextBox();
			this.textBox19 = new ModuleControls.SCTextBox();
			this.textBox18 = new ModuleControls.SCTextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.textBox13 = new ModuleControls.SCTextBox();
			this.textBox12 = new ModuleControls.SCTextBox();
			this.textBox11 = new ModuleControls.SCTextBox();
			this.textBox10 = new ModuleControls.SCTextBox();
			this.textBox9 = new ModuleControls.SCTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.btnRead = new ModuleControls.SCButton();
			this.btnExit = new ModuleControls.SCButton();
			this.btnPrint = new ModuleControls.SCButton();
			this.scListView1 = new ModuleControls.SCListView();
			this.scGroupBox2 = new ModuleControls.SCGroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox8 = new ModuleControls.SCTextBox();
			this.textBox7 = new ModuleControls.SCTextBox();
			this.textBox6 = new ModuleControls.SCTextBox();
			this.textBox5 = new ModuleControls.SCTextBox();
			this.textBox4 = new ModuleControls.SCTextBox();
			this.label38 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.label36 = new System.Windows.Forms.Label();
			this.label35 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.scGroupBox1 = new ModuleControls.SCGroupBox();
			this.textBox3 = new ModuleControls.SCTextBox();
			this.textBox2 = new ModuleControls.SCTextBox();
			this.textBox1 = new ModuleControls.SCTextBox();
			this.label28 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.Message = new System.Windows.Forms.ColumnHeader();
			this.Value1 = new System.Windows.Forms.ColumnHeader();
			this.Value2 = new System.Windows.Forms.ColumnHeader();
			this.Value3 = new System.Windows.Forms.ColumnHeader();
			this.Value4 = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.scGroupBox3.SuspendLayout();
			this.scGroupBox2.SuspendLayout();
			this.scGroupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			//panel1
			//
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMinSize = new System.Drawing.Size(632, 890);
			this.panel1.Controls.Add(this.scGroupBox3);
			this.panel1.Controls.Add(this.btnRead);
			this.panel1.Controls.Add(this.btnExit);
			this.panel1.Controls.Add(this.btnPrint);
			this.panel1.Controls.Add(this.scListView1);
			this.panel1.Controls.Add(this.scGroupBox2);
			this.panel1.Controls.Add(this.scGroupBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(632, 904);
			this.panel1.TabIndex = 3;
			//
			//scGroupBox3
			//
			this.scGroupBox3.BackgroundColor = System.Drawing.SystemColors.Control;
			this.scGroupBox3.BackgroundGradientColor = System.Drawing.SystemColors.Control;
			this.scGroupBox3.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Vertical;
			this.scGroupBox3.BorderColor = System.Drawing.Color.MediumBlue;
			this.scGroupBox3.BorderThickness = 1F;
			this.scGroupBox3.Controls.Add(this.textBox17);
			this.scGroupBox3.Controls.Add(this.label19);
			this.scGroupBox3.Controls.Add(this.textBox16);
			this.scGroupBox3.Controls.Add(this.label18);
			this.scGroupBox3.Controls.Add(this.textBox25);
			this.scGroupBox3.Controls.Add(this.textBox24);
			this.scGroupBox3.Controls.Add(this.textBox23);
			this.scGroupBox3.Controls.Add(this.textBox15);
			this.scGroupBox3.Controls.Add(this.textBox14);
			this.scGroupBox3.Controls.Add(this.label13);
			this.scGroupBox3.Controls.Add(this.label14);
			this.scGroupBox3.Controls.Add(this.label15);
			this.scGroupBox3.Controls.Add(this.label16);
			this.scGroupBox3.Controls.Add(this.label17);
			this.scGroupBox3.Controls.Add(this.textBox22);
			this.scGroupBox3.Controls.Add(this.textBox21);
			this.scGroupBox3.Controls.Add(this.textBox20);
			this.scGroupBox3.Controls.Add(this.textBox19);
			this.scGroupBox3.Controls.Add(this.textBox18);
			this.scGroupBox3.Controls.Add(this.label8);
			this.scGroupBox3.Controls.Add(this.label9);
			this.scGroupBox3.Controls.Add(this.label10);
			this.scGroupBox3.Controls.Add(this.label11);
			this.scGroupBox3.Controls.Add(this.label12);
			this.scGroupBox3.Controls.Add(this.textBox13);
			this.scGroupBox3.Controls.Add(this.textBox12);
			this.scGroupBox3.Controls.Add(this.textBox11);
			this.scGroupBox3.Controls.Add(this.textBox10);
			this.scGroupBox3.Controls.Add(this.textBox9);
			this.scGroupBox3.Controls.Add(this.label1);
			this.scGroupBox3.Controls.Add(this.label2);
			this.scGroupBox3.Controls.Add(this.label5);
			this.scGroupBox3.Controls.Add(this.label6);
			this.scGroupBox3.Controls.Add(this.label7);
			this.scGroupBox3.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
			this.scGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.scGroupBox3.GroupImage = null;
			this.scGroupBox3.GroupTitle = "The Grouper";
			this.scGroupBox3.Location = new System.Drawing.Point(8, 520);
			this.scGroupBox3.Name = "scGroupBox3";
			this.scGroupBox3.PaintGroupBox = false;
			this.scGroupBox3.RoundCorners = 10;
			this.scGroupBox3.ShadowColor = System.Drawing.SystemColors.ControlDark;
			this.scGroupBox3.ShadowControl = false;
			this.scGroupBox3.ShadowThickness = 3;
			this.scGroupBox3.Size = new System.Drawing.Size(576, 304);
			this.scGroupBox3.spTextBox = false;
			this.scGroupBox3.TabIndex = 9;
			this.scGroupBox3.TabStop = false;
			this.scGroupBox3.Text = "ComStack Statistics";
			//
			//textBox17
			//
			this.textBox17.BorderColor = System.Drawing.Color.Blue;
			this.textBox17.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox17.BorderWidth = 1;
			this.textBox17.InnerBorderColor = System.Drawing.Color.White;
			this.textBox17.Location = new System.Drawing.Point(128, 272);
			this.textBox17.Name = "textBox17";
			this.textBox17.ReadOnly = true;
			this.textBox17.TabIndex = 45;
			this.textBox17.Text = "textBox17";
			this.textBox17.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label19
			//
			this.label19.Location = new System.Drawing.Point(24, 268);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(88, 23);
			this.label19.TabIndex = 44;
			this.label19.Text = "f1p_nept_cnt";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//textBox16
			//
			this.textBox16.BorderColor = System.Drawing.Color.Blue;
			this.textBox16.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox16.BorderWidth = 1;
			this.textBox16.InnerBorderColor = System.Drawing.Color.White;
			this.textBox16.Location = new System.Drawing.Point(128, 244);
			this.textBox16.Name = "textBox16";
			this.textBox16.ReadOnly = true;
			this.textBox16.TabIndex = 43;
			this.textBox16.Text = "textBox16";
			this.textBox16.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label18
			//
			this.label18.Location = new System.Drawing.Point(24, 240);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(88, 23);
			this.label18.TabIndex = 42;
			this.label18.Text = "f1p_rfr_cnt";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//textBox25
			//
			this.textBox25.BorderColor = System.Drawing.Color.Blue;
			this.textBox25.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox25.BorderWidth = 1;
			this.textBox25.InnerBorderColor = System.Drawing.Color.White;
			this.textBox25.Location = new System.Drawing.Point(440, 244);
			this.textBox25.Name = "textBox25";
			this.textBox25.ReadOnly = true;
			this.textBox25.TabIndex = 41;
			this.textBox25.Text = "textBox25";
			this.textBox25.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox24
			//
			this.textBox24.BorderColor = System.Drawing.Color.Blue;
			this.textBox24.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox24.BorderWidth = 1;
			this.textBox24.InnerBorderColor = System.Drawing.Color.White;
			this.textBox24.Location = new System.Drawing.Point(440, 216);
			this.textBox24.Name = "textBox24";
			this.textBox24.ReadOnly = true;
			this.textBox24.TabIndex = 40;
			this.textBox24.Text = "textBox24";
			this.textBox24.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox23
			//
			this.textBox23.BorderColor = System.Drawing.Color.Blue;
			this.textBox23.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox23.BorderWidth = 1;
			this.textBox23.InnerBorderColor = System.Drawing.Color.White;
			this.textBox23.Location = new System.Drawing.Point(440, 188);
			this.textBox23.Name = "textBox23";
			this.textBox23.ReadOnly = true;
			this.textBox23.TabIndex = 39;
			this.textBox23.Text = "textBox23";
			this.textBox23.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox15
			//
			this.textBox15.BorderColor = System.Drawing.Color.Blue;
			this.textBox15.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox15.BorderWidth = 1;
			this.textBox15.InnerBorderColor = System.Drawing.Color.White;
			this.textBox15.Location = new System.Drawing.Point(128, 216);
			this.textBox15.Name = "textBox15";
			this.textBox15.ReadOnly = true;
			this.textBox15.TabIndex = 38;
			this.textBox15.Text = "textBox15";
			this.textBox15.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox14
			//
			this.textBox14.BorderColor = System.Drawing.Color.Blue;
			this.textBox14.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox14.BorderWidth = 1;
			this.textBox14.InnerBorderColor = System.Drawing.Color.White;
			this.textBox14.Location = new System.Drawing.Point(128, 188);
			this.textBox14.Name = "textBox14";
			this.textBox14.ReadOnly = true;
			this.textBox14.TabIndex = 37;
			this.textBox14.Text = "textBox14";
			this.textBox14.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label13
			//
			this.label13.Location = new System.Drawing.Point(328, 240);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(88, 23);
			this.label13.TabIndex = 36;
			this.label13.Text = "snd_err_cnt";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label14
			//
			this.label14.Location = new System.Drawing.Point(328, 212);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(88, 23);
			this.label14.TabIndex = 35;
			this.label14.Text = "rcv_err_cnt";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label15
			//
			this.label15.Location = new System.Drawing.Point(328, 184);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(88, 23);
			this.label15.TabIndex = 34;
			this.label15.Text = "no_sndbuf_cnt";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label16
			//
			this.label16.Location = new System.Drawing.Point(24, 212);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(88, 23);
			this.label16.TabIndex = 33;
			this.label16.Text = "f1p_fcse_cnt";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label17
			//
			this.label17.Location = new System.Drawing.Point(24, 184);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(88, 23);
			this.label17.TabIndex = 32;
			this.label17.Text = "f1p_cns_cnt";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//textBox22
			//
			this.textBox22.BorderColor = System.Drawing.Color.Blue;
			this.textBox22.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox22.BorderWidth = 1;
			this.textBox22.InnerBorderColor = System.Drawing.Color.White;
			this.textBox22.Location = new System.Drawing.Point(440, 160);
			this.textBox22.Name = "textBox22";
			this.textBox22.ReadOnly = true;
			this.textBox22.TabIndex = 31;
			this.textBox22.Text = "textBox22";
			this.textBox22.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox21
			//
			this.textBox21.BorderColor = System.Drawing.Color.Blue;
			this.textBox21.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox21.BorderWidth = 1;
			this.textBox21.InnerBorderColor = System.Drawing.Color.White;
			this.textBox21.Location = new System.Drawing.Point(440, 119);
			this.textBox21.Name = "textBox21";
			this.textBox21.ReadOnly = true;
			this.textBox21.TabIndex = 30;
			this.textBox21.Text = "textBox21";
			this.textBox21.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox20
			//
			this.textBox20.BorderColor = System.Drawing.Color.Blue;
			this.textBox20.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox20.BorderWidth = 1;
			this.textBox20.InnerBorderColor = System.Drawing.Color.White;
			this.textBox20.Location = new System.Drawing.Point(440, 90);
			this.textBox20.Name = "textBox20";
			this.textBox20.ReadOnly = true;
			this.textBox20.TabIndex = 29;
			this.textBox20.Text = "textBox20";
			this.textBox20.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox19
			//
			this.textBox19.BorderColor = System.Drawing.Color.Blue;
			this.textBox19.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox19.BorderWidth = 1;
			this.textBox19.InnerBorderColor = System.Drawing.Color.White;
			this.textBox19.Location = new System.Drawing.Point(440, 61);
			this.textBox19.Name = "textBox19";
			this.textBox19.ReadOnly = true;
			this.textBox19.TabIndex = 28;
			this.textBox19.Text = "textBox19";
			this.textBox19.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox18
			//
			this.textBox18.BorderColor = System.Drawing.Color.Blue;
			this.textBox18.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox18.BorderWidth = 1;
			this.textBox18.InnerBorderColor = System.Drawing.Color.White;
			this.textBox18.Location = new System.Drawing.Point(440, 32);
			this.textBox18.Name = "textBox18";
			this.textBox18.ReadOnly = true;
			this.textBox18.TabIndex = 27;
			this.textBox18.Text = "textBox18";
			this.textBox18.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label8
			//
			this.label8.Location = new System.Drawing.Point(328, 156);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 23);
			this.label8.TabIndex = 26;
			this.label8.Text = "no_rcvbuf_cnt";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label9
			//
			this.label9.Location = new System.Drawing.Point(328, 115);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(88, 23);
			this.label9.TabIndex = 25;
			this.label9.Text = "f1p_tfur_cnt";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label10
			//
			this.label10.Location = new System.Drawing.Point(328, 86);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(88, 23);
			this.label10.TabIndex = 24;
			this.label10.Text = "f1p_tfor_cnt";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label11
			//
			this.label11.Location = new System.Drawing.Point(328, 57);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(88, 23);
			this.label11.TabIndex = 23;
			this.label11.Text = "f1p_rfur_cnt";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label12
			//
			this.label12.Location = new System.Drawing.Point(328, 32);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(88, 23);
			this.label12.TabIndex = 22;
			this.label12.Text = "f1p_rfor_cnt";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//textBox13
			//
			this.textBox13.BorderColor = System.Drawing.Color.Blue;
			this.textBox13.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox13.BorderWidth = 1;
			this.textBox13.InnerBorderColor = System.Drawing.Color.White;
			this.textBox13.Location = new System.Drawing.Point(128, 160);
			this.textBox13.Name = "textBox13";
			this.textBox13.ReadOnly = true;
			this.textBox13.TabIndex = 21;
			this.textBox13.Text = "textBox13";
			this.textBox13.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox12
			//
			this.textBox12.BorderColor = System.Drawing.Color.Blue;
			this.textBox12.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox12.BorderWidth = 1;
			this.textBox12.InnerBorderColor = System.Drawing.Color.White;
			this.textBox12.Location = new System.Drawing.Point(128, 119);
			this.textBox12.Name = "textBox12";
			this.textBox12.ReadOnly = true;
			this.textBox12.TabIndex = 20;
			this.textBox12.Text = "textBox12";
			this.textBox12.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox11
			//
			this.textBox11.BorderColor = System.Drawing.Color.Blue;
			this.textBox11.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox11.BorderWidth = 1;
			this.textBox11.InnerBorderColor = System.Drawing.Color.White;
			this.textBox11.Location = new System.Drawing.Point(128, 90);
			this.textBox11.Name = "textBox11";
			this.textBox11.ReadOnly = true;
			this.textBox11.TabIndex = 19;
			this.textBox11.Text = "textBox11";
			this.textBox11.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox10
			//
			this.textBox10.BorderColor = System.Drawing.Color.Blue;
			this.textBox10.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox10.BorderWidth = 1;
			this.textBox10.InnerBorderColor = System.Drawing.Color.White;
			this.textBox10.Location = new System.Drawing.Point(128, 61);
			this.textBox10.Name = "textBox10";
			this.textBox10.ReadOnly = true;
			this.textBox10.TabIndex = 18;
			this.textBox10.Text = "textBox10";
			this.textBox10.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox9
			//
			this.textBox9.BorderColor = System.Drawing.Color.Blue;
			this.textBox9.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox9.BorderWidth = 1;
			this.textBox9.InnerBorderColor = System.Drawing.Color.White;
			this.textBox9.Location = new System.Drawing.Point(128, 32);
			this.textBox9.Name = "textBox9";
			this.textBox9.ReadOnly = true;
			this.textBox9.TabIndex = 17;
			this.textBox9.Text = "textBox9";
			this.textBox9.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label1
			//
			this.label1.Location = new System.Drawing.Point(24, 156);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 23);
			this.label1.TabIndex = 16;
			this.label1.Text = "f1p_tim_cnt";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label2
			//
			this.label2.Location = new System.Drawing.Point(24, 115);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 23);
			this.label2.TabIndex = 15;
			this.label2.Text = "f1p_ji_cnt";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label5
			//
			this.label5.Location = new System.Drawing.Point(24, 86);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 23);
			this.label5.TabIndex = 14;
			this.label5.Text = "dl_restart_cnt";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label6
			//
			this.label6.Location = new System.Drawing.Point(24, 57);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 23);
			this.label6.TabIndex = 13;
			this.label6.Text = "sw_restart_cnt";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label7
			//
			this.label7.Location = new System.Drawing.Point(24, 28);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 23);
			this.label7.TabIndex = 12;
			this.label7.Text = "hw_restart_cnt";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//btnRead
			//
			this.btnRead.Active = true;
			this.btnRead.ButtonStyle = ModuleControls.SCButton.ButtonStyles.CustomColors;
			this.btnRead.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnRead.GradientStyle = ModuleControls.SCButton.GradientStyles.ForwardDiagonal;
			this.btnRead.HoverBorderColor = System.Drawing.Color.White;
			this.btnRead.HoverColorA = System.Drawing.Color.Gray;
			this.btnRead.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnRead.Location = new System.Drawing.Point(40, 848);
			this.btnRead.Name = "btnRead";
			this.btnRead.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnRead.NormalColorA = System.Drawing.Color.Gray;
			this.btnRead.NormalColorB = System.Drawing.Color.White;
			this.btnRead.Size = new System.Drawing.Size(90, 28);
			this.btnRead.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnRead.TabIndex = 8;
			this.btnRead.Text = "Read";
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			//
			//btnExit
			//
			this.btnExit.Active = true;
			this.btnExit.ButtonStyle = ModuleControls.SCButton.ButtonStyles.CustomColors;
			this.btnExit.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnExit.GradientStyle = ModuleControls.SCButton.GradientStyles.ForwardDiagonal;
			this.btnExit.HoverBorderColor = System.Drawing.Color.White;
			this.btnExit.HoverColorA = System.Drawing.Color.Gray;
			this.btnExit.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnExit.Location = new System.Drawing.Point(464, 848);
			this.btnExit.Name = "btnExit";
			this.btnExit.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnExit.NormalColorA = System.Drawing.Color.Gray;
			this.btnExit.NormalColorB = System.Drawing.Color.White;
			this.btnExit.Size = new System.Drawing.Size(90, 28);
			this.btnExit.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnExit.TabIndex = 7;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			//
			//btnPrint
			//
			this.btnPrint.Active = true;
			this.btnPrint.ButtonStyle = ModuleControls.SCButton.ButtonStyles.CustomColors;
			this.btnPrint.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
			this.btnPrint.GradientStyle = ModuleControls.SCButton.GradientStyles.ForwardDiagonal;
			this.btnPrint.HoverBorderColor = System.Drawing.Color.White;
			this.btnPrint.HoverColorA = System.Drawing.Color.Gray;
			this.btnPrint.HoverColorB = System.Drawing.Color.WhiteSmoke;
			this.btnPrint.Location = new System.Drawing.Point(208, 848);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.NormalBorderColor = System.Drawing.Color.DarkGray;
			this.btnPrint.NormalColorA = System.Drawing.Color.Gray;
			this.btnPrint.NormalColorB = System.Drawing.Color.White;
			this.btnPrint.Size = new System.Drawing.Size(150, 28);
			this.btnPrint.SmoothingQuality = ModuleControls.SCButton.SmoothingQualities.HighQuality;
			this.btnPrint.TabIndex = 6;
			this.btnPrint.Text = "Copy to Clipboard";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			//
			//scListView1
			//
			this.scListView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.scListView1.FullRowSelect = true;
			this.scListView1.GridLines = true;
			this.scListView1.Location = new System.Drawing.Point(8, 208);
			this.scListView1.Name = "scListView1";
			this.scListView1.Size = new System.Drawing.Size(580, 312);
			this.scListView1.TabIndex = 4;
			this.scListView1.View = System.Windows.Forms.View.Details;
			//
			//scGroupBox2
			//
			this.scGroupBox2.BackgroundColor = System.Drawing.SystemColors.Control;
			this.scGroupBox2.BackgroundGradientColor = System.Drawing.SystemColors.Control;
			this.scGroupBox2.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Vertical;
			this.scGroupBox2.BorderColor = System.Drawing.Color.MediumBlue;
			this.scGroupBox2.BorderThickness = 1F;
			this.scGroupBox2.Controls.Add(this.label4);
			this.scGroupBox2.Controls.Add(this.label3);
			this.scGroupBox2.Controls.Add(this.textBox8);
			this.scGroupBox2.Controls.Add(this.textBox7);
			this.scGroupBox2.Controls.Add(this.textBox6);
			this.scGroupBox2.Controls.Add(this.textBox5);
			this.scGroupBox2.Controls.Add(this.textBox4);
			this.scGroupBox2.Controls.Add(this.label38);
			this.scGroupBox2.Controls.Add(this.label37);
			this.scGroupBox2.Controls.Add(this.label36);
			this.scGroupBox2.Controls.Add(this.label35);
			this.scGroupBox2.Controls.Add(this.label34);
			this.scGroupBox2.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
			this.scGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.scGroupBox2.GroupImage = null;
			this.scGroupBox2.GroupTitle = "The Grouper";
			this.scGroupBox2.Location = new System.Drawing.Point(304, 8);
			this.scGroupBox2.Name = "scGroupBox2";
			this.scGroupBox2.PaintGroupBox = false;
			this.scGroupBox2.RoundCorners = 10;
			this.scGroupBox2.ShadowColor = System.Drawing.SystemColors.ControlDark;
			this.scGroupBox2.ShadowControl = false;
			this.scGroupBox2.ShadowThickness = 3;
			this.scGroupBox2.Size = new System.Drawing.Size(280, 184);
			this.scGroupBox2.spTextBox = false;
			this.scGroupBox2.TabIndex = 1;
			this.scGroupBox2.TabStop = false;
			//
			//label4
			//
			this.label4.Location = new System.Drawing.Point(232, 156);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 23);
			this.label4.TabIndex = 13;
			this.label4.Text = "degC";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label3
			//
			this.label3.Location = new System.Drawing.Point(232, 123);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 23);
			this.label3.TabIndex = 12;
			this.label3.Text = "degC";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//textBox8
			//
			this.textBox8.BorderColor = System.Drawing.Color.Blue;
			this.textBox8.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox8.BorderWidth = 1;
			this.textBox8.InnerBorderColor = System.Drawing.Color.White;
			this.textBox8.Location = new System.Drawing.Point(120, 160);
			this.textBox8.Name = "textBox8";
			this.textBox8.ReadOnly = true;
			this.textBox8.TabIndex = 11;
			this.textBox8.Text = "textBox8";
			this.textBox8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox7
			//
			this.textBox7.BorderColor = System.Drawing.Color.Blue;
			this.textBox7.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox7.BorderWidth = 1;
			this.textBox7.InnerBorderColor = System.Drawing.Color.White;
			this.textBox7.Location = new System.Drawing.Point(120, 127);
			this.textBox7.Name = "textBox7";
			this.textBox7.ReadOnly = true;
			this.textBox7.TabIndex = 10;
			this.textBox7.Text = "textBox7";
			this.textBox7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox6
			//
			this.textBox6.BorderColor = System.Drawing.Color.Blue;
			this.textBox6.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox6.BorderWidth = 1;
			this.textBox6.InnerBorderColor = System.Drawing.Color.White;
			this.textBox6.Location = new System.Drawing.Point(120, 94);
			this.textBox6.Name = "textBox6";
			this.textBox6.ReadOnly = true;
			this.textBox6.TabIndex = 9;
			this.textBox6.Text = "textBox6";
			this.textBox6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox5
			//
			this.textBox5.BorderColor = System.Drawing.Color.Blue;
			this.textBox5.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox5.BorderWidth = 1;
			this.textBox5.InnerBorderColor = System.Drawing.Color.White;
			this.textBox5.Location = new System.Drawing.Point(120, 61);
			this.textBox5.Name = "textBox5";
			this.textBox5.ReadOnly = true;
			this.textBox5.TabIndex = 8;
			this.textBox5.Text = "textBox5";
			this.textBox5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox4
			//
			this.textBox4.BorderColor = System.Drawing.Color.Blue;
			this.textBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox4.BorderWidth = 1;
			this.textBox4.InnerBorderColor = System.Drawing.Color.White;
			this.textBox4.Location = new System.Drawing.Point(120, 28);
			this.textBox4.Name = "textBox4";
			this.textBox4.ReadOnly = true;
			this.textBox4.TabIndex = 7;
			this.textBox4.Text = "textBox4";
			this.textBox4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label38
			//
			this.label38.Location = new System.Drawing.Point(16, 156);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(64, 23);
			this.label38.TabIndex = 4;
			this.label38.Text = "TSmin";
			this.label38.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label37
			//
			this.label37.Location = new System.Drawing.Point(16, 123);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(64, 23);
			this.label37.TabIndex = 3;
			this.label37.Text = "TSmax";
			this.label37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label36
			//
			this.label36.Location = new System.Drawing.Point(16, 90);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(64, 23);
			this.label36.TabIndex = 2;
			this.label36.Text = "SPmax";
			this.label36.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label35
			//
			this.label35.Location = new System.Drawing.Point(16, 57);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(64, 23);
			this.label35.TabIndex = 1;
			this.label35.Text = "DPmin";
			this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label34
			//
			this.label34.Location = new System.Drawing.Point(16, 24);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(64, 23);
			this.label34.TabIndex = 0;
			this.label34.Text = "DPmax";
			this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//scGroupBox1
			//
			this.scGroupBox1.BackgroundColor = System.Drawing.SystemColors.Control;
			this.scGroupBox1.BackgroundGradientColor = System.Drawing.SystemColors.Control;
			this.scGroupBox1.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.Vertical;
			this.scGroupBox1.BorderColor = System.Drawing.Color.MediumBlue;
			this.scGroupBox1.BorderThickness = 1F;
			this.scGroupBox1.Controls.Add(this.textBox3);
			this.scGroupBox1.Controls.Add(this.textBox2);
			this.scGroupBox1.Controls.Add(this.textBox1);
			this.scGroupBox1.Controls.Add(this.label28);
			this.scGroupBox1.Controls.Add(this.label27);
			this.scGroupBox1.Controls.Add(this.label26);
			this.scGroupBox1.Controls.Add(this.label24);
			this.scGroupBox1.Controls.Add(this.label23);
			this.scGroupBox1.Controls.Add(this.label22);
			this.scGroupBox1.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
			this.scGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.scGroupBox1.GroupImage = null;
			this.scGroupBox1.GroupTitle = "The Grouper";
			this.scGroupBox1.Location = new System.Drawing.Point(8, 8);
			this.scGroupBox1.Name = "scGroupBox1";
			this.scGroupBox1.PaintGroupBox = false;
			this.scGroupBox1.RoundCorners = 10;
			this.scGroupBox1.ShadowColor = System.Drawing.SystemColors.ControlDark;
			this.scGroupBox1.ShadowControl = false;
			this.scGroupBox1.ShadowThickness = 3;
			this.scGroupBox1.Size = new System.Drawing.Size(288, 184);
			this.scGroupBox1.spTextBox = false;
			this.scGroupBox1.TabIndex = 0;
			this.scGroupBox1.TabStop = false;
			//
			//textBox3
			//
			this.textBox3.BorderColor = System.Drawing.Color.Blue;
			this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox3.BorderWidth = 1;
			this.textBox3.InnerBorderColor = System.Drawing.Color.White;
			this.textBox3.Location = new System.Drawing.Point(120, 159);
			this.textBox3.Name = "textBox3";
			this.textBox3.ReadOnly = true;
			this.textBox3.TabIndex = 10;
			this.textBox3.Text = "textBox3";
			this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox2
			//
			this.textBox2.BorderColor = System.Drawing.Color.Blue;
			this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox2.BorderWidth = 1;
			this.textBox2.InnerBorderColor = System.Drawing.Color.White;
			this.textBox2.Location = new System.Drawing.Point(120, 94);
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.TabIndex = 9;
			this.textBox2.Text = "textBox2";
			this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//textBox1
			//
			this.textBox1.BorderColor = System.Drawing.Color.Blue;
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.BorderWidth = 1;
			this.textBox1.InnerBorderColor = System.Drawing.Color.White;
			this.textBox1.Location = new System.Drawing.Point(120, 29);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.TabIndex = 8;
			this.textBox1.Text = "textBox1";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			//label28
			//
			this.label28.Location = new System.Drawing.Point(248, 155);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(24, 23);
			this.label28.TabIndex = 6;
			this.label28.Text = "Hz";
			this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label27
			//
			this.label27.Location = new System.Drawing.Point(248, 90);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(24, 23);
			this.label27.TabIndex = 5;
			this.label27.Text = "Hz";
			this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label26
			//
			this.label26.Location = new System.Drawing.Point(248, 25);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(24, 23);
			this.label26.TabIndex = 4;
			this.label26.Text = "Hz";
			this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label24
			//
			this.label24.Location = new System.Drawing.Point(24, 155);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(72, 23);
			this.label24.TabIndex = 2;
			this.label24.Text = "Fts";
			this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label23
			//
			this.label23.Location = new System.Drawing.Point(24, 90);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(72, 23);
			this.label23.TabIndex = 1;
			this.label23.Text = "Fr";
			this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//label22
			//
			this.label22.Location = new System.Drawing.Point(24, 25);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(72, 23);
			this.label22.TabIndex = 0;
			this.label22.Text = "Fc";
			this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//Message
			//
			this.Message.Text = "Message";
			this.Message.Width = 275;
			//
			//Value1
			//
			this.Value1.Text = "Value1";
			this.Value1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Value1.Width = 75;
			//
			//Value2
			//
			this.Value2.Text = "Value2";
			this.Value2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Value2.Width = 75;
			//
			//Value3
			//
			this.Value3.Text = "Value3";
			this.Value3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Value3.Width = 75;
			//
			//Value4
			//
			this.Value4.Text = "Value4";
			this.Value4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Value4.Width = 75;
			//
			//ctlEJAService
			//
			this.Controls.Add(this.panel1);
			this.Name = "ctlEJAService";
			this.Size = new System.Drawing.Size(632, 904);
			this.panel1.ResumeLayout(false);
			this.scGroupBox3.ResumeLayout(false);
			this.scGroupBox2.ResumeLayout(false);
			this.scGroupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Stores the three collaborators, subscribes to the reader and builds the name-to-control
		/// map. Each call subscribes again and appends another full set of entries.
		/// </summary>
		public void Initialize(BelneDor.ParList argParList, modEJAService modParent, EJAReader argReader)
		{
			m_parList = argParList;
			m_modParent = modParent;
			m_deviceReader = argReader;

			m_deviceReader.commStateChange += new OnCommStateChange(btnEnable_Disable);
			m_deviceReader.updateParam += new OnUpdateParam (this.ParamUpdateHandler);

			this.m_ActXItemList.Add(new ActXItemEntry("fc", this.textBox1, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("fr", this.textBox2, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("fts", this.textBox3, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("dpmax", this.textBox4, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("dpmin", this.textBox5, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("spmax", this.textBox6, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("tsmax", this.textBox7, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("tsmin", this.textBox8, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			// Four records share one control; UpdateParamDisplay turns the name into a table
			// column instead of writing Text.
			this.m_ActXItemList.Add(new ActXItemEntry("err_record_1", this.scListView1, null, null, null, TDlgModeType.IS_DLGMODE_LIST));
			this.m_ActXItemList.Add(new ActXItemEntry("err_record_2", this.scListView1, null, null, null, TDlgModeType.IS_DLGMODE_LIST));
			this.m_ActXItemList.Add(new ActXItemEntry("err_record_3", this.scListView1, null, null, null, TDlgModeType.IS_DLGMODE_LIST));
			this.m_ActXItemList.Add(new ActXItemEntry("err_record_4", this.scListView1, null, null, null, TDlgModeType.IS_DLGMODE_LIST));
			this.m_ActXItemList.Add(new ActXItemEntry("hw_restart_cnt", this.textBox9, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("sw_restart_cnt", this.textBox10, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("dl_restart_cnt", this.textBox11, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_ji_cnt", this.textBox12, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_tim_cnt", this.textBox13, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_cns_cnt", this.textBox14, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_fcse_cnt", this.textBox15, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_rfr_cnt", this.textBox16, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_nept_cnt", this.textBox17, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_rfor_cnt", this.textBox18, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_rfur_cnt", this.textBox19, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_tfor_cnt", this.textBox20, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("f1p_tfur_cnt", this.textBox21, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("no_rcvbuf_cnt", this.textBox22, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("no_sndbuf_cnt", this.textBox23, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("rcv_err_cnt", this.textBox24, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			this.m_ActXItemList.Add(new ActXItemEntry("snd_err_cnt", this.textBox25, null, null, null, TDlgModeType.IS_DLGMODE_EDIT));
			
			// clear any stray text from the UI (these labels are all bound the form
			// whereas the resources are bound to the actx controls)
			foreach (ActXItemEntry entry in m_ActXItemList)
			{
				if (entry.ValResID != null)
				{
					// The list view is skipped because its visible contents are the embedded label
					// cells, not its Text.
					if (entry.ValResID != scListView1)
					{
						entry.ValResID.Text = "---";
					}
				}
			}

			// InitGUI reads m_parList, so it has to follow the assignment above.
			InitGUI();

			// Attached at the end of Initialize, so the panel refresh only happens once setup is
			// done.
			this.Paint += new PaintEventHandler(this.ctlEJAService_Paint);

		}

		/// <summary>
		/// Builds the table: row 0 carries four "0x0000" hex cells, then one row per caption of
		/// err_record_1's enum range with "--" cells. If err_record_1 is missing, only row 0 is
		/// built. UpdateListCol writes to rows 1 to 15, so the range needs at least 15 captions.
		/// </summary>
		protected void InitGUI()
		{

			scListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																	  this.Message,
																	  this.Value1,
																	  this.Value2,
																	  this.Value3,
																	  this.Value4});

			string[] rowA = {"Error Record Values", "", "", "", ""};
			ListViewItem newRow = new ListViewItem(rowA);
			scListView1.Items.Add(newRow);
			// Columns 1 to 4 get labels; column 0 keeps the row caption text.
			for (int col = 1; col <= 4; col = col+ 1)
			{
				Label label = new Label();
				label.BackColor = scListView1.BackColor;
				label.FlatStyle = FlatStyle.Flat;
				label.BorderStyle = BorderStyle.None;
				label.ImageAlign = ContentAlignment.MiddleCenter;
				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Text = "0x0000";
				scListView1.AddEmbeddedControl(label, col, 0, DockStyle.Fill);

			}

			// All four records are shown against err_record_1's captions.
			BelneDor.ParInfo itemX = m_parList.GetItemByID("err_record_1");
			if (itemX == null)
				return;

			for (int rows = 0; rows < itemX.EnumRange.Count; rows++)
			{

				string[] rowE = {itemX.EnumRange.GetCaptionByIndex(rows), "", "", "", ""};
				newRow = new ListViewItem(rowE);
				scListView1.Items.Add(newRow);

				for (int col = 1; col <= 4; col = col+ 1)
				{
					System.Windows.Forms.Label label = new System.Windows.Forms.Label();
					label.BackColor = scListView1.BackColor;
					label.FlatStyle = FlatStyle.Flat;
					label.BorderStyle = BorderStyle.None;
					label.ImageAlign = ContentAlignment.MiddleCenter;
					label.TextAlign = ContentAlignment.MiddleCenter;
					label.Text = "--";
					// Data rows start at 1 because row 0 is the hex summary row.
					scListView1.AddEmbeddedControl(label, col, rows + 1, DockStyle.Fill);
				}
			}

		}

		/// <summary>
		/// The event payload is taken to be a ParInfo, and its own NameID selects the target
		/// control.
		/// </summary>
		public void ParamUpdateHandler(object sender, ReaderEventArgs msg)
		{

			ParInfo pInfo = (ParInfo) msg.Message;

			this.UpdateParamDisplay(pInfo.NameID, pInfo);

		}

		/// <summary>
		/// Shows a status mark next to a mapped value. If Status has both PS_INVALID and
		/// PS_MODIFIED set, the invalid branch wins and shows a red "!".
		/// </summary>
		public void UpdateParamStatusDisplay(string nameID, ParInfo pInfo)
		{
			int itemIndex = -1;
			ActXItemEntry itemX = null;
			for (int i = 0; i < m_ActXItemList.Count; i++)
			{
				itemX = (ActXItemEntry) this.m_ActXItemList[i];
				if (itemX.NameID == nameID)
				{
					itemIndex = i;
					break;
				}
			}

			// When nothing matches, itemX still holds the last entry scanned, so the index test
			// has to come first; || stops before StatusResID is read.
			if ((itemIndex < 0) || (itemX.StatusResID == null))
				return;

			if ((pInfo.Status & TStatusType.PS_INVALID) > 0)
			{
				itemX.StatusResID.Text = "!";
				itemX.StatusResID.ForeColor = Color.Red;
				itemX.ValResID.ForeColor = Color.Red;
			}
			else if ((pInfo.Status & TStatusType.PS_MODIFIED) > 0)
			{
				itemX.StatusResID.Text = "*";
				itemX.StatusResID.ForeColor = Color.Blue;
				itemX.ValResID.ForeColor = Color.Black;
			}
			else
			{
				itemX.StatusResID.Text = "";
				itemX.ValResID.ForeColor = Color.Black;
			}

		}


		/// <summary>
		/// Ignores null, hidden and refused parameters and names with no mapped control. Error records are
		/// routed to the table. Other values are formatted by type, and any unhandled type shows
		/// "not found".
		/// </summary>
		public void UpdateParamDisplay(string nameID, ParInfo pInfo)
		{
			// validate params
			if (pInfo == null)
				return;
			// Hidden or absent parameters leave their control unchanged.
			if ((pInfo.Status & TStatusType.PS_NOTEXIST) != 0)
				return;
			// A value the device refused to send was not read; the box keeps what it showed.
			if ((pInfo.Status & TStatusType.PS_WRITEERROR) != 0)
				return;

			int itemIndex = -1;
			ActXItemEntry itemX = null;
			int i;
			for (i = 0; i < m_ActXItemList.Count; i++)
			{
				itemX = (ActXItemEntry) this.m_ActXItemList[i];
				if (itemX.NameID == nameID)
				{
					itemIndex = i;
					break;
				}
			}

			// Names with no mapped control are ignored.
			if (itemIndex < 0)
				return;

			// Maps a record name to its table column, for example err_record_3 to column 3; any
			// other name keeps 0 and is treated as a plain value.
			int col = 0;
			if (nameID == "err_record_1")
				col = 1;
			else if (nameID == "err_record_2")
				col = 2;
			else if (nameID == "err_record_3")
				col = 3;
			else if (nameID == "err_record_4")
				col = 4;

			if (col > 0)
			{
				UpdateListCol(col, pInfo);
				return;
			}

			// determine the type
			string strValue = "";
			switch (pInfo.Type)
			{
				case TValueType.VALTYPE_UINT32:	// 4 byte, fixed length				
					float floatValue;
					// The raw 4-byte value goes through DTMDataConverter.GetEJAServiceFloat and is
					// then formatted with the parameter's DisplayFormat. For example, a format of
					// "F2" builds the pattern "{0:F2}".
					floatValue = DTMDataConverter.GetEJAServiceFloat((uint) pInfo.Value);
					strValue = string.Format("{0:" + pInfo.DisplayFormat + "}", floatValue);
					break;
				// Counters and strings show the raw value's ToString with no conversion.
				case TValueType.VALTYPE_UINT16:	// the 17 comm counters
				case TValueType.VALTYPE_STRING:	// n/a
					strValue = pInfo.Value.ToString();
					break;
				default:
					strValue = "not found";
					break;
			}

			itemX.ValResID.Text = strValue;

		}

		/// <summary>
		/// Writes one error-record word into a table column. Only the low 16 bits are used. Row 0
		/// gets the hex text, bits 0 to 8 go to rows 1 to 9, bit 9 is not shown, and bits 10 to 15
		/// go to rows 10 to 15. For example, 0x0401 shows "0x0401" and ticks rows 1 and 10.
		/// </summary>
		public void UpdateListCol(int col, ParInfo pInfo)
		{
			// The value goes through its string form, so text that is not a valid unsigned 32-bit
			// number makes Convert throw.
			ulong val = System.Convert.ToUInt32(pInfo.Value.ToString());
			ushort lowWord = (ushort) (val & 0x0000FFFF);

			ushort bit = 1;
			Label cell;
			cell = (Label) scListView1.GetEmbeddedControl(col, 0);
			cell.Text = string.Format("0x{0:X4}", lowWord);

			for (int i = 0; i < 16; i++)
			{
				bool state = ((bit & lowWord) > 0);
				// The mask moves to the next bit after the test; 16 passes cover bits 0 to 15.
				bit = (ushort) (bit * 2);

				// skip the tenth bit
				if (i < 9)
				{
					this.CellOn(col,i+1, state);
				}
				else if (i != 9)
				{
					this.CellOn(col,i, state);
				}
			}


		}

		/// <summary>
		/// Sets one bit cell: a set bit shows the check image with no text, and a clear bit shows
		/// "--".
		/// </summary>
		public void CellOn(int col, int row, bool state)
		{
			Label cell;
			cell = (Label) scListView1.GetEmbeddedControl(col, row);
			// The previous bitmap is disposed before the Image property is replaced below.
			if (cell.Image != null)
				cell.Image.Dispose();

			if (state)
			{
				// The check image is read from the embedded resource each time a bit is set. Each
				// call creates a new Bitmap for the cell and disposes the one it replaces.
				cell.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("DTMEjaServicePA.check.bmp"));
				cell.Text = ""; 
			}
			else
			{
				cell.Image = null;
				cell.Text = "--"; 
			}

		}


		private void btnEnable_Disable(object sender, AsyncStatusEventArgs e)
		{

			// Only EVNTARG_OTHERS status changes affect the buttons; other status types are
			// ignored.
			if (e.AsyncStatusType == TAsyncStatusEventArg.EVNTARG_OTHERS)
			{
				// A message byte of 0 enables all three buttons and any other value disables them.
				// A message outside 0 to 255 makes Convert.ToByte throw.
				byte bstate = Convert.ToByte(e.Message);
				if (bstate == 0)
				{
					btnPrint.Enabled = true;
					btnRead.Enabled = true;
					btnExit.Enabled = true;
				}
				else
				{
					btnPrint.Enabled = false;
					btnRead.Enabled = false;
					btnExit.Enabled = false;
				}
			}
		}

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// this method could be called by a non-GUI/background thread
			// so delegate the work to the GUI thread and return.
			if (this.InvokeRequired)
			{
				// Re-enters this same method on the UI thread and returns at once, so the copy
				// runs later.
				CopyClipboardDelegate d = new CopyClipboardDelegate(this.btnPrint_Click);
				this.BeginInvoke(d, new object[] {sender, e});
				return;
			}

			IDataObject data = new DataObject();
			string strLine = "";

			// Header parameters come first. Enumerations print their caption text through
			// PrintToString, and everything else prints the raw value.
			HeaderReader header = m_modParent.m_header;
			ParInfo parX;
			for (int i = 0; i < header.Size; i++)
			{
				parX = header.GetItemAtIndex(i);
				if (parX.VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
				{
					// Label padded to 20 characters, value to 13, each line ending in CRLF.
					strLine += String.Format("{0,-20:s}\t, {1,-13:s}\r\n", parX.Label, parX.PrintToString());
				}
				else
				{
					strLine += String.Format("{0,-20:s}\t, {1,-13:s}\r\n", parX.Label, parX.Value.ToString());
				}
			}


			// Then each mapped parameter is copied in m_ActXItemList order; parameters not found
			// in m_parList are skipped.
			for (int i = 0; i < m_ActXItemList.Count; i++)
			{
				ActXItemEntry item = (ActXItemEntry) m_ActXItemList[i];
				parX = m_parList.GetItemByID(item.NameID);
				if (parX != null)
				{
					if (parX.VariableType == TVariableType.VARIABLETYPE_BITENUMERATION)
					{
						// Bit enumerations print the low word in hex, then one True or False line
						// per caption.
						ulong val = System.Convert.ToUInt32(parX.Value.ToString());
						ushort lowWord = (ushort) (val & 0x0000FFFF);

						strLine += String.Format("{0,-15:s}\t, 0x{1:X4}\r\n", parX.Label, lowWord);

						EnumRange enumRange = parX.EnumRange;
						int enumCount = enumRange.Count;
						int enumIndex;
						for (enumIndex = 0; ((enumIndex < enumCount)); enumIndex++)
						{
							// A caption counts as set when its value shares any bit with the
							// parameter value; for example, 0x0004 against 0x0005 gives True.
							if ((enumRange.GetValueByIndex(enumIndex) & parX.Value2Int64()) > 0)
							{
								strLine += String.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", enumRange.GetCaptionByIndex(enumIndex), "True");
							}
							else
							{
								strLine += String.Format("{0,-15:s}\t  {1,-35:s}, {2:s}\r\n", "", enumRange.GetCaptionByIndex(enumIndex), "False");
							}
						}
						continue;
					}
					else if (parX.Unit != string.Empty)
					{
						// Other parameters copy the text currently shown in their control, not the
						// raw value, and add the unit when there is one.
						strLine += String.Format("{0,-15:s}\t, {1,-13:s}, {2:s}\r\n", parX.Label, item.ValResID.Text, parX.Unit);
						continue;
					}
					else
					{
						strLine += String.Format("{0,-15:s}\t, {1,-13:s}\r\n", parX.Label, item.ValResID.Text);
						continue;
					}
				}
			}

			try
			{
				// The text is copied with true as the second argument, which lets it be converted
				// to other clipboard formats.
				data.SetData(System.Windows.Forms.DataFormats.Text, true, strLine); 
				// Passing true keeps the data on the clipboard after the application exits.
				// Clipboard errors are ignored.
				System.Windows.Forms.Clipboard.SetDataObject(data, true);
			}
			catch (System.Exception)
			{
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Closing is handed to the reader; the control does not close itself.
			if (m_deviceReader != null)
				m_deviceReader.OnDTMClosing();
		}

		private void ctlEJAService_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Every paint of the control forces the scrolling panel and its children to repaint.
			panel1.Refresh();
		}

		private void btnRead_Click(object sender, System.EventArgs e)
		{
			// The read request is forwarded to the reader; new values come back through
			// ParamUpdateHandler.
			if (m_deviceReader != null)
				m_deviceReader.OnRead_Click();
		}


		// this delegate is used to invoke UI code called from a non-UI thread
		private delegate void CopyClipboardDelegate(object sender, System.EventArgs e);
	}
}
