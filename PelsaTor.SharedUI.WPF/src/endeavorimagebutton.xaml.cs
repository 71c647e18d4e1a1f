/*
 * Button-like user control whose Text and Image are dependency properties, so its markup and
 * callers can bind or style them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for EndeavorImageButton.xaml
    /// </summary>
    public partial class EndeavorImageButton : UserControl
    {
        /// <summary>
        /// The empty-string default means the getter returns "" rather than null when Text was
        /// never set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EndeavorImageButton), new UIPropertyMetadata(""));
        
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), 
            typeof(EndeavorImageButton), new UIPropertyMetadata(null));
        

        public EndeavorImageButton()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
      
    }
}
