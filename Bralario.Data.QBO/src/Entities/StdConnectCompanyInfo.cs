/*
 * Company identity record marked Serializable, with an OrganisationId and an Error text; ToString
 * prints OrganisationId, CompanyName and Error but not Id.
 */
using System;

namespace Bralario.Data.QBO.Entities {
  [Serializable]
  public class StdConnectCompanyInfo {
    public string Id { get; set; }
    public long OrganisationId { get; set; }
    public string CompanyName { get; set; }
    public string Error { get; set; }
    public override string ToString() {
      return "QboCompnanyInfo organisationid " + OrganisationId + " companyName " + CompanyName + " error " + Error;
    }
  }
}
