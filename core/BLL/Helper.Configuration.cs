using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;
using SystemConfiguration = System.Configuration;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>
    /// The named configurations. Each is kept as XML in one appSettings entry, under its name, of the
    /// per-user configuration file (the file the configuration dialog's "open configuration" button shows).
    /// </summary>
    public static partial class Helper
    {
        private const string DefaultConfigName = "Default";
        private static readonly XmlSerializer ConfigurationSerializer = new XmlSerializer(typeof(Configuration));
        private static readonly object ConfigurationFileLock = new object();
        private static Configuration _configuration;

        /// <summary>The configuration in use. Setting it also turns logging on or off as it says.</summary>
        public static Configuration Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                if (value != null)
                {
                    var hierarchy = (Hierarchy)LogManager.GetRepository();
                    hierarchy.Root.Level = value.IsLoggingEnabled ? Level.All : Level.Off;
                    hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
                }
            }
        }

        private static SystemConfiguration.Configuration OpenConfigurationFile(string path = "")
        {
            if (string.IsNullOrEmpty(path))
                return SystemConfiguration.ConfigurationManager.OpenExeConfiguration(SystemConfiguration.ConfigurationUserLevel.PerUserRoaming);
            var map = new SystemConfiguration.ExeConfigurationFileMap { ExeConfigFilename = path };
            return SystemConfiguration.ConfigurationManager.OpenMappedExeConfiguration(map, SystemConfiguration.ConfigurationUserLevel.None);
        }

        /// <summary>Loads the named configuration, from the configuration file at path when one is given, with App.config's payment terms when it uses them; a new default one with that name when none is stored.</summary>
        public static Configuration LoadConfiguration(string configName, string path = "")
        {
            lock (ConfigurationFileLock)
            {
                var entry = OpenConfigurationFile(path).AppSettings.Settings[configName];
                if (entry == null || string.IsNullOrEmpty(entry.Value))
                    return new Configuration { ConfigName = configName };
                using (var reader = new StringReader(entry.Value))
                {
                    var configuration = (Configuration)ConfigurationSerializer.Deserialize(reader);
                    configuration.ConfigName = configName;
                    configuration.PaymentTermLists = configuration.IsUsePaymentTerm ? ReadPaymentTermsFromConfig() : null;
                    return configuration;
                }
            }
        }

        public static void SaveConfiguration(Configuration cfg, string configName)
        {
            string xml;
            using (var writer = new StringWriter())
            {
                ConfigurationSerializer.Serialize(writer, cfg);
                xml = writer.ToString();
            }
            lock (ConfigurationFileLock)
            {
                var file = OpenConfigurationFile();
                var settings = file.AppSettings.Settings;
                if (settings[configName] == null)
                    settings.Add(configName, xml);
                else
                    settings[configName].Value = xml;
                file.Save(SystemConfiguration.ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>The stored configuration names, "Default" first.</summary>
        public static List<string> GetConfigNameList()
        {
            lock (ConfigurationFileLock)
            {
                return OpenConfigurationFile().AppSettings.Settings.AllKeys
                    .OrderBy(name => name == DefaultConfigName ? 0 : 1)
                    .ThenBy(name => name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        public static void DeleteConfig(string configName)
        {
            lock (ConfigurationFileLock)
            {
                var file = OpenConfigurationFile();
                file.AppSettings.Settings.Remove(configName);
                file.Save(SystemConfiguration.ConfigurationSaveMode.Modified, true);
            }
        }

        /// <summary>Whether any configuration is stored.</summary>
        public static bool CheckMYOBConfigurationFile()
        {
            return GetConfigNameList().Count > 0;
        }

        /// <summary>The payment terms of the program's App.config (section PaymentTerms): VelriRen term name to MYOB due days.</summary>
        public static Dictionary<string, int> ReadPaymentTermsFromConfig()
        {
            var terms = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (SystemConfiguration.ConfigurationManager.GetSection("PaymentTerms") is NameValueCollection section)
            {
                foreach (string name in section.AllKeys)
                    terms[name] = Convert.ToInt32(section[name]);
            }
            return terms;
        }

        /// <summary>Drops the zeroes that trail a decimal number, and the point they leave bare ("1234.500" gives "1234.5", "1234.00" gives "1234").</summary>
        public static string RemoveTrailingZeroes(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.Contains("."))
                return text;
            return text.TrimEnd('0').TrimEnd('.');
        }
    }
}
