/*
 * Process-wide tooltip that forwards its settings to one lazily created InfoTipForm and shows it
 * at a given point or above the mouse pointer, nudged to stay on screen. The form is rebuilt on
 * demand once it has been disposed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    public class InfoTip
    {
        private InfoTipForm tipForm;
        private static InfoTip infoTip;


        private InfoTip()
        {

        }

        public static InfoTip Instance
        {
            get
            {
                if (infoTip == null) infoTip = new InfoTip();
                return infoTip;
            }
        }

        private InfoTipForm TipForm
        {
            get
            {
                // Closing a form shown with Show disposes it, so the next access builds a fresh
                // one and earlier Text, Image, MaxLength and Caption values are gone.
                if (tipForm == null || tipForm.IsDisposed)
                    tipForm = new InfoTipForm();
                return tipForm;
            }
        }

        public string Text
        {
            set { TipForm.Text = value; }
        }

        public Image Image
        {
            set { TipForm.Image = value; }
        }

        public int MaxLength
        {
            set { TipForm.MaxLength = value; }
        }

        public string Caption
        {
            set { TipForm.Caption = value; }
        }

        public void ShowAtPoint(Point p)
        {
            p = FitPointToScreen(p);
            TipForm.Location = p;

            TipForm.Show();
            // Added it to be properly located
            TipForm.BringToFront();
        }

        public void ShowAtMousePos()
        {
            // Sizing first keeps the width and height used below current.
            TipForm.AutoSizeForm();

            Point p = Control.MousePosition;
            p = FitPointToScreen(p);
            TipForm.Left = p.X;
            TipForm.Top = p.Y - TipForm.Height - 10;
            TipForm.Show();
            // Added it to be properly located
            TipForm.BringToFront();
            
        }

        /// <summary>
        /// Example: screen right 1920, tip 300 wide, X 1800 gives 2100 &gt; 1920, so X becomes
        /// 1617. If Y minus the height is below zero, Y moves down one height: Y 50, height 80
        /// gives 130, then ShowAtMousePos sets Top to 40.
        /// </summary>
        private Point FitPointToScreen(Point p)
        {
            Rectangle scr = Screen.GetBounds(p);
            if (p.X + TipForm.Width > scr.Right)
                p.X = scr.Right - TipForm.Width - 3;
            if (p.Y - TipForm.Height < 0)
                p.Y += TipForm.Height;
            return p;
        }

        public void Close()
        {
            if (tipForm != null && !tipForm.IsDisposed && tipForm.Visible)
                tipForm.Close();
        }

    }
}
