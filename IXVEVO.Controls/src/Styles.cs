using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Look of the labels of the "##" diagnostics dialogs: the flat style the HP label sets and the
    /// label's default shadow colour.
    /// </summary>
    public static class Styles
    {
        public static readonly FlatStyle WWANDIAGNOSTICS_DEFAULT_FLATSTYLE = FlatStyle.Flat;
        public static readonly Color WWANDIAGNOSTICS_DEFAULT_COLOR = Color.DarkGray;
    }
}
