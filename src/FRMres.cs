/*
 * Builds a form that holds a picture box whose image comes from the form's resources, so
 * LoadDefIcon can create the form, take the image and dispose the form again.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Performer
{
	public class FRMres : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox picDefIcon;
		private System.ComponentModel.Container components = null;

		public FRMres()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The default icon image, read from a form that is never shown.
		/// </summary>
		public static Image LoadDefIcon()
		{
			// The image reference is read before the using block ends and disposes the form.
			using (FRMres f = new FRMres())
				return f.picDefIcon.Image;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // InitializeComponent never assigns components, so it stays null here and this
                // check is needed.
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FRMres));
            this.picDefIcon = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // picDefIcon
            // 
            this.picDefIcon.Image = ((System.Drawing.Image)(resources.GetObject("picDefIcon.Image")));
            this.picDefIcon.Location = new System.Drawing.Point(16, 16);
            this.picDefIcon.Name = "picDefIcon";
            this.picDefIcon.Size = new System.Drawing.Size(32, 32);
            this.picDefIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDefIcon.TabIndex = 0;
            this.picDefIcon.TabStop = false;
            // 
            // FRMres
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.picDefIcon);
            this.Name = "FRMres";
            this.Text = "FRMres";
            this.ResumeLayout(false);
        }
	}
}
