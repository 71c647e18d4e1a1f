namespace PelsaTor.SharedUI.WPF
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Base control for log views, styled by its default style.
    /// </summary>
    public class BaseLog : UserControl
    {
        /// <summary>
        /// Initializes static members of the BaseLog class.
        /// </summary>
        static BaseLog()
        {
            // Makes WPF look up the default style keyed by BaseLog rather than the one for
            // UserControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseLog), new FrameworkPropertyMetadata(typeof(BaseLog)));
        }
    }
}
