/*
 * A ToolTip subclass whose constructor creates an empty component container; when disposed with
 * disposing true, it disposes that container before the base ToolTip releases its own resources.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public class SMToolTip : ToolTip
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on managed disposal; a finalizer pass, where
            // disposing is false, skips it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        public SMToolTip()
        {
            InitializeComponent();
        }
    }
}
