/*
 * Code-behind for SelectCarrierView; the constructor only loads the XAML-defined layout, and no
 * further behaviour lives here.
 */
using System.Windows.Controls;
using System.Windows;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for SelectCarrierView.xaml
    /// </summary>
    public partial class SelectCarrierView : UserControl
    {
        public SelectCarrierView()
        {
            this.InitializeComponent();
        }

    }
}
