/*
 * Summary of a contact for invoice screens: identity, email and phone with ready-made links,
 * status, tooltip texts and a share count.
 */
namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceContactSummaryJson
    {
        /// <summary>
        /// Sets nothing, so strings and ContactStatusId start null, and ContactId and
        /// ShareWithCount start at 0.
        /// </summary>
        public InvoiceContactSummaryJson()
        {
           
        }


        public long ContactId { get; set; }

        public string Contact { get; set; }

        public string Email { get; set; }


        public string Phone { get; set; }

        public string ReportsToTooltip { get; set; }

         public string SecurityLevelTooltip { get; set; }

        public long? ContactStatusId { get; set; }

        public string StatusTooltip { get; set; }

        public string RolesTooltip { get; set; }

        public string TagsTooltip { get; set; }

        public string EmailTooltip { get; set; }

        public int ShareWithCount { get; set; }

        public string EmailUrl { get; set; }

        public string PhoneUrl { get; set; }

        public string DebtorNotesTooltip { get; set; }
    }
}
