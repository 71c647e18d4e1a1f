/*
 * A design-time designer for a panel-based tab page. It accepts only a TabControl as parent and
 * removes all resize handles while the page sits in a TabControl. When the panel has no border
 * style, it draws a dashed outline in a colour that contrasts with the background. Internal
 * wrapper methods let other code in the assembly call the protected drag-and-drop handlers.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace PelsaTor.Presentation
{
    public class TorritixTabPageDesigner : System.Windows.Forms.Design.ScrollableControlDesigner
    {
        public TorritixTabPageDesigner()
        {
            this.AutoResizeHandles = true;
        }

        public override bool CanBeParentedTo(IDesigner parentDesigner)
        {
            // Placement is refused when there is no parent designer or when the parent component
            // is not a TabControl.
            return ((parentDesigner != null) && (parentDesigner.Component is TabControl));
        }

        /// <summary>
        /// The glyph has empty bounds, so the page body offers no hit area of its own; OnSetCursor
        /// runs first so Cursor.Current is the designer's cursor.
        /// </summary>
        protected override ControlBodyGlyph GetControlGlyph(GlyphSelectionType selectionType)
        {
            this.OnSetCursor();
            return new ControlBodyGlyph(Rectangle.Empty, Cursor.Current, this.Control, this);
        }

        protected virtual void DrawBorder(Graphics graphics)
        {
            // The component is assumed to be a Panel, and the cast throws if it is not; Visible is
            // then checked so hidden pages get no border.
            Panel panel = (Panel)this.Component;
            if ((panel != null) && panel.Visible)
            {
                // BorderPen builds a new pen on each read, so the using block disposes it after
                // drawing.
                using (Pen borderPen = BorderPen)
                {
                    Rectangle clientRectangle = this.Control.ClientRectangle;
                    // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps
                    // the outline inside the client area: a 100x50 client gives a 99x49 rectangle
                    // that covers pixels 0 to 99.
                    clientRectangle.Width--;
                    clientRectangle.Height--;
                    graphics.DrawRectangle(borderPen, clientRectangle);
                }
            }
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            Panel panel = (Panel)this.Component;
            // The dashed outline appears only when the panel draws no border of its own, so page
            // edges stay visible in the designer.
            if (panel.BorderStyle == BorderStyle.None)
            {
                this.DrawBorder(pe.Graphics);
            }
            base.OnPaintAdornments(pe);
        }

        /// <summary>
        /// These internal methods forward to the protected drag handlers so that other code in the
        /// assembly can route drag events to this designer.
        /// </summary>
        internal void OnDragDropInternal(DragEventArgs de)
        {
            this.OnDragDrop(de);
        }

        internal void OnDragEnterInternal(DragEventArgs de)
        {
            this.OnDragEnter(de);
        }

        internal void OnDragLeaveInternal(EventArgs e)
        {
            this.OnDragLeave(e);
        }

        internal void OnDragOverInternal(DragEventArgs e)
        {
            this.OnDragOver(e);
        }

        internal void OnGiveFeedbackInternal(GiveFeedbackEventArgs e)
        {
            this.OnGiveFeedback(e);
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules selectionRules = base.SelectionRules;
                if (this.Control.Parent is TabControl)
                {
                    // All four sizeable flags are removed, so the page shows no resize handles
                    // while its parent is a TabControl.
                    selectionRules &= ~(SelectionRules.BottomSizeable | SelectionRules.TopSizeable | SelectionRules.RightSizeable | SelectionRules.LeftSizeable);
                }
                return selectionRules;
            }
        }

        /// <summary>
        /// Each read returns a new pen that the caller owns and must dispose.
        /// </summary>
        protected Pen BorderPen
        {
            get
            {
                // A dark background, with brightness below 0.5, gets a lighter dash colour, and
                // any other gets a darker one; black, with brightness 0, gets ControlPaint.Light.
                Color color = (this.Control.BackColor.GetBrightness() < 0.5) ? ControlPaint.Light(this.Control.BackColor) : ControlPaint.Dark(this.Control.BackColor);
                Pen pen = new Pen(color);
                pen.DashStyle = DashStyle.Dash;
                return pen;
            }
        }
    }
}
