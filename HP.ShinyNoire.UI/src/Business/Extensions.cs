/*
 * Static extension helpers for a WPF UI: membership and range checks, a one-way binding factory,
 * property-change notification, visual-tree searches, hit-testing of list items, GDI bitmap
 * conversion and action timing. Most helpers are independent, but each GetBinding overload funnels
 * into the five-argument one, the generic Notify falls through to the plain one, and
 * GetIndexOfItemAtPoint tests each container with IsMouseOverTarget using the caller's position
 * delegate. The tree searches recurse, so their depth follows the depth of the visual tree.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;

namespace hp.BRANEREX.UI.Business
{
    public static class Extensions
    {
        // http://stackoverflow.com/a/3921685
        public static bool IsIn<T>(this T value, params T[] checkList)
        {
            // Compares with Equals and stops at the first match, so 3.IsIn(1, 3, 3) returns true
            // after checking two entries.
            bool isValueInList = false;

            // With no list, the value counts as present only when it equals default(T); for
            // example 0.IsIn() is true and 1.IsIn() is false.
            if (checkList == null || checkList.Length == 0)
            {
                if (object.Equals(value, default(T))) isValueInList = true;
            }
            else
            {
                foreach (T check in checkList)
                {
                    if (value.Equals(check))
                    {
                        isValueInList = true;
                        break;
                    }
                }
            }

            return isValueInList;
        }

        //http://stackoverflow.com/a/3921685
        public static bool IsValueBetween(this int value, int startValue, int endValue)
        {
            // Both ends are inclusive, so 5 lies between 5 and 10; if startValue exceeds endValue
            // the result is always false.
            return value >= startValue &&
                   value <= endValue;
        }

        //http://stackoverflow.com/a/3765497
        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source)
        {
            return GetBinding(element, bindingPath, source, null);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, object fallbackValue)
        {
            // Passes a null converter, so the bound value reaches the target unconverted.
            return GetBinding(element, bindingPath, source, null, fallbackValue);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, IValueConverter converter)
        {
            // Passes DependencyProperty.UnsetValue, which a Binding treats as having no fallback
            // value.
            return GetBinding(element, bindingPath, source, converter, DependencyProperty.UnsetValue);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, IValueConverter converter, object fallbackValue)
        {
            Binding _binding = null;

            try
            {
                // The binding is OneWay, so target changes never flow back to the source.
                _binding = new Binding(bindingPath) { Source = source, Mode = BindingMode.OneWay, Converter = converter, FallbackValue = fallbackValue };
            }
            catch (InvalidOperationException) { }

            // Returns null when the Binding constructor raises InvalidOperationException, so
            // callers must check the result.
            return _binding;
        }

        // http://stackoverflow.com/a/1316417
        public static void Notify<T>(this PropertyChangedEventHandler handler, ref T field, T value, object sender, string propertyName)
        {
            // Equal values end the call with no write and no event; for example setting 5 over 5
            // raises nothing.
            if (object.Equals(value, field)) { return; }

            field = value;
            Notify(handler, sender, propertyName);
        }

        public static void Notify(this PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            // A handler with no subscribers is null, so the event is raised only when someone
            // listens.
            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(propertyName));
        }

        [Conditional("DEBUG")]
        private static void VerifyProperty(object sender, string propertyName)
        {
            Type type = sender.GetType();
            PropertyInfo property = type.GetProperty(propertyName);

            if (property == null)
                throw new ArgumentException(string.Format("{0} is not a public property of {1}", propertyName, type.FullName));
        }

        // http://stackoverflow.com/a/1759103
        public static T TryFindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            // The search starts at the parent, so the element itself is never returned even if it
            // is a T.
            DependencyObject _parent = VisualTreeHelper.GetParent(element);

            // Reaching the root without a match yields null.
            if (_parent == null) return null;

            T parent = _parent as T;

            if (parent != null)
                return parent;
            else
                return TryFindParent<T>(_parent);
        }

        // http://stackoverflow.com/a/13211244
        public static FrameworkElement TryFindParent(this DependencyObject element, string name)
        {
            // Unlike the generic overload, this one tests the element itself before walking up
            // through its ancestors.
            if (((FrameworkElement)element).Name == name)
                return (FrameworkElement)element;

            if (VisualTreeHelper.GetParent(element) != null)
                return TryFindParent(VisualTreeHelper.GetParent(element), name);

            return null;
        }

        public static FrameworkElement TryFindChild(this DependencyObject element, string name)
        {
            if (((FrameworkElement)element).Name == name)
                return (FrameworkElement)element;

            // Children are searched depth-first in index order; the first match is returned.
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                FrameworkElement found = TryFindChild(VisualTreeHelper.GetChild(element, i), name);
                if (found != null) return found;
            }

            return null;
        }

        public static T TryFindFirstChild<T>(this DependencyObject element) where T : DependencyObject
        {
            // The element itself is returned when it is already a T; otherwise the first T found
            // depth-first in child order wins.
            if ((element as T) != null)
                return (T)element;

            int count = VisualTreeHelper.GetChildrenCount(element);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(element, i);
                    T foundChild = TryFindFirstChild<T>(child);
                    if (foundChild != null) return foundChild;
                }
            }

            return null;
        }

        // http://stackoverflow.com/a/19910064
        public delegate Point GetPositionDelegate(IInputElement element);

        public static int GetIndexOfItemAtPoint(this ItemsControl listbox, GetPositionDelegate getPosition)
        {
            // Stays -1 only when the control has no items, because the loop never runs.
            int index = -1;

            // https://support.office.com/en-us/article/error-“loop-control-variable-not-recognized”-when-you-run-a-macro-27f36e0f-ca92-4597-9601-1b60641056b2
            bool isValueOutsideRange = false;

            for (int i = 0; i < listbox.Items.Count; i++)
            {
                // Set before each test, so if no container is under the pointer the flag stays
                // true after the loop.
                isValueOutsideRange = true;

                // Containers not yet generated come back null and are skipped.
                ListBoxItem item = (ListBoxItem)listbox.ItemContainerGenerator.ContainerFromIndex(i);

                if (item != null && IsMouseOverTarget(item, getPosition))
                {
                    index = i;

                    isValueOutsideRange = false;

                    break;
                }
            }

            // A point over no item maps to Items.Count; with three items and the pointer below
            // them all, the result is 3.
            if (isValueOutsideRange) index = listbox.Items.Count;

            return index;
        }

        // http://stackoverflow.com/a/8356050
        public static bool IsMouseOverTarget(this Visual target, GetPositionDelegate getPosition)
        {
            // Bounds are in the target's own coordinates, so getPosition is called relative to the
            // target to compare like with like.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);

            return bounds.Contains(mousePos);
        }

        // http://stackoverflow.com/a/25202819
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap handle that the caller must release.
            IntPtr ptr = bitmap.GetHbitmap();

            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Runs in finally so the handle is released whether or not the conversion throws.
                Gdi32.DeleteObject(ptr);
            }
        }

        // http://stackoverflow.com/a/1039537
        public static TimeSpan TimeIt(this Action action)
        {
            // Measures wall-clock time by subtracting DateTime.Now readings taken around the
            // action.
            DateTime start = DateTime.Now;

            action();

            return DateTime.Now - start;
        }
    }
}
