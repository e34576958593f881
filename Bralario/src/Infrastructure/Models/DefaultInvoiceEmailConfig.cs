/*
 * Holds an organisation's accounting email settings: an option for how default emails apply, one
 * address for all offices, and a list of per-office entries.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models
{
    public class AccountingEmailConfig
    {
        public long OrganisationId { get; set; }

        public WellKnownConstants.DefaultEmailOfficeOptions DefaultEmailOfficeOption { get; set; }

        public string DefaultEmailForAllOffices { get; set; }

        public List<DefaultInvoiceEmail> DefaultOfficeEmails { get; set; }
    }

    /// <summary>
    /// Each per-office entry carries its own organisation and office ids, an address, a status and
    /// a validation message.
    /// </summary>
    public class DefaultInvoiceEmail
    {
        public long OrganisationId { get; set; }
        public long OfficeId { get; set; }
        public string Email { get; set; }
        public WellKnownConstants.DefaultEmailStatuses Status { get; set; }
        public string ValidationMessage { get; set; }
    }
}
