/*
 * Holds the user-scoped settings. Default is one synchronized instance shared by the program, and
 * Language, defaulting to en-US, is what Main reads to pick the UI culture.
 */
using System.Configuration;

namespace BatteryLink.Properties
{
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// UI language: "en-US" or "ko-KR".
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("en-US")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }
    }
}
