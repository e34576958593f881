/*
 * Handles MYOB AccountRight API throttling and token refresh for one organisation, building on
 * BaseConnectRetry. The constructor sets the inherited delay, attempt and page limits.
 * GetException and ShouldRetry describe the 403 per-second rate-limit case, and the exception
 * GetException builds passes ShouldRetry itself. RefreshTokens runs a caller-supplied refresh
 * action and retries validation failures after growing waits.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using MYOB.AccountRight.SDK;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.MyobArl.Concrete
{
  public class MyobConnectRetry : BaseConnectRetry<ApiCommunicationException, ApiCommunicationException>
  {
    /// <summary>
    /// InitialDelay is used in milliseconds by Task.Delay in RefreshTokens, so failed refreshes
    /// wait 20, 30 and 40 seconds before the fourth and last attempt.
    /// </summary>
    public MyobConnectRetry(long organisationId)
    {
      OrganisationId = organisationId;
      InitialDelay = 20000;
      MaxAttempts = 4;
      MaxReceivedPageCount = 1000;
    }

    protected override ApiCommunicationException GetException()
    {
      return new ApiCommunicationException("API key has exceeded the daily rate limit", HttpStatusCode.Forbidden, null, null, new List<MYOB.AccountRight.SDK.Error>(){new MYOB.AccountRight.SDK.Error(){ Name = "RateLimitError", Message = "API key has exceeded the per-second rate limit", AdditionalDetails = "Header: x-myobapi-key", ErrorCode = 403, Severity = "Error"}}, string.Empty, string.Empty);
    }

    /// <summary>
    /// Only the first error is checked, and the message comparison ignores case. Any other 403,
    /// such as a daily-limit message, is not retried.
    /// </summary>
    protected override bool ShouldRetry(ApiCommunicationException providerException)
    {
      return providerException.Errors != null && providerException.Errors.Count > 0 && providerException.Errors[0].ErrorCode == 403 && providerException.Errors[0].Message != null && providerException.Errors[0].Message.ToLower() == "api key has exceeded the per-second rate limit";
    }


    public string GetPagingQuery(int page)
    {
      // Page numbers start at 1: page 1 gives $top=1000&$skip=0 and page 3 gives $skip=2000.
      return string.Format("$top={0}&$skip={1}", 1000, ((page - 1) * 1000));
    }

    public string GetCountQuery()
    {
      // OData query that returns the total count with no rows.
      return "$top=0&$count=true";
    }


    private Exception GetTokenValidationException(ApiValidationException pe)
    {
      return new Exception("Myob Access token expired and could not be refreshed automatically. Please disconnect and start a new Myob session again");
    }

    public void RefreshTokens(Action refreshTokensAction)
    {

      for (int i = 0; i < MaxAttempts; i++)
      {
        try
        {
          refreshTokensAction();
          TraceLogger.LogTrace(string.Format("Refresh Tokens OrgId:{0} -> Refresh Tokens completed", OrganisationId));
          break;

        }
        catch (ApiValidationException apiValidationException)
        {
          var details = "";
          if (apiValidationException.Errors != null && apiValidationException.Errors.Count>0)
          {
            var firstError = apiValidationException.Errors[0];
            details = $"[Error Details: {firstError.Message}]";
          }

          // On the final attempt the SDK error is logged and replaced by a general exception
          // asking the user to reconnect.
          if (i == MaxAttempts - 1)
          {
            TraceLogger.LogError($"ConnectRefreshTokens OrgId:{OrganisationId} Error -> Connect RetryOnException-> Exceeded maximum attempts to refresh tokens -> [Class:{this.GetType()}][Exception:{apiValidationException.Message}][ExceptionType:{apiValidationException.GetType()}][StackTrace:{apiValidationException.ToString()}]");
            throw GetTokenValidationException(apiValidationException);
          }

          // The wait grows by half of InitialDelay per failed attempt: i=0 gives 20000 ms, i=1
          // gives 30000 ms and i=2 gives 40000 ms.
          var delay = (int)(InitialDelay * ((double)i / 2 + 1));

          // Blocks the calling thread for the whole wait.
          Task.Delay(delay).Wait();

          TraceLogger.LogTrace($"ConnectRefreshTokens OrgId:{OrganisationId} -> Refresh tokens applying delay -> [CurrentDelay:{delay}][Class:{this.GetType()}]{details}");
        }
        catch (Exception ex)
        {          
          // Any other exception type ends the loop at once, without a retry.
          TraceLogger.LogError($"ConnectRefreshTokens OrgId:{OrganisationId} Error -> Connect RetryOnException-> [Class:{this.GetType()}][Exception:{ex.Message}][ExceptionType:{ex.GetType()}][StackTrace:{ex.ToString()}]");
          throw ex;
        }
      }
    }
  }
}
