/*
 * Owns the system-tray icon for the main window. It shows the icon with a context menu holding an
 * open entry and an exit entry, laid out right to left for such cultures. Each Update call swaps
 * the icon image to match the WWAN controller's state. A double-click or the open entry restores
 * the main window. The exit entry asks for confirmation while connected, then disconnects,
 * disposes the main window and raises ShutDownApplication, so a handler should be attached before
 * the menu can be used. The menu objects live in static fields; the icon lives in an instance
 * field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.UI.ViewModel;
using hp.BRANEREX.UI.Controls;

namespace PelsaTor.Atlantis.UI
{
	public class SMNotifyIconHelper
	{
		#region Types

		public delegate void ShutDownDelegate();
		#endregion

		#region DLL's

		[DllImport("user32")]
		public static extern Int32 BringWindowToTop(IntPtr hwnd);
		#endregion

		#region Events

		/// <summary>
		/// Handlers are combined into _shutDownDelegate, which the exit menu item invokes directly
		/// after disposing the main window.
		/// </summary>
		public event ShutDownDelegate ShutDownApplication
		{
			add { _shutDownDelegate += value; }
			remove { _shutDownDelegate -= value; }
		}

		#endregion
		#region Private Data

		/// <summary>
		/// These menu fields are static, so each new instance builds fresh menu objects and
		/// overwrites them. Each icon keeps the strip that was current when its own instance was
		/// built.
		/// </summary>
		private static ContextMenuStrip _notifyIconContextMenuStrip;
		private static ToolStripMenuItem _openCloseOBRANOToolStripMenuItem;
		private static ToolStripSeparator _toolStripSeparator1;
		private static ToolStripMenuItem _exitToolStripMenuItem;
		private ShutDownDelegate _shutDownDelegate = null;
		private readonly NotifyIcon _notifyIcon = null;
		private readonly StyleWindow _mainWindow = null;

		#endregion
		#region Constructor

		public SMNotifyIconHelper(StyleWindow mainWindow)
		{
			_mainWindow = mainWindow;
			_notifyIcon = new NotifyIcon();
			InitSMNotifyIconHelper();
		}

		#endregion
		#region Private Methods

		private void InitSMNotifyIconHelper()
		{
			// The icon becomes visible in the tray as soon as the helper is constructed, before
			// any Update sets an image.
			_notifyIcon.Visible = true;
			_notifyIcon.DoubleClick += new EventHandler(_notifyIcon_DoubleClick);
			_notifyIcon.Text = Properties.Resources.OBRANO_Title;
			_notifyIconContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			_openCloseOBRANOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			_toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			_exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			// 
			// _notifyIconContextMenuStrip
			// 
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft == true)
            {
                _notifyIconContextMenuStrip.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }

            _notifyIconContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            _openCloseOBRANOToolStripMenuItem,
            _toolStripSeparator1,
            _exitToolStripMenuItem});
			_notifyIconContextMenuStrip.Name = "_notifyIconContextMenuStrip";
			_notifyIconContextMenuStrip.Size = new System.Drawing.Size(273, 76);
			// 
			// _openCloseOBRANOToolStripMenuItem
			// 
			_openCloseOBRANOToolStripMenuItem.Name = "openCloseOBRANOToolStripMenuItem";
			_openCloseOBRANOToolStripMenuItem.Size = new System.Drawing.Size(272, 22);
			_openCloseOBRANOToolStripMenuItem.Text = Properties.Resources.NotifyIcon_Menu_Open;
			_openCloseOBRANOToolStripMenuItem.Click += new System.EventHandler(_openCloseOBRANOToolStripMenuItem_Click);
			// 
			// _toolStripSeparator1
			// 
			_toolStripSeparator1.Name = "toolStripSeparator1";
			_toolStripSeparator1.Size = new System.Drawing.Size(269, 6);
			// 
			// _exitToolStripMenuItem
			// 
			_exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			_exitToolStripMenuItem.Size = new System.Drawing.Size(272, 22);
			_exitToolStripMenuItem.Text = Properties.Resources.NotifyIcon_Menu_Exit;
			_exitToolStripMenuItem.Click += new System.EventHandler(_exitToolStripMenuItem_Click);
			// 
			_notifyIcon.ContextMenuStrip = _notifyIconContextMenuStrip;
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Picks the tray image by priority. Any activity in progress (activating, connecting,
		/// disconnecting, initializing, monitoring, searching) shows the progress icon, even when
		/// connected. Next comes the connected icon. Power off, or a missing or disabled device,
		/// shows the empty icon. Anything else gets the default icon. Nothing changes when no WWAN
		/// controller is found.
		/// </summary>
		public void Update()
		{
			WwanDeviceController wificController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

			if (wificController != null
			    && _notifyIcon != null)
			{
				if (wificController.IsActivating
				    || wificController.NetworkProperties.IsConnecting					
				    || wificController.NetworkProperties.IsDisconnecting					
				    || wificController.IsInitializing					
				    || wificController.IsMonitoring					
				    || wificController.IsSearching
				   )
				{
					_notifyIcon.Icon = Properties.Resources.default_progress;	
				}
				else if (wificController.NetworkProperties.IsConnected)
				{
					_notifyIcon.Icon = Properties.Resources.default_connected;
				}
				else if (wificController.IsPowerOn == false)
				{
					_notifyIcon.Icon = Properties.Resources.default_none;
				}
				else if (wificController.Present == false || wificController.IsDisabled)
				{
					_notifyIcon.Icon = Properties.Resources.default_none;
				}
				else
				_notifyIcon.Icon = Properties.Resources._default;
			}
		}

		public void Hide()
		{
			_notifyIcon.Visible = false;
		}

		/// <summary>
		/// Shows the window only when it is Hidden, and restores it only when it is minimized, so
		/// calling this on a visible, normal window does nothing.
		/// </summary>
		public void RestoreMainWindow()
		{
			SMTraceUtility.Info(TraceCategory.UI, string.Format("Showing window. _mainWindow is null - {0}", _mainWindow == null));
			if (_mainWindow != null)
			{
				if (_mainWindow.Visibility == Visibility.Hidden)
					_mainWindow.Show();

				if (_mainWindow.WindowState == WindowState.Minimized)
					_mainWindow.WindowState = WindowState.Normal;
			}
		}
		#endregion
		#region Event Handlers


		private void _notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			SMTraceUtility.Info(TraceCategory.UI, "Notify icon clicked.\n");
			RestoreMainWindow();
		}

		private void _openCloseOBRANOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RestoreMainWindow();
		}

		private void _exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			WwanDeviceController wifiController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

			if (wifiController != null && wifiController.NetworkProperties.IsConnected)
			{
				// Answering anything but Yes cancels the exit and leaves the connection up.
				if (MessageBoxResult.Yes != MessageBoxViewModel.Show(MessageBoxTypeEnum.ALERT, Properties.Resources.Dash_ReallyExitWhileConnected, MessageBoxButton.YesNo))
				{
					return;
				}
				ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>().NetworkProperties.Disconnect();
			}

			// The main window is disposed before the shutdown handlers run, so they run after it
			// is gone.
			_mainWindow.Dispose();
			
			// shut down the application
			_shutDownDelegate();
		}

		#endregion

	}
}
