namespace Bralario.Business.Practice.Concrete
{
    // Ids of the QuickBooks Online sync-setting options (the QBO entries of the connect options
    // list in Bralario.Data's ConnectOptionsRepository), by the setting they are chosen for. Ids
    // that the list does not offer (1, 125, 136) stand for "no item".

    /// <summary>
    /// Invoices: where each line's item comes from.
    /// </summary>
    public enum eQboInvoiceItemSetting
    {
        DefaultItem = 1,
        Discipline = 2,
        CostCentre = 3,
        ProjectName = 63
    }

    /// <summary>
    /// Invoices: where each line's account comes from.
    /// </summary>
    public enum eQBOServicesAccountSources
    {
        SpecifyBelow = 67,
        Discipline = 68,
        CostCentre = 69
    }

    /// <summary>
    /// Tracking: which Synergy value a QBO class stands for.
    /// </summary>
    public enum ConnectSettingsOptionEnumType
    {
        NoTracking = 70,
        ProjectManager = 71,
        AccountManager = 72,
        StageManager = 73,
        Discipline = 74,
        CostCentre = 75
    }

    /// <summary>
    /// Bills: line description, account and item options.
    /// </summary>
    public static class ConnectOption
    {
        public const int ExpenseTypeInBillLines = 121;
        public const int BillCommentInBillLines = 122;
        public const int FixedBillAccountCode = 123;
        public const int ExpenseTypeAccountCode = 124;
        public const int NoService = 125;
        public const int ExpenseTypesService = 126;
        public const int DisciplineService = 127;
        public const int CostCentreService = 128;
    }

    /// <summary>
    /// Expenses: line description, account and item options.
    /// </summary>
    public static class Libraries
    {
        public static class EXPENSE_LINE_DESCRIPTION_OPTIONS
        {
            public const int Project_Stage_Rate_ExpType = 129;
            public const int Project_Stage = 130;
            public const int Rate_ExpType = 131;
            public const int ExpenseType = 132;
            public const int Notes = 133;
        }

        public static class EXPENSE_ACCOUNT_SOURCES
        {
            public const int FIXED = 134;
            public const int EXPENSE_TYPE = 135;
        }

        public static class SERVICE_SOURCES
        {
            public const int NONE = 136;
            public const int Project = 137;
            public const int ExpenseType = 138;
        }
    }
}
