/*
 * Holds the data for one person sent to Intercom, linked to the Company whose CompanyId equals
 * OrganizationId.
 */
namespace Bralario.Data.Intercom.Entities
{
    public class User
    {
        public string Name{get;set;}
        public string Email {get;set;}
        public string Phone {get;set;}
        public string OrganizationId {get; set;}
        public string Time_zone {get; set;}
        public bool OrganisationOwner { get; set; }
        public string UserLevel { get; set; }
        /// <summary>
        /// Both first-time values are strings and are passed on unparsed.
        /// </summary>
        public string FirstProjectCreateDateTime { get; set; }
        public string FirstInvoiceCreateDateTime { get; set; }
    }
}
