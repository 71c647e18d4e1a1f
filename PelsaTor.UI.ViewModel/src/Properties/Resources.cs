/*
 * Gives typed access to one resource catalog. A single ResourceManager for the named catalog in
 * this assembly is created on first use and kept in a static field. Each string property looks up
 * the key of the same name under Culture.
 */
using System.Globalization;
using System.Resources;

namespace PelsaTor.UI.ViewModel.Properties
{
    /// <summary>
    /// Strongly typed access to the strings of PelsaTor.UI.ViewModel.Properties.Resources (the
    /// catalog SR_VM also reads).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only when first needed. Every later lookup reuses the same
                // instance and its cached resource sets.
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PelsaTor.UI.ViewModel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// When Culture is left null, ResourceManager.GetString resolves against the current
        /// thread's UI culture. Setting it makes every property below use that culture instead.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property asks for the key spelled exactly like its name. A key missing from the
        /// catalog and its fallbacks gives null rather than an exception.
        /// </summary>
        internal static string AgreeToEula { get { return ResourceManager.GetString("AgreeToEula", Culture); } }
        internal static string AgreementTxt { get { return ResourceManager.GetString("AgreementTxt", Culture); } }
        internal static string AgreementTxtEnd { get { return ResourceManager.GetString("AgreementTxtEnd", Culture); } }
        internal static string CloseBtnText { get { return ResourceManager.GetString("CloseBtnText", Culture); } }
        internal static string EulaFullTxt { get { return ResourceManager.GetString("EulaFullTxt", Culture); } }
        internal static string LicenseAgreement { get { return ResourceManager.GetString("LicenseAgreement", Culture); } }
        internal static string WWAN_ProfileManager_DeleteProfileWarning { get { return ResourceManager.GetString("WWAN_ProfileManager_DeleteProfileWarning", Culture); } }
    }
}
