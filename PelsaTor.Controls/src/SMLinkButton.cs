/*
 * Extends LinkLabel with a designer components container that is disposed along with the control.
 */
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.ComponentModel;
namespace PelsaTor.Presentation {
    public class SMLinkButton : System.Windows.Forms.LinkLabel {
        private IContainer components;
        public SMLinkButton() {
            InitializeComponent();
        }
        public SMLinkButton(IContainer container) {
            // Added to the container first, so disposing that container also disposes this
            // control.
            container.Add(this);
            InitializeComponent();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
