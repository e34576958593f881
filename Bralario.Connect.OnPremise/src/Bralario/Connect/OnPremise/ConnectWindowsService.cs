/*
 * Polls a broker on a background thread for requests addressed to this machine's identifier, and
 * passes each one that carries a payload to a SageHandler built from the shared Configuration.
 * Start launches the loop once, and Stop clears the keepRunning flag that the loop checks before
 * every pass. Between passes the loop sleeps 300 ms if a request arrived in the last ten minutes,
 * and 5000 ms otherwise. The two static helpers map between the two-digit version string in
 * configuration and the SageVersion enum, and Program uses them too.
 */
using System;
using System.Threading;
using NLog;
using SynergyBrokerDTOs;
using BralarioRequests;


namespace Bralario.Connect.OnPremise
{
    public class ConnectWindowsService 
    {
        protected Configuration _config;
        private Thread thread;
        /// <summary>
        /// Checked at the top of each pass; once Stop sets it to false, the loop ends after its
        /// current request and sleep.
        /// </summary>
        private bool keepRunning = true;
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private string broker = "https://broker.example";
        private int LONG_SLEEP = 5000;
        private int SHORT_SLEEP = 300;
        public ConnectWindowsService(Configuration config)
        {
            _config = config;
        }
       
        /// <summary>
        /// Only the first call creates a thread; later calls return true without starting a second
        /// loop. As a background thread, it does not keep the process alive.
        /// </summary>
        public bool Start()
        {
            if (thread == null)
            {
                thread = new Thread(()=>MainLoop());
                thread.IsBackground = true;
                thread.Start();
            }

            return true;
        }

        /// <summary>
        /// Accepts only "24" to "29", so "26" gives SV_26, while "30" or "v26" throws; a null
        /// string throws from ToLower.
        /// </summary>
        public static SageVersion ParseSageVersion(string sageVersion)
        {
            if (sageVersion.ToLower().Equals("24"))
            {
                return SageVersion.SV_24;
            }else if (sageVersion.ToLower().Equals("25"))
            {
                return SageVersion.SV_25;
            }else if (sageVersion.ToLower().Equals("26"))
            {
                return SageVersion.SV_26;
            }else if (sageVersion.ToLower().Equals("27"))
            {
                return SageVersion.SV_27;
            }
            else if (sageVersion.ToLower().Equals("28"))
            {
                return SageVersion.SV_28;
            }
            else if (sageVersion.ToLower().Equals("29"))
            {
                return SageVersion.SV_29;
            }

            throw new Exception("Invalid sage version");
        }

        /// <summary>
        /// The inverse of ParseSageVersion, so SV_27 gives "27".
        /// </summary>
        public static string GetSageVersion( SageVersion sageVersion)
        {
            if (sageVersion == SageVersion.SV_24)
            {
                return "24";
            }else if (sageVersion == SageVersion.SV_25)
            {
                return "25";
            }
            else if (sageVersion == SageVersion.SV_26)
            {
                return "26";
            }
            else if (sageVersion == SageVersion.SV_27)
            {
                return "27";
            }
            else if (sageVersion == SageVersion.SV_28)
            {
                return "28";
            }
            else if (sageVersion == SageVersion.SV_29)
            {
                return "29";
            }

            throw new Exception("Invalid sage version");
        }

        public void MainLoop()
        {

            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // The broker address is the BROKER_URL setting, read into the configuration.
            AgentUtils agentUtils = new AgentUtils(this._config.brokerUrl);
            
            var identifier = _config.Guid.ToString().ToLower();
            Logger.Info($"Using identifier {identifier}");
            // Starting an hour back makes the loop use the long sleep until a first request
            // actually arrives.
            var lastRequestReceived = DateTime.UtcNow.AddHours(-1);
            while(keepRunning)
            {
                try
                {
                    Logger.Info("Waiting for next request");
                    agentUtils = new AgentUtils(this._config.brokerUrl);
                    var request = agentUtils.PullRequest(identifier);
                    // Rebuilt on every pass from the current configuration values. An unknown
                    // SageVersion makes ParseSageVersion throw here, and the catch below logs it
                    // before the loop sleeps and retries.
                    SageHandler sageHandler = new SageHandler(this._config.BasePath, this._config.UserName, this._config.Password, this._config.SelectedCompanyPath,ParseSageVersion(this._config.SageVersion));
                    // A pull with no payload leaves lastRequestReceived unchanged.
                    if (request != null && request.Payload != null)
                    {
                        Logger.Info("received next request");
                        lastRequestReceived = DateTime.UtcNow;
                        sageHandler.DealWithRequest(identifier, agentUtils, request);
                    }
                }
                catch(Exception ex)
                {
                   Logger.Error($"Got exception {ex.Message}");
                }

                //sleep for a long time if we dont get many requests
                var sleepTime = LONG_SLEEP;
                // A request three minutes ago gives 300 ms; one twelve minutes ago gives 5000 ms.
                if ((DateTime.UtcNow - lastRequestReceived).TotalMinutes < 10)
                {
                    sleepTime = SHORT_SLEEP;
                }
                Logger.Info("Sleeping" + sleepTime);
                    Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Returns after about two seconds without waiting for the loop thread, which may still be
        /// handling a request or sleeping.
        /// </summary>
        public bool Stop()
        {
            keepRunning = false;
            Thread.Sleep(1000);
            keepRunning = false;
            Thread.Sleep(1000);
            return true;
        }
    }
}
