using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Common;
namespace PelsaTor.Presentation {
    /// <summary>
    /// Group box that owns a private component container and disposes it together with the control.
    /// </summary>
    public class SMGroupBox : GroupBox {
        private IContainer components;
        public SMGroupBox() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        public SMGroupBox(IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components is created only in InitializeComponent, so the null check covers disposal
            // without it; base disposal always runs.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
