/*
 * Eagerly created singleton that shows notification bubbles. Every AddBubbleWindow overload ends
 * in the UIElement overload, which passes ControlBubblePageInfo content to CaslToaster and returns
 * null. AddToStack and Relocate keep BubbleWindow instances in a vertical stack beside the
 * taskbar. Each form's position is the inherited GetStartLocation anchor plus its index in
 * _formsList times the 110-unit height.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PelsaTor.SharedUI.WPF;
using PelsaTor.SharedUI.WPF.Notifications;
using PelsaTor.Common;
using System.Windows.Media;

namespace PelsaTor.SharedUI.WPF
{
    internal class BubbleWindowsController : ToolBarInfoWindowController
    {
        private const int SPACE_TO_SCREEN_BOUNDS = 10;
        private List<BubbleWindow> _formsList;
        
        /// <summary>
        /// Running bottom edge for the next bubble. It drops by one form height per added form and
        /// rises by one per close.
        /// </summary>
        private int _nextYLocation;
        private Size _formSize;

        public static readonly BubbleWindowsController Instance = new BubbleWindowsController();
        
        private BubbleWindowsController()
        {
            // With no primary screen, _nextYLocation keeps its initial 0.
            if (System.Windows.Forms.Screen.PrimaryScreen != null)
            {
                _nextYLocation = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Bottom - SPACE_TO_SCREEN_BOUNDS;
            }
            _formsList = new List<BubbleWindow>();
            _formSize = new Size(272, 110);
        }

        public BubbleWindow AddBubbleWindow(uint notificationId, string text, ImageSource img)
        {
            //default value for interval
            return AddBubbleWindow(notificationId, text, img, -1);
        }
        public BubbleWindow AddBubbleWindow(uint notificationId, string text, ImageSource img, int interval)
        {
            return AddBubbleWindow(
                notificationId,
                new ControlBubblePageInfo(text, img),
                interval);
        }        
        public BubbleWindow AddBubbleWindow(uint notificationId, System.Windows.UIElement ctrl)
        {
            //default value for interval
            return AddBubbleWindow(notificationId, ctrl, -1);
        }
        /// <summary>
        /// Only ControlBubblePageInfo content is shown, through CaslToaster. A null or other
        /// element, or an exception (traced at Error level and swallowed), also leads to null, and
        /// null comes back even when the toaster takes the notification.
        /// </summary>
        public BubbleWindow AddBubbleWindow(uint notificationId, System.Windows.UIElement ctrl, int interval)
        {
            try
            {
                if (ctrl != null)
                {
                    var info = ctrl as ControlBubblePageInfo;
                    if (info != null)
                    {
                        if (CaslToaster.Singleton.DispatchToaster(notificationId, null, info.Text, info.Image))
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, e);
            }
            return null;
        }

        public BubbleWindow FindFormByID(uint id)
        {
            foreach (var ui in _formsList)
            {
                if (ui.ID == id.ToString())
                    return ui;
            }
            return null;
        }

        /// <summary>
        /// Places the form at the anchor, shifted by one height per form already stacked: downward
        /// when the taskbar is at the top, upward otherwise. Example: a working-area bottom of 1040
        /// gives anchor Y 1040-10-110 = 920, so with two forms open the new one gets Top 920-220 =
        /// 700.
        /// </summary>
        private BubbleWindow AddToStack(BubbleWindow form)
        {
            form.Width = _formSize.Width;
            form.Height = _formSize.Height;
            SidebarPosition sidebarPosition;
            var point = GetStartLocation((int)_formSize.Width, (int)_formSize.Height, SPACE_TO_SCREEN_BOUNDS,
                out sidebarPosition);
            if (sidebarPosition == SidebarPosition.Top)
            {
                form.Left = point.X;
                form.Top = (int)point.Y + _formsList.Count * _formSize.Height;
            }
            else
            {
                form.Left = (int)point.X;
                form.Top = (int)point.Y - _formsList.Count * _formSize.Height;
            }
            // Closed is hooked before Show, and the form is listed before StartTimer, so any later
            // close finds it in _formsList.
            form.Closed += form_Closed;
            form.Number = _formsList.Count;
            form.Show();
            _formsList.Add(form);
            _nextYLocation = _nextYLocation - (int)_formSize.Height;
            form.StartTimer();
            return form;
        }

        /// <summary>
        /// Removes the closed form and moves each later form down one slot. _nextYLocation rises by
        /// one height even when sender is not a BubbleWindow.
        /// </summary>
        void form_Closed(object sender, EventArgs e)
        {
            var form = sender as BubbleWindow;
            if (form != null)
            {
                var toRelocate = _formsList.IndexOf(form);
                _formsList.Remove(form);
                Relocate(toRelocate);
            }
            _nextYLocation = _nextYLocation + (int)_formSize.Height;
        }

        /// <summary>
        /// Recomputes the anchor for each form from fromIndex on, so a taskbar moved since the
        /// forms opened is followed, and renumbers each form to its new index.
        /// </summary>
        private void Relocate(int fromIndex)
        {
            for (var i = fromIndex; i < _formsList.Count; i++)
            {
                var form = _formsList[i];
                SidebarPosition sidebarPosition;
                var point = GetStartLocation((int)_formSize.Width, (int)_formSize.Height, SPACE_TO_SCREEN_BOUNDS,
                    out sidebarPosition);
                if (sidebarPosition == SidebarPosition.Top)
                {
                    form.Left = point.X;
                    form.Top = (int)point.Y + i * _formSize.Height;
                }
                else
                {
                    form.Left = (int)point.X;
                    form.Top = (int)point.Y - i * _formSize.Height;
                }
                form.Number = i;
            }
        }

        /// <summary>
        /// Lines bubbles up at the right of a hor by ver area, stacking upward from ver by index
        /// without checking the taskbar side. When hor is 282 or less nothing moves. Example: hor
        /// 1024, ver 768 puts index 1 at Left 742, Top 658.
        /// </summary>
        public void onResolutionChanged(int hor, int ver)
        {
            foreach (var ui in _formsList)
            {
                if (hor > SPACE_TO_SCREEN_BOUNDS + _formSize.Width)
                {
                    ui.Left = hor - SPACE_TO_SCREEN_BOUNDS - _formSize.Width;
                    ui.Top = ver - (_formsList.IndexOf(ui))*_formSize.Height;
                }
            }
        }
    }
}
