/*
 * Backs the licence agreement dialog. The constructor writes a trace entry when the dialog opens.
 * The agreement text and Close button label are read from the project's resource strings each time
 * they are read. The EulaText setter stores into a backing field and raises a change notification,
 * but the getter never reads that field.
 */
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Business.Controllers;
using PelsaTor.Resources.WPF;
using PelsaTor.UI;

namespace PelsaTor.UI.ViewModel
{
    public class DownloadSatelliteAgreementViewModel : ViewModelBase
    {
        public DownloadSatelliteAgreementViewModel()            
        {
            SMTraceUtility.Info(TraceArea.DialConnect, "[DownloadSatelliteAgreementViewModel]: Opening EULA");
        }

        /// <summary>
        /// Gets the license agreement content from our resource file
        /// </summary>
        public string EulaText
        {
            get
            {
                // The resource string is returned on every read, so a value passed to the setter
                // does not change what the binding shows.
                return Properties.Resources.LicenseAgreement;
            }
            set
            {
                if (this._eula == value)
                {
                    return;
                }
                this._eula = value;
                this.OnPropertyChanged("EulaText");
            }
        }

        /// <summary>
        /// Gets the Close button text
        /// </summary>
        public string CloseBtnText
        {
            get
            {
                return Properties.Resources.CloseBtnText;
            }
        }

        string _eula;
    }
}
