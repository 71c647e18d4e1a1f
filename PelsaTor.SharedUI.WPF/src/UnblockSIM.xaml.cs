/*
 * User control that loads its XAML content and, when its close button is clicked, closes whichever
 * window currently hosts it.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;
using PelsaTor.Common;
using System.Windows.Threading;
using PelsaTor.Resources.WPF;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for UnblockSIM.xaml
    /// </summary>
    public partial class UnblockSIM : UserControl
    {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public UnblockSIM()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow returns null when the control is not hosted in a window, so the
            // check skips closing in that case.
            var w = Window.GetWindow(this);
            if (null != w) w.Close();
        }
        #endregion
    }
}
