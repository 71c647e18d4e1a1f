using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for SMS_Control.xaml
    /// </summary>
    public partial class SMS_Control : UserControl
    {

        /// <summary>
        /// Construcor
        /// </summary>
        public SMS_Control()
        {
            // Creates the SMS expander, which starts expanded as set in the XAML.
            this.InitializeComponent();
        }



    }
}
