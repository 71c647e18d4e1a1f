namespace DemoSignalLevel.Themes
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Automation;

    /// <summary>
    /// Interaction logic for BluetoothSignalLevelTemplate.xaml
    /// </summary>
    public partial class BluetoothSignalLevelTemplate : ResourceDictionary
    {
    }
}
