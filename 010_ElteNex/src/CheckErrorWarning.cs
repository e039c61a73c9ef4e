/*
 * A 280x96 control with three rows, Normal, Warning and Error, each a small check box beside a
 * labelled status icon, letting the user pick which states to view. Each icon is shown as a copy
 * whose pure white pixels are painted in the control's BackColor, both at construction and in
 * setImage. Changing the Normal or Warning box raises checkErrorWarningHandler with both boxes'
 * states. Clicking a label toggles its box, and unchecking Warning forces Normal off and disabled.
 * The Error box starts checked and disabled, and has no click or change handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ElteNex
{
	/// <summary>
	/// Summary description for CheckErrorWarning.
	/// </summary>
	public class CheckErrorWarning : System.Windows.Forms.UserControl
	{
        #region Declaration
		private ModuleControls.SCGroupBox groupBoxView;
		private System.Windows.Forms.Label lblErrorState;
		private System.Windows.Forms.CheckBox checkBoxNormal;
		private System.Windows.Forms.CheckBox checkBoxWarning;
		private System.Windows.Forms.Label lblWarningState;
		private System.Windows.Forms.Label lblNormalState;
		private System.Windows.Forms.CheckBox checkBoxError;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        #endregion

        #region Constructor Destructor
        public CheckErrorWarning()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Each label's resource image is copied into a new Bitmap and only the copy is tinted,
            // so the resource image itself is not modified; the same steps repeat for Warning and
            // Error.
            System.Drawing.Image sourceImage = lblNormalState.Image;

            Bitmap bm = new Bitmap(sourceImage);
            TransparentImage(ref bm);

            lblNormalState.Image = bm;

            sourceImage = lblWarningState.Image;

            bm  = new Bitmap(sourceImage);
            TransparentImage(ref bm);

            lblWarningState.Image = bm;

            sourceImage = lblErrorState.Image;

            bm  = new Bitmap(sourceImage);
            TransparentImage(ref bm);

            lblErrorState.Image = bm;
            
        }

		/// <summary>
		/// The event is cleared as well, so after disposal no subscriber is reached through this
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
            this.checkErrorWarningHandler = null;
			base.Dispose(disposing);
        }
        #endregion

        #region Controls component
        #region Design Component
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckErrorWarning));
            this.groupBoxView = new ModuleControls.SCGroupBox();
            this.checkBoxError = new System.Windows.Forms.CheckBox();
            this.checkBoxNormal = new System.Windows.Forms.CheckBox();
            this.checkBoxWarning = new System.Windows.Forms.CheckBox();
            this.lblErrorState = new System.Windows.Forms.Label();
            this.lblNormalState = new System.Windows.Forms.Label();
            this.lblWarningState = new System.Windows.Forms.Label();
            this.groupBoxView.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxView
            // 
            this.groupBoxView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.groupBoxView.BackgroundGradientColor = System.Drawing.SystemColors.Control;
            this.groupBoxView.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.None;
            this.groupBoxView.BorderColor = System.Drawing.Color.MediumBlue;
            this.groupBoxView.BorderThickness = 1F;
            this.groupBoxView.Controls.Add(this.checkBoxError);
            this.groupBoxView.Controls.Add(this.checkBoxNormal);
            this.groupBoxView.Controls.Add(this.checkBoxWarning);
            this.groupBoxView.Controls.Add(this.lblErrorState);
            this.groupBoxView.Controls.Add(this.lblNormalState);
            this.groupBoxView.Controls.Add(this.lblWarningState);
            this.groupBoxView.CustomGroupBoxColor = System.Drawing.Color.White;
            this.groupBoxView.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxView.GroupImage = null;
            this.groupBoxView.GroupTitle = "The Grouper";
            this.groupBoxView.Location = new System.Drawing.Point(0, -8);
            this.groupBoxView.Name = "groupBoxView";
            this.groupBoxView.PaintGroupBox = false;
            this.groupBoxView.RoundCorners = 10;
            this.groupBoxView.ShadowColor = System.Drawing.Color.DarkGray;
            this.groupBoxView.ShadowControl = false;
            this.groupBoxView.ShadowThickness = 3;
            this.groupBoxView.Size = new System.Drawing.Size(280, 96);
            this.groupBoxView.spTextBox = false;
            this.groupBoxView.TabIndex = 8;
            this.groupBoxView.TabStop = false;
            this.groupBoxView.Text = "View";
            // 
            // checkBoxError
            // 
            this.checkBoxError.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxError.Checked = true;
            this.checkBoxError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxError.Enabled = false;
            this.checkBoxError.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxError.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxError.Location = new System.Drawing.Point(64, 72);
            this.checkBoxError.Name = "checkBoxError";
            this.checkBoxError.Size = new System.Drawing.Size(16, 16);
            this.checkBoxError.TabIndex = 15;
            this.checkBoxError.UseVisualStyleBackColor = false;
            // 
            // checkBoxNormal
            // 
            this.checkBoxNormal.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxNormal.Checked = true;
            this.checkBoxNormal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxNormal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxNormal.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxNormal.Location = new System.Drawing.Point(64, 24);
            this.checkBoxNormal.Name = "checkBoxNormal";
            this.checkBoxNormal.Size = new System.Drawing.Size(16, 16);
            this.checkBoxNormal.TabIndex = 9;
            this.checkBoxNormal.UseVisualStyleBackColor = false;
            this.checkBoxNormal.CheckedChanged += new System.EventHandler(this.checkBoxNormal_CheckedChanged);
            // 
            // checkBoxWarning
            // 
            this.checkBoxWarning.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxWarning.Checked = true;
            this.checkBoxWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWarning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxWarning.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxWarning.Location = new System.Drawing.Point(64, 48);
            this.checkBoxWarning.Name = "checkBoxWarning";
            this.checkBoxWarning.Size = new System.Drawing.Size(16, 16);
            this.checkBoxWarning.TabIndex = 10;
            this.checkBoxWarning.UseVisualStyleBackColor = false;
            this.checkBoxWarning.CheckedChanged += new System.EventHandler(this.checkBoxWarning_CheckedChanged);
            // 
            // lblErrorState
            // 
            this.lblErrorState.BackColor = System.Drawing.Color.Transparent;
            this.lblErrorState.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorState.Image = ((System.Drawing.Image)(resources.GetObject("lblErrorState.Image")));
            this.lblErrorState.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblErrorState.Location = new System.Drawing.Point(88, 72);
            this.lblErrorState.Name = "lblErrorState";
            this.lblErrorState.Size = new System.Drawing.Size(189, 16);
            this.lblErrorState.TabIndex = 14;
            this.lblErrorState.Text = "       Error State";
            this.lblErrorState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNormalState
            // 
            this.lblNormalState.BackColor = System.Drawing.Color.Transparent;
            this.lblNormalState.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblNormalState.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblNormalState.Image = ((System.Drawing.Image)(resources.GetObject("lblNormalState.Image")));
            this.lblNormalState.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNormalState.Location = new System.Drawing.Point(88, 24);
            this.lblNormalState.Name = "lblNormalState";
            this.lblNormalState.Size = new System.Drawing.Size(192, 16);
            this.lblNormalState.TabIndex = 12;
            this.lblNormalState.Text = "       Normal State";
            this.lblNormalState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNormalState.Click += new System.EventHandler(this.lblNormalState_Click);
            // 
            // lblWarningState
            // 
            this.lblWarningState.BackColor = System.Drawing.Color.Transparent;
            this.lblWarningState.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblWarningState.Image = ((System.Drawing.Image)(resources.GetObject("lblWarningState.Image")));
            this.lblWarningState.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarningState.Location = new System.Drawing.Point(88, 48);
            this.lblWarningState.Name = "lblWarningState";
            this.lblWarningState.Size = new System.Drawing.Size(189, 16);
            this.lblWarningState.TabIndex = 13;
            this.lblWarningState.Text = "       Warning State";
            this.lblWarningState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarningState.Click += new System.EventHandler(this.lblWarningState_Click);
            // 
            // CheckErrorWarning
            // 
            this.Controls.Add(this.groupBoxView);
            this.Name = "CheckErrorWarning";
            this.Size = new System.Drawing.Size(280, 96);
            this.groupBoxView.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region selfScript
        /// <summary>
        /// Visits every pixel and replaces each one whose R, G and B are all 255 with BackColor as
        /// it is at the time of the call; alpha is not checked. Images tinted earlier keep the old
        /// colour if BackColor changes later.
        /// </summary>
        private void TransparentImage(ref Bitmap bitmap)
        {
            int sizeWidth = bitmap.Width;
            int sizeHeight = bitmap.Height;

            for (int i = 0; i < sizeWidth; i++)
            {
                for (int j = 0; j < sizeHeight; j++)
                {
                    Color color = bitmap.GetPixel(i, j);
                    if (color.R == 255 && color.B == 255 && color.G == 255)
                    {
                        bitmap.SetPixel(i, j, this.BackColor);
                    }
                }
            }
        }

        /// <summary>
        /// With true, widens the group box and the control to 380x90 and moves the rows 20 pixels
        /// apart (y 20, 40, 60), boxes at x 72 and labels at x 96. With false nothing changes, so
        /// an earlier true call is not undone.
        /// </summary>
        public void modifyContentsPosition4NE107(bool isNE107)
        {
            if (isNE107)
            {
                this.groupBoxView.Size = new System.Drawing.Size(380, 90);
                this.Size = new System.Drawing.Size(380, 90);

                checkBoxNormal.Location = new System.Drawing.Point(72, 20);
                checkBoxWarning.Location = new System.Drawing.Point(72, 40);
                checkBoxError.Location = new System.Drawing.Point(72, 60);

                lblNormalState.Location = new System.Drawing.Point(96, 20);
                lblWarningState.Location = new System.Drawing.Point(96, 40);
                lblErrorState.Location = new System.Drawing.Point(96, 60);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Raises the event only when there is a subscriber. The sender passed on is the check box
        /// that changed, not this control, and the args carry only the Normal and Warning states.
        /// </summary>
        private void CheckErrorWarning_callBack(object sender, EventArgs e)
        {
            if (this.checkErrorWarningHandler != null)
            {
                CheckErrorWarningEventArgs arg = new CheckErrorWarningEventArgs(this.checkBoxNormal.Checked,
                        this.checkBoxWarning.Checked);
                checkErrorWarningHandler(sender, arg);
            }
        }

        private void checkBoxNormal_CheckedChanged(object sender, EventArgs e)
        {
            CheckErrorWarning_callBack(sender, e);
        }

        /// <summary>
        /// Normal can be on only while Warning is on. Example: with both checked, unchecking
        /// Warning disables Normal and sets it false. That fires checkBoxNormal_CheckedChanged,
        /// which raises (false, false), and this method then raises it a second time. Checking
        /// Warning again re-enables Normal but leaves it unchecked.
        /// </summary>
        private void checkBoxWarning_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxWarning.Checked == true)
            {
                this.checkBoxNormal.Enabled = true;
            }
            else
            {
                this.checkBoxNormal.Enabled = false;
                this.checkBoxNormal.Checked = false;
            }
            CheckErrorWarning_callBack(sender, e);
        }

        /// <summary>
        /// A click on the label text toggles its box unless the box is disabled. Setting Checked
        /// fires the box's CheckedChanged handler, so the event is raised as for a direct click.
        /// </summary>
        private void lblNormalState_Click(object sender, EventArgs e)
        {
            if (this.checkBoxNormal.Enabled == true)
            {
                if (this.checkBoxNormal.Checked == true)
                {
                    this.checkBoxNormal.Checked = false;
                }
                else
                {
                    this.checkBoxNormal.Checked = true;
                }
            }
        }

        private void lblWarningState_Click(object sender, EventArgs e)
        {
            if (this.checkBoxWarning.Enabled == true)
            {
                if (this.checkBoxWarning.Checked == true)
                {
                    this.checkBoxWarning.Checked = false;
                }
                else
                {
                    this.checkBoxWarning.Checked = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// Set Image for Lable image
        /// </summary>
        /// <param name="status">status:"Normal","Warning","Error"</param>
        /// <param name="bm">bitmap file</param>
        public void setImage(string status,Bitmap bm)
        {
            Image sourceImage;
            
            // Status is matched case-sensitively against three literals; any other string changes
            // nothing. In each case the label ends up showing the tinted copy, not bm.
            switch (status)
            {
                case "Normal":
                    lblNormalState.Image?.Dispose();
                    lblNormalState.Image = bm;
                    sourceImage = lblNormalState.Image;

                    // The passed bitmap is copied and the copy is tinted, so the caller's bm keeps
                    // its white pixels. The tinted copy shown before is disposed first.
                    Bitmap bc = new Bitmap(sourceImage);
                    TransparentImage(ref bc);

                    lblNormalState.Image = bc;
                    break;
                case "Warning":
                    lblWarningState.Image?.Dispose();
                    lblWarningState.Image = bm;
                    sourceImage = lblWarningState.Image;

                    bc = new Bitmap(sourceImage);
                    TransparentImage(ref bc);

                    lblWarningState.Image = bc;
                    break;
                case "Error":
                    lblErrorState.Image?.Dispose();
                    lblErrorState.Image = bm;
                    sourceImage = lblErrorState.Image;

                    bc = new Bitmap(sourceImage);
                    TransparentImage(ref bc);

                    lblErrorState.Image = bc;
                    break;
            }
            
        }
        /// <summary>
        /// Resizes only the group box; the control's own Size is unchanged, so a larger group box
        /// is clipped at the control's edge.
        /// </summary>
        public void setGroupBoxViewSize(int x , int y)
        {
            this.groupBoxView.Size = new Size(x, y);
        }
        #endregion
        
        #region Subdialog and Function class
            #region Process_32.15_NE_VF_forAge
                #region Event argurment and delegate
        public delegate void CheckErrorWarningEventHandler(object sender, CheckErrorWarningEventArgs e);

        /// <summary>
        /// Raised from CheckErrorWarning_callBack and set to null in Dispose.
        /// </summary>
        public event CheckErrorWarningEventHandler checkErrorWarningHandler;

                #endregion
            #endregion
        #endregion
    }

    /// <summary>
    /// All subscribers get the same instance, and both properties are settable, so one handler's
    /// change is seen by the handlers after it.
    /// </summary>
    public class CheckErrorWarningEventArgs : System.EventArgs
    {
        private bool m_bCheckNormal;
        private bool m_bCheckWarning;
        private bool m_bCheckError;
        
        public bool isCheckNormal
        {
            get { return m_bCheckNormal; }
            set { m_bCheckNormal = value; }

        }
        public bool isCheckWarning
        {
            get { return m_bCheckWarning; }
            set { m_bCheckWarning = value; }            

        }
        public CheckErrorWarningEventArgs(bool bCheckNormal, bool bCheckWarning)
        {
            m_bCheckNormal = bCheckNormal;
            m_bCheckWarning = bCheckWarning;
        }
    }
}
