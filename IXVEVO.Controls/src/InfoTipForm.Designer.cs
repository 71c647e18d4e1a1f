using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    internal class InfoTipForm : Form
    {
        private const int DEFAULT_MAX_LEN = 200;
        private int _MaxLength = 0;
        private System.Windows.Forms.TextBox tbFake;
        private HPRichTextBox rtbText;
        private Timer timer;
        private HPPictureBox _pictureBox;
        private HPLabel _captionLabel;           
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public InfoTipForm()
        {
            InitializeComponent();
            this.TopMost = true;
        }

        public int MaxLength
        {
            get
            {                
                if (_MaxLength == 0) 
                    return DEFAULT_MAX_LEN;
                else 
                    return this._MaxLength;
            }
            set
            {
                this._MaxLength = value;
            }
        }
         

        public string Text
        {
            get { return rtbText.Text; }
            set 
            {
                if (value == null) rtbText.Text = ""; else rtbText.Text = value;
            }
        }

        public Image Image
        {
            get { return _pictureBox.Image; }
            set { _pictureBox.Image = value; }
        }

        public string Caption
        {
            get { return _captionLabel.Text; }
            set { _captionLabel.Text = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {   
            GraphicsPath backpath = CreateRoundedPath(-1, -1, this.Width + 1, this.Height + 1, 6);
            GraphicsPath forepath = CreateRoundedPath(0.3f, 0.3f, this.Width - 1, this.Height - 1, 5);
            e.Graphics.FillPath(SystemBrushes.ButtonShadow, backpath);
            e.Graphics.FillPath(SystemBrushes.Window, forepath);
            e.Graphics.DrawPath(SystemPens.ControlDark, forepath);

            this.Region = new Region(backpath);
        }

        public void AutoSizeForm()
        {   Size picSize = new Size(42, 42);
            Size titleSize = new Size();
            if (Image == null) 
            {
                _pictureBox.Visible = false;
                rtbText.Location = _pictureBox.Location;
                picSize = new Size(10, 10);
            }
            if (String.IsNullOrEmpty(Caption)) 
            {
                _captionLabel.Visible = false;
                _pictureBox.Location = _captionLabel.Location;
                rtbText.Location = new Point(rtbText.Location.X, _pictureBox.Location.Y);
            }
            else
            {
                titleSize = this.CreateGraphics().MeasureString(this.Caption, SeltaRel.ContentTitleFont).ToSize();
            }

            Graphics g = this.CreateGraphics();
            try
            {
                SizeF s = g.MeasureString(rtbText.Text, rtbText.Font);
                int width = (int)s.Width+1;
                if (this.Left + width > MaxLength)
                {
                    width = MaxLength - this.Left > 0 ? MaxLength - this.Left : Math.Min(width, MaxLength);
                    s = g.MeasureString(rtbText.Text, rtbText.Font, new Size(width, this.Height));
                    width = (int)s.Width+4;
                }
                rtbText.Size = new Size(width+10, (int)s.Height+3);

                int formWidth = picSize.Width + 
                        (titleSize.Width - picSize.Width > rtbText.Size.Width ? titleSize.Width : rtbText.Size.Width) + 10;
                int formHeight = (picSize.Height > rtbText.Size.Height ? picSize.Height : rtbText.Size.Height) +
                        titleSize.Height + 20;
                this.Size = new Size(formWidth, formHeight);
            }
            finally
            {
                if (g != null) g.Dispose();
            }

        }

        public new void Show()
        {   if (String.IsNullOrEmpty(rtbText.Text)) return;
            AutoSizeForm();
            timer.Start();
            base.Show();
            tbFake.Focus();
        }

        /// <summary>
        /// Handle focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rtbText_Enter(object sender, EventArgs e)
        {
            tbFake.Focus();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            Close();
        }

        private void rtbText_MouseClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        public static GraphicsPath CreateRoundedPath(float X, float Y, float width, float height, float radius)
        {
            GraphicsPath graphPath = new GraphicsPath();
            graphPath.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            graphPath.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            graphPath.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            graphPath.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            graphPath.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            graphPath.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            graphPath.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            graphPath.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            graphPath.CloseFigure();
            return graphPath;
        }
    

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoTipForm));
            this.tbFake = new System.Windows.Forms.TextBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this._captionLabel = new HPLabel(this.components);
            this._pictureBox = new HPPictureBox(this.components);
            this.rtbText = new HPRichTextBox(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tbFake
            // 
            resources.ApplyResources(this.tbFake, "tbFake");
            this.tbFake.Name = "tbFake";
            // 
            // timer
            // 
            this.timer.Interval = 5000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // _captionLabel
            // 
            resources.ApplyResources(this._captionLabel, "_captionLabel");
            this._captionLabel.BackColor = System.Drawing.SystemColors.Window;
            this._captionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._captionLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this._captionLabel.LabelType = IXVEVO.Controls.LabelType.ContentTitle;
            this._captionLabel.Name = "_captionLabel";
            this._captionLabel.ShadowColor = System.Drawing.Color.DarkGray;
            // 
            // _pictureBox
            // 
            this._pictureBox.ImageDisabled = null;
            this._pictureBox.ImageEnabled = null;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // rtbText
            // 
            this.rtbText.BackColor = System.Drawing.SystemColors.Window;
            this.rtbText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbText.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.rtbText, "rtbText");
            this.rtbText.Name = "rtbText";
            this.rtbText.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rtbText_MouseClick);
            this.rtbText.Enter += new System.EventHandler(this.rtbText_Enter);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._captionLabel);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this.tbFake);
            this.Controls.Add(this.rtbText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InfoTipForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
       
    }
}
