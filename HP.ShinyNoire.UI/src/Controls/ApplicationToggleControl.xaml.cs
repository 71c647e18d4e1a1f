/*
 * Shows one application entry with a name, a type, a smart-center inclusion flag, a has-settings
 * flag and an icon. The first four are dependency properties for binding. IconUri is a plain
 * property that reports changes through PropertyChanged instead. HandleShowSettings turns whatever
 * routed event it handles into this control's own ShowSettings event, so a listener needs only
 * that one event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationToggleControl.xaml
    /// </summary>
    public partial class ApplicationToggleControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to "Application" until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty ApplicationNameProperty =
            DependencyProperty.Register("ApplicationName", typeof(string), typeof(ApplicationToggleControl), new PropertyMetadata("Application"));
        public string ApplicationName
        {
            get { return (string)GetValue(ApplicationNameProperty); }
            set { SetValue(ApplicationNameProperty, value); }
        }

        public static readonly DependencyProperty ApplicationTypeProperty =
            DependencyProperty.Register("ApplicationType", typeof(string), typeof(ApplicationToggleControl), new PropertyMetadata(""));
        public string ApplicationType
        {
            get { return (string)GetValue(ApplicationTypeProperty); }
            set { SetValue(ApplicationTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so an entry is left out unless it is set explicitly.
        /// </summary>
        public static readonly DependencyProperty IncludeInSmartCenterProperty
            = DependencyProperty.Register("IncludeInSmartCenter", typeof(bool), typeof(ApplicationToggleControl), new FrameworkPropertyMetadata(false));
        public bool IncludeInSmartCenter
        {
            get { return (bool)GetValue(IncludeInSmartCenterProperty); }
            set { SetValue(IncludeInSmartCenterProperty, value); }
        }

        /// <summary>
        /// Defaults to true, the opposite default to IncludeInSmartCenter.
        /// </summary>
        public static readonly DependencyProperty HasSettingsProperty
            = DependencyProperty.Register("HasSettings", typeof(bool), typeof(ApplicationToggleControl), new FrameworkPropertyMetadata(true));
        public bool HasSettings
        {
            get { return (bool)GetValue(HasSettingsProperty); }
            set { SetValue(HasSettingsProperty, value); }
        }

        /// <summary>
        /// Direct routing means the event neither bubbles nor tunnels: only handlers attached to
        /// this control instance receive it.
        /// </summary>
        public static readonly RoutedEvent ShowSettingsEvent = EventManager.RegisterRoutedEvent("ShowSettings", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ApplicationToggleControl));

        public event RoutedEventHandler ShowSettings
        {
            add { AddHandler(ShowSettingsEvent, value); }
            remove { RemoveHandler(ShowSettingsEvent, value); }
        }

        /// <summary>
        /// Ignores the incoming sender and arguments and raises a new ShowSettings event with this
        /// control as its source; the incoming event is not marked handled here.
        /// </summary>
        public void HandleShowSettings(object Sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ShowSettingsEvent, this));
        }

        #region Public Properties
        private Uri _iconUri;
        public Uri IconUri
        {
            get
            {
                return _iconUri;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning an equal Uri again
                // notifies nobody.
                if (_iconUri != value)
                {
                    _iconUri = value;
                    NotifyPropertyChanged("IconUri");
                }
            }
        }
        #endregion

        #region Constructors
        public ApplicationToggleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Name parameter is stored in ApplicationName, not in the element's own Name property.
        /// </summary>
        public ApplicationToggleControl(string Name, string Type, bool Include, bool Settings, Uri IconPath)
        {
            ApplicationName = Name;
            ApplicationType = Type;
            IncludeInSmartCenter = Include;
            HasSettings = Settings;
            // The setter's notification goes nowhere here, since no handler can have subscribed to
            // a control still being constructed.
            IconUri = IconPath;
            InitializeComponent();
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips raising when no handler is attached. Only IconUri calls this; the dependency
        /// properties above report changes through WPF's own property system instead.
        /// </summary>
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
