/*
 * A WPF control that lets the user pick a colour by pressing or dragging over a palette bitmap
 * loaded from application resources; the pixel under the pointer becomes NewColor and a handle is
 * centred on it. Init snapshots Color into NewColor and OldColor and places the handle on the
 * closest sampled palette pixel. Done and the popup-closed handler commit NewColor to Color
 * through Uninit, while Cancel puts OldColor back into NewColor. A flag set on press over the
 * image and cleared on release drives dragging. Two converters turn a bool into Visibility and a
 * Color into a brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace hp.BRANEREX.UI.Controls
{
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// Direct routing means the close event is raised only on this control and does not bubble
        /// to its ancestors.
        /// </summary>
        public static readonly RoutedEvent ColorPickerCloseEvent = EventManager.RegisterRoutedEvent(
            "ColorPickerClose", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ColorPicker));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(ColorPicker));
        public static readonly DependencyProperty NewColorProperty =
            DependencyProperty.Register("NewColor", typeof(Color), typeof(ColorPicker));
        /// <summary>
        /// OldColor stays black until Init copies Color into it.
        /// </summary>
        public static readonly DependencyProperty OldColorProperty =
            DependencyProperty.Register("OldColor", typeof(Color), typeof(ColorPicker), new PropertyMetadata(Colors.Black));
        public static readonly DependencyProperty PopupTitleProperty =
            DependencyProperty.Register("PopupTitle", typeof(string), typeof(ColorPicker), new PropertyMetadata("Select a Color"));
        public static readonly DependencyProperty HasCurrentColorProperty =
            DependencyProperty.Register("HasCurrentColor", typeof(bool), typeof(ColorPicker), new PropertyMetadata(true));

        public ColorPicker()
        {
            InitializeComponent();
            MouseDown += new System.Windows.Input.MouseButtonEventHandler(ColorPicker_MouseDown);
            MouseMove += new System.Windows.Input.MouseEventHandler(ColorPicker_MouseMove);
            MouseUp += new System.Windows.Input.MouseButtonEventHandler(ColorPicker_MouseUp);
            // The element is sized to the bitmap so that pointer positions measured on it share
            // the range used for clamping in updateColor.
            bmi = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Images/pickerpalette.png"));
            PaletteImageElement.Source = bmi;
            PaletteImageElement.Width = bmi.Width;
            PaletteImageElement.Height = bmi.Height;
        }

        public void Init()
        {
            // Init must run before the popup opens so that Cancel has an OldColor to restore.
            NewColor = OldColor = Color;
            findColor(NewColor);
        }

        public void Uninit()
        {
            Color = NewColor;
        }


        public event RoutedEventHandler ColorPickerClose
        {
            add { AddHandler(ColorPickerCloseEvent, value); }
            remove { RemoveHandler(ColorPickerCloseEvent, value); }
        }

        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public Color NewColor { get { return (Color)GetValue(NewColorProperty); } set { SetValue(NewColorProperty, value); } }
        public Color OldColor { get { return (Color)GetValue(OldColorProperty); } set { SetValue(OldColorProperty, value); } }
        public string PopupTitle { get { return (string)GetValue(PopupTitleProperty); } set { SetValue(PopupTitleProperty, value); } }
        public bool HasCurrentColor { get { return (bool)GetValue(HasCurrentColorProperty); } set { SetValue(HasCurrentColorProperty, value); } }

        /// <summary>
        /// Step in pixels for the nearest-colour search: a 200-wide palette is sampled at x = 0, 7,
        /// …, 196, which gives 29 columns.
        /// </summary>
        const int sampleResolution = 7;
        BitmapImage bmi;
        private bool _mouseDown = false;

        void updateColor(Point p) 
        {
            // Clamps the point into the bitmap and truncates it, so p.X = -5 gives 0 and p.X =
            // Width + 3 gives Width - 1.
            int x = (int)(p.X < 0 ? 0 : (p.X >= bmi.Width ? bmi.Width - 1 : p.X));
            int y = (int)(p.Y < 0 ? 0 : (p.Y >= bmi.Height ? bmi.Height - 1 : p.Y));
            moveHandle(x, y);
            SetValue(NewColorProperty, getColor(x, y));
        }

        Color getColor(int x, int y) {
            // Copies a one-pixel crop into four bytes and reads bytes 0, 1 and 2 as blue, green
            // and red, which matches a 32-bit BGR pixel layout. Alpha is forced opaque.
            System.Windows.Media.Imaging.CroppedBitmap cb = new System.Windows.Media.Imaging.CroppedBitmap(bmi, new Int32Rect(x, y, 1, 1));
            byte[] pixels = new byte[4];
            cb.CopyPixels(pixels, 4, 0);
            return new Color() { A = 255, R = pixels[2], G = pixels[1], B = pixels[0]};
        }

        double getColorOffset(int x, int y)
        {
            Color c = getColor(x,y);
            // Sum of absolute channel differences against NewColor, in the range 0 to 765. For
            // example, (10,20,30) against (13,20,25) gives 3 + 0 + 5 = 8.
            double offset = Math.Abs(c.R - NewColor.R) + Math.Abs(c.G - NewColor.G) + Math.Abs(c.B - NewColor.B);
            return offset;
        }

        private void findColor(Color c) 
        {
            int tx = 0, ty = 0;
            // Starting at 768, above the largest possible distance, makes the first sample always
            // win. Because the test is strict, ties keep the earliest sample, scanning column by
            // column from the left.
            double offset, lowest = 768;
            for (int x = 0; x < bmi.Width; x += sampleResolution)
                for (int y = 0; y < bmi.Height; y += sampleResolution)
                {
                    offset = getColorOffset(x, y);
                    if (offset < lowest)
                    {
                        lowest = offset;
                        tx = x;
                        ty = y;
                    }
                }
            // Only the handle moves here; NewColor keeps the value Init gave it.
            moveHandle(tx, ty);
        }

        private void moveHandle(int x, int y)
        {
            // Offsets by half the handle's size to centre it on the point. Before layout,
            // ActualWidth and ActualHeight are 0, so the handle's corner sits on the point
            // instead.
            DragThing.SetValue(Canvas.LeftProperty, x - DragThing.ActualWidth * 0.5);
            DragThing.SetValue(Canvas.TopProperty, y - DragThing.ActualHeight * 0.5);
        }

        private void HandleShowColorPicker(object sender, System.EventArgs e) {
            Init();
            ColorPickerPopup.IsOpen = true;
        }

        public void HandleColorPickerPopupClosed(object sender, System.EventArgs e) {
            Uninit();
            ColorPickerPopup.IsOpen = false;
        }		

        private void ColorPicker_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_mouseDown)
                updateColor(e.GetPosition(PaletteImageElement));
        }

        private void ColorPicker_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A drag starts only when the press lands on the image itself. Later moves are
            // clamped, so dragging past the edge pins the handle to the border while the pointer
            // is still over the control.
            if(e.OriginalSource == PaletteImageElement)
            {
                updateColor(e.GetPosition(PaletteImageElement));
                _mouseDown = true;
            }
        }

        private void ColorPicker_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _mouseDown = false;
        }

        private void HandleCancel(object sender, RoutedEventArgs e)
        {
            // Discards the drag result without touching Color.
            NewColor = OldColor;
            ColorPickerPopup.IsOpen = false;
            RaiseEvent(new RoutedEventArgs(ColorPickerCloseEvent));
        }

        private void HandleDone(object sender, RoutedEventArgs e)
        {
            Uninit();
            ColorPickerPopup.IsOpen = false;
            RaiseEvent(new RoutedEventArgs(ColorPickerCloseEvent));
        }

        private void _hider_Completed(object sender, System.EventArgs e)
        {
            // Collapsing removes the control from layout as well as hiding it.
            Visibility = System.Windows.Visibility.Collapsed;
        }
    }



    [ValueConversion(typeof(bool), typeof(System.Windows.Visibility))]
    public class HasCurrentColorConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if the bound value is not a bool.
            return ((bool)value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means these converters support one-way bindings only.
            return null;
        }

        #endregion
    }



    public class ColorBrushConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Creates a new brush on each conversion.
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
