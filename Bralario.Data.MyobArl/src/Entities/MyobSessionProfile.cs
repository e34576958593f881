/*
 * Holds the state of one MYOB connect session: return URL, authorization code, OAuth tokens, the
 * chosen company file and its credentials. Dates not set stay at DateTime.MinValue.
 */
using MYOB.AccountRight.SDK.Contracts;

namespace Bralario.Data.MyobArl.Entities
{
  using System;
  using MYOB.AccountRight.SDK;
  public class MyobSessionProfile
  {
    public long ConnectSessionDetailId { get; set; }
    public string ReturnUrl { get; set; }
    public string AuthorizationCode { get; set; }
    public OAuthTokens Tokens { get; set; }
    public CompanyFileWithResources CompanyFile { get; set; }
    public CompanyFileCredentials Credentials { get; set; }
    public DateTime LockDate { get; set; }
    public DateTime FinancialYearEndDate { get; set; }
    public string Country { get; set; }
  }
}
