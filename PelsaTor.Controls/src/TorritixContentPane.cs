/*
 * A pane that shows one child user control at a time, docked to fill the pane, and swaps the old
 * child out when a new one is assigned.
 */
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    public class TorritixContentPane : TorritixUserControl
    {
        private TorritixUserControl childControl;

        [Category("Appearance")]
        public TorritixUserControl ChildControl
        {
            get { return childControl; }
            set
            {
                // Assigning the current child again returns at once, so it is neither notified of
                // closing nor removed and re-added.
                if (childControl == value)
                {
                    return;
                }

                if (childControl != null)
                {
                    // An outgoing child of this level type gets OnPageClosing before it is
                    // removed; the setter removes it from Controls but does not dispose it.
                    if (childControl is TorritixControl_Level1_wQT)
                    {
                        ((TorritixControl_Level1_wQT)childControl).OnPageClosing();
                    }
                    this.Controls.Remove(childControl);
                }
                childControl = value;
                if (childControl != null)
                {
                    childControl.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.Controls.Add(childControl);
                    childControl.Visible = true;
                    childControl.Focus();
                }
            }
        }
    }
}
