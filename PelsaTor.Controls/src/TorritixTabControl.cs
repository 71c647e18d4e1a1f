using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Derived from SMTabControl
    /// Used when TorritixStyle is required for TabControl and its TabPages.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Designer(typeof(TorritixTabControlDesigner))]
    [DefaultEvent("SelectedIndexChanged"), DefaultProperty("TabPages")]
    public class TorritixTabControl : SMTabControl
    {
        #region IContainer and Dispose

        private IContainer components;
        /// <summary>
        /// Created in the constructor and returned by TabPages; its Add overloads accept only pages
        /// whose type is exactly TorritixTabPage.
        /// </summary>
        private TorritixTabPageCollection _torritixTabPageCollection;
 
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion IContainer and Dispose

        #region Constructor

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TorritixTabControl
            // 
            this.Name = "TorritixTabControl";
            this.Size = new System.Drawing.Size(427, 316);
            this.ResumeLayout(false);
            
        }
        
        public TorritixTabControl()
        {
            InitializeComponent();
            this._torritixTabPageCollection = new TorritixTabPageCollection(this);
            // Font is hidden from the property grid and not serialized, so this label font is
            // applied on every construction rather than stored in form code.
            Font = TorritixStyles.FieldLabelFont;
        }
       
        #endregion Constructor
       
        #region Collection

        /// <summary>
        /// Page collection for TorritixTabControl. Pages are added straight into the owner's Controls,
        /// and Add rejects anything that is not exactly a TorritixTabPage.
        /// </summary>
        public class TorritixTabPageCollection : SMTabControl.SMTabPageCollection
        {
            TorritixTabControl _owner;
            public TorritixTabPageCollection(TorritixTabControl p_owner) : base(p_owner)
            {
                this._owner = p_owner;
            }
            //TabPage 
            public void Add(TabPage value ) 
            {
                if (value == null) 
                {
                    throw new ArgumentNullException("value");
                }
                // Exact type comparison, so a class derived from TorritixTabPage is rejected as well.
                if( value.GetType() != typeof(TorritixTabPage) ) 
                {
                    throw new Exception("Value parameter should be TorritixTabPage");
                }
                this._owner.Controls.Add(value);

            }
            //Add(Key, Text) Overload
            new public void Add(
                string key,
                string text)
            {
                TorritixTabPage page = new TorritixTabPage();
                page.Name = key;
                page.Text = text;
                // Overload resolution picks the Add(TabPage) declared in this class, so pages
                // built here also pass through the null and type checks.
                this.Add(page);
            }
            //Add(Key, Text, ImageIndex) Overload
            new public void Add(
                string key,
                string text,
                int imageIndex)
            {
                TorritixTabPage page = new TorritixTabPage();
                page.Name = key;
                page.Text = text;
                page.ImageIndex = imageIndex;
                this.Add(page);
            }
            //Add(Key, Text, ImageKey) Overload
            new public void Add(
                string key,
                string text,
                string imageKey)
            {
                TorritixTabPage page = new TorritixTabPage();
                page.Name = key;
                page.Text = text;
                page.ImageKey = imageKey;
                this.Add(page);
            }
            //Add Collection
            new public void AddRange(TabPage[] pages)
            {
                if (pages == null)
                {
                    throw new ArgumentNullException("pages");
                }
                else
                {
                    // There is no rollback. A null element stops the loop with
                    // ArgumentNullException and any other page type stops it with
                    // InvalidCastException, and pages added before that point stay in the control.
                    foreach (TabPage page in pages)
                    {
                        TorritixTabPage dpage = (TorritixTabPage)page;
                        this.Add(dpage);
                    }
                }
            }
            // index
            public new TorritixTabPage this[int index]
            {
                get
                {
                    // Returns null when the page at this index is not a TorritixTabPage.
                    return base[index] as TorritixTabPage;
                }
                set
                {
                    base[index] = value;
                }
            }

            // Key
            public new TorritixTabPage this[string key]
            {
                get
                {
                    // Returns null when the page found for this key is not a TorritixTabPage.
                    return base[key] as TorritixTabPage;
                }
            }
        }

        /// <summary>
        /// Gets the tab pages collection.
        /// </summary>
        /// <value>The tab pages.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [MergableProperty(false)]
        [Editor("PelsaTor.Presentation.TorritixTabPageCollectionEditor, PelsaTor.Controls.dll", typeof(System.Drawing.Design.UITypeEditor))]
        public TorritixTabPageCollection TabPages
        {
            get
            {
                return this._torritixTabPageCollection;
            }
        }

        #endregion Collection

        #region Overridden Methods

        /// <summary>
        /// Hidden from the property grid and serialization; the constructor supplies the standard
        /// field label font.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Font Font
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
        #endregion Overridden Methods
    }
}
