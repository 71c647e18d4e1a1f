/*
 * Finds the localized help file by filling the HelpFilePath setting's format string with the
 * executable's folder and a culture name. The lookup falls back from the current culture to its
 * parent culture and then to English. The executable folder is cached in a static field and looked
 * up again only when it is empty or no longer exists on disk. Errors are traced rather than
 * thrown.
 */
using System;
using System.IO;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.UI.ViewModel.Properties;

namespace PelsaTor.UI.ViewModel
{
    public class HelpProvider
    {
        #region Public Properties
        private static string AppFolderPath;
        private static string ApplicationFolderPath
        {
            get
            {
                // On failure the field keeps its previous value, which is null before the first
                // success, and that value is returned.
                if (string.IsNullOrEmpty(AppFolderPath) || !Directory.Exists(AppFolderPath))
                {
                    try
                    {
                        string appPath = System.Windows.Forms.Application.ExecutablePath;
                        AppFolderPath = Path.GetDirectoryName(appPath);
                    }
                    catch (Exception ex)
                    {
                        SMTraceUtility.Trace(SMTracePermissionLevel.Error, string.Format("Error Getting running folder for Help file: {0}",
                                                                                          SMTraceUtility.FormatException(ex)));
                    }
                }

                return AppFolderPath;
            }
        }
        public static string HelpFilePath
        {
            get
            {
                string helpFilePath = null;

                try
                {
                    // Placeholder {0} receives the folder and {1} receives the culture name.
                    helpFilePath = string.Format(Properties.Settings.Default.HelpFilePath, ApplicationFolderPath,
                                                 Thread.CurrentThread.CurrentCulture.Name);
                    if (!File.Exists(helpFilePath))
                    {
                        // Example: for de-DE a missing file leads to the parent culture de. For a
                        // neutral culture such as de, the parent is the invariant culture, whose
                        // empty name sends the lookup straight to en.
                        if (Thread.CurrentThread.CurrentCulture.Parent == null ||
                            string.IsNullOrEmpty(Thread.CurrentThread.CurrentCulture.Parent.Name))
                        {
                            helpFilePath = null;
                        }
                        else
                        {
                            helpFilePath = string.Format(Properties.Settings.Default.HelpFilePath, ApplicationFolderPath,
                                                         Thread.CurrentThread.CurrentCulture.Parent.Name);
                            if (!File.Exists(helpFilePath))
                            {
                                helpFilePath = null;
                            }
                        }

                        if (helpFilePath == null)
                        {
                            // The English path is returned without checking that the file exists.
                            helpFilePath = string.Format(Properties.Settings.Default.HelpFilePath, ApplicationFolderPath, "en");
                        }
                    }
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Trace(SMTracePermissionLevel.Error, string.Format("Error getting help file path: {0}",
                                                                                     SMTraceUtility.FormatException(ex)));
                }
                finally
                {
                    // Runs on success and failure alike, so the trace shows whatever path the
                    // caller receives, including null.
                    SMTraceUtility.Trace(SMTracePermissionLevel.Third, "Path for Help file: [" + helpFilePath + "].");
                }
                return helpFilePath;
            }
        }
        #endregion Public Properties
    }
}
