/*
 * Exposes the program's saved settings as read-only, typed properties over
 * ApplicationSettingsBase. A single shared instance is reached through Default. Each getter looks
 * its name up in the base indexer and casts the result. The value comes from the config file when
 * that file lists the setting, and otherwise from the DefaultSettingValue text converted to the
 * property's type. The tests' Configure method edits these settings by name, so each property name
 * has to match a name attribute in the config.
 */
namespace ARC2.Properties
{
    /// <summary>
    /// The saved settings, read from the applicationSettings section of ARC2.exe.config. The defaults
    /// equal Program's field defaults.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads reach it one at a
        /// time.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConnectTo
        {
            // The cast only succeeds because the property type matches the base's stored type for
            // the name, so renaming or retyping one side alone breaks the getter.
            get { return ((string)(this["ConnectTo"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5500")]
        public int Port
        {
            // An int, so a config value that is not a number fails when read rather than reaching
            // any range check.
            get { return ((int)(this["Port"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password
        {
            get { return ((string)(this["Password"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SessionID
        {
            // Text, so a saved value such as 0001 keeps its zeros here; Form1's int.Parse later
            // reads it as 1.
            get { return ((string)(this["SessionID"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Retries
        {
            get { return ((int)(this["Retries"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoShutdown
        {
            get { return ((bool)(this["AutoShutdown"])); }
        }
    }
}
