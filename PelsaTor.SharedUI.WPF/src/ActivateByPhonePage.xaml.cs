using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ActivateByPhonePage.xaml
    /// </summary>
    public partial class ActivateByPhonePage : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ActivateByPhonePage()
        {
            // Only loads the XAML; this page adds no code-behind logic of its own.
            InitializeComponent();
        }
    }


}
