/*
 * Starts the connector by setting up NLog with file, console and Application Insights targets,
 * then loading the executable's appSettings into the static configuration that the service shares.
 * Run with "configure <version>", it lets the Sage proxy choose a company connection on a separate
 * STA thread and saves the result back to appSettings. With any other arguments it hands control
 * to Topshelf, which runs ConnectWindowsService as a Windows service built from that same
 * configuration object. Settings are read once per process, so changes made by a configure run
 * reach the service only when it next starts.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using NLog;
using NLog.Layouts;
using NLog.Targets;
using Bralario.Connect.OnPremise;
using Bralario.Infrastructure;
using Microsoft.ApplicationInsights.NLogTarget;
using NLog.Config;
using Topshelf;

namespace Bralario.Connect.OnPremise
{
    class Program
    {
        public static readonly string ConfigDirectory = "Synergyconnect";
        /// <summary>
        /// The one instance every method here reads and writes. Its constructor defaults survive
        /// only for settings that ReadConfiguration leaves alone, which is just Password, and only
        /// when neither password key has a value.
        /// </summary>
        public static Configuration configuration = new Configuration();
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Key names in appSettings. Apart from PASSWORD and PASSWORD_ENC, each key must already
        /// exist in the config file, because the settings indexer returns null for a missing key
        /// and the .Value access that follows then throws.
        /// </summary>
        private static string BASE_PATH_KEY = "BASE_PATH";
        private static string BROKER_URL_KEY = "BROKER_URL";
        private static string GUID_KEY = "Guid";
        private static string COMPANY_NAME_KEY = "COMPANY_NAME";
        private static string USER_NAME_KEY = "USER_NAME";
        private static string PASSWORD_KEY = "PASSWORD";
        private static string PASSWORD_ENC_KEY = "PASSWORD_ENC";
        private static string SELECTED_COMPANY_PATH = "SELECTED_COMPANY";
        private static string SAGE_VERSION = "SAGE_VERSION";
        private static ApplicationInsightsTarget logAppinsights = null;
        /// <summary>
        /// A folder under the user's roaming application data; SetupNLog creates it, though the log
        /// file itself goes to the temp folder.
        /// </summary>
        public static string GetConfigDirectoryName()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),ConfigDirectory);
        }

        static public void CreateConfigDirectory()
        {
            Directory.CreateDirectory(GetConfigDirectoryName());
        }

        /// <summary>
        /// Writes the configuration back into the executable's own .config file and saves only the
        /// settings that changed. The password is always stored encrypted under PASSWORD_ENC, and
        /// that key is added when it is missing; any plaintext PASSWORD entry is left as it is.
        /// </summary>
        static public void WriteConfiguration(string configFileName )
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[BASE_PATH_KEY].Value = configuration.BasePath;
            config.AppSettings.Settings[BROKER_URL_KEY].Value = configuration.brokerUrl;
            config.AppSettings.Settings[GUID_KEY].Value = configuration.Guid ?? "";
            config.AppSettings.Settings[COMPANY_NAME_KEY].Value = configuration.CompanyName;
            config.AppSettings.Settings[USER_NAME_KEY].Value = configuration.UserName;
            //does the password exist in the config?
            if (!config.AppSettings.Settings.AllKeys.Any(key => key == PASSWORD_ENC_KEY))
            {
                //credentials don't exist so add it
                config.AppSettings.Settings.Add(new KeyValueConfigurationElement(PASSWORD_ENC_KEY, configuration.Password.Encrypt()));
            }
            else
            {
                //credentials already exist so save it
                config.AppSettings.Settings[PASSWORD_ENC_KEY].Value = configuration.Password.Encrypt();   
            }
           
            config.AppSettings.Settings[SELECTED_COMPANY_PATH].Value = configuration.SelectedCompanyPath;
            config.AppSettings.Settings[SAGE_VERSION].Value = configuration.SageVersion;
            Logger.Info("saving configuration");
            config.Save(ConfigurationSaveMode.Modified);
        }
        /// <summary>
        /// Fills the shared configuration from appSettings. When both password keys are set, the
        /// decrypted PASSWORD_ENC wins because it is read second; when neither has a value,
        /// Password keeps its earlier value.
        /// </summary>
        static public void ReadConfiguration(string configFileName)
        {
            Logger.Info("reading configuration");
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.BasePath = config.AppSettings.Settings[BASE_PATH_KEY].Value;
            configuration.brokerUrl = config.AppSettings.Settings[BROKER_URL_KEY].Value;
            configuration.Guid = config.AppSettings.Settings[GUID_KEY].Value;
            configuration.CompanyName = config.AppSettings.Settings[COMPANY_NAME_KEY].Value;
            configuration.UserName = config.AppSettings.Settings[USER_NAME_KEY].Value;

            //does the plaintext password exist in the configuration file
            if (config.AppSettings.Settings.AllKeys.Any(key => key == PASSWORD_KEY) && !string.IsNullOrEmpty(config.AppSettings.Settings[PASSWORD_KEY].Value))
            {
                configuration.Password = config.AppSettings.Settings[PASSWORD_KEY].Value;
            }

            //does the encrypted password exist in the configuration file
            if (config.AppSettings.Settings.AllKeys.Any(key => key == PASSWORD_ENC_KEY) && !string.IsNullOrEmpty(config.AppSettings.Settings[PASSWORD_ENC_KEY].Value))
            {
                configuration.Password = config.AppSettings.Settings[PASSWORD_ENC_KEY].Value.Decrypt();
            }

            configuration.SelectedCompanyPath = config.AppSettings.Settings[SELECTED_COMPANY_PATH].Value;
            configuration.SageVersion = config.AppSettings.Settings[SAGE_VERSION].Value;
           

        }


        /// <summary>
        /// Replaces NLog's whole configuration and sends every level from Trace to Fatal to all
        /// three targets. The file target archives above 10,485,760 bytes (10 MiB) with rolling
        /// numbering. logAppinsights keeps the third target for Main, which sets its layout after
        /// the Guid is read.
        /// </summary>
        static public void SetupNLog()
        {
            CreateConfigDirectory();


            var logfile = Path.Combine(Path.GetTempPath(), "Connect.log");

            var config = new NLog.Config.LoggingConfiguration();

            // Targets where to log to: File and Console
            var logfileTarget = new NLog.Targets.FileTarget("logfile") { FileName = logfile, ArchiveAboveSize = 10485760, ConcurrentWrites = false, ArchiveNumbering = ArchiveNumberingMode.Rolling };
            var logconsole = new NLog.Targets.ConsoleTarget("logconsole");
            logAppinsights = new ApplicationInsightsTarget();
            logAppinsights.InstrumentationKey = "<application-insights-instrumentation-key>";


            // Rules for mapping loggers to targets            
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, logfileTarget);
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, logconsole);
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, logAppinsights);

            // Apply config           
            NLog.LogManager.Configuration = config;
        }

        /// <summary>
        /// Lets the Sage proxy choose the connection and copies every out value into the
        /// configuration, normalising the company name, so "North Shop" becomes "north_shop".
        /// GetCompanyInfo runs before WriteConfiguration, so nothing is saved if it throws. Any
        /// exception is logged, sent to TraceLogger and rethrown on the configure thread.
        /// </summary>
        public static void ConfigureSage(string configFileName, SageVersion sageVersion)
        {
            Logger.Info("Configuration thread, Settting configuration, current config " + configuration?.ToString());
            using (var proxy = new SageOnPremiseProxy())
            {
                try
                {
                    proxy.ChooseConnectivity(configuration.BasePath, out string selectedPath, out string companyName, out string UserName, out string Password, out string Guid, out string BasePath, sageVersion: sageVersion);
                    configuration.SelectedCompanyPath = selectedPath;
                    Logger.Info("found path " + configuration.SelectedCompanyPath);
                    configuration.CompanyName = companyName.ToLower().Replace(" ", "_");
                    configuration.Guid = Guid;
                    configuration.UserName = UserName;
                    configuration.Password = Password;
                    configuration.BasePath = BasePath;
                    configuration.SageVersion = ConnectWindowsService.GetSageVersion(sageVersion);
                    proxy.GetCompanyInfo();
                    //write out the configuration
                    Logger.Info("writing configuration");
                    WriteConfiguration(configFileName);
                }
                catch (Exception e)
                {
                    Logger.Error("Got exception " + e.Message);
                    TraceLogger.LogException(e);
                    throw e;
                }
            }
        }
        static void Main(string[] args)
        {

            var configFileName = "configuration.json";
            // Logging is set up first so that ReadConfiguration's messages are recorded.
            SetupNLog();
            //read the configuration file
            ReadConfiguration(configFileName);
            
            //configure OD telemetry
            if(logAppinsights != null)
            {
                // Only the first part is interpolated; "${message}" is appended as a literal so
                // NLog fills in each message, and every telemetry line starts with the host name
                // and Guid.
                logAppinsights.Layout = $"Hostname {Dns.GetHostName()} Guid {configuration.Guid}| " + "${message}";
            }
            Logger.Info("Using configuration " + configuration?.ToString());


            //configure the sage configuration
            if (args.Length != 0 && args[0].Equals("configure", StringComparison.CurrentCultureIgnoreCase))
            {
                if (args.Length != 2)
                {
                    throw new Exception("Please specify version number");
                }
                var sageVesion = ConnectWindowsService.ParseSageVersion(args[1]);
                var _thread = new Thread(() => { ConfigureSage(configFileName, sageVesion); });
                
                // The apartment state has to be set before Start; Join keeps Main waiting until
                // ConfigureSage has saved or failed.
                _thread.SetApartmentState(ApartmentState.STA);
                
                _thread.Start();
                _thread.Join();
            }else
            {
                try
                {
                    // Topshelf calls Start when the service starts and Stop when it stops, and
                    // runs it as LocalSystem with automatic start under the service name
                    // SynergyConnect.
                    var rc = HostFactory.Run(hostConfig =>
                    {
                        hostConfig.Service<ConnectWindowsService>(serviceConfig =>
                        {
                            serviceConfig.ConstructUsing(s => new ConnectWindowsService(configuration));
                            serviceConfig.WhenStarted(s => s.Start());
                            serviceConfig.WhenStopped(s => s.Stop());
                        });
                        hostConfig.RunAsLocalSystem();
                        hostConfig.StartAutomatically();

                        hostConfig.SetDescription("Synergy Connect OnPremise");
                        hostConfig.SetDisplayName("Synergy Connect OnPremise");
                        hostConfig.SetServiceName("SynergyConnect");
                    });
                }
                catch (Exception ex)
                {
                    // Host failures are logged, and Main then returns normally.
                    Logger.Error("caught exception " + ex?.ToString());
                }
            }

     
        }

       
    }
}
