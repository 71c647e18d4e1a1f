namespace PelsaTor.SharedUI.WPF
{
    using System.Windows;
    using PelsaTor.UI.Models;
    using PelsaTor.UI.ViewModel;
    using System.Windows.Media;
    using System.Windows.Controls;

    /// <summary>
    /// Base is needed so XAML can override class.
    /// </summary>
    public class SMS_MessageNewControlBase : UserControlWithHelp
    {
        /// <summary>
        /// Indicates whether there is unread Sms exist.
        /// </summary>
        public bool IsUnreadSmsExist
        {
            // False through the property metadata until a binding or caller sets it.
            get { return (bool)GetValue(IsUnreadSmsExistProperty); }
            set { SetValue(IsUnreadSmsExistProperty, value); }
        }

        /// <summary>
        /// The linear gradient converted from DCC
        /// </summary>
        public LinearGradientBrush CurrentLinearGradientBrush 
        {
            // Registered without metadata, so the value stays null until set. Nothing in this
            // class creates a brush.
            get { return (LinearGradientBrush)GetValue(CurrentLinearGradientBrushProperty); }
            set { SetValue(CurrentLinearGradientBrushProperty, value); }
        }

        /// <summary>
        /// IsUnreadSmsExist 
        /// </summary>
        public static readonly DependencyProperty IsUnreadSmsExistProperty = DependencyProperty.Register(
            "IsUnreadSmsExist",
            typeof(bool),
            typeof(SMS_MessageNewControlBase),
            new PropertyMetadata(false));

        /// <summary>
        /// The linear gradient converted from DCC
        /// </summary>
        public static readonly DependencyProperty CurrentLinearGradientBrushProperty = DependencyProperty.Register(
            "CurrentLinearGradientBrush",
            typeof(LinearGradientBrush),
            typeof(SMS_MessageNewControlBase));
    }

    /// <summary>
    /// Interaction logic for SMS_MessageNewControl.xaml
    /// </summary>
    public partial class SMS_MessageNewControl : SMS_MessageNewControlBase
    {
        /// <summary>
        /// Initializes a new instance of the SMS_MessageNewControl class.
        /// </summary>
        public SMS_MessageNewControl()
        {
            // The XAML root is SMS_MessageNewControlBase, so this control gets both properties and
            // F1 help.
            this.InitializeComponent();
        }
    }
}
