namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Declares enumeration for possible types of MessageBox
    /// </summary>
    public enum MessageBoxTypeEnum
    {
        /// <summary>
        /// Every message box shown is one of these four kinds.
        /// </summary>
        Help,
        Attention,
        Error,
        Information,
        ALERT = Attention,
        Warning = Attention,
        INFORMATION = Information
    }
}
