/*
 * Extends the Windows Forms tab control so that its public page collection accepts only SMTabPage
 * instances. The control builds one SMTabPageCollection bound to itself and exposes it through a
 * hiding TabPages property. Every Add overload and AddRange funnel into Add(TabPage), which checks
 * the exact type and then adds the page to the owner's Controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PelsaTor.Presentation
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [DefaultEvent("SelectedIndexChanged"), DefaultProperty("TabPages")]
    public class SMTabControl : TabControl
    {
        #region Members
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created once in the constructor and never replaced; code that reads TabPages through a
        /// TabControl reference gets the base collection instead, because the property is hidden
        /// rather than overridden.
        /// </summary>
        private SMTabPageCollection _smTabPageCollection;
        #endregion Members

        #region Constructor
        public SMTabControl()
            : base()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            _smTabPageCollection = new SMTabPageCollection(this);
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Hidden from designer serialization, so the designer writes no code for this collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        MergableProperty(false)]
        new public SMTabPageCollection TabPages
        {
            get { return _smTabPageCollection; }
        }

        #endregion Properties
        #region Methods
        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base class
        /// release the tab control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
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
        #endregion Component Designer generated code

        #endregion Methods


        public class SMTabPageCollection : TabControl.TabPageCollection
        {
            SMTabControl _owner;
            public SMTabPageCollection(SMTabControl p_owner) :
                    base(p_owner) { _owner = p_owner; }

            public void Add(TabPage value)
            {
                if (value == null) throw new ArgumentNullException("value");
                // Compares exact runtime types, so a class derived from SMTabPage is rejected
                // here, just like a plain TabPage.
                if (value.GetType() != typeof(SMTabPage))
                    throw new Exception("'value' parameter should be SMTabPage");
                _owner.Controls.Add(value);
            }

            public void Add(string key, string text)
            {
                SMTabPage tp = new SMTabPage();
                tp.Name = key; tp.Text = text;
                this.Add(tp);
            }

            public void Add(string key, string text, int imageIndex)
            {
                SMTabPage tp = new SMTabPage();
                tp.Name = key; tp.Text = text; tp.ImageIndex = imageIndex;
                this.Add(tp);
            }

            public void Add(string key, string text, string imageKey)
            {
                SMTabPage tp = new SMTabPage();
                tp.Name = key; tp.Text = text; tp.ImageKey = imageKey;
                this.Add(tp);
            }

            public void AddRange(TabPage[] pages)
            {
                if (pages == null) throw new ArgumentNullException("pages");
                SMTabPage tp;
                foreach (TabPage p in pages)
                {
                    // A null element passes the cast and then fails in Add with
                    // ArgumentNullException; a non-SMTabPage element throws InvalidCastException
                    // here, leaving earlier elements already added.
                    tp = (SMTabPage)p;
                    this.Add(tp);
                }
            }
        }
    }
}
