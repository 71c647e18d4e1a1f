namespace PelsaTor.Atlantis.UI.Properties {
    /// <summary>
    ///   The program's per-user settings (kept in the user's application data folder).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        ///   A culture name such as "de-DE" for the UI and formats, or "default" to keep Windows' culture.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("default")]
        public string CustomCulture {
            get {
                return ((string)(this["CustomCulture"]));
            }
            set {
                this["CustomCulture"] = value;
            }
        }
    }
}
