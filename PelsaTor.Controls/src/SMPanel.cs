/*
 * A Panel whose only added state is a components container; InitializeComponent creates it and
 * Dispose disposes it when disposing is true.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace PelsaTor.Presentation
{
    public class SMPanel : Panel
    {
        public SMPanel()
        {
            InitializeComponent();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private System.ComponentModel.IContainer components = null;
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
