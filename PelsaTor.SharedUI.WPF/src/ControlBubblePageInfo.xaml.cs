/*
 * Displays a text and an image through two dependency properties, which the static constructor
 * registers with no metadata. Either can be set at construction or later. The setters can be
 * called from any thread: a write from a thread other than the control's dispatcher is sent to
 * that dispatcher, and an unfrozen image is frozen first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Resources;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// ControlBubblePageInfo
    /// </summary>
    public partial class ControlBubblePageInfo : UserControl
    {
        #region Fields

        public static readonly DependencyProperty ImageProperty;
        public static readonly DependencyProperty TextProperty;

        #endregion

        #region Constructors

        static ControlBubblePageInfo()
        {
            // With no metadata passed, both properties default to null and have no change
            // callbacks.
            ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(ControlBubblePageInfo));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ControlBubblePageInfo));
        }

        /// <summary>
        /// ControlBubblePageInfo
        /// </summary>
        public ControlBubblePageInfo()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Chaining to this() loads the XAML before the property setters run.
        /// </summary>
        public ControlBubblePageInfo(string text, ImageSource icon)
            : this()
        {
            this.Text = text;
            this.Image = icon;
        }

        #endregion

        #region Properties

        public ImageSource Image
        {
            get { return this.GetValue(ImageProperty) as ImageSource; }
            set
            {
                //must be called from the UI thread
                ImageSource imgSrc = value;
                // A frozen image can be used across threads, so one built on a worker thread can
                // be handed to the UI thread. An image that is already frozen is used as is.
                if (value != null && !value.IsFrozen)
                {
                    // GetAsFrozen returns a frozen copy, so the caller's own instance stays
                    // unfrozen.
                    imgSrc = (ImageSource)value.GetAsFrozen();
                }

                if (Dispatcher.CheckAccess())
                    SetValue(ImageProperty, imgSrc);
                else
                {
                    // Dispatcher.Invoke blocks the calling thread until SetValue has run on the
                    // control's thread.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action<DependencyProperty,object>(SetValue), ImageProperty, imgSrc);
                }
            }
        }

        public string Text
        {
            get { return this.GetValue(TextProperty) as string; }
            set
            {
                //must be called from the UI thread
                if (Dispatcher.CheckAccess())
                    SetValue(TextProperty, value);
                else
                {
                    // Same synchronous marshalling as Image, but with no freezing step.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action<DependencyProperty, object>(SetValue), TextProperty, value);
                }
            }
        }

        #endregion

    }
}
