/*
 * Contract for a web browser whose proxy settings, proxy exclusions and home page can be read and
 * changed. SetAsSystemDefault and ApplySettings act on the browser itself.
 */
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;
using PelsaTor.Common;
using PelsaTor.Data;
using PelsaTor.Utilities;
using PelsaTor.Localization;

namespace PelsaTor.Presentation
{
    public interface IBrowser
    {
        /// <summary>
        /// Read-only in the contract, unlike the settings below.
        /// </summary>
        string RunCommand { get; }
        string Proxy { get; set; }
        string ProxyPort { get; set; }
        string HomePage { get; set; }
        string ExcludeProxyAddresses { get; set; }
        bool ProxyEnabled { get; set; }
        bool BypassProxyForLocalAddresses { get; set; }
        void SetAsSystemDefault();
        void ApplySettings();
    }
}
