namespace PelsaTor.Common
{
    /// <summary>
    /// WindowsFoundationLibrary
    /// </summary>
    public enum WindowsFoundationLibrary
    {
        /// <summary>
        /// Windows Communication Foundation
        /// </summary>
        WCF,

        /// <summary>
        /// Windows Presentation Foundation
        /// </summary>
        WPF,

        /// <summary>
        /// Windows Workflow Foundation
        /// </summary>
        WF,

        /// <summary>
        /// Windows CardSpace
        /// </summary>
        CardSpace
    }
}
