/*
 * Describes one settings option: an id, a name, a provider id and a set of independent boolean
 * flags. Three flags are per provider, and the others mark the kind of setting, such as a contact,
 * invoice or account source, or a line description option for bills or expenses. Nothing here
 * keeps the flags consistent with ProviderId or with each other.
 */
namespace Bralario.Models.Connect
{
    public class ConnectSettingsOption
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int ProviderId { get; set; }

        public bool XeroSetting { get; set; }

        public bool MyobSetting { get; set; }

        public bool QboSetting { get; set; }

        public bool ContactSource { get; set; }

        public bool ServiceOption { get; set; }

        public bool InvoiceSource { get; set; }

        public bool PaymentSource { get; set; }

        public bool SegmentSource { get; set; }

        public bool AttributeContact { get; set; }

        public bool AttributeProject { get; set; }

        public bool ReferenceSource { get; set; }

        public bool AccountSource { get; set; }

        public bool TrackingOption { get; set; }

        public bool InvoiceTextOption { get; set; }

        public bool BillServiceOption { get; set; }

        public bool ExpenseServiceOption { get; set; }

        public bool BillAccountSource { get; set; }

        public bool ExpenseAccountSource { get; set; }

        public bool BillLineDescriptionOption { get; set; }

        public bool ExpenseLineDescriptionOption { get; set; }
    }
}
