/*
 * Holds the data for one organisation sent to Intercom; CreatedDate becomes a Unix-seconds
 * timestamp, and the counts go as custom attributes.
 */
using System;

namespace Bralario.Data.Intercom.Entities
{
    public class Company
    {

        public string Name { get; set; }
        /// <summary>
        /// Sent as company_id; a User links to this company through the same value in
        /// OrganizationId.
        /// </summary>
        public string CompanyId { get; set; }
        public string CompanyStatus { get; set; }
        public string Country { get; set; }
        public string Industry { get; set; }
        public string Website { get; set; }
        public string CompanySizeBracket { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Product { get; set; }
        public int ProjectsAdded { get; set; }
        public int ContactsAdded { get; set; }
        public int InvoicesAdded { get; set; }
        public int TransactionsAdded { get; set; }
    }
}
