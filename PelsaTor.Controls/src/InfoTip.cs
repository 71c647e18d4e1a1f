/*
 * Shows one shared pop-up window holding text, an image and a caption, created lazily and created
 * again after it has been disposed. Callers set content through write-only properties that pass
 * each value straight to the window, then call a show method, which first moves the point so the
 * window stays on screen.
 */
using System.Drawing;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Class that represents "tool tip" window used to show value of stat
    /// </summary>
    public class InfoTip
    {
        InfoTipForm tipForm;
        static InfoTip infoTip;

        private InfoTip() { }

        /// <summary>
        /// Singleton that returns single instance of object this class represents
        /// </summary>
        public static InfoTip Instance
        {
            get
            {
                if (infoTip == null)
                {
                    // Created on first use. No lock guards this check.
                    infoTip = new InfoTip();
                }
                return infoTip;
            }
        }

        private InfoTipForm TipForm
        {
            get
            {
                // A closed form is disposed, so the next access after Close() builds a fresh
                // window, which starts without any earlier Text, Image or Caption.
                if (tipForm == null || tipForm.IsDisposed)
                {
                    tipForm = new InfoTipForm();
                }
                return tipForm;
            }
        }

        public string Text
        {
            set
            {
                this.TipForm.Text = value;
            }
        }

        public Image Image
        {
            set
            {
                this.TipForm.Image = value;
            }
        }

        public int MaxLength
        {
            set
            {
                this.TipForm.MaxLength = value;
            }
        }

        public string Caption
        {
            set
            {
                TipForm.Caption = value;
            }
        }



        public void ShowAtPoint(Point p)
        {
            // The point is used as the top-left corner, and the window is not resized first.
            p = FitPointToScreen(p);
            TipForm.Location = p;
            TipForm.Show();
            TipForm.BringToFront();
        }

        public void ShowAtMousePos()
        {
            // The window is resized before measuring, so the Width and Height used below match the
            // new content.
            TipForm.AutoSizeForm();
            Point p = System.Windows.Forms.Control.MousePosition;
            p = FitPointToScreen(p);
            TipForm.Left = p.X;
            // Places the window 10 pixels above the cursor. For example, cursor Y 50 and Height
            // 100 gives fitted Y 150 and Top 40.
            TipForm.Top = p.Y - TipForm.Height - 10;
            TipForm.Show();
            TipForm.BringToFront();
        }

        private Point FitPointToScreen(Point p)
        {
            Rectangle screenSize = System.Windows.Forms.Screen.GetBounds(p);
            // Right edge: screen Right 1920, Width 300 and X 1800 gives X 1617, leaving a 3-pixel
            // margin.
            if (p.X + TipForm.Width > screenSize.Right)
            {
                p.X = screenSize.Right - TipForm.Width - 3;
            }
            // The top test compares against 0, not the screen's own Top.
            if (p.Y - TipForm.Height < 0)
            {
                p.Y = p.Y + TipForm.Height;
            }
            return p;
        }

        public void Close()
        {
            // Reads the field rather than TipForm, so closing never creates a form.
            if (tipForm != null && !tipForm.IsDisposed && tipForm.Visible)
            {
                tipForm.Close();
            }
        }
    }
}
