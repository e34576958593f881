/*
 * Holds the MYOB SDK objects that go together for API calls: key service, configuration, company
 * file and its credentials.
 */
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using Bralario.Data.MyobArl.Concrete;

namespace Bralario.Data.MyobArl.Entities
{
  internal class MyobAuthentication 
  {
    public OAuthKeyService OAuthKeyService { get; set; }
    public ApiConfiguration ApiConfiguration { get; set; }
    public CompanyFile CompanyFile { get; set; }
    public CompanyFileCredentials CompanyFileCredentials { get; set; }    
  }
}
