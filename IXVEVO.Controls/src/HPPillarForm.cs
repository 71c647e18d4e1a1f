using System;

namespace IXVEVO.Controls
{
	public class HPPillarForm : HPForm
	{
        protected const int PillarWidth=610;
        protected const int PillarHeight=450;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows.Forms.Class Composition Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HPPillarForm
			// 
			
			this.ClientSize = new System.Drawing.Size(DefaultWidth, DefaultHeight);
			this.Name = "HPPillarForm";
			this.Text = "HPPillerForm";
			this.Load += new System.EventHandler(this.HPPillarForm_Load);
			this.ResumeLayout(false);
		}
		#endregion
        
        private System.ComponentModel.IContainer components = null;
		#region constructors
        /// <summary>
        /// Chains with a null parent.
        /// </summary>
        public HPPillarForm() : this(null)
		{

		}

		public HPPillarForm(System.Windows.Forms.Form parent) : base(parent)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		#endregion constructors

        /// <summary>
        /// Load runs before the form is first shown, so the form always opens at 610 x 450. This
        /// replaces the client size set in InitializeComponent.
        /// </summary>
        private void HPPillarForm_Load(object sender, System.EventArgs e)
        {
            this.ClientSize = new System.Drawing.Size(PillarWidth, PillarHeight);
			
        }
		

	}
}
