namespace Bralario.Business.Practice.Concrete.Connect
{
    // Ids of the MYOB sync-setting options (the MYOB entries of the connect options list in
    // Bralario.Data's ConnectOptionsRepository), by the setting they are chosen for.

    /// <summary>
    /// Invoices: where each line's item comes from (40 is "None").
    /// </summary>
    public enum InvoiceIntegrationLevel
    {
        SynergyId = 40,
        Project = 39,
        Discipline = 29,
        CostCentre = 30
    }

    /// <summary>
    /// Invoices: where each line's account comes from.
    /// </summary>
    public enum AccountCodeSource
    {
        ExportMyobRevenueAccount = 60,
        Discipline = 61,
        CostCentre = 62
    }

    /// <summary>
    /// Invoices: what the reference holds (57 is "Not used").
    /// </summary>
    public enum InvoiceReferenceType
    {
        ProjectName = 58,
        ProjectReferenceName = 59
    }

    /// <summary>
    /// Invoices: where the invoice text goes (54 is "Not used").
    /// </summary>
    public enum InvoiceTextOption
    {
        AddAsCommentField = 55,
        AddAsLineItem = 56
    }

    /// <summary>
    /// Bills: where each line's item comes from.
    /// </summary>
    public static class ConnectServiceConstants
    {
        public const int Ignore = 102;
        public const int ExpenseType = 103;
        public const int Discipline = 104;
        public const int CostCentre = 105;
    }

    /// <summary>
    /// Bills: where each line's account comes from.
    /// </summary>
    public static class ConnectAccountSourceConstants
    {
        public const int Fixed = 100;
        public const int ExpenseType = 101;
    }
}
