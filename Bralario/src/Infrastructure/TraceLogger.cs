/*
 * Static logging helpers that send exceptions, traces, requests and dependencies to Application
 * Insights and echo most messages to System.Diagnostics.Trace. Each call creates its own
 * TelemetryClient, and FillProperties stamps every property bag with the thread, the static
 * ProcessName and Environment, the cached host values and any fields of the optional
 * TraceLoggerInformation. Most public methods swallow their own failures;
 * LogErrorAndThrowException rethrows by design and LogDependency has no catch. LogTraceOnce shares
 * a static message set across all callers.
 */
namespace Bralario.Infrastructure
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using Microsoft.ApplicationInsights;
  using Microsoft.ApplicationInsights.DataContracts;
  using Microsoft.ApplicationInsights.Extensibility;
  
  public static class TraceLogger
  {
    /// <summary>
    /// Filled lazily on the first FillProperties call and never re-read while non-null, so a value
    /// assigned here beforehand wins over the environment variable.
    /// </summary>
    public static string websiteHostName = null;
    public static string websiteInstanceID = null;

    // Logging requests that take longer than 5 minutes (300,000 milliseconds)
    // Specifically we log these as a warning to Application Insights, which makes it easier to monitor and set up alerts.
    private const int REQUEST_WARNING_DURATION_MILLISECONDS = 300000;
    /// <summary>
    /// Messages already sent by LogTraceOnce, stored as both key and value.
    /// </summary>
    private static IDictionary<string,string> logOnceDictionary = new ConcurrentDictionary<string, string>();
    /// <summary>
    /// Once an add pushes the count above this, the whole set is cleared, so earlier messages can
    /// be logged again.
    /// </summary>
    private static readonly int MAX_KEYS = 100000;

    /// <summary>
    /// Name of the current process (typically manage or website)
    /// </summary>
    public static string ProcessName { get; set; }

    /// <summary>
    /// The current environment (Prod, UKTest, UKSand etc)
    /// </summary>
    public static string Environment { get; set; }


    /// <summary>
    /// Builds a fresh dictionary per call so a caller can add its own keys, as LogTrace does with
    /// FilterTrace.
    /// </summary>
    private static IDictionary<string, string> GetProperties(TraceLoggerInformation traceLoggerInformation)
    {
      IDictionary<string, string> returnValue = new Dictionary<string, string>();
      FillProperties(traceLoggerInformation, returnValue);
      return returnValue;
    }

    /// <summary>
    /// Uses the indexer, so keys already in the caller's dictionary are overwritten rather than
    /// rejected. The constructor defaults fields to empty strings, so a default-constructed info
    /// still adds every key; only fields set to null are left out, and OrganisationId and UsedURL
    /// are added only when both are non-null.
    /// </summary>
    public static void FillProperties(TraceLoggerInformation traceLoggerInformation, IDictionary<string, string> properties)
    {
      properties["Thread"] = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() ?? "";
      properties["ProcessName"] = ProcessName ?? "";
      properties["Environment"] = Environment ?? "";

      if (traceLoggerInformation != null && traceLoggerInformation.OrganisationId != null && traceLoggerInformation.Url != null)
      {
        properties["OrganisationId"] = traceLoggerInformation.OrganisationId;
        properties["UsedURL"] = traceLoggerInformation.Url;
      }

      if (traceLoggerInformation != null && traceLoggerInformation.OrganisationSlug != null)
      {
        properties["OrganisationSlug"] = traceLoggerInformation.OrganisationSlug;
      }

      if (traceLoggerInformation != null && traceLoggerInformation.ApplicationId != null)
      {
        properties["ApplicationId"] = traceLoggerInformation.ApplicationId;
      }

      if (traceLoggerInformation != null && traceLoggerInformation.ApplicationName != null)
      {
        properties["ApplicationName"] = traceLoggerInformation.ApplicationName;
      }

      if (traceLoggerInformation != null && traceLoggerInformation.UserType != null)
      {
        properties["UserType"] = traceLoggerInformation.UserType;
      }

      // An unset variable is cached as "EMPTY", so the lookup is not repeated on later calls.
      if (websiteHostName == null)
      {
        websiteHostName = System.Environment.GetEnvironmentVariable("WEBSITE_HOSTNAME") ?? "EMPTY";
      }
      properties["WEBSITE_HOSTNAME"] = websiteHostName;

      if (websiteInstanceID == null)
      {
        websiteInstanceID = System.Environment.GetEnvironmentVariable("WEBSITE_INSTANCE_ID") ?? "EMPTY";
      }
      properties["WEBSITE_INSTANCE_ID"] = websiteInstanceID;
    }

    /// <summary>
    /// UserName is not copied into properties; it becomes the user id on the telemetry context
    /// instead.
    /// </summary>
    public class TraceLoggerInformation
    {
      public TraceLoggerInformation()
      {
        OrganisationId = "";
        OrganisationSlug = "";
        Url = "";
        UserName = "";
        UserType = "";
        ApplicationId = "";
        ApplicationName = "";
      }

      public string OrganisationId { get; set; }
      public string OrganisationSlug { get; set; }
      public string Url { get; set; }
      public string UserName { get; set; }
      public string ApplicationId { get; set; }
      public string ApplicationName { get; set; }
      public string UserType { get; set; }
    }

    /// <summary>
    /// The stack trace is written first, then the message at error level.
    /// </summary>
    public static void LogException(Exception ex, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        TelemetryClient telemetry = new TelemetryClient();

        AddUserContext(telemetry, traceLoggerInformation);

        telemetry.TrackException(ex, GetProperties(traceLoggerInformation));
        Trace.WriteLine(ex.StackTrace);
        Trace.TraceError(ex.Message);
      }
      catch
      {
      }
    }

    /// <summary>
    /// The user id is set on this client's context only, so it applies just to telemetry sent
    /// through the client created by the caller.
    /// </summary>
    private static void AddUserContext(TelemetryClient telemetry, TraceLoggerInformation traceLoggerInformation)
    {
      if (traceLoggerInformation != null && traceLoggerInformation.UserName != null)
      {
        telemetry.Context.User.AuthenticatedUserId = traceLoggerInformation.UserName;
      }
    }

    public static void LogTrace(string message, TraceLoggerInformation traceLoggerInformation = null, bool filterTrace = false)
    {
      try
      {
        TelemetryClient telemetry = new TelemetryClient();

        AddUserContext(telemetry, traceLoggerInformation);

        var props = TraceLogger.GetProperties(traceLoggerInformation);
        // Add would throw on a duplicate key, which cannot happen here because FillProperties
        // never writes FilterTrace; true is sent as "True".
        props.Add("FilterTrace", filterTrace.ToString());
        telemetry.TrackTrace(message, props);
        Trace.WriteLine(message);
      }
      catch
      { }
    }

    /// <summary>
    /// The name gets the HTTP method as a prefix, for example "GET /home". Success means a status
    /// code below 400, so 302 counts as success and 404 as failure.
    /// </summary>
    public static void LogRequest(string name, Uri url, decimal ms, int responseCode, string httpMethod, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        TelemetryClient telemetry = new TelemetryClient();

        // Create our telemetry item and track it
        var telemetryItem = new RequestTelemetry(httpMethod + " " + name,               // Name
                                             DateTimeOffset.Now,                             // DateTime
                                             TimeSpan.FromMilliseconds(Convert.ToDouble(ms)),// Duration
                                             responseCode.ToString(),                        // ResponseCode
                                             responseCode < 400 // success
        )
        {
          Url = url
        };

        // Add Global Properties
        FillProperties(traceLoggerInformation, telemetryItem.Context.GlobalProperties);

        if (traceLoggerInformation != null && traceLoggerInformation.UserName != null)
        {
          // Unlike AddUserContext, this sets the plain user id rather than the authenticated one.
          telemetryItem.Context.User.Id = traceLoggerInformation.UserName;
        }

        // A new GUID gives each request its own operation, so it is not correlated with other
        // telemetry.
        telemetryItem.Context.Operation.Id = Guid.NewGuid().ToString();

        telemetry.TrackRequest(telemetryItem);
      }
      catch
      { }
    }

    /// <summary>
    /// The comparison is strict: 300000 ms only goes to Trace.WriteLine, while 300001 ms is sent as
    /// a warning.
    /// </summary>
    public static void LogRequestDurationWarning(string message, double milliseconds, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        // The Application Insights SDK doesn't already log warnings/exceptions for slow requests so we do it ourselves...
        if (milliseconds > REQUEST_WARNING_DURATION_MILLISECONDS)
        {
          TelemetryClient telemetry = new TelemetryClient();
          AddUserContext(telemetry, traceLoggerInformation);
          telemetry.TrackTrace(message, SeverityLevel.Warning, GetProperties(traceLoggerInformation));
          Trace.TraceWarning(message);
        }
        else
        {
          Trace.WriteLine(message);
        }
      }
      catch
      { }
    }

    /// <summary>
    /// This follows the same pattern as LogError, but at Critical severity.
    /// </summary>
    public static void LogCritical(string message, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        TelemetryClient telemetry = new TelemetryClient();
        AddUserContext(telemetry, traceLoggerInformation);
        telemetry.TrackTrace(message, SeverityLevel.Critical, GetProperties(traceLoggerInformation));
        Trace.TraceError(message);
      }
      catch
      { }
    }

    public static void LogError(string message, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        TelemetryClient telemetry = new TelemetryClient();
        AddUserContext(telemetry, traceLoggerInformation);
        telemetry.TrackTrace(message, SeverityLevel.Error, GetProperties(traceLoggerInformation));
        Trace.TraceError(message);
      }
      catch
      { }
    }

    /// <summary>
    /// If two threads pass the check with the same message, the second Add throws. That exception
    /// is swallowed, so the message is still traced once.
    /// </summary>
    public static void LogTraceOnce(string message, TraceLoggerInformation traceLoggerInformation = null)
    {
      try
      {
        if (!logOnceDictionary.ContainsKey(message))
        {
          logOnceDictionary.Add(message, message);
          if (logOnceDictionary.Keys.Count() > MAX_KEYS)
          {
            // Clearing happens after the current message was added, so that message is still
            // traced below but is no longer in the set.
            LogError("Clearing log once dictionary");
            logOnceDictionary.Clear();
          }

          LogTrace("Logging Once: " + message, traceLoggerInformation);
        }
      }
      catch
      { }
    }

    /// <summary>
    /// This logs first and then throws the same exception object, so the method never returns
    /// normally.
    /// </summary>
    public static void LogErrorAndThrowException(Exception ex, TraceLoggerInformation traceLoggerInformation = null)
    {
      LogException(ex, traceLoggerInformation);
      throw ex;
    }

    /// <summary>
    /// There is no catch here, so exceptions reach the caller, and no context properties or user id
    /// are attached.
    /// </summary>
    public static void LogDependency(string dependencyTypeName, string dependencyName, string data, DateTimeOffset startTime, TimeSpan duration, bool success)
    {
      TelemetryClient telemetry = new TelemetryClient();

      telemetry.TrackDependency(dependencyTypeName, dependencyName, data, startTime, duration, success);
    }

    public static void LogStartupMessage(string azureConfigConnectionString, string azureConfigLabel)
    {
      // Stays empty if reading the runtime version throws.
      string frameworkVersion = "";
      try
      {
        frameworkVersion = System.Environment.Version.ToString();
      }
      catch { }

      string bits = "Unknown";
      // Pointer size gives the process width: 4 bytes means "32" and 8 means "64".
      if (IntPtr.Size == 4)
        bits = "32";
      else if (IntPtr.Size == 8)
        bits = "64";

      LogTrace("Starting up - framework: " + frameworkVersion + " bits:" + bits);
      Console.Out.WriteLine("Starting up - framework: " + frameworkVersion + " bits:" + bits);

      //While we're at it, log the key AppConnection settings
      LogTrace("starting up " + RedactConnectionString(azureConfigConnectionString));
      LogTrace("starting up " + azureConfigLabel);
    }

    private static string RedactConnectionString(string connectionString)
    {
      // Null or empty input is returned unchanged.
      if (string.IsNullOrEmpty(connectionString))
        return connectionString;

      // Each ';'-separated part whose trimmed text starts with "Secret=" (any case) is replaced.
      // For example, "Endpoint=x; Secret=abc" becomes "Endpoint=x;Secret=***", and the replaced
      // part loses its leading space.
      return string.Join(";", connectionString.Split(';').Select(part =>
        part.TrimStart().StartsWith("Secret=", StringComparison.OrdinalIgnoreCase) ? "Secret=***" : part));
    }
  }
}
