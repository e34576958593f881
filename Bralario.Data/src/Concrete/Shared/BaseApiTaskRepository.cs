/*
 * Turns data API calls into queued tasks and later replays them as HTTP POSTs. Post builds an
 * ApiTaskMessage and pushes its JSON onto the named queue. The message holds the full URL, the
 * JSON body and a freshly created 12-month access token. ProcessQueue pops those messages one at a
 * time and posts each body to its stored URL, with the token in an access-token header.
 * RunDevelopmentQueue starts a thread that calls ProcessQueue every three seconds. Under unit
 * tests nothing is queued: ApplyUnitTestActions runs stage-forecast recalculation directly and
 * drops every other call.
 */
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace Bralario.Data.Concrete.Shared
{
    public class BaseApiTaskRepository
    {
        /// <summary>
        /// The constructor fixes the queue context and queue name, and GetQueue resolves the queue
        /// set from them on every call instead of keeping it.
        /// </summary>
        private IPracticeQueueContext _context;
        private string _queueName;
        /// <summary>
        /// Post reads this when it is called to choose the token's username, so SetCurrentUser must
        /// run before Post to affect that message.
        /// </summary>
        protected ICurrentUser _currentUser;
        protected IDatabaseUnitOfWork _databaseUnitOfWork;


        public BaseApiTaskRepository(IDatabaseUnitOfWork databaseUnitOfWork, ICurrentUser currentUser, IPracticeQueueContext queueContext, string queueName)
        {
            _databaseUnitOfWork = databaseUnitOfWork;
            _currentUser = currentUser;
            _context = queueContext;
            _queueName = queueName;
        }

       
        public IQueueSet GetQueue()
        {
            return _context.QueueSet(_queueName);
        }

        public void SetCurrentUser(ICurrentUser currentUser)
        {
            _currentUser = currentUser;
        }


        /// <summary>
        /// These calls would normally be made within the DataApi
        /// but when we switch to the API its no longer auto run.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="body"></param>
        void ApplyUnitTestActions(string url, object body)
        {
            if (UnitTestDetector.IsInUnitTest)
            {
                // Only the RecalculateStageForecast route gets special handling, and the regex
                // ignores case. Example:
                // Api/v2/Organisation/acme/Stages/42/RecalculateStageForecast yields slug acme and
                // stage 42, which are passed straight to the database callback handler.
                if (url.ToLower().Contains("RecalculateStageForecast".ToLower()))
                {
                    Regex regex = new Regex("Api/v2/Organisation/([^/]*)/Stages/([^/]*)/RecalculateStageForecast", RegexOptions.IgnoreCase);
                    Match match = regex.Match(url);
                    if (match.Success)
                    {
                        string slug = match.Groups[1].Value;
                        // Convert.ToInt64 throws FormatException when the stage segment is not a
                        // whole number, and the slug must resolve to an organisation because its
                        // Id is read without a check.
                        long stageId = Convert.ToInt64(match.Groups[2].Value);
                        // This cast requires the unit of work to be the concrete
                        // DatabaseUnitOfWork, whose DbContext exposes the callback handler.
                        var db = ((DatabaseUnitOfWork)_databaseUnitOfWork).DbContext;
                        Organisation organisation = _databaseUnitOfWork.Organisations.GetBySlug(slug);
                        db.CallbackHandler.DebugOnlyRecalculateStageForecast(organisation.Id, stageId);

                        return;
                    }
                }


                // don't post messages in unit test mode.
                return;
            }
        }

        public void Post(string url, object body)
        {
            // Unit tests return here, so no token is created and no message reaches the queue.
            if (UnitTestDetector.IsInUnitTest)
            {
                ApplyUnitTestActions(url, body);
                return;
            }
            DateTime expiry = DateTime.UtcNow.AddMonths(12);
            AccessToken token = new AccessToken();

            // The token carries this name, so the replayed call runs as the current user unless
            // the legacy-import route below replaces it.
            string Username = _currentUser.UserName;
            // When running legacy data import, it uses a special directory: 
            if (url.Contains("Api/v2/Organisation/demoorg/Legacy"))
            {
                // Use admin here.
                Username = "appdeveloper";
            }

            // Create an expiring token that will last for 12 months. 
            token.Create(0, Username, expiry);

            // A null body is sent as an empty string. Otherwise the body is serialized here and
            // then stored as a string field of the message, so ProcessQueue writes it out
            // unchanged as the POST content.
            string jsonBody = "";
            if (body != null)
            {
                jsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            }

            // The stored URL is absolute because the SynergyApiTaskUrl app setting is put in front
            // of the relative url. If that setting is missing, ToString throws before anything is
            // queued.
            var messageJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(new ApiTaskMessage()
            {
                AccessToken = token.Value,
                Url = System.Configuration.ConfigurationManager.AppSettings["SynergyApiTaskUrl"].ToString() + url,
                Body = jsonBody
            });

            GetQueue().QueueMessage(messageJsonString);
        }




        protected void RunDevelopmentQueue()
        {
            // DEV ENVIRONMENT API TASK RUNNER:
            // Runs in a backround process and continually reads the api task queue
            new Thread(() =>
                {
                    // The thread sleeps before each pass, so the first drain happens three seconds
                    // after start. Any exception from ProcessQueue is swallowed and the loop never
                    // ends.
                    while (true)
                    {
                        try
                        {
                            Thread.Sleep(3000);
                            this.ProcessQueue();
                        }
                        catch (Exception)
                        {
                            // supress errors... 
                        }
                    }
                }
            ).Start();
        }


        private static Dictionary<string, bool> queueRunningByQueueName = new Dictionary<string, bool>();


        public void ProcessQueue()
        {
            string messageString = GetQueue().PopMessage(false);
            // The queue is drained until PopMessage yields null or an empty string.
            while (!string.IsNullOrEmpty(messageString))
            {
                try
                {
                    // These locals are filled only after the request object is created, so a
                    // failure in deserialization or WebRequest.Create logs an empty url and body.
                    string token = "";
                    string body = "";
                    string url = "";
                    try
                    {
                        var apiMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiTaskMessage>(messageString);
                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(apiMessage.Url);
                        webRequest.ContentType = "application/json";
                        webRequest.Method = "POST";
                        webRequest.Headers["access-token"] = apiMessage.AccessToken;
                        url = apiMessage.Url;
                        body = apiMessage.Body;
                        token = apiMessage.AccessToken;
                        // The body is written before GetResponse sends the request, and an error
                        // status makes GetResponse throw a WebException that the catch below
                        // handles.
                        using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                        {
                            streamWriter.Write(apiMessage.Body);
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                        var httpResponse = (HttpWebResponse)webRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            streamReader.ReadToEnd();// consume stream.
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed message is logged and the loop goes on to the next one instead
                        // of stopping.
                        TraceLogger.LogException(ex);
                        TraceLogger.LogError("ApiTaskRepository.Failed url: " + url + " body: " + body); // Log error here but continue.
                        try
                        {
                            // Decoding the token only adds detail to the log, and a token that
                            // cannot be read logs one fallback line instead.
                            AccessToken accessToken = new AccessToken();
                            accessToken.Read(token);
                            string Salt = "";
                            if (!string.IsNullOrEmpty(accessToken.Salt))
                            {
                                Salt = accessToken.Salt;
                            }
                            TraceLogger.LogError(string.Format("ApiTaskRepository.Failed Token details: username = {0} email: {1} salt: {2} expires: {3}", new object[] { accessToken.Username, accessToken.Email, Salt, accessToken.Expires }));
                        }
                        catch
                        {
                            TraceLogger.LogError("ApiTaskRepository.Failed To read token");
                        }
                    }

                    messageString = GetQueue().PopMessage(false);
                }
                catch (Exception ex)
                {
                    // This is reached only when popping the next message or logging throws, and it
                    // ends the loop for this call.
                    messageString = null; // force loop end.
                    // supress and continue.
                    TraceLogger.LogException(ex);
                }
            }
        }
    }


}
