using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ListDiagnosticsControl.xaml
    /// </summary>
    public partial class ListDiagnosticsControl : UserControlWithHelp
    {
        public ListDiagnosticsControl()
        {
            InitializeComponent();
        }

        private void SortableListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Sized once on load: a grid of 500 with a fixed column of 120 gives 370; later
            // resizes don't update it.
            this._sizibleColumn.Width = this._grid.ActualWidth - this._fixedColumn.ActualWidth - 10;
        }
    }
}
