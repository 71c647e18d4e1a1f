/*
 * Event data carrying one three-state tree node, fixed at construction and exposed read-only.
 */
using System;
namespace IXVEVO.Controls
{
	
	/// <summary>
	/// Summary description for HPThreeStateTreeCheckStateChangedArgs.
	/// </summary>
	public class HPThreeStateTreeCheckStateChangedArgs : EventArgs
	{
		private HPThreeStateTreeNode node;
		/// <summary>
		/// The node is stored without a null check, so a null argument comes back from Node as
		/// null.
		/// </summary>
		public HPThreeStateTreeCheckStateChangedArgs(HPThreeStateTreeNode _node)
		{
			node = _node;
		}
		public HPThreeStateTreeNode Node
		{
			get { return node; }
		}
	}
}
