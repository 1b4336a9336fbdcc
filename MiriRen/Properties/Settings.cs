/*
 * Holds the program's stored settings on top of ApplicationSettingsBase. Each property reads and
 * writes the base indexer under a key equal to its own name. On first read, the base class loads
 * values from configuration, and where none is stored it converts the DefaultSettingValue text to
 * the property's type. User-scoped properties have setters whose changes stay in memory until Save
 * is called, while application-scoped ones are read-only at run time. All callers share the single
 * Default instance.
 */
using System;
using System.Configuration;

namespace MiriRen.Properties
{
    /// <summary>
    /// The program's settings: the ones the code uses, with the defaults that Settings.Designer.cs
    /// (kept out of the build, it reads each setting through a hidden name) gives them, plus
    /// DataApiUrl, the market-data address that MarketService reads. User-scoped settings are
    /// saved per user by Save; application-scoped ones come from MiriRen.exe.config.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that calls on its members are serialized, which
        /// lets several threads share this one object.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The indexer key must stay equal to the property name, because the base class registers
        /// settings by property name. Renaming only one side makes the indexer throw
        /// SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DataDir { get { return (string)this["DataDir"]; } set { this["DataDir"] = value; } }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastCalculateUserIndexes { get { return (string)this["LastCalculateUserIndexes"]; } set { this["LastCalculateUserIndexes"] = value; } }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Token { get { return (string)this["Token"]; } set { this["Token"] = value; } }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName { get { return (string)this["UserName"]; } set { this["UserName"] = value; } }

        /// <summary>
        /// The settings serializer converts the default text "0" to an int, so Version reads as
        /// zero until it is set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Version { get { return (int)this["Version"]; } set { this["Version"] = value; } }

        /// <summary>
        /// With no default attribute, this setting starts as null, and the nullable cast keeps that
        /// null rather than failing.
        /// </summary>
        [UserScopedSetting]
        public DateTime? ExpiredDate { get { return (DateTime?)this["ExpiredDate"]; } set { this["ExpiredDate"] = value; } }

        /// <summary>
        /// When nothing is saved, the text "False" is parsed to the bool false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UpdateMetaStock { get { return (bool)this["UpdateMetaStock"]; } set { this["UpdateMetaStock"] = value; } }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AccessToken { get { return (string)this["AccessToken"]; } set { this["AccessToken"] = value; } }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RefreshToken { get { return (string)this["RefreshToken"]; } set { this["RefreshToken"] = value; } }

        /// <summary>
        /// Application-scoped, so there is no setter, and a value in the config file overrides this
        /// default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/")]
        public string ServerBaseUrl { get { return (string)this["ServerBaseUrl"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/api/")]
        public string ServerBaseApiUrl { get { return (string)this["ServerBaseApiUrl"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://data.telridex.example/api/")]
        public string DataApiUrl { get { return (string)this["DataApiUrl"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://accounts.telridex.example/connect/token")]
        public string TokenEndpoint { get { return (string)this["TokenEndpoint"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://api.telridex.example/")]
        public string TradingApiUrl { get { return (string)this["TradingApiUrl"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/Help/")]
        public string HelpUrl { get { return (string)this["HelpUrl"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://corporate.telridex.example/Members")]
        public string PurchaseUrl { get { return (string)this["PurchaseUrl"]; } }

        /// <summary>
        /// SoftwareVersion is an int, while SoftwareVersionCode below it is free text. They are
        /// separate settings, and nothing here keeps them in step.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("22")]
        public int SoftwareVersion { get { return (int)this["SoftwareVersion"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("4.0.5")]
        public string SoftwareVersionCode { get { return (string)this["SoftwareVersionCode"]; } }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/Software/version.xml")]
        public string SoftwareVersionUrl { get { return (string)this["SoftwareVersionUrl"]; } }

        /// <summary>
        /// This default names a single archive file, whereas the plugins setting below holds a
        /// folder address.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/AmiScripts/Formulas.zip")]
        public string AmiScriptsUrl { get { return (string)this["AmiScriptsUrl"]; } }

        /// <summary>
        /// Unlike the other defaults in this group, this one ends with a slash and gives a folder
        /// rather than a file.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://miriren.telridex.example/AmiPlugins/")]
        public string AmiPluginsBaseUrl { get { return (string)this["AmiPluginsBaseUrl"]; } }
    }
}
