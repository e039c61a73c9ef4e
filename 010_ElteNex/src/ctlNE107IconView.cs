using System;
using System.Windows.Forms;

namespace ElteNex
{
	/// <summary>
	/// Area of the NE107 layout that the module places beside the status views.
	/// </summary>
	public class ctlNE107IconView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		public ctlNE107IconView()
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
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Name = "ctlNE107IconView";
			this.Size = new System.Drawing.Size(400, 90);
		}
		#endregion
	}
}
