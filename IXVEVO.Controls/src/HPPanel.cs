using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for HPPanel.
	/// </summary>
	public class HPPanel : SMPanel
	{
        /// <summary>
        /// Hidden from designer serialization and the property grid, so forms that host the panel
        /// never save a Font value that would replace the one set in the constructor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font 
        {
            get 
            { 
                return base.Font; 
            } 
            set 
            { 
                base.Font = value; 
            }
        }

        public HPPanel()
		{
            // Every panel starts with the shared value-label font; callers may still set Font in
            // code.
            Font = SeltaRel.ValueLabelFont;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();

		}
		#endregion
	}
}
