/*
 * Provides a borderless WPF window base whose look comes from its template, with Win32 code that
 * keeps moving, sizing and maximizing working without standard chrome. OnApplyTemplate wires the
 * template's named parts: the title bar thumb moves the window, the edge lines start native
 * sizing, and the caption buttons get static routed commands that the constructor binds at class
 * level. WindowType decides AllowsTransparency, which is changed only before SourceInitialized.
 * After that event, a message hook fits maximizing to the monitor work area. MaxHeight is
 * recalculated from the screen work area on every render size change and after each title bar
 * drag.
 */
namespace hp.BRANEREX.UI.Controls
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;

    using hp.BRANEREX.UI.Business;
    using hp.BRANEREX.UI.Controls;
    using Rectangle = System.Drawing.Rectangle;
    using System.Runtime.CompilerServices;
    using System.Windows.Shapes;
    using System.Windows.Forms;

    /// <summary>
    /// Style 考慮了 P6 User Interface Style Guide Version 2.0.5: 2015-02-15 主題樣式設定
    /// </summary>
    public class StyleWindow : Window, IDisposable
    {
        #region override dependency property

        // 控制 template 最外側, 陰影大小
        const double ControlTemplateOuterShadowSize = 20;

        #endregion override dependency property

        #region window handle

        /// <summary>
        /// Cached native handle; it stays IntPtr.Zero until the getter first finds a created window
        /// source.
        /// </summary>
        private nint _handle = IntPtr.Zero;

        /// <summary>
        /// window 的 handle
        /// </summary>
        public nint Handle
        {
            get
            {
                // WindowInteropHelper.Handle is IntPtr.Zero before the native window exists, so a
                // zero result is not kept and the lookup is tried again on the next read.
                if(_handle == IntPtr.Zero)
                {
                    _handle = new WindowInteropHelper(this).Handle;
                }
                return _handle;
            }
        }
                
        #endregion window handle

        #region const / struct

        /// <summary>
        /// Values 1 to 8 match the Win32 WMSZ sizing-edge codes (left, right, top, top-left,
        /// top-right, bottom, bottom-left, bottom-right). DragSize adds them to SC_SIZE, so the
        /// numbers must not be reordered.
        /// </summary>
        private enum SizeDirection
        {
            West = 1,
            East = 2,
            North = 3,
            NorthWest = 4,
            NorthEast = 5,
            South = 6,
            SouthWest = 7,
            SouthEast = 8
        }

        /// <summary>
        /// Tells ChangeWindowMaxHeight which rule to apply: a resize only ever lowers an unlimited
        /// or larger MaxHeight, while a finished drag also sets MaxHeight from the current
        /// ActualHeight.
        /// </summary>
        private enum ReasonMaxHeightChange
        {
            LocationChanged,
            SizeChanged
        }

        /// <summary>
        /// Holds the device pixels per device-independent pixel on each axis; for example, 125 %
        /// scaling gives Dx = Dy = 1.25.
        /// </summary>
        public struct DpiScale
        {
            private readonly double _dx;
            private readonly double _dy;

            public double Dx => _dx;

            public double Dy => _dy;

            public DpiScale(double dx, double dy)
            {
                _dx = dx;
                _dy = dy;
            }
        }

        #endregion const / struct

        #region window style

        public WindowTypes WindowType
        {
            get
            {
                return (WindowTypes)GetValue(WindowTypeProperty);
            }
            set
            {
                SetValue(WindowTypeProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true; nothing in this class reads it, so any effect comes from the template
        /// or callers.
        /// </summary>
        public static readonly DependencyProperty IsCloseButtonEnabledProperty = DependencyProperty.Register("IsCloseButtonEnabled", typeof(bool), typeof(StyleWindow), new PropertyMetadata(true));

        public bool IsCloseButtonEnabled
        {
            get
            {
                return (bool)GetValue(IsCloseButtonEnabledProperty);
            }
            set
            {
                SetValue(IsCloseButtonEnabledProperty, value);
            }
        }

        // CA_Entity_Tool 中子視窗的對焦 bar, 而用 {binding [child].IsActive} 會有延遲, 因此自己寫一個 IsActive
        // CA_Entity_Tool 已遷移為 WPF, 子視窗的對焦 bar 已改用 {binding [child].IsActive}
        // 還有 GroupAutoFormSchedule 仍需此方法
        public bool IsActive
        {
            get
            {
                // The window counts as active only while the OS foreground window is this window's
                // own handle, which avoids waiting for WPF's IsActive to update.
                var foregroundHwnd = GetForegroundWindow();
                if(
                    foregroundHwnd == IntPtr.Zero
                    || Handle != foregroundHwnd
                )
                {
                    // Raises Deactivated each time the check fails, so handlers of that event may
                    // run on every read of this property while the window is in the background.
                    OnDeactivated(new EventArgs());
                    return false;
                }
                return base.IsActive;
            }
        }

        // P6 User Interface Style Guide 中，目前 Standard Dialog 不允許用滑鼠拖曳
        private const bool AllowDraggingDefaultValue = true;
        /// <summary>
        /// Read by StyleWindow_DragDelta; when false the title bar thumb still raises
        /// DragStarted/DragCompleted but the window does not move.
        /// </summary>
        public static readonly DependencyProperty AllowDraggingProperty = DependencyProperty.Register("AllowDragging", typeof(bool), typeof(StyleWindow), new PropertyMetadata(AllowDraggingDefaultValue));
        public bool AllowDragging
        {
            get
            {
                return (bool)GetValue(AllowDraggingProperty);
            }
            set
            {
                SetValue(AllowDraggingProperty, value);
            }
        }

        #endregion window style

        #region autosize height (DragCompleted / DragStarted / SizeChanged)
        public static event Action<String> AutoSetMaxHeightLog;
        private static void OnAutoSetMaxHeightLog(string traceText)
        {
            // Copying to a local before the null check means a handler removed on another thread
            // cannot cause a null call between the test and the call.
            var handler = AutoSetMaxHeightLog;
            if(handler != null)
            {
                handler(traceText);
            }
        }

        /// <summary>
        /// 建立當 thumb DragCompleted 的 Event Delegate
        /// </summary>
        public event Action DragCompleted;
        private void OnDragCompleted()
        {
            // The same local-copy pattern as the log event; raised from tbt_DragCompleted after
            // MaxHeight has already been recalculated.
            Action handler = DragCompleted;
            if(handler != null)
            {
                handler();
            }
        }
        /// <summary>
        /// 建立當 thumb DragStarted 的 Event Delegate
        /// </summary>
        public event Action DragStarted;
        private void OnDragStarted()
        {
            // Raised from the title bar thumb's DragStarted, before any movement.
            Action handler = DragStarted;
            if(handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// 這個 static 表示: IsAutoSetMaxHeight 這個屬性變異時會觸發 OnAutoSetMaxHeightChanged 這個方法 <para/>
        /// 另外 PropertyMetadata() 構造函式第二個參數接受一個 PropertyChangedCallback 委託
        /// 它表示當控制項的 IsAutoSetMaxHeight 這個特性發生改變時, 要執行的方法。
        /// </summary>
        public static readonly DependencyProperty IsAutoSetMaxHeightProperty = DependencyProperty.Register("IsAutoSetMaxHeight", typeof(bool), typeof(StyleWindow), new FrameworkPropertyMetadata(true, OnAutoSetMaxHeightChanged));
        /// <summary>
        /// 透過此屬性來自動調整 window 的 MaxHeight <para/>
        /// window 的高度不能超出使用者所使用的螢幕的工作區 <para/>
        /// 
        /// 例如 <br/>
        /// 如果使用者的高度夠開的話 , 則 window 的高度會呈現 MaxHeight <br/>
        /// 如果使用者的高度不夠開的話 , 則 window 的高度的資訊如下: <br/>
        /// 例如一使用者工作區的最大高度為 400, 欲將 window 的最大高度設定為 360
        /// 那程式的實作須依照此情形自動修改 window 的 MaxHeight, <br/>
        /// 此情形是 window 的大小改變的時候會自動執行一次此動作 <br/>
        /// 或是在 window 的 DragCompleted 事件也要執行一次此動作 <br/>
        /// (因為 window 可能會由原本 0 ~ 200 的位置, 被 drag 到 100 ~ 300 的位置)
        /// </summary>
        public bool IsAutoSetMaxHeight
        {
            // Defaults to true; when false, ChangeWindowMaxHeight returns at once and MaxHeight is
            // left as callers set it.
            get
            {
                return (bool)GetValue(IsAutoSetMaxHeightProperty);
            }
            set
            {
                SetValue(IsAutoSetMaxHeightProperty, value);
            }
        }

        /// <summary>
        /// When true, WmGetMinMaxInfo limits the maximized width to the current ActualWidth, so
        /// maximizing only grows the window vertically.
        /// </summary>
        public static readonly DependencyProperty IsHeightResizeOnlyProperty = DependencyProperty.Register("IsHeightResizeOnly", typeof(bool)
            , typeof(StyleWindow)
            , new FrameworkPropertyMetadata(false)
        );

        public bool IsHeightResizeOnly
        {
            get
            {
                return (bool)GetValue(IsHeightResizeOnlyProperty);
            }
            set
            {
                SetValue(IsHeightResizeOnlyProperty, value);
            }
        }


        /// <summary>
        /// Gap in device-independent pixels, default 15, kept free between the window bottom and
        /// the work area bottom when ChangeWindowMaxHeight limits MaxHeight.
        /// </summary>
        public static readonly DependencyProperty TopBottomSpaceFreeProperty = DependencyProperty.Register("TopBottomSpaceFree", typeof(double)
            , typeof(StyleWindow)
            , new FrameworkPropertyMetadata(15.0D, OnTopBottomSpaceFreeChanged));

        public double TopBottomSpaceFree
        {
            get
            {
                return (double)GetValue(TopBottomSpaceFreeProperty);
            }
            set
            {
                SetValue(TopBottomSpaceFreeProperty, value);
            }
        }

        /// <summary>
        /// 當目標對象的 IsAutoSetMaxHeight 屬性值發生變化時會觸發的執行代碼
        /// </summary>
        private static void OnAutoSetMaxHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast is tested but the body does nothing, so changing IsAutoSetMaxHeight takes
            // effect only on the next resize or drag that calls ChangeWindowMaxHeight.
            var sw = d as Window;
            if(sw != null)
            {
            }
        }

        /// <summary>
        /// 當目標對象的 TopBottomSpaceFree 屬性值發生變化時會觸發的執行代碼
        /// </summary>
        private static void OnTopBottomSpaceFreeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // As with IsAutoSetMaxHeight, a new TopBottomSpaceFree value is used only on the next
            // resize or drag.
            var sw = d as Window;
            if(sw != null)
            {
            }
        }

        /// <summary>
        /// window resize 的時候, 重新計算 window 的 MaxHeight
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // MaxHeight is limited before the base class raises SizeChanged, so the new limit is
            // already set when SizeChanged handlers run.
            ChangeWindowMaxHeight(ReasonMaxHeightChange.SizeChanged);
            base.OnRenderSizeChanged(sizeInfo);
        }

        #endregion autosize height (DragCompleted / DragStarted / SizeChanged)

        #region tittle page

        #region tittle image

        public ImageSource TittleImage
        {
            get
            {
                return (ImageSource)GetValue(TittleImageProperty);
            }
            set
            {
                SetValue(TittleImageProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for Source. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TittleImageProperty = DependencyProperty.Register("TittleImage", typeof(ImageSource), typeof(StyleWindow), new PropertyMetadata(null));


        public double TittleImageWidth
        {
            get
            {
                return (double)GetValue(TittleImageWidthProperty);
            }
            set
            {
                SetValue(TittleImageWidthProperty, value);
            }
        }

        /// <summary>
        /// Title image sizes default to 0, so a TittleImage stays invisible until the template or
        /// caller sets a size.
        /// </summary>
        public static readonly DependencyProperty TittleImageWidthProperty = DependencyProperty.Register("TittleImageWidth", typeof(double), typeof(StyleWindow), new PropertyMetadata((double)0));

        public double TittleImageHeight
        {
            get
            {
                return (double)GetValue(TittleImageHeightProperty);
            }
            set
            {
                SetValue(TittleImageHeightProperty, value);
            }
        }

        public static readonly DependencyProperty TittleImageHeightProperty = DependencyProperty.Register("TittleImageHeight", typeof(double), typeof(StyleWindow), new PropertyMetadata((double)0));


        public Thickness TittleImageMargin
        {
            get
            {
                return (Thickness)GetValue(TittleImageMarginProperty);
            }
            set
            {
                SetValue(TittleImageMarginProperty, value);
            }
        }

        public static readonly DependencyProperty TittleImageMarginProperty = DependencyProperty.Register("TittleImageMargin", typeof(Thickness), typeof(StyleWindow), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        #endregion tittle image

        #region tittle text

        public Thickness TittleTextMargin
        {
            get
            {
                return (Thickness)GetValue(TittleTextMarginProperty);
            }
            set
            {
                SetValue(TittleTextMarginProperty, value);
            }
        }
        /// <summary>
        /// Default title text margin pushes the text 8 units down from the top of the header.
        /// </summary>
        public static readonly DependencyProperty TittleTextMarginProperty = DependencyProperty.Register("TittleTextMargin", typeof(Thickness), typeof(StyleWindow), new PropertyMetadata(new Thickness(0, 8, 0, 0)));

        public double WindowHeaderHeight
        {
            get
            {
                return (double)GetValue(WindowHeaderHeightProperty);
            }
            set
            {
                SetValue(WindowHeaderHeightProperty, value);
            }
        }
        /// <summary>
        /// Default header height is 60 device-independent pixels.
        /// </summary>
        public static readonly DependencyProperty WindowHeaderHeightProperty = DependencyProperty.Register("WindowHeaderHeight", typeof(double), typeof(StyleWindow), new PropertyMetadata((double)60));

        public AlignmentX TittleTextHorizontalAlignment
        {
            get
            {
                return (AlignmentX)GetValue(TittleTextHorizontalAlignmentProperty);
            }
            set
            {
                SetValue(TittleTextHorizontalAlignmentProperty, value);
            }
        }
        public static readonly DependencyProperty TittleTextHorizontalAlignmentProperty = DependencyProperty.Register("TittleTextHorizontalAlignment", typeof(AlignmentX), typeof(StyleWindow), new PropertyMetadata(AlignmentX.Center));


        #endregion tittle text
        #endregion tittle page

        #region system button

        public Visibility MinimizeButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(MinimizeButtonVisibilityProperty);
            }
            set
            {
                SetValue(MinimizeButtonVisibilityProperty, value);
            }
        }
        public static readonly DependencyProperty MinimizeButtonVisibilityProperty = DependencyProperty.Register("MinimizeButtonVisibility", typeof(Visibility), typeof(StyleWindow), new PropertyMetadata(Visibility.Visible));

        public Visibility MaximizeButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(MaximizeButtonVisibilityProperty);
            }
            set
            {
                SetValue(MaximizeButtonVisibilityProperty, value);
            }
        }
        public static readonly DependencyProperty MaximizeButtonVisibilityProperty = DependencyProperty.Register("MaximizeButtonVisibility", typeof(Visibility), typeof(StyleWindow), new PropertyMetadata(Visibility.Visible));

        public Visibility RestoreButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(RestoreButtonVisibilityProperty);
            }
            set
            {
                SetValue(RestoreButtonVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Restore starts collapsed while Maximize starts visible; nothing here swaps them on
        /// WindowState changes, so any swap must come from the template or callers.
        /// </summary>
        public static readonly DependencyProperty RestoreButtonVisibilityProperty = DependencyProperty.Register("RestoreButtonVisibility", typeof(Visibility), typeof(StyleWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility CloseButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(CloseButtonVisibilityProperty);
            }
            set
            {
                SetValue(CloseButtonVisibilityProperty, value);
            }
        }
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(StyleWindow), new PropertyMetadata(Visibility.Visible));

        public Visibility AboutButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(AboutButtonVisibilityProperty);
            }
            set
            {
                SetValue(AboutButtonVisibilityProperty, value);
            }
        }
        public static readonly DependencyProperty AboutButtonVisibilityProperty = DependencyProperty.Register("AboutButtonVisibility", typeof(Visibility), typeof(StyleWindow), new PropertyMetadata(Visibility.Visible));
        
        #endregion system button
        
        #region window type

        /// <summary>
        /// WindowTypeChanged maps each value to AllowsTransparency: Normal, Simple, Modal and
        /// ModalWithStandardChrome are transparent, the three NonTransparent values are not.
        /// StyleWindow_SourceInitialized and OnClosed also test these values.
        /// </summary>
        public enum WindowTypes
        {
            Normal,
            Modal,
            ModalNonTransparent,
            ModalWithStandardChrome,
            NormalNonTransparent,
            PaletteNonTransparent,
            Simple,
        }

        public bool DockedPaletteMode
        {
            get
            {
                return (bool)GetValue(DockedPaletteModeProperty);
            }
            set
            {
                SetValue(DockedPaletteModeProperty, value);
            }
        }
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty DockedPaletteModeProperty = DependencyProperty.Register("DockedPaletteMode", typeof(bool), typeof(StyleWindow), new PropertyMetadata(false));


        /// <summary>
        /// The default value is left to WPF (Normal), and the callback runs only on real changes.
        /// The constructor therefore calls WindowTypeChanged directly so the Normal transparency
        /// setting is applied.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty = DependencyProperty.Register("WindowType", typeof(WindowTypes), typeof(StyleWindow), new PropertyMetadata(WindowTypeChanged));

        /// <summary>
        /// 當 Window.WindowTyp 改變時:<para/>
        /// 1. 觸發 Style 內的 dataTrigger, 可視情況更換 style <para/>
        /// 2. 執行此 method, 在 window source 初始化之前視情況設定 AllowsTransparency
        /// </summary>
        /// <remarks>
        /// StyleWindow 的屬性 WindowType 發生變化時, 此 Class 的方法 WindowTypeChanged 會被執行
        /// 為了要讓 StyleWidnow 的屬性被 propertybinding, 首先必須使用 DependencyProperty.Register
        /// </remarks>
        static void WindowTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A direct cast: this callback is registered only for StyleWindow, so d is always one.
            var window = (StyleWindow)d;

            // WPF does not allow AllowsTransparency to change once the window is shown. After
            // SourceInitialized, a new WindowType only drives style triggers and leaves
            // transparency as it was.
            if(window._isSourceWindowInitialized)
                return;

            switch((WindowTypes)e.NewValue)
            {
                case WindowTypes.Normal:
                case WindowTypes.Simple:
                    window.AllowsTransparency = true;
                    break;
                case WindowTypes.Modal:
                    window.AllowsTransparency = true;
                    break;
                case WindowTypes.ModalNonTransparent:
                    window.AllowsTransparency = false;
                    break;
                case WindowTypes.ModalWithStandardChrome:
                    window.AllowsTransparency = true;
                    break;
                case WindowTypes.NormalNonTransparent:
                    window.AllowsTransparency = false;
                    break;
                case WindowTypes.PaletteNonTransparent:
                    window.AllowsTransparency = false;
                    break;
                default:
                    // A WindowTypes value outside the declared members (for example a cast
                    // integer) throws here, even though the property itself accepts it.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Set at the end of StyleWindow_SourceInitialized. It is never reset, so a window's
        /// transparency is decided once.
        /// </summary>
        private bool _isSourceWindowInitialized;

        #endregion window type

        #region dock

        /// <summary>
        /// Registered without metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty ToolbarContentProperty = DependencyProperty.Register("ToolbarContent", typeof(UIElement), typeof(StyleWindow));

        public UIElement ToolbarContent
        {
            get
            {
                return (UIElement)GetValue(ToolbarContentProperty);
            }
            set
            {
                SetValue(ToolbarContentProperty, value);
            }
        }

        #region from style

        /// <summary>
        /// The four caption commands are static fields filled by the instance constructor. The
        /// public properties return null until the first StyleWindow is constructed, and afterwards
        /// return the command created by the most recent constructor.
        /// </summary>
        private static RoutedCommand _closeCommand;

        /// <summary>
        /// Close 按鈕的互動
        /// </summary>
        public static RoutedCommand CloseCommand
        {
            get { return _closeCommand; }
        }

        private static RoutedCommand _minimizeCommand;
        /// <summary>
        /// Minimize 按鈕的互動
        /// </summary>
        public static RoutedCommand MinimizeCommand
        {
            get { return _minimizeCommand; }
        }


        private static RoutedCommand _maximizeCommand;

        /// <summary>
        /// Maximize 按鈕的互動
        /// </summary>
        public static RoutedCommand MaximizeCommand
        {
            get { return _maximizeCommand; }
        }

        private static RoutedCommand _restoreCommand;

        /// <summary>
        /// Restore 按鈕的互動
        /// </summary>
        public static RoutedCommand RestoreCommand
        {
            get { return _restoreCommand; }
        }

        /// <summary>
        /// Dock/Undock commands are created once, statically. OnApplyTemplate puts them on the
        /// template's dock buttons, but this class registers no handlers for them.
        /// </summary>
        public static readonly RoutedUICommand UndockCommand = new RoutedUICommand("Undock", "Undock", typeof(StyleWindow));
        public static readonly RoutedUICommand DockCommand = new RoutedUICommand("Dock", "Dock", typeof(StyleWindow));

        /// <summary>
        /// Null unless a caller assigns it. OnApplyTemplate reads it at that moment, so it must be
        /// set before the template is applied for the About button to get a command.
        /// </summary>
        public static RoutedCommand AboutCommand = null;
        #endregion from style
        #endregion dock

        static StyleWindow()
        {
            // Makes the application resource keyed by the StyleWindow type the default style.
            // Application.Current must exist and hold that resource before any StyleWindow is
            // first used, or FindResource throws.
            StyleProperty.OverrideMetadata(typeof(StyleWindow), new FrameworkPropertyMetadata(System.Windows.Application.Current.FindResource(typeof(StyleWindow))));
        }

        public StyleWindow()
        {
            // Follows the UI culture of the creating thread; StyleWindow_DragDelta checks the same
            // culture to mirror horizontal dragging.
            if(Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            // Class command bindings route each command to a static handler that receives the
            // executing StyleWindow as sender. That is why the handlers cast sender instead of
            // using instance state.
            _closeCommand = new RoutedCommand("CloseCommand", typeof(StyleWindow));
            CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_closeCommand, OnCloseCommand));

            _minimizeCommand = new RoutedCommand("MinimizeCommand", typeof(StyleWindow));
            CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_minimizeCommand, OnMinimizeCommand));

            _maximizeCommand = new RoutedCommand("MaximizeCommand", typeof(StyleWindow));
            CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_maximizeCommand, OnMaximizeCommand));

            _restoreCommand = new RoutedCommand("RestoreCommand", typeof(StyleWindow));
            CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_restoreCommand, OnRestoreCommand));

            // Removes the system caption and border; the template's own title bar, buttons and
            // edge lines replace them.
            WindowStyle = WindowStyle.None;
            // for WindowType.Modal, window_SourceInitialized() will be called after WindowTypeChanged
            WindowTypeChanged(this, new DependencyPropertyChangedEventArgs(WindowTypeProperty, null, WindowTypes.Normal));
            // Minimum size of 120 x 280 device-independent pixels; WmGetMinMaxInfo also applies it
            // to the native sizing loop.
            MinHeight = 120;
            MinWidth = 280;
            // Source initialization is where the native hook and style change happen and where
            // WindowType stops changing AllowsTransparency.
            SourceInitialized += StyleWindow_SourceInitialized;
        }

        private void StyleWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Uses the Handle property, which at this point first returns, and caches, the real
            // native handle.
            var hwndSource = HwndSource.FromHwnd(Handle);
            if(hwndSource != null)
                hwndSource.AddHook(WindowProc);

            // Clears all native window style bits only for resizable windows of the transparent
            // types; NonTransparent windows and fixed-size windows keep their native style.
            if(this.ResizeMode.IsIn(ResizeMode.CanResize, ResizeMode.CanResizeWithGrip)
                && !this.WindowType.IsIn(WindowTypes.NormalNonTransparent, WindowTypes.PaletteNonTransparent, WindowTypes.ModalNonTransparent)
            )
            {
                User32.SetWindowLong(Handle, User32.GWL_STYLE, 0);  // Eliminate double border.
            }

            // From here on WindowTypeChanged leaves AllowsTransparency untouched.
            _isSourceWindowInitialized = true;
        }

        /// <summary>
        /// Handles only WM_GETMINMAXINFO. For it, handled is set so the default processing does not
        /// overwrite the filled-in structure; every other message passes through unchanged.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            switch(msg)
            {
                case User32.WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Copies the native MINMAXINFO the OS passed by pointer; changes are written back at
            // the end of the method.
            var mmi = (User32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(User32.MINMAXINFO));
            // MONITOR_DEFAULTTONEAREST picks the monitor holding most of the window, or the
            // closest one when it is off-screen.
            var monitor = User32.MonitorFromWindow(hwnd, User32.MONITOR_DEFAULTTONEAREST);
            if(monitor != IntPtr.Zero)
            {
                var monitorInfo = new User32.MONITORINFO();
                User32.GetMonitorInfo(monitor, monitorInfo);
                var rcWorkArea = monitorInfo.rcWork;
                var rcMonitor = monitorInfo.rcMonitor;
                var source = HwndSource.FromHwnd(hwnd);
                // Device transform for converting WPF units to pixels; if there is no composition
                // target, the identity matrix treats them as 1:1.
                var toDevice = (source != null && source.CompositionTarget != null) ? source.CompositionTarget.TransformToDevice : Matrix.Identity;
                // Maximized position is relative to the monitor origin. With a 40-pixel taskbar at
                // the top, work area Top 40 minus monitor Top 0 gives y = 40, so the maximized
                // window starts below the taskbar.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.Left - rcMonitor.Left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.Top - rcMonitor.Top);
                // Example: at 125 % scaling a 400-unit-wide window gets a maximized width of 500
                // pixels instead of the full work area width.
                if(IsHeightResizeOnly)
                {
                    mmi.ptMaxSize.x = (int)(ActualWidth * toDevice.M11);
                }
                else
                {
                    mmi.ptMaxSize.x = Math.Abs((rcWorkArea.Right - rcWorkArea.Left));
                }
                // Maximized height is always the full work area height in pixels, for example 1040
                // on a 1080-pixel monitor with a 40-pixel taskbar.
                mmi.ptMaxSize.y = Math.Abs((rcWorkArea.Bottom - rcWorkArea.Top));
                // The track minimum is at least MinWidth/MinHeight in device pixels, cast to whole
                // pixels, so dragging an edge with the system size loop cannot go below the WPF
                // minimums.
                mmi.ptMinTrackSize.x = Math.Max((int)(this.MinWidth * toDevice.M11), mmi.ptMinTrackSize.x);
                mmi.ptMinTrackSize.y = Math.Max((int)(this.MinHeight * toDevice.M22), mmi.ptMinTrackSize.y);
            }

            // Writes the changed values back into the OS buffer; this also happens when no monitor
            // was found, returning the structure unchanged.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each template part is looked up by name and skipped if missing or of another type,
            // so templates may leave any of these parts out.
            var thumb = this.Template.FindName("PART_TitleBarThumb", this) as Thumb;
            if(thumb != null)
            {
                thumb.DragDelta += StyleWindow_DragDelta;
                thumb.MouseDoubleClick += StyleWindow_MouseDoubleClick;
                thumb.DragCompleted += tbt_DragCompleted;
                thumb.DragStarted += tbt_DragStarted;
            }

            // Button
            AddCommandToButton("PART_MinimizeButton", MinimizeCommand);
            AddCommandToButton("PART_MaximizeButton", MaximizeCommand);
            AddCommandToButton("PART_RestoreButton", RestoreCommand);
            AddCommandToButton("PART_CloseButton", CloseCommand);
            // Assigns whatever AboutCommand holds now, which can be null and leaves the About
            // button without a command.
            AddCommandToButton("PART_AboutButton", AboutCommand);
            AddCommandToButton("PART_DockButton", DockCommand);
            AddCommandToButton("PART_UndockButton", UndockCommand);

            // Each edge or corner element starts native sizing in its direction on mouse down;
            // DragSize ignores the press unless the window is resizable, enabled, in normal state
            // and the left button is down.
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthLine", (c, d) => DragSize(SizeDirection.North));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthLine", (c, d) => DragSize(SizeDirection.South));
            AddMouseDownEventHandlerToUIElement("PART_SizeEastLine", (c, d) => DragSize(SizeDirection.East));
            AddMouseDownEventHandlerToUIElement("PART_SizeWestLine", (c, d) => DragSize(SizeDirection.West));
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthEastLine", (c, d) => DragSize(SizeDirection.NorthEast));
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthWestLine", (c, d) => DragSize(SizeDirection.NorthWest));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthEastLine", (c, d) => DragSize(SizeDirection.SouthEast));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthWestLine", (c, d) => DragSize(SizeDirection.SouthWest));

            // Grows the window by the template's outer shadow size only when ApplyTemplate reports
            // newly built visuals; for example 400 x 300 becomes 420 x 320.
            if(this.ApplyTemplate())
            {
                Width = Width + ControlTemplateOuterShadowSize;
                Height = Height + ControlTemplateOuterShadowSize;
            }
        }

        private void tbt_DragStarted(object sender, DragStartedEventArgs e)
        {
            OnDragStarted();
        }

        private void tbt_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A drag can move the window so its bottom leaves the work area, so MaxHeight is
            // recalculated with the LocationChanged rule before DragCompleted subscribers run.
            ChangeWindowMaxHeight(ReasonMaxHeightChange.LocationChanged);
            OnDragCompleted();
        }

        /// <summary>
        /// dx: 一個 user pixel 等於幾個 device pixel. dx == 1 表示系統沒有 dpi scale
        /// </summary>
        public static DpiScale SystemDpiScale
        {
            get
            {
                // Reads the scale from the application's main window, not from this window, so on
                // multi-monitor setups with different scales it reflects the main window's
                // monitor.
                var presentationSource = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);
                if(presentationSource != null)
                {
                    Matrix m = presentationSource.CompositionTarget.TransformToDevice;
                    var dx = m.M11;
                    var dy = m.M22;
                    return new DpiScale(dx, dy);
                }
                // Falls back to 1:1 when the main window has no presentation source yet, for
                // example before it is shown.
                return new DpiScale(1, 1);
            }
        }

        /// <summary>
        /// 依據 window 所在螢幕的工作區與 TopBottomSpaceFree, 重新設定 window 的 MaxHeight
        /// </summary>
        /// <param name="reason"></param>
        private void ChangeWindowMaxHeight(ReasonMaxHeightChange reason)
        {
            if(IsAutoSetMaxHeight)
            {

                // Screen works in device pixels, so Top and ActualHeight, which are in
                // device-independent units, are multiplied by Dy before being compared with
                // WorkingArea.
                var s = Screen.FromHandle(new WindowInteropHelper(this).Handle);

                // Top 表示此 window 的 Location 的 absolute 座標
                // ActualHeight: Final size that was determined during layout. The actual height (in user-provided numbers, not device-oriented).
                // 如果螢幕放大 125 %, 則 User pixel 1px = Device pixel 1.25 px
                double bottomInDevicePixels = (Top + ActualHeight) * SystemDpiScale.Dy;

                // Space left below Top, converted back to device-independent units, minus the
                // reserved gap. Example at 1.25 scale: WorkingArea.Bottom 1040, Top 600, gap 15
                // gives (1040 - 750) / 1.25 - 15 = 217.
                double restTopBottomSpace = (s.WorkingArea.Bottom - Top * SystemDpiScale.Dy) / SystemDpiScale.Dy - TopBottomSpaceFree;
                // If the gap alone makes the result negative, the gap is added back; for example
                // -5 becomes 10, so a window near the bottom still gets a positive limit.
                if(restTopBottomSpace < 0)
                {
                    restTopBottomSpace = restTopBottomSpace + TopBottomSpaceFree;
                }

                // Bottom overflows the work area: with Top 600, ActualHeight 300 and scale 1.25
                // the bottom is 1125 > 1040, and the limit from the example above (217) applies.
                if(bottomInDevicePixels > s.WorkingArea.Bottom && restTopBottomSpace > 0)
                {
                    switch(reason)
                    {
                        case ReasonMaxHeightChange.SizeChanged:
                            // On resize, MaxHeight only ever shrinks: an unlimited or larger value
                            // is lowered to 217, while a smaller value is kept.
                            if(double.IsPositiveInfinity(this.MaxHeight) || this.MaxHeight > restTopBottomSpace)
                            {
                                if(restTopBottomSpace > 0)
                                {
                                    this.MaxHeight = restTopBottomSpace;
                                }
                            }
                            break;
                        case ReasonMaxHeightChange.LocationChanged:
                            // After a drag, MaxHeight becomes the remaining space if the window is
                            // taller than it (300 > 217 gives 217); otherwise it equals
                            // ActualHeight.
                            this.MaxHeight = (ActualHeight > restTopBottomSpace && restTopBottomSpace > 0) ? restTopBottomSpace : ActualHeight;
                            break;
                    }
                }
                else if(bottomInDevicePixels < s.WorkingArea.Bottom && !double.IsPositiveInfinity(this.MaxHeight))
                {
                    double stretchedHeightToTop;
                    // When Top lies above the work area's top, the height that fits is reduced by
                    // the part above; otherwise the full work area height minus the gap is used.
                    if(Top - s.WorkingArea.Top < 0)
                    {
                        stretchedHeightToTop = (s.WorkingArea.Height - Top + s.WorkingArea.Top) / SystemDpiScale.Dy - TopBottomSpaceFree;
                    }
                    else
                    {
                        // Example: work area height 1040 at scale 1.25 gives 1040 / 1.25 - 15 =
                        // 817.
                        stretchedHeightToTop = s.WorkingArea.Height / SystemDpiScale.Dy - TopBottomSpaceFree;
                    }
                    if(stretchedHeightToTop > 0 && restTopBottomSpace > 0)
                    {
                        // Takes the smaller of the two bounds. With Top 100 the remaining space is
                        // (1040 - 125) / 1.25 - 15 = 717, so MaxHeight becomes min(817, 717) =
                        // 717.
                        this.MaxHeight = Math.Min(stretchedHeightToTop, restTopBottomSpace);
                    }
                    else if(stretchedHeightToTop > 0)
                    {
                        this.MaxHeight = stretchedHeightToTop;
                    }
                    else if(restTopBottomSpace > 0)
                    {
                        this.MaxHeight = restTopBottomSpace;
                    }
                }
            }
        }

        #region inject template

        /// <summary>
        /// Uses AddHandler for MouseDownEvent, so the handler runs only for events that reach this
        /// element; a missing part is skipped without error.
        /// </summary>
        private void AddMouseDownEventHandlerToUIElement(string uiElementName, MouseButtonEventHandler action)
        {
            var element = this.Template.FindName(uiElementName, this) as UIElement;
            if(element != null)
            {
                element.AddHandler(UIElement.MouseDownEvent, action);
            }
        }


        private void AddCommandToButton(string buttonName, ICommand command)
        {
            AddCommandToButton(buttonName, command, null);
        }

        /// <summary>
        /// A null parameter leaves any CommandParameter set by the template untouched.
        /// </summary>
        private void AddCommandToButton(string buttonName, ICommand command, Object parameter)
        {
            var button = this.Template.FindName(buttonName, this) as System.Windows.Controls.Button;
            if(button != null)
            {
                button.Command = command;
                if(parameter != null)
                    button.CommandParameter = parameter;
            }
        }

        #endregion inject template


        /// <summary>
        /// 顯示前, 若 window 超出螢幕工作區的底部, 則將 window 往上移
        /// </summary>
        public void Show()
        {
            #region Autosize WindowStyle.None

            // Moves the window up so it fits before it appears. The method hides Window.Show
            // rather than overriding it, so this only runs when called through a StyleWindow-typed
            // reference.
            var s = Screen.FromHandle(new WindowInteropHelper(this).Handle);
            double newTop;
            double bottomInDevicePixels = (Top + this.ActualHeight) * SystemDpiScale.Dy;
            if(bottomInDevicePixels > s.WorkingArea.Bottom)
            {
                // Example at 1.25 scale: WorkingArea.Bottom 1040, ActualHeight 400, Top 600 gives
                // a bottom of 1250, so newTop = 1040 - 500 = 540 device pixels and Top becomes
                // 432, making the bottom exactly 1040.
                newTop = s.WorkingArea.Bottom - this.ActualHeight * SystemDpiScale.Dy;
                // If the window is taller than the space above the work area bottom, newTop is 0
                // or less and Top stays unchanged.
                if(newTop > 0)
                {
                    Top = newTop / SystemDpiScale.Dy;
                }
            }
            base.Show();
            #endregion 
        }

        public bool? ShowDialog()
        {
            // Setting the type before base.ShowDialog lets WindowTypeChanged still change
            // AllowsTransparency, because the native source does not exist yet on a first show.
            WindowType = WindowTypes.Modal;
            if(Owner != null)
            {
                // The owner is disabled here and enabled again in OnClosed, which tests the same
                // modal types.
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }
        public bool? ShowDialogNonTransparent()
        {
            // Same order as ShowDialog, but chooses the non-transparent modal type.
            WindowType = WindowTypes.ModalNonTransparent;
            if(Owner != null)
            {
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }

        public bool? ShowDialogWithStandardChrome()
        {
            // Same order as ShowDialog with the standard-chrome modal type, which keeps
            // AllowsTransparency true.
            WindowType = WindowTypes.ModalWithStandardChrome;
            if(Owner != null)
            {
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }

        private void DragSize(SizeDirection sizeDirection)
        {
            if(ResizeMode == ResizeMode.CanResize
                || ResizeMode == ResizeMode.CanResizeWithGrip
            )
            {
                if(Mouse.LeftButton == MouseButtonState.Pressed
                    && IsEnabled == true
                    && WindowState == WindowState.Normal
                )
                {
                    // WM_SYSCOMMAND with SC_SIZE plus a WMSZ edge code starts the OS sizing loop
                    // on that edge; SendMessage returns only when the user releases the mouse and
                    // the loop ends. During the loop WM_GETMINMAXINFO enforces the minimum size.
                    User32.SendMessage(Handle, User32.WM_SYSCOMMAND, (IntPtr)(User32.SC_SIZE + (int)sizeDirection), IntPtr.Zero);
                    // Sent after the sizing loop has returned, sending a left-button-up message to
                    // the window.
                    User32.SendMessage(Handle, User32.WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }


        protected override void OnClosed(EventArgs e)
        {
            // Clears bindings on every element of the visual tree before the base close handling
            // runs.
            Clear(this);

            // The owner is enabled again for the modal types, matching the ShowDialog variants
            // that disabled it, and for Simple, whose opener disables the owner itself.
            if(!this.WindowType.IsIn(WindowTypes.Normal, WindowTypes.NormalNonTransparent)
                && Owner != null
            )
            {
                Owner.IsEnabled = true;
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Recursive depth-first walk from the last child to the first; a leaf with zero children
        /// ends the recursion, and a null node is ignored.
        /// </summary>
        private void Clear(DependencyObject temp)
        {
            if(temp != null)
            {
                BindingOperations.ClearAllBindings(temp);
                int count = VisualTreeHelper.GetChildrenCount(temp);
                while(count != 0)
                {
                    Clear(VisualTreeHelper.GetChild(temp, count - 1));
                    count--;
                }
            }
        }

        private void StyleWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void StyleWindow_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves the window by the thumb's drag offsets; when AllowDragging is false the drag
            // events still fire but the position does not change.
            if(AllowDragging)
            {
                // With right-to-left flow the thumb's x axis is mirrored, so the horizontal change
                // is subtracted to move the window the way the mouse moved.
                if(Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                {
                    Left = Left - (e.HorizontalChange);
                }
                else
                {
                    Left = Left + (e.HorizontalChange);
                }
                Top = Top + (e.VerticalChange);
            }
        }

        /// <summary>
        /// Sender is the StyleWindow that handled the routed command through the class binding; any
        /// other sender is ignored.
        /// </summary>
        private static void OnCloseCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            var w = sender as StyleWindow;
            if(w != null)
            {
                w.Close();
            }
        }

        /// <summary>
        /// Minimize, maximize and restore only set WindowState; maximized size and position then
        /// come from the WM_GETMINMAXINFO answer.
        /// </summary>
        private static void OnMinimizeCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            var w = sender as StyleWindow;
            if(w != null)
            {
                w.WindowState = WindowState.Minimized;
            }
        }

        private static void OnMaximizeCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            var w = sender as StyleWindow;
            if(w != null)
            {
                w.WindowState = WindowState.Maximized;
            }
        }

        private static void OnRestoreCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            var w = sender as StyleWindow;
            if(w != null)
            {
                w.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Used by the IsActive property to compare the OS foreground window with this window's
        /// handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetTopWindow(IntPtr wnd);

        public virtual void Dispose()
        {
        }



    }
}
