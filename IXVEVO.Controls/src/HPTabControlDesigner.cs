namespace IXVEVO.Controls
{
    /// <summary>
    /// Design-time support of the HPTabControl, the same as the Torritix tab control's.
    /// </summary>
    public class HPTabControlDesigner : TorritixTabControlDesigner
    {
    }
}
