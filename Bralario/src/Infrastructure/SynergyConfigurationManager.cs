/*
 * Merges settings from three sources into the process-wide ConfigurationManager collections: what
 * is already loaded, an optional extra app config file, and Azure App Configuration.
 * LoadAPIConfigurationAndAzureConfiguration is the entry point. It clears private read-only flags
 * by reflection so the frozen AppSettings and ConnectionStrings can be changed, then copies in the
 * file settings, then calls LoadAzureConfiguration once or twice. File values only fill gaps,
 * while Azure values overwrite. The final order of precedence is the Azure label, then the Azure
 * "General" label, then the existing config, then the extra file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.AzureAppConfiguration;

namespace Bralario.Infrastructure
{
    public class SynergyConfigurationManager
    {
        /// <summary>
        /// loadAppConfig turns the file merge on. baseFileConfigLocation, when non-empty, picks the
        /// folder of that file. azureConfigLabel selects the Azure label, and "LocalHost" skips the
        /// General label. isWorkerRole drops ValidateEntityAccess from the Azure keys.
        /// </summary>
        public static void LoadAPIConfigurationAndAzureConfiguration(bool loadAppConfig, string azureConfigConnectionString, string baseFileConfigLocation, string azureConfigLabel, bool isWorkerRole)
        {            
            TraceLogger.LogTrace("starting LoadAPIConfigurationAndAzureConfiguration");
            TraceLogger.LogTrace("baseConfiguration " + baseFileConfigLocation);

            //required to update configuration keys as they are read-only
            var connectionStrings = ConfigurationManager.ConnectionStrings;

            // ConfigurationElement's private _bReadOnly flag is tried first, and the collection's
            // _readOnly field is used when the first is absent. The connection string collection
            // derives from ConfigurationElement, so either field can be set on it.
            FieldInfo fi = typeof(ConfigurationElement).GetField("_bReadOnly",
                BindingFlags.Instance | BindingFlags.NonPublic);

            if (fi == null)
            {
                fi = typeof(ConfigurationElementCollection).GetField("_readOnly",
                    BindingFlags.Instance | BindingFlags.NonPublic);
            }

            fi.SetValue(connectionStrings, false);

            // The collection has its own bReadOnly flag, which guards Add. Without clearing it,
            // connectionStrings.Add below would throw.
            typeof(ConfigurationElementCollection)
                .GetField("bReadOnly", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(ConfigurationManager.ConnectionStrings, false);

            TraceLogger.LogTrace("before loadAppConfig: " + loadAppConfig);

            if (loadAppConfig)
            {
                TraceLogger.LogTrace("loading config values from app config");

                // OpenExeConfiguration reads the file at this path with ".config" appended, so by
                // default this is the executable's own config file in the base directory.
                string exeConfigPath = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".exe";
                if (UnitTestDetector.IsInUnitTest)
                {
                    // Under a unit test the host is the test runner, so the config of the test
                    // assembly is read instead.
                    exeConfigPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bralario.Tests.Business.dll");
                }

                if (!string.IsNullOrEmpty(baseFileConfigLocation))
                {
                    TraceLogger.LogTrace($"setting base file configuration {baseFileConfigLocation}");
                    // A non-empty base location replaces both earlier choices. It is prefixed
                    // directly, so it needs a trailing separator. For example, base "C:\cfg\" and
                    // name "Api" give "C:\cfg\Api.dll", which is read as "C:\cfg\Api.dll.config".
                    exeConfigPath = baseFileConfigLocation + AppDomain.CurrentDomain.FriendlyName + ".dll";
                }
                try
                {
                    TraceLogger.LogTrace($"exe path {exeConfigPath}");
                    TraceLogger.LogCritical($"exe path {exeConfigPath}");
                    Console.WriteLine($"exe path {exeConfigPath}");
                    var appConfig = ConfigurationManager.OpenExeConfiguration(exeConfigPath);
                    foreach (var key in appConfig.AppSettings.Settings.AllKeys)
                    {
                        // A key that is already set wins, so a file value is written only where
                        // the key is absent.
                        var current = ConfigurationManager.AppSettings[key];
                        if (current == null)
                        {
                            ConfigurationManager.AppSettings[key] = appConfig.AppSettings.Settings[key].Value;
                            TraceLogger.LogTrace($"loading config key {key}");
                        }
                        else
                        {
                            TraceLogger.LogTrace($"Skipping key as already exists - probably from the web app config key:{key}");
                        }
                    }

                    TraceLogger.LogTrace("loading config connection strings");

                    foreach (ConnectionStringSettings item in appConfig.ConnectionStrings.ConnectionStrings)
                    {
                        // Connection strings follow the same rule: an existing entry with the same
                        // name is kept, and only new names are added.
                        if (connectionStrings[item.Name] == null)
                        {
                            connectionStrings.Add(item);
                            TraceLogger.LogTrace($"loading config connection strings {item.Name}");
                        }
                        else
                        {
                            TraceLogger.LogTrace($"Skipping connection key as already exists {item.Name}");
                        }
                    }
                    TraceLogger.LogTrace("loading config connection strings done");
                }
                catch (Exception ex)
                {
                    // Any failure while reading the file is logged and swallowed, so startup goes
                    // on to the Azure step with whatever was merged so far.
                    TraceLogger.LogException(ex);
                }
            }

            //required to update configuration keys as they are read-only
            fi = typeof(ConfigurationElement).GetField("_bReadOnly",
                BindingFlags.Instance | BindingFlags.NonPublic);

            if (fi == null)
            {
                fi = typeof(ConfigurationElementCollection).GetField("_readOnly",
                    BindingFlags.Instance | BindingFlags.NonPublic);
            }

            // The flag is cleared again before the Azure step writes to the collection.
            fi.SetValue(connectionStrings, false);

            // General is loaded first and the specific label second, so a key in both ends with
            // the label's value. For example, General Timeout=30 and Prod Timeout=60 leave 60.
            // With "LocalHost", only that label is read.
            if (!azureConfigLabel.Equals("LocalHost", StringComparison.CurrentCultureIgnoreCase))
            {
                LoadAzureConfiguration(azureConfigConnectionString,"General",isWorkerRole); //general
            }
            else
            {
                TraceLogger.LogTrace("Skipping general configuration load");
            }

            LoadAzureConfiguration(azureConfigConnectionString, azureConfigLabel,isWorkerRole);

            // This is written after both Azure loads, so any ConfigurationLabel key that came from
            // Azure is replaced by the label actually used.
            ConfigurationManager.AppSettings["ConfigurationLabel"] = azureConfigLabel;

            TraceLogger.LogTrace($"Setting configuration label azureConfigLabel:{azureConfigLabel} ConfigurationManager.AppSettings[\"ConfigurationLabel\"]:{ConfigurationManager.AppSettings["ConfigurationLabel"]}");
            TraceLogger.LogTrace($"Configuration name {ConfigurationManager.AppSettings["ConfigurationName"]}");
        }

        /// <summary>
        /// Fetches every key stored under one label and writes each into AppSettings,
        /// ConnectionStrings, or both, depending on where the name already exists.
        /// </summary>
        private static void LoadAzureConfiguration(string azureConfigConnectionString, string azureConfigLabel, bool isWorkerRole)
        {
            TraceLogger.LogTrace($"loading azure configuration for label {azureConfigLabel}");

            var builder = new Microsoft.Extensions.Configuration.ConfigurationBuilder();

            // Select("*", label) fetches all keys stored under exactly this label.
            builder.AddAzureAppConfiguration(options => {
                options
                    .Connect(azureConfigConnectionString)
                    .Select("*", label: azureConfigLabel)
                    .ConfigureRefresh(refresh =>
                    {
                        //required for getting new configurations
                        refresh.Register("TestApp:Settings:Message", "\0")
                            .SetCacheExpiration(TimeSpan.FromMinutes(5));
                    });
            });

            var configuration = builder.Build();

            // AsEnumerable yields every configuration path. This includes the parent sections of
            // colon-separated keys, which have null values, so those parents reach the loop too.
            var configList = configuration.AsEnumerable().ToList();

            foreach (KeyValuePair<string, string> item in configList)
            {
                try
                {
                    var key = item.Key;
                    var value = item.Value;

                    bool hasSet = false;

                    // Worker roles never take ValidateEntityAccess from Azure. The name match
                    // ignores surrounding spaces and case.
                    if (isWorkerRole) //check if in worker role
                    {
                        if (key.Trim().Equals("ValidateEntityAccess", StringComparison.CurrentCultureIgnoreCase))
                        {
                            TraceLogger.LogTrace($"skipping key{key} as isWorkerRole{isWorkerRole}");
                            continue;
                        }
                    }

                    // An existing app setting is overwritten, even when the Azure value is empty
                    // or null.
                    if (ConfigurationManager.AppSettings.AllKeys.Contains(key))
                    {
                        TraceLogger.LogTrace($"loading key - updating the key value {key}");
                        ConfigurationManager.AppSettings[key] = value;

                        if (string.IsNullOrEmpty(value))
                        {
                            TraceLogger.LogTrace($"Updated key {key} value : EMPTY");
                        }
                        else
                        {
                            TraceLogger.LogTrace($"Updated key {key}");
                        }

                        hasSet = true;
                    }

                    // A key naming an existing connection string updates that string. A key
                    // matching both an app setting and a connection string updates both.
                    if (ConfigurationManager.ConnectionStrings[key] != null)
                    {
                        TraceLogger.LogTrace($"loading connection string {key}");
                        copyConnectionSetting(key, value);
                        TraceLogger.LogTrace($"Updated connection string key {key}");
                        hasSet = true;
                    }

                    // Keys matching neither are added as new app settings. Azure can therefore add
                    // app settings, but never new connection strings.
                    if (!hasSet)
                    {
                        TraceLogger.LogTrace($"loading key - setting the key value");
                        ConfigurationManager.AppSettings[key] = value;
                    }

                }
                catch (Exception ex)
                {
                    // A failure on one key is logged and the loop moves on, so the remaining keys
                    // still load.
                    TraceLogger.LogTrace($"Exception when loading keys from Azure Configuration");
                    TraceLogger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Requires an existing entry under name, since the new value is written into that element.
        /// LoadAzureConfiguration checks for it before calling.
        /// </summary>
        private static void copyConnectionSetting(string name, string value)
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[name];
            
            var readOnlyField = typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
            readOnlyField.SetValue(setting, false); //suppresses the read-only error

            setting.ConnectionString = value;
        }
    }
}
