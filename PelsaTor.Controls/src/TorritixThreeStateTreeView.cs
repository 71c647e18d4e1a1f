/*
 * Shows a tree whose nodes each draw one of three check images. A click on a node's text or image
 * switches it between Checked and UnChecked. The new state is copied to all descendants, then each
 * ancestor is worked out again from its children. CheckStateChanged fires for each ancestor that
 * changes and then for the clicked node. Node text is owner-drawn so that right-to-left layout can
 * be offset using anyExpanded. The Text property converts digits through SMFormatProviders on the
 * way in and the way out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;
using System.Collections.Generic;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// A tree view that draws a check image for each node in three states. Every node must be a
    /// TorritixThreeStateTreeNode, because the loops and the click handler cast to it and would
    /// throw otherwise.
    /// </summary>
    public class TorritixThreeStateTreeView : TreeView
    {
        /// <summary>
        /// Loaded with NotChecked, Checked and Indeterminate at indexes 0, 1 and 2, which the
        /// node's State setter selects by casting its value to int.
        /// </summary>
        private readonly ImageList images;
        private bool readOnly;
        private bool anyExpanded;
        /// <summary>
        /// Backing delegate for CheckStateChanged. The accessors lock on this control, but the
        /// event is raised without the lock.
        /// </summary>
        private CheckStateChangedHandler t;

        public event CheckStateChangedHandler CheckStateChanged
        {
            add
            {
                lock (this)
                {
                    t += value;
                }
            }
            remove
            {
                lock (this)
                {
                    t -= value;
                }
            }
        }

        public TorritixThreeStateTreeView()
        {
            // OwnerDrawText leaves lines, plus-minus glyphs and images to the system, and
            // OnDrawNode draws only the text.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            Font = TorritixStyles.ValueLabelFont;
            images = new ImageList();
            images.ImageSize = new Size(14, 14);
            images.Images.Add(Properties.Resources.NotChecked);
            images.Images.Add(Properties.Resources.Checked);
            images.Images.Add(Properties.Resources.Indeterminate);
            ImageList = images;
        }

        public bool AnyChecked
        {
            get
            {
                // Stops at the first hit. An empty tree gives false.
                foreach (TorritixThreeStateTreeNode Node in Nodes)
                {
                    if (AnyNodeChecked(Node))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public List<TorritixThreeStateTreeNode> CheckedNodes
        {
            get
            {
                // Builds a new list on each read, in depth-first pre-order. Indeterminated nodes
                // are left out.
                List<TorritixThreeStateTreeNode> result = new List<TorritixThreeStateTreeNode>();
                foreach (TorritixThreeStateTreeNode n in Nodes)
                {
                    result.AddRange(GetCheckedNodes(n));
                }

                return result;
            }
        }

        private List<TorritixThreeStateTreeNode> GetCheckedNodes(TorritixThreeStateTreeNode node)
        {
            List<TorritixThreeStateTreeNode> result = new List<TorritixThreeStateTreeNode>();
            if (node.State == NodeCheckState.Checked)
            {
                // A node is added before its children, so a Checked root with one Checked child
                // gives [root, child].
                result.Add(node);
            }
            foreach (TorritixThreeStateTreeNode n in node.Nodes)
            {
                result.AddRange(GetCheckedNodes(n));
            }
            return result;
        }

        private bool AnyNodeChecked(TorritixThreeStateTreeNode node)
        {
            // Indeterminated counts as checked here, unlike in CheckedNodes.
            if (node.State == NodeCheckState.Checked || node.State == NodeCheckState.Indeterminated)
            {
                return true;
            }

            foreach (TorritixThreeStateTreeNode tn in node.Nodes)
            {
                if (AnyNodeChecked(tn))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            // Only stops mouse toggling. States set in code still change.
            set { readOnly = value; }
        }

        /// <summary>
        /// String to keep original System defined "Native" digits
        /// </summary>
        string _text;

        /// <summary>
        /// Original Text Property -  Overrides original by renaming it as "new"
        /// </summary>
        public new virtual string Text
        {
            get
            {
                // Runs the conversion on the UI thread through Invoke when called from another
                // thread, then returns the field it filled in.
                if (InvokeRequired == false)
                {
                    GetArabicText();
                }
                else
                {
                    Invoke((MethodInvoker)delegate { GetArabicText(); });
                }

                return _text;
            }
            set
            {
                // Writing base.Text raises OnTextChanged, which converts the digits.
                base.Text = value;
            }
        }

        /// <summary>
        /// Get Native Language
        /// </summary>
        void GetArabicText()
        {
            // Formats base.Text through the provider and stores it in _text for the Text getter.
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        /// <summary>
        /// Intialization: Flag to tell if string ever changed by me
        /// </summary>
        bool _isProviderChangingText = false;

        protected override void OnTextChanged(EventArgs e)
        {
            // Assigning base.Text inside this handler raises it again. The flag makes that nested
            // call skip both the conversion and base.OnTextChanged, so listeners get one event,
            // after conversion. A disposed control raises none.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            // anyExpanded is read only by the right-to-left offset in DrawThreeStateNode.
            anyExpanded = true;
            base.OnAfterExpand(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            anyExpanded = false;
            // Recomputed from top-level nodes only. An expanded node deeper down does not keep the
            // flag true.
            foreach (TreeNode n in Nodes)
            {
                if (n.IsExpanded)
                {
                    anyExpanded = true;
                }
            }
            base.OnAfterCollapse(e);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Uses the control font, black text and no right-hand image. Derived classes can call
            // DrawThreeStateNode with their own arguments.
            DrawThreeStateNode(e, Font, Brushes.Black, null);
        }

        protected void DrawThreeStateNode(DrawTreeNodeEventArgs e, Font font, Brush brush, Image rightImage)
        {
            if (brush == null)
            {
                brush = Brushes.Black;
            }
            if (font == null)
            {
                font = this.Font;
            }
            TorritixThreeStateTreeNode dtsNode = e.Node as TorritixThreeStateTreeNode;
            if (dtsNode != null && !dtsNode.Enabled)
            {
                // A disabled node is drawn gray even when the caller passes a brush.
                brush = Brushes.Gray;
            }
            // Raises the DrawNode event before the text is drawn.
            base.OnDrawNode(e);
            int forwardingAdjustment = 0;
            if (CheckBoxes)
            {
                forwardingAdjustment += 3;
            }

            int left = 0;
            SizeF sfSize;            

            if (!RightToLeftLayout)
            {
                left = e.Bounds.Left + forwardingAdjustment;
            }
            else
            {
                forwardingAdjustment += 3;
                if ((e.Node.Parent == null || e.Node.Parent.IsExpanded == false) && !anyExpanded)
                {
                    // Right-to-left example: Width 200, Bounds Left 20 and Width 60, level 1, no
                    // checkboxes. The adjustment is 3, so left = 200 − 20 − 6 − 60 = 114. When the
                    // parent or any top-level node is expanded, the next branch subtracts another
                    // 15, giving 99.
                    left = this.Width - e.Bounds.Left - forwardingAdjustment * (e.Node.Level + 1) - e.Bounds.Width;
                }
                else
                {
                    left = this.Width - e.Bounds.Left - forwardingAdjustment * (e.Node.Level + 1) - e.Bounds.Width - 15;
                }
            }

            e.Graphics.DrawString(e.Node.Text, font, brush, left, e.Bounds.Top);


            sfSize = e.Graphics.MeasureString(e.Node.Text, font);
            // Gap before the right-hand image: 7 plus the adjustment, plus 12 more with
            // checkboxes.
            int forwarding = forwardingAdjustment + 7;
            if (CheckBoxes)
            {
                forwarding += 12;
            }
     
            if (rightImage != null)
            {
                int w = 0;
                if (!RightToLeftLayout)
                {
                    // Left-to-right: text 80, image 16, Indent 19, level 0 and forwarding 7 give x
                    // = 122. The x comes from the text width and indent rather than Bounds.Left.
                    w = (int)sfSize.Width + rightImage.Width + Indent * (e.Node.Level + 1) + forwarding;
                }
                else
                {
                    w = left - (rightImage.Width + Indent * (e.Node.Level + 1) + forwarding);
                }

                // Centres the image vertically. With Bounds Top 40, Bottom 60 and image height 14,
                // h = 43.
                int h = e.Bounds.Top + (e.Bounds.Bottom - e.Bounds.Top - rightImage.Height) / 2;
                e.Graphics.DrawImage(rightImage, new Point(w, h));
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (readOnly)
            {
                return;
            }

            TorritixThreeStateTreeNode node = (TorritixThreeStateTreeNode)GetNodeAt(e.X, e.Y);
            // GetNodeAt returns null over empty space, and disabled nodes ignore clicks.
            if (node == null || !node.Enabled)
            {
                return;
            }

            int imageWidth = ImageList.ImageSize.Width;
            // Widens the hit area leftward by the image width so clicking the check image also
            // toggles. With Left 40, Width 60 and image width 14, x from 26 to 99 hits.
            Rectangle r = new Rectangle(new Point(node.Bounds.Left - imageWidth, node.Bounds.Top), new Size(node.Bounds.Width + imageWidth, node.Bounds.Height));
            if (r.Contains(e.X, e.Y))
            {
                ProcessStateChange(node);
            }
        }

        private void ProcessStateChange(TorritixThreeStateTreeNode Node)
        {
            // note: we do not support the intermediate case
            if (Node.State == NodeCheckState.UnChecked || Node.State == NodeCheckState.Indeterminated)
            {
                // An Indeterminated node becomes Checked, so each click gives one of the two plain
                // states.
                Node.State = NodeCheckState.Checked;
            }
            else
            {
                Node.State = NodeCheckState.UnChecked;
            }

            // Children first, then ancestors, which read the clicked node's new state. The clicked
            // node's own event is raised last, after every ancestor's event.
            CheckChildren(Node);
            CheckParent(Node);
            if (t != null)
            {
                t(this, new TorritixThreeStateTreeCheckStateChangedArgs(Node));
            }
        }

        /// <summary>
        /// Sets the parent from its children: Checked if every child is Checked, UnChecked if no
        /// child is Checked or Indeterminated, otherwise Indeterminated. An Indeterminated child
        /// clears both flags. The event fires only on an actual change, and the walk continues
        /// up to the root.
        /// </summary>
        private void CheckParent(TorritixThreeStateTreeNode node)
        {
            if (node == null || node.Parent == null)
            {
                return;
            }
            bool allChecked = true;
            bool allUnchecked = true;

            // Stops early once the children are known to be mixed. For example, one Checked and
            // one UnChecked sibling clear both flags, and the parent becomes Indeterminated.
            foreach (TorritixThreeStateTreeNode tn in node.Parent.Nodes)
            {
                if (tn.State == NodeCheckState.UnChecked || tn.State == NodeCheckState.Indeterminated)
                {
                    allChecked = false;
                }
                if (tn.State != NodeCheckState.UnChecked)
                {
                    allUnchecked = false;
                }

                if (!allUnchecked && !allChecked)
                {
                    break;
                }
            }

            if (allChecked && (node.Parent as TorritixThreeStateTreeNode).State != NodeCheckState.Checked)
            {
                (node.Parent as TorritixThreeStateTreeNode).State = NodeCheckState.Checked;
                if (t != null)
                {
                    t(this, new TorritixThreeStateTreeCheckStateChangedArgs(node.Parent as TorritixThreeStateTreeNode));
                }
            }
            else if (allUnchecked && (node.Parent as TorritixThreeStateTreeNode).State != NodeCheckState.UnChecked)
            {
                (node.Parent as TorritixThreeStateTreeNode).State = NodeCheckState.UnChecked;
                if (t != null)
                {
                    t(this, new TorritixThreeStateTreeCheckStateChangedArgs(node.Parent as TorritixThreeStateTreeNode));
                }
            }
            else if ((node.Parent as TorritixThreeStateTreeNode).State != NodeCheckState.Indeterminated)
            {
                (node.Parent as TorritixThreeStateTreeNode).State = NodeCheckState.Indeterminated;
                if (t != null)
                {
                    t(this, new TorritixThreeStateTreeCheckStateChangedArgs(node.Parent as TorritixThreeStateTreeNode));
                }
            }

            CheckParent((node.Parent as TorritixThreeStateTreeNode));
        }

        private void CheckChildren(TorritixThreeStateTreeNode node)
        {
            if (node == null)
            {
                return;
            }
            foreach (TorritixThreeStateTreeNode tn in node.Nodes)
            {
                // Writes through the State setter so images update. No event is raised for
                // descendants.
                tn.State = node.State;
                CheckChildren(tn);
            }
        }
    }
}
