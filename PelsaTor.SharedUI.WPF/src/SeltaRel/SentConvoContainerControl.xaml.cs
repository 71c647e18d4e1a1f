using System.Windows;
using System.Windows.Controls;


namespace SeltaRel
{
    /// <summary>
    /// Sent Conversation Container Control - used to contain the Sent messages in the SMS Threads and gives us a better or unified UI 
    /// </summary>
    public partial class SentConvoContainerControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SentConvoContainerControl()
        {
            // The XAML triggers fade the hover layers in and out over 0.2 seconds on mouse enter
            // and leave.
            InitializeComponent();
        }

    }
}
