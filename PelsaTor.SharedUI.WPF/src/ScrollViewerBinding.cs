/*
 * Attached ICommand property for a ScrollViewer that defaults to a no-op command. Setting it to
 * null on a ScrollViewer makes the callback substitute a command that scrolls that viewer to its
 * end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    public class ScrollViewerBinding
    {
        /// <summary>
        /// One default no-op RelayCommand is shared by every element, and the default value alone
        /// never triggers the callback.
        /// </summary>
        public static readonly DependencyProperty ScrollToEndProperty = DependencyProperty.RegisterAttached(
            "ScrollToEnd", typeof(ICommand), typeof(ScrollViewerBinding),
            new PropertyMetadata(new RelayCommand(param => { }), 
            OnScrollToEndPropertyChanged));

        private static void OnScrollToEndPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var command = d.GetValue(ScrollToEndProperty) as ICommand;
            var scrollViewer = d as ScrollViewer;

            // Assigning the scroll command re-enters the callback with a non-null value, so the
            // replacement happens once.
            if (command == null && scrollViewer != null)
            {
                SetScrollToEnd(scrollViewer,
                    new RelayCommand(param => scrollViewer.ScrollToEnd()));
            }
        }

        public static void SetScrollToEnd(ScrollViewer scrollViewer, ICommand command)
        {
            scrollViewer.SetValue(ScrollToEndProperty, command);
        }

        public static ICommand GetScrollToEnd(ScrollViewer scrollViewer)
        {
            return scrollViewer.GetValue(ScrollToEndProperty) as ICommand;
        }
    }
}
