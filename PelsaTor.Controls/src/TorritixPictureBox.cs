/*
 * A picture box that, once both an enabled and a disabled image are set, shows one or the other to
 * match Enabled. While a mouse button is held on an enabled control it shows the disabled image,
 * and shows the enabled one again on release. Setting either image reapplies the choice at once.
 * ImageBase64 exposes the current Image as PNG data in Base64 for serialization.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace PelsaTor.Presentation
{
    public class TorritixPictureBox : SMPictureBox
    {
        public TorritixPictureBox()
        {
            InitializeComponent();
            EnabledChanged += new EventHandler(TorritixPictureBox_EnabledChanged);
        }

        public TorritixPictureBox(IContainer container) : this()
        {
            container.Add(this);
        }

        void TorritixPictureBox_EnabledChanged(object sender, EventArgs e)
        {
            if (UseED)
                Image = (Enabled) ? _imageEnabled : _imageDisabled;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string ImageBase64	// DO NOT CHANGE PROPERTY NAME - SERIALIZER DEPENDS UPON IT
        {
            get {
                if (Image != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
                else
                    return string.Empty; 
            }
            set {
                if (value != null && value != string.Empty)
                    Image = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(value)));
                else
                    Image = null;
            }
        }

        private System.Drawing.Image _imageEnabled;

        public System.Drawing.Image ImageEnabled
        {
            get { return _imageEnabled; }
            set
            {
                _imageEnabled = value;
                TorritixPictureBox_EnabledChanged(this, EventArgs.Empty);
            }
        }

        private System.Drawing.Image _imageDisabled;

        public System.Drawing.Image ImageDisabled
        {
            get { return _imageDisabled; }
            set
            {
                _imageDisabled = value;
                TorritixPictureBox_EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True only when both images are set; otherwise the Image property is left alone by enable
        /// and mouse changes.
        /// </summary>
        private bool UseED
        {
            get { return (_imageEnabled != null && _imageDisabled != null); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (UseED)
                if (Enabled)
                    Image = _imageDisabled;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (UseED)
                if (Enabled)
                    Image = _imageEnabled;

            base.OnMouseUp(e);
        }

        protected override void  Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
