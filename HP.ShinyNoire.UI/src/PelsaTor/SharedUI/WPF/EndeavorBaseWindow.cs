namespace PelsaTor.SharedUI.WPF
{
	using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Primitives;
	using hp.BRANEREX.UI.Controls;
	using System.Linq;

    /// <summary>
    /// Provides a basic window that is hidden from the taskbar and can be dragged with the mouse.
    /// </summary>
    public class EndeavorBaseWindow : StyleWindow, IDisposable
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="EndeavorBaseWindow" /> class.
		/// </summary>
		public EndeavorBaseWindow()
			: base()
		{
			// Subscriptions made here are removed in Dispose.
			this.ShowInTaskbar = false;
			this.Loaded += OnLoaded;
			this.Closed += OnClosed;
		}

		protected virtual void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		protected virtual void OnClosed(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// Handles the left mouse button down by dragging the window.
        /// </summary>
        /// <param name="e">Mouse button arguments</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
			// Marks the event handled so the press does not reach other handlers, then drags the
			// window. DragMove requires the left mouse button to be down, which holds inside this
			// handler.
			e.Handled = true;
			this.DragMove();
        }

		public virtual void Dispose()
		{
			// Dispose only removes these handlers; it does not close the window.
			this.Loaded -= OnLoaded;
			this.Closed -= OnClosed;
		}
	}
}
