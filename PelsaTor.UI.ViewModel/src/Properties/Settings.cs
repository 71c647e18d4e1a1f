/*
 * Holds read-only, application-scoped settings. Each value comes from the application's
 * configuration file when present, otherwise from its DefaultSettingValue attribute. Default hands
 * every caller the same wrapped instance. Each getter reads the settings indexer with a key equal
 * to the property's name and casts the result to string.
 */
using System.Configuration;

namespace PelsaTor.UI.ViewModel.Properties
{
    /// <summary>
    /// Application settings: HelpFilePath is the help file's path, with the application folder as
    /// {0} and a culture name as {1}; each Help_* value is the topic a screen opens in it.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The static initializer builds the instance once per AppDomain.
        /// ApplicationSettingsBase.Synchronized wraps it so reads from several threads are
        /// serialized on it.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application scope means the value cannot be changed or saved at run time, so there is no
        /// setter. The verbatim string keeps the backslashes literal. Example: with application
        /// folder C:\App and culture en-US the formatted default becomes
        /// C:\App\Help\en-US\Help.chm.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"{0}\Help\{1}\Help.chm")]
        public string HelpFilePath
        {
            // The indexer key must match the setting's name exactly. An unknown key makes the
            // indexer throw SettingsPropertyNotFoundException instead of returning null.
            get { return (string)this["HelpFilePath"]; }
        }

        /// <summary>
        /// Each Help_* default is a bare page name, so it is a topic within the file from
        /// HelpFilePath. It is not a path of its own.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Contact_List.htm")]
        public string Help_Contact_List
        {
            get { return (string)this["Help_Contact_List"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Message_New.htm")]
        public string Help_Message_New
        {
            get { return (string)this["Help_Message_New"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Message_Start_Conversation.htm")]
        public string Help_Message_Start_Conversation
        {
            get { return (string)this["Help_Message_Start_Conversation"]; }
        }

        /// <summary>
        /// Renaming a property here also renames its configuration key. A value already written in
        /// the configuration file under the old name would then be ignored, and the default used
        /// instead.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_Diagnostics.htm")]
        public string Help_Settings_Diagnostics
        {
            get { return (string)this["Help_Settings_Diagnostics"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_GPS.htm")]
        public string Help_Settings_GPS
        {
            get { return (string)this["Help_Settings_GPS"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_General.htm")]
        public string Help_Settings_General
        {
            get { return (string)this["Help_Settings_General"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_VPN.htm")]
        public string Help_Settings_VPN
        {
            get { return (string)this["Help_Settings_VPN"]; }
        }

        /// <summary>
        /// This topic and the Help_Settings_WWAN_* topics after it follow the same pattern. Only
        /// the key and the default page name change.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN.htm")]
        public string Help_Settings_WWAN
        {
            get { return (string)this["Help_Settings_WWAN"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_Connection.htm")]
        public string Help_Settings_WWAN_Connection
        {
            get { return (string)this["Help_Settings_WWAN_Connection"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_General.htm")]
        public string Help_Settings_WWAN_General
        {
            get { return (string)this["Help_Settings_WWAN_General"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_Network.htm")]
        public string Help_Settings_WWAN_Network
        {
            get { return (string)this["Help_Settings_WWAN_Network"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_Profile.htm")]
        public string Help_Settings_WWAN_Profile
        {
            get { return (string)this["Help_Settings_WWAN_Profile"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_Provider.htm")]
        public string Help_Settings_WWAN_Provider
        {
            get { return (string)this["Help_Settings_WWAN_Provider"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Help_Settings_WWAN_Sim.htm")]
        public string Help_Settings_WWAN_Sim
        {
            // A screen that needs a new help topic gets a property of this same shape. The key in
            // the indexer must match the property's name.
            get { return (string)this["Help_Settings_WWAN_Sim"]; }
        }
    }
}
