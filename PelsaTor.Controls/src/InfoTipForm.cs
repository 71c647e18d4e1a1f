/*
 * A borderless, topmost popup that shows an optional caption, an optional image and a block of
 * text, sizes itself to fit them and then closes itself. Callers set Text, Caption, Image and, if
 * needed, MaxLength, and then call Show. Show skips empty text, runs AutoSizeForm, starts the
 * timer and moves focus to tbFake. OnPaint draws a rounded shadow rim and a window-coloured
 * interior, and clips the window to the outer path from CreateRoundedPath. The form closes when
 * the timer ticks or when the text area is clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    internal class InfoTipForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Wrap limit that AutoSizeForm uses while no MaxLength has been set.
        /// </summary>
        private const int DEFAULT_MAX_LEN = 200;

        private System.ComponentModel.IContainer components;

        public InfoTipForm()
        {
            InitializeComponent();
            TopMost = true;
        }

        /// <summary>
        /// Zero means unset, and MaxLength then reports DEFAULT_MAX_LEN, so the getter never
        /// returns 0.
        /// </summary>
        private int _MaxLength = 0;

        public int MaxLength
        {
            get
            {
                if (_MaxLength == 0)
                    return DEFAULT_MAX_LEN;
                return _MaxLength;
            }
            set
            {
                _MaxLength = value;
            }
        }

        /// <summary>
        /// This hides Form.Text, so it reads and writes the rich text box, not the window title.
        /// Null is stored as an empty string, and Show then skips the popup.
        /// </summary>
        public string Text
        {
            get
            {
                return rtbText.Text;
            }
            set
            {
                rtbText.Text = (value == null) ? "" : value;
            }
        }

        public Image Image
        {
            get
            {
                return _pictureBox.Image;
            }
            set
            {
                _pictureBox.Image = value;
            }
        }

        public string Caption
        {
            get
            {
                return _captionLabel.Text;
            }
            set
            {
                _captionLabel.Text = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LinearGradientBrush gradientBrush = new LinearGradientBrush(e.ClipRectangle, SystemColors.Window, SystemColors.Control, LinearGradientMode.Vertical);

            // The outer path reaches one pixel past every edge, so the ButtonShadow fill and the
            // Region cover the whole window. The inner path sits just inside it with a smaller
            // radius, which leaves a thin shadow rim around the window-coloured interior.
            GraphicsPath outsideRoundedPath = CreateRoundedPath(-1f, -1f, this.Width + 1, this.Height + 1, 6);
            GraphicsPath insideRoundedPath = CreateRoundedPath(0.3f, 0.3f, this.Width - 1, this.Height - 1, 5);

            e.Graphics.FillPath(SystemBrushes.ButtonShadow, outsideRoundedPath);
            e.Graphics.FillPath(SystemBrushes.Window, insideRoundedPath);
            e.Graphics.DrawPath(SystemPens.ControlDark, insideRoundedPath);

            // The Region is reset on every paint, so the window keeps its rounded outline after it
            // is resized.
            this.Region = new Region(outsideRoundedPath);
        }

        /// <summary>
        /// Sizes the form from its content. Without an image, the text moves to the picture's
        /// position. Without a caption, the picture and the top of the text move up to the
        /// caption's position. Only a non-empty caption adds height.
        /// </summary>
        public void AutoSizeForm()
        {
            // Room kept for the image. Without an image this shrinks to a 10x10 margin.
            Size PicSize = new Size(42, 42);
            Size CtlTitleSize;
            CtlTitleSize = new Size(0, 0);

            if (Image == null)
            {
                _pictureBox.Visible = false;
                rtbText.Location = _pictureBox.Location;
                PicSize = new Size(10, 10);
            }
            if (string.IsNullOrEmpty(Caption))
            {
                _captionLabel.Visible = false;
                _pictureBox.Location = _captionLabel.Location;
                rtbText.Location = new Point(rtbText.Location.X, _pictureBox.Location.Y);
            }
            else
            {
                CtlTitleSize = this.CreateGraphics().MeasureString(Caption, TorritixStyles.ContentTitleFont).ToSize();
            }

            Graphics gfx = CreateGraphics();

            SizeF SizeRtb = gfx.MeasureString(rtbText.Text, rtbText.Font);
            Int32 RtbNewWidth = (int)SizeRtb.Width + 1;
            // The text wraps when Left plus its single-line width passes MaxLength. Example:
            // MaxLength 200, Left 50 and text 300 wide give a wrap width of 150; the text is then
            // re-measured inside 150 by Height, and 4 is added.
            if (Left + RtbNewWidth > MaxLength)
            {
                RtbNewWidth = (Left < MaxLength) ? MaxLength - Left : MaxLength;
                SizeRtb = gfx.MeasureString(rtbText.Text, rtbText.Font,
                            new Size(RtbNewWidth, this.Height));
                RtbNewWidth = (int)SizeRtb.Width + 4;
            }

            rtbText.Size = new Size(RtbNewWidth + 10, (int)SizeRtb.Height + 3);

            // Width is the picture width plus the wider of the caption (caption + 10) and the text
            // box (text box + 10). Example: no image (10), no caption, text box 164 gives 10 + 174
            // = 184.
            Int32 PanelWidth = PicSize.Width + ((CtlTitleSize.Width - (PicSize.Width) > rtbText.Size.Width)
                                    ?
                                    +CtlTitleSize.Width
                                    + 10 :
                                    rtbText.Size.Width + 10
                                );

            // Height is the taller of the picture area and the text box, plus the caption height,
            // plus a 20-pixel margin.
            Int32 PanelHeight = ((PicSize.Height > rtbText.Size.Height)
                                    ?
                                    PicSize.Height
                                    :
                                    rtbText.Size.Height)
                                + CtlTitleSize.Height + 20;

            Size = new Size(PanelWidth, PanelHeight);
        }

        /// <summary>
        /// `new` hides Form.Show, so a call made through a Form reference skips the empty-text
        /// check, the sizing and the timer.
        /// </summary>
        public new void Show()
        {
            if (string.IsNullOrEmpty(rtbText.Text))
                return;    // Do not show

            AutoSizeForm();
            timer.Start();
            base.Show();
            // Focus goes to tbFake so the rich text box does not take the caret.
            tbFake.Focus();
        }

        private void rtbText_Enter(object sender, EventArgs e)
        {
            tbFake.Focus();         // Stop rich edit getting focus
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            Close();
        }

        private void rtbText_MouseClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds a closed clockwise outline starting at the top edge, with a quarter arc of
        /// diameter 2*radius at each corner (start angles 270, 0, 90 and 180). GraphicsPath joins
        /// the end of each segment to the start of the next with a straight line. Example: radius 6
        /// and width 300 put the top-right arc's box at X+288 to X+300.
        /// </summary>
        public static GraphicsPath CreateRoundedPath(float X, float Y, float width, float height, float radius)
        {
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddLine(X + radius, Y, X + width - radius * 2, Y); // Line
            roundedRect.AddArc(X + width - radius * 2, Y, radius * 2, radius * 2, 270,
            90); // Corner
            roundedRect.AddLine(X + width, Y + radius, X + width, Y + height - radius * 2); //
            // Line
            roundedRect.AddArc(X + width - radius * 2, Y + height - radius * 2, radius * 2, radius
            * 2, 0, 90); // Corner
            roundedRect.AddLine(X + width - radius * 2, Y + height, X + radius, Y + height); //
            // Line
            roundedRect.AddArc(X, Y + height - radius * 2, radius * 2, radius * 2, 90, 90); //
            // Corner
            roundedRect.AddLine(X, Y + height - radius * 2, X, Y + radius); // Line
            roundedRect.AddArc(X, Y, radius * 2, radius * 2, 180, 90); // Corner
            roundedRect.CloseFigure();

            return roundedRect;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TextBox tbFake;
        private System.Windows.Forms.Timer timer;
        private TorritixPictureBox _pictureBox;
        private TorritixLabel _captionLabel;
        private TorritixRichTextBox rtbText;

        /// <summary>
        /// The timer interval of 5000 ms is how long the popup stays open after Show. The click and
        /// Enter handlers on rtbText are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoTipForm));
            tbFake = new System.Windows.Forms.TextBox();
            timer = new System.Windows.Forms.Timer(components);
            _captionLabel = new TorritixLabel(components);
            _pictureBox = new TorritixPictureBox(components);
            rtbText = new TorritixRichTextBox(components);
            ((System.ComponentModel.ISupportInitialize)(_pictureBox)).BeginInit();
            SuspendLayout();
            // 
            // tbFake
            // 
            resources.ApplyResources(tbFake, "tbFake");
            tbFake.Name = "tbFake";
            // 
            // timer
            // 
            timer.Interval = 5000;
            timer.Tick += new System.EventHandler(timer_Tick);
            // 
            // _captionLabel
            // 
            resources.ApplyResources(_captionLabel, "_captionLabel");
            _captionLabel.BackColor = System.Drawing.SystemColors.Window;
            _captionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            _captionLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            _captionLabel.LabelType = LabelType.ContentTitle;
            _captionLabel.Name = "_captionLabel";
            _captionLabel.ShadowColor = System.Drawing.Color.DarkGray;
            // 
            // _pictureBox
            // 
            _pictureBox.ImageDisabled = null;
            _pictureBox.ImageEnabled = null;
            resources.ApplyResources(_pictureBox, "_pictureBox");
            _pictureBox.Name = "_pictureBox";
            _pictureBox.TabStop = false;
            // 
            // rtbText
            // 
            rtbText.BackColor = System.Drawing.SystemColors.Window;
            rtbText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            rtbText.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(rtbText, "rtbText");
            rtbText.Name = "rtbText";
            rtbText.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rtbText_MouseClick);
            rtbText.Enter += new System.EventHandler(this.rtbText_Enter);
            // 
            // InfoTipForm
            // 
            resources.ApplyResources(this, "$this");
            BackColor = System.Drawing.SystemColors.Window;
            Controls.Add(_captionLabel);
            Controls.Add(_pictureBox);
            Controls.Add(tbFake);
            Controls.Add(rtbText);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "InfoTipForm";
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(_pictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
