/*
 * Handles the WPF application's startup, session-ending and exit events. Startup shows the main
 * window. When the program settings turn off showing the UI on launch, startup also puts the
 * window in the taskbar and hides it straight away. Session ending logs the reason, drops any WWAN
 * connection on logoff and shuts the program down. Exit logs the exit code and flushes tracing.
 * The session-ending and exit handlers unsubscribe themselves, so each runs at most once.
 */
namespace PelsaTor.Atlantis.UI
{
    using System.Windows;
    using System;
    using PelsaTor.Business.Controllers;
    using PelsaTor.Common;
    using PelsaTor.Presentation;

    public partial class App : System.Windows.Application
    {

        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            // Nothing runs when there is no main window yet, so the settings are not read in that
            // case.
            if (this.MainWindow != null)
            {
                var settings = PelsaTor.Business.Controllers.ApplicationManager.SettingsController.GetProgramSettings();
                if (settings.ShowCMUIOnLaunch == false)
                    this.MainWindow.ShowInTaskbar = true;

                // The window is shown in both cases. With the setting off, the Hide below takes it
                // out of view. Otherwise it is forced to Visible if Show left it in another state.
                this.MainWindow.Show();
                
                if (settings.ShowCMUIOnLaunch == false)
                {
                    this.MainWindow.Hide();
                }
                else if(this.MainWindow != null && this.MainWindow.Visibility != System.Windows.Visibility.Visible)
                    this.MainWindow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Application_SessionEnding(object sender, System.Windows.SessionEndingCancelEventArgs e)
        {
            try
            {
                SMTraceUtility.Info(TraceCategory.General, "Session Ending. Reason " + e.ReasonSessionEnding);

                //Disconnect on logoff
                if (e.ReasonSessionEnding == ReasonSessionEnding.Logoff)
                {
                    WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                    if (wwanController.NetworkProperties.IsConnected)
                    {
                        wwanController.NetworkProperties.Disconnect();
                        SMTraceUtility.Info(TraceCategory.General, "Disconnect on logoff");
                    }
                }

                // Shutdown runs for every session-ending reason, not only logoff.
                Program.ShutDownProgram(false);
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceCategory.Exception, ex);
            }
            finally
            {
				// Detaching in finally keeps this handler from running again, even when the
				// disconnect or shutdown throws.
				SessionEnding -= Application_SessionEnding;
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
	        // Detaching first means a second Exit notification does not log or stop tracing twice.
	        Exit -= Application_Exit;
            SMTraceUtility.Info(TraceCategory.Error, string.Format("### OBRANO has exited with code: '{0}' ###", e.ApplicationExitCode));

            // Flush last bit of trace info.
            SMTraceUtility.Stop();
        }
    }
}
