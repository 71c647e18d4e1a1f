/*
 * Text box that sets its font to TorritixStyles.FieldLabelFont in both constructors. The container
 * overload registers the control with the container before initializing, and Dispose releases the
 * components container created by InitializeComponent.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
	public class SMTextBox : TextBox
	{
		#region Designer generated code

		private System.ComponentModel.IContainer components;

		#endregion Designer generated code

		#region Methods

        public SMTextBox()
		{
			InitializeComponent();

            this.Font = TorritixStyles.FieldLabelFont;
		}

		public SMTextBox(IContainer container)
		{
			container.Add(this);

			InitializeComponent();

			this.Font = TorritixStyles.FieldLabelFont;
		}

		protected override void Dispose(bool disposing)
		{
			if (this.components != null && disposing)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion Methods
	}
}
