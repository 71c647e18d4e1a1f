using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Designer for a tab page. Inside a TabControl its sizing is locked, and a dashed outline is
    /// painted while the page has no border.
    /// </summary>
    public class HPTabPageDesigner : ScrollableControlDesigner
    {
        #region Constructor
        public HPTabPageDesigner()
            : base()
        {
            AutoResizeHandles = true;
        }
        #endregion

        #region Public Methods Override(s)
        public override bool CanBeParentedTo(IDesigner parentDesigner)
        {
            // A page with no parent designer is refused; otherwise only a TabControl may host it.
            if (parentDesigner == null)
            {
                return false;
            }

            return parentDesigner.Component is TabControl;
        }

        #endregion

        #region Protected Methods(s)
        /// <summary>
        /// Called by host to retrieve the glyph that corresponds to the passed in behavior and selection type.
        /// </summary>
        /// <param name="selectionType">
        /// Determines which selection type to return.
        /// </param>
        /// <returns>
        /// This retrieves the glyph for selection. 
        /// </returns>
        protected override ControlBodyGlyph GetControlGlyph(GlyphSelectionType selectionType)
        {
            // We are overriding this so that we can set ourselves to 
            // the correct cursor.  This way we will get the nice "Arrow"
            // cursor when the TabPage is in focus.
            OnSetCursor();
            // OnSetCursor runs first so that Cursor.Current already holds the cursor this glyph
            // should carry.
            return new ControlBodyGlyph(Rectangle.Empty, Cursor.Current, Control, this);
        }

        /// <summary>
        /// Draws a dashed border around the visible panel.
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void DrawBorder(Graphics graphics)
        {
            Panel panel = (Panel)Component;

            if ((panel != null) && panel.Visible)
            {
                // BorderPen makes a new pen on every read, so this method owns it and disposes it
                // after drawing.
                Pen pen = BorderPen;
                Rectangle rect = Control.ClientRectangle;
                // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the
                // right and bottom edges visible. For example, a 200x100 client area is drawn as a
                // 199x99 rectangle on pixels 0..199 and 0..99.
                rect.Width -= 1;
                rect.Height -= 1;
                graphics.DrawRectangle(pen, rect);
                pen.Dispose();
            }
        }

        /// <summary>
        /// Overridden so that we can draw our border when the panel has no border.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            Panel panel = (Panel)Component;

            // A page with its own border needs no design-time outline.
            if (panel.BorderStyle == BorderStyle.None)
            {
                DrawBorder(pe.Graphics);
            }

            base.OnPaintAdornments(pe);
        }
        #endregion

        #region internal Methods
        /// <summary>
        /// Exposes the OnDragDrop method internally
        /// </summary>
        /// <param name="de">DragEventArgs</param>
        internal void OnDragDropInternal(DragEventArgs de)
        {
            OnDragDrop(de);
        }

        /// <summary>
        /// Exposes the OnDragEnter method internally
        /// </summary>
        /// <param name="de">DragEventArgs</param>
        internal void OnDragEnterInternal(DragEventArgs de)
        {
            OnDragEnter(de);
        }

        /// <summary>
        /// Exposes the OnDragLeave method internally
        /// </summary>
        /// <param name="e">EventArgs</param>
        internal void OnDragLeaveInternal(EventArgs e)
        {
            OnDragLeave(e);
        }

        /// <summary>
        /// Exposes the OnDragOver method internally
        /// </summary>
        /// <param name="e">DragEventArgs</param>
        internal void OnDragOverInternal(DragEventArgs e)
        {
            OnDragOver(e);
        }

        /// <summary>
        /// Exposes the OnGiveFeedback method internally
        /// </summary>
        /// <param name="e">GiveFeedbackEventArgs</param>
        internal void OnGiveFeedbackInternal(GiveFeedbackEventArgs e)
        {
            OnGiveFeedback(e);
        }
        #endregion

        #region Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules selectionRules = base.SelectionRules;
                // Inside a TabControl all four edge-sizing flags are cleared and the other base
                // rules are kept. Elsewhere the base rules apply unchanged.
                if (Control.Parent is TabControl)
                {
                    // lock the sizing of the panel inside the TabControl
                    selectionRules &= ~(SelectionRules.LeftSizeable | SelectionRules.TopSizeable | SelectionRules.BottomSizeable | SelectionRules.RightSizeable);
                }
                return selectionRules;
            }
        }

        /// <summary>
        /// This creates a dashed pen that's based on the backcolor of the control.  If the backcolor
        /// is light, we take a darker color, if the backcolor is dark we use a
        /// lighter color.  This is to make sure it shows up no matter what color the control is.
        /// </summary>
        protected Pen BorderPen
        {
            get
            {
                // Brightness runs from 0 to 1. Backgrounds below 0.5 get a lighter outline and the
                // rest a darker one, so the dashes contrast with the back color.
                Color borderColor = ((Control.BackColor.GetBrightness() < 0.5) ? ControlPaint.Light(Control.BackColor) : ControlPaint.Dark(Control.BackColor));
                // The caller owns the returned pen and must dispose it.
                Pen pen = new Pen(borderColor);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                return pen;
            }
        }
        #endregion
    }
}
