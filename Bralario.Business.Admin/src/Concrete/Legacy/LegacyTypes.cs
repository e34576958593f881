using Bralario.Infrastructure;

namespace Bralario.Business.Admin.Concrete.Legacy
{
    /// <summary>
    /// The parent types of a legacy NoteLink (its dParentType), as the legacy queries in
    /// Bralario.Data read them: 1 contacts, 2 personnel, 3 projects, 11 invoices, 12 and 16 staff,
    /// 14 stages, 15 disputed transactions.
    /// </summary>
    public enum ParentType
    {
        Contacts = 1,
        Personnel_supplier = 2,
        Projects = 3,
        Invoices = 11,
        Staff = 12,
        Stage = 14,
        Transactions = 15,
        Personnel = 16,
        Taxes
    }

    /// <summary>
    /// Bill.StatusId values of migrated bills, by the ids of WellKnownConstants.BillStatuses
    /// (approved bills await payment; exported bills are locked).
    /// </summary>
    public enum EnumBillStatus
    {
        Draft = 1,
        AwaitingPayment = 2,
        Paid = 3,
        Cancelled = 4,
        Locked = 5
    }

    /// <summary>
    /// FolderTemplate.FolderTermplateType values: 1 projects, 2 staff, 4 contacts.
    /// </summary>
    public enum FolderTemplateType
    {
        Project = 1,
        Staff = 2,
        Contact = 4
    }

    /// <summary>
    /// CustomField.ParentTypeId values; the ids of CustomFieldParentType, and 5 for contracts.
    /// </summary>
    public static class CustomFieldParentTypes
    {
        public const int Project = (int)CustomFieldParentType.Project;
        public const int Contact = (int)CustomFieldParentType.Contact;
        public const int Personnel = (int)CustomFieldParentType.Personnel;
        public const int Stage = (int)CustomFieldParentType.Stage;
        public const int Contract = 5;
        public const int Staff = (int)CustomFieldParentType.Staff;
    }

    /// <summary>
    /// The rate types whose amounts pass through unpriced: the bill expense and bill charge types
    /// that legacy disbursement rates are migrated to.
    /// </summary>
    public enum RateTypeEnum
    {
        Disbursement = (int)RateTypes.BillExpense,
        DisbursementTaxable = (int)RateTypes.BillCharge
    }
}
