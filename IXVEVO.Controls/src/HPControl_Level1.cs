using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for HPControl_Level1.
	/// </summary>
	public class HPControl_Level1 : HPUserControl
	{
		protected HPPanel hpPanelMainItems;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public HPControl_Level1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// InitializeComponent ends by setting Size through the hiding property below; the
			// fixed size is applied again here on the base.
			base.Size = new System.Drawing.Size(428, 371);

			Font = SeltaRel.FieldLabelFont;
		}

		/// <summary>
		/// Hides the base Size; the control always keeps its fixed size.
		/// </summary>
		public new Size Size 
		{ 
			get{ return base.Size; }
			set
			{
					// The assigned value is ignored. At 428x371 the inner panel at (11, 11) sized
					// 406x349 keeps an 11-pixel margin on every side, since 11 + 406 + 11 = 428.
					base.Size = new Size(428, 371);
			} 
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			this.hpPanelMainItems = new IXVEVO.Controls.HPPanel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// hpPanelMainItems
			// 
			this.hpPanelMainItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.hpPanelMainItems.BackColor = System.Drawing.Color.White;
			this.hpPanelMainItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.hpPanelMainItems.Location = new System.Drawing.Point(11, 11);
			this.hpPanelMainItems.Name = "hpPanelMainItems";
			this.hpPanelMainItems.Padding = new System.Windows.Forms.Padding(6);
			this.hpPanelMainItems.Size = new System.Drawing.Size(406, 349);
			this.hpPanelMainItems.TabIndex = 0;
			// 
			// HPControl_Level1
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = global::IXVEVO.Controls.Properties.Resources.brushed_metal_bkg;
			this.Controls.Add(this.hpPanelMainItems);
			this.ForeColor = System.Drawing.SystemColors.Desktop;
			this.Name = "HPControl_Level1";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(428, 371);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
