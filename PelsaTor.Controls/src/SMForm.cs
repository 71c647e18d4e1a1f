/*
 * Gives dialog-style forms one shared set of defaults: a sizable border, centring on the parent, a
 * hidden size grip, no minimize or maximize box and no taskbar entry. The constructor applies
 * these defaults after InitializeComponent. Each one is matched by a redeclared property whose
 * DefaultValue holds the same value. When the form closes with m_bModified set, OnClosed raises
 * OptionsChanged.
 */
using System;
using PelsaTor.Common;
using PelsaTor.HookManager;
using System.ComponentModel;
using System.Windows.Forms;
namespace PelsaTor.Presentation {
    public class SMForm : Form {
        private System.ComponentModel.Container components;
        /// <summary>
        /// Only OnClosed reads this flag; if it is true when the form closes, OptionsChanged is
        /// raised once.
        /// </summary>
        protected bool m_bModified;
        private void InitializeComponent() {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "SMForm";
            this.Text = "SMForm";
        }
        public SMForm() {
            InitializeComponent();
            // These run after InitializeComponent, so they replace what it set; each must match
            // the DefaultValue on the matching property below.
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.StartPosition = FormStartPosition.CenterParent;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        public event EventHandler OptionsChanged;
        public virtual void OnOptionsChanged(EventArgs eventArgs) {
            if (OptionsChanged != null) {
                OptionsChanged(this, eventArgs);
            }
        }
        protected override void OnClosed(EventArgs e) {
            // The base close handling runs first, so Closed handlers finish before OptionsChanged
            // is raised.
            base.OnClosed(e);
            if (m_bModified) {
                OnOptionsChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Redeclared with new only to carry DefaultValue, so the designer treats the constructor's
        /// value as the default; both accessors forward to the base unchanged.
        /// </summary>
        [DefaultValue(FormBorderStyle.Sizable)]
        public new FormBorderStyle FormBorderStyle {
            get { return base.FormBorderStyle; }
            set { base.FormBorderStyle = value; }
        }
        [DefaultValue(SizeGripStyle.Hide)]
        public new SizeGripStyle SizeGripStyle {
            get { return base.SizeGripStyle; }
            set { base.SizeGripStyle = value; }
        }
        [DefaultValue(FormStartPosition.CenterParent)]
        public new FormStartPosition StartPosition {
            get { return base.StartPosition; }
            set { base.StartPosition = value; }
        }
        [DefaultValue(false)]
        public new bool MaximizeBox {
            get { return base.MaximizeBox; }
            set { base.MaximizeBox = value; }
        }
        [DefaultValue(false)]
        public new bool MinimizeBox {
            get { return base.MinimizeBox; }
            set { base.MinimizeBox = value; }
        }
        [DefaultValue(false)]
        public new bool ShowInTaskbar {
            get { return base.ShowInTaskbar; }
            set { base.ShowInTaskbar = value; }
        }
    }
}
