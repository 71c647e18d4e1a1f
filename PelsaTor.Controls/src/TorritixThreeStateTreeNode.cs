/*
 * Adds a three-state check value and an enabled flag to a tree node. The value's integer also
 * picks the node's image, and the enabled flag passes down to every descendant. A separate
 * event-args class carries the node whose state changed.
 */
using System;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public class TorritixThreeStateTreeCheckStateChangedArgs : EventArgs
    {
        TorritixThreeStateTreeNode node;
        public TorritixThreeStateTreeCheckStateChangedArgs(TorritixThreeStateTreeNode _node)
        {
            node = _node;
        }
        public TorritixThreeStateTreeNode Node
        {
            get
            {
                return node;
            }
        }
    }

    public class TorritixThreeStateTreeNode : TreeNode
    {
        private NodeCheckState state;
        private bool enabled = true;

        public TorritixThreeStateTreeNode()
        {
            InitState();
        }

        public TorritixThreeStateTreeNode(string text) : base(text) 
        {
            InitState();
        }

        public TorritixThreeStateTreeNode(string text, TorritixThreeStateTreeNode[] children) : base(text, children) 
        {
            InitState();
        }

        public NodeCheckState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                // The enum's integer picks the image, so its order must match the image order the
                // owning view loads.
                ImageIndex = (int)value;
                SelectedImageIndex = (int)value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                // Sets every descendant recursively through this same setter. The cast throws if
                // any child is a plain TreeNode.
                foreach (TorritixThreeStateTreeNode node in Nodes)
                {
                    node.Enabled = value;
                }
            }
        }

        private void InitState()
        {
            // Goes through the State setter, so the image indexes start at the UnChecked image as
            // well.
            State = NodeCheckState.UnChecked;
        }
    }
}
