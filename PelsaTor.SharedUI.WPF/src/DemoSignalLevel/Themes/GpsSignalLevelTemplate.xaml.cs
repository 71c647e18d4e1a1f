using System.Windows;

namespace DemoSignalLevel.Themes
{
    /// <summary>
    /// Has no members; the class only gives the XAML resource dictionary a code-behind type.
    /// </summary>
    public partial class GpsSignalLevelTemplate : ResourceDictionary
    {
    }
}
