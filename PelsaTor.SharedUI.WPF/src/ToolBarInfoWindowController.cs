using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Security.Permissions;
using PelsaTor.SharedUI.WPF.Notifications;
using PelsaTor.Common;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    ///  Base class for controllers that position pop-up windows
    ///  next to the taskbar
    /// </summary>
    internal abstract class ToolBarInfoWindowController
    {
        /// <summary>
        /// Returns the left edge for a pop-up of the given width on screen screenIndex. With a left
        /// taskbar it sits spaceToScreenBounds in from the left. Otherwise it is right-aligned: a
        /// working-area Right of 1920, a gap of 10 and a width of 272 give 1638.
        /// </summary>
        private int startXLocation(SidebarPosition sidebarPosition, int screenIndex, int width,
            int spaceToScreenBounds)
        {
            var result = 0;
            var screen = System.Windows.Forms.Screen.AllScreens[screenIndex];
            switch (sidebarPosition)
            {
                case SidebarPosition.Left:
                    //pop-up will be opened from the top left corner
                    result = screen.WorkingArea.Left;
                    result += spaceToScreenBounds;
                    break;
                case SidebarPosition.Hide:
                case SidebarPosition.Top:
                case SidebarPosition.Right:
                case SidebarPosition.Bottom:
                    //pop-up will be opened from the top right corner
                    result = screen.WorkingArea.Right - spaceToScreenBounds - width;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the top edge for a pop-up of the given height. With a top taskbar it sits
        /// spaceToScreenBounds below the top. Otherwise it is bottom-aligned: a working-area Bottom
        /// of 1040, a gap of 10 and a height of 110 give 920.
        /// </summary>
        private int startYLocation(SidebarPosition sidebarPosition, int screenIndex, int height, 
            int spaceToScreenBounds)
        {
            var result = 0;
            var screen = System.Windows.Forms.Screen.AllScreens[screenIndex];
            switch (sidebarPosition)
            {
                case SidebarPosition.Top:
                    //pop-up will be opened from the top left corner
                    result = screen.WorkingArea.Top;
                    result += spaceToScreenBounds;
                    break;
                case SidebarPosition.Hide:
                case SidebarPosition.Right:
                case SidebarPosition.Bottom:
                case SidebarPosition.Left:
                    //pop-up will be opened from the bottom right corner
                    result = screen.WorkingArea.Bottom - spaceToScreenBounds - height;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Hide means no screen had a working area smaller than its bounds. It falls through to the
        /// same bottom-right placement as Right and Bottom.
        /// </summary>
        protected enum SidebarPosition
        {
            Hide = 0, 
            Top = 1,
            Right = 2,
            Bottom = 3,
            Left = 4
        }

        private const int SPACE_TO_SCREEN_BOUNDS = 10;

        /// <summary>
        /// Finding the sidebar to right corner
        /// Return the position to show bubble from
        /// </summary>
        private static SidebarPosition GetSideBarPosition(out int screenIndex)
        {
            // Returns the taskbar side and the index of the screen it is on. If no screen
            // qualifies, it returns Hide and the primary screen's index.
            var result = SidebarPosition.Hide;
            var primaryScreenIndex = 0;
            //by default will show pop-up on the primary screen
            screenIndex = -1;
            for (var i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
            {
                var screen = System.Windows.Forms.Screen.AllScreens[i];
                if (screen.Primary)
                {
                    primaryScreenIndex = i;
                }

                // A working area smaller than the screen bounds in either dimension marks the
                // screen that holds the taskbar.
                if (Screen.AllScreens[i].WorkingArea.Width != Screen.AllScreens[i].Bounds.Width ||
                        Screen.AllScreens[i].WorkingArea.Height != Screen.AllScreens[i].Bounds.Height)
                {
                    screenIndex = i;
                    // Edges are tested in the order Left, Top, Bottom, Right, so only the first
                    // inset edge found decides the side.
                    if (Screen.AllScreens[i].WorkingArea.Left - Screen.AllScreens[i].Bounds.X > 0)
                    {
                        result = SidebarPosition.Left;
                    }
                    else if (Screen.AllScreens[i].WorkingArea.Top - Screen.AllScreens[i].Bounds.Y > 0)
                    {
                        result = SidebarPosition.Top;
                    }
                    else if(Screen.AllScreens[i].WorkingArea.Bottom - Screen.AllScreens[i].Bounds.Y != Screen.AllScreens[i].Bounds.Height)
                    {
                        result = SidebarPosition.Bottom;
                    }
                    else if (Screen.AllScreens[i].WorkingArea.Right - Screen.AllScreens[i].Bounds.X != Screen.AllScreens[i].Bounds.Width)
                    {
                        result = SidebarPosition.Right;
                    }
                    // Only the first qualifying screen is used; later screens are not examined.
                    break;
                }
            }
            // No reduced working area was found, so the primary screen is used with position Hide.
            if (screenIndex == -1)
            {
                screenIndex = primaryScreenIndex;
            }
            return result;
        }

        /// <summary>
        /// will always show bubble near a sidebar if sidebar is opened on a specific display (AutoHideSidebar)
        /// </summary>
        /// <param name="formWidth">bubble width</param>
        /// <param name="formHeight">bubble height</param>
        /// <param name="spaceToScreenBounds">space between the sidebar and the bubble</param>
        /// <param name="sidebarPosition">
        /// returns side bar position, it's necessary to know where the show the bubbles
        /// </param>
        protected System.Windows.Point GetStartLocation(int formWidth, int formHeight, int spaceToScreenBounds,
            out SidebarPosition sidebarPosition)
        {
            int screenIndex;
            // The taskbar position is read fresh on every call, so a moved taskbar is picked up by
            // the next placement.
            sidebarPosition = GetSideBarPosition(out screenIndex);
            return new System.Windows.Point(startXLocation(sidebarPosition, screenIndex, formWidth, spaceToScreenBounds),
                startYLocation(sidebarPosition, screenIndex, formHeight, spaceToScreenBounds));
        }

        /// <summary>
        /// will always show bubble near a sidebar if sidebar is opened on a specific display (AutoHideSidebar)
        /// </summary>
        /// <param name="formWidth">bubble width</param>
        /// <param name="formHeight">bubble height</param>
        /// <param name="spaceToScreenBounds">space between the sidebar and the bubble</param>
        protected System.Windows.Point GetStartLocation(int formWidth, int formHeight, int spaceToScreenBounds)
        {
            SidebarPosition sidebarPosition;
            return GetStartLocation(formWidth, formHeight, spaceToScreenBounds, out sidebarPosition);
        }

        /// <summary>
        /// will always show bubble near a sidebar if sidebar is opened on a specific display (AutoHideSidebar)
        /// </summary>
        protected System.Windows.Point GetStartLocation(int formWidth, int formHeight)
        {
            SidebarPosition sidebarPosition;
            // Uses the default 10-unit gap between the pop-up and the screen edge.
            return GetStartLocation(formWidth, formHeight, SPACE_TO_SCREEN_BOUNDS, out sidebarPosition);
        }
    }
}
