/*
 * Extends TorritixForm with a fixed pillar client size. Both constructors reach
 * TorritixForm(parent), so this type's InitializeComponent runs once, after the base setup.
 * InitializeComponent starts the client area at DefaultWidth by DefaultHeight (660 by 460). The
 * Load handler then sets it to PillarWidth by PillarHeight (610 by 450).
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PelsaTor.Common;

namespace PelsaTor.Presentation {
    /// <summary>
    /// Summary description for TorritixPillarForm.
    /// </summary>
    public class TorritixPillarForm : TorritixForm {
        #region Constants

        protected const int PillarWidth = 610;
        protected const int PillarHeight = 450;

        #endregion

        #region Designer Generated Code

        private IContainer components;
        #endregion

        #region Constructor [Default]

        /// <summary>
        /// Passing null leaves the inherited parent field null.
        /// </summary>
        public TorritixPillarForm()
            : this(null) {
        }

        #endregion

        #region Constructor [Parent]

        public TorritixPillarForm(Form parent)
            : base(parent) {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region Private Slots

        private void TorritixPillarForm_Load(object sender, EventArgs e) {
            // Runs at Load, after construction, so 610 by 450 replaces the 660 by 460 set in
            // InitializeComponent.
            ClientSize = new Size(PillarWidth, PillarHeight);
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TorritixPillarForm
            // 
            this.ClientSize = new System.Drawing.Size(DefaultWidth, DefaultHeight);
            this.Name = "TorritixPillarForm";
            this.Text = "TorritixPillerForm";
            this.Load += new System.EventHandler(this.TorritixPillarForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
