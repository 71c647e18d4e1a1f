/*
 * A fixed-size container control with a white, bordered inner panel over a metal background image.
 * The constructor runs the designer setup, which anchors the inner panel to all four edges. It
 * then pins the control's size to 428×371 and sets the field-label font. The Size property hides
 * the base one, so the control keeps that size whatever is assigned to it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
	/// <summary>
	/// Summary description for TorritixControl_Level1.
	/// </summary>
	public class TorritixControl_Level1 : TorritixUserControl
	{
		protected TorritixPanel torritixPanelMainItems;
		private System.ComponentModel.IContainer components = null;

		public TorritixControl_Level1() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			base.Size = new Size(428, 371);
			this.Font = TorritixStyles.FieldLabelFont;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Visual Inheritance

		#region Code added to support Property ShouldSerialize Method (3)
		/// <summary>
		/// Required method for Designer support - do not modify
		/// </summary>
		private void InitializeComponent() 
		{
			this.torritixPanelMainItems = new TorritixPanel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// torritixPanelMainItems
			// 
			this.torritixPanelMainItems.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.torritixPanelMainItems.BackColor = System.Drawing.Color.White;
			this.torritixPanelMainItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.torritixPanelMainItems.Location = new System.Drawing.Point(11, 11);
			this.torritixPanelMainItems.Name = "torritixPanelMainItems";
			this.torritixPanelMainItems.Padding = new System.Windows.Forms.Padding(6);
			this.torritixPanelMainItems.Size = new System.Drawing.Size(406, 349);
			this.torritixPanelMainItems.TabIndex = 0;
			// 
			// TorritixControl_Level1
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.brushed_metal_bkg;
			this.Controls.Add(this.torritixPanelMainItems);
			this.ForeColor = System.Drawing.SystemColors.Desktop;
			this.Name = "TorritixControl_Level1";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new Size(428, 371);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Code added to support Property Hide Method
		/// <summary>Size</summary>
		public new Size Size
		{
			get
			{ 
				return base.Size; 
			}
			set	
			{ 
				// The assigned value is ignored, so setting any size, from code or the designer,
				// leaves the control at 428×371.
				base.Size = new Size(428, 371);
			}
		}
		#endregion
	}
}
