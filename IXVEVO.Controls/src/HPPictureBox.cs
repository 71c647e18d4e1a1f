/*
 * Picture box that can swap between an enabled and a disabled image. Once both are set, the
 * Enabled state chooses which one is shown, and while enabled a mouse press shows the disabled
 * image until release. The two image setters and the EnabledChanged handler share one refresh
 * path, so setting either image takes effect at once. The shown image can also be read or replaced
 * as a Base64 PNG string.
 */
using System;
using System.Windows.Forms;
using PelsaTor.Controls;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Resources;

namespace IXVEVO.Controls
{
    public class HPPictureBox: SMPictureBox
    {
        Image _imageEnabled;
        Image _imageDisabled;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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

        #endregion
        private System.ComponentModel.IContainer components = null;

        public HPPictureBox()
        {
            InitializeComponent();
            this.EnabledChanged += new EventHandler(HPPictureBox_EnabledChanged);
        }

        public HPPictureBox(IContainer container):this() 
        {
            container.Add(this);
        }

        /// <summary>
        /// Does nothing unless both images are set, so a box with only one image keeps whatever
        /// Image it had. Example: with both images set and Enabled false, ImageDisabled is shown.
        /// </summary>
        private void HPPictureBox_EnabledChanged(object sender, EventArgs e)
        {
            if (UseED)
            {
                base.Image = base.Enabled ? _imageEnabled : _imageDisabled;
            }
        }
        
        #region Properties

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so this string is only
        /// read or written in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        public string ImageBase64 {
            get{
                if (base.Image != null) 
                {
                    using (var m = new MemoryStream())
                    {
                        // Re-encodes the current image as PNG whatever its source format, so a
                        // round trip through this property yields PNG data.
                        base.Image.Save(m, ImageFormat.Png);
                        return Convert.ToBase64String(m.ToArray());
                    }
                }
                else return string.Empty;
            }
            set {
                if (value != null && value != string.Empty)
                {
                    // The MemoryStream stays open because GDI+ needs the source stream for the
                    // life of an image made by Image.FromStream. Null and an empty string both
                    // clear the image, and text that is not valid Base64 makes
                    // Convert.FromBase64String throw FormatException.
                    base.Image = Image.FromStream(new MemoryStream(Convert.FromBase64String(value)));
                }
                else base.Image = null;
            }
        }

        public Image ImageEnabled
        {
            get
            {
                return _imageEnabled;
            }
            set
            {
                _imageEnabled = value;
                HPPictureBox_EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Image ImageDisabled
        {
            get
            {
                return _imageDisabled;
            }
            set
            {
                _imageDisabled = value;
                HPPictureBox_EnabledChanged(this, EventArgs.Empty);
            }
        }

        private bool UseED
        {
            get
            {
                return (_imageEnabled != null && _imageDisabled != null);
            }
        }

        /// <summary>
        /// Only while enabled and with both images set: mouse down shows ImageDisabled and mouse up
        /// restores ImageEnabled, so a disabled box stays on ImageDisabled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // If the mouse is down, show the disabled image
            if (UseED && Enabled)
            {
                base.Image = _imageDisabled;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // If the mouse is up, show the enabled image
            if (UseED && Enabled)
            {
                base.Image = _imageEnabled;
            }
            base.OnMouseUp(e);
        }
        
        #endregion
        
    }
}
