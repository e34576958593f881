/*
 * Legacy office record. It holds identity, registration, address, contact and invoice/credit
 * numbering settings, with a project prefix id and an active flag. The constructor turns on Import
 * by default.
 */
using System.Data.Entity.Spatial;
using Bralario.Models.Abstract;

namespace Bralario.Models.Admin.Legacy
{
    public class Office : BaseLegacyModel
    {
        /// <summary>
        /// Chains to the base constructor first, then sets Import to true. A new Office is marked
        /// for import unless the caller clears it.
        /// </summary>
        public Office() : base()
        {
            Import = true;
        }
        public string Name { get; set; }
        public string Slug { get; set; }
        public bool Import { get; set; }
        public string ACN { get; set; }
        public string ABN { get; set; }
        public string TradingAs { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        public string Phone { get; set; }
        public string Work { get; set; }
        public string Other { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        /// <summary>
        /// Each Use flag is paired with the prefix after it. When the flag is true, the custom
        /// prefix string beside it is meant to go unused.
        /// </summary>
        public bool UseDefaultInvoicePrefix { get; set; }
        public string InvoiceNumberPrefix { get; set; }
        public bool UseDefaultCreditPrefix { get; set; }
        public string CreditNumberPrefix { get; set; }
        /// <summary>
        /// Refers to a project prefix by long id rather than holding the prefix text.
        /// </summary>
        public long ProjectPrefixId { get; set; }
        public bool IsActive { get; set; }
    }
}
