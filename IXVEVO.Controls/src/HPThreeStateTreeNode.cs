namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixThreeStateTreeNode.
    /// </summary>
    public class HPThreeStateTreeNode : TorritixThreeStateTreeNode
    {
    }
}
