namespace DemoSignalLevel.Themes
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Automation;

    /// <summary>
    /// Interaction logic for WlanSignalLevelTemplate.xaml
    /// </summary>
    public partial class SignalLevel : ResourceDictionary
    {
    }
}
