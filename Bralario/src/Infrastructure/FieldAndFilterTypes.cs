namespace Bralario.Infrastructure
{
    /// <summary>
    /// What a custom field belongs to; the number is stored on the field.
    /// </summary>
    public enum CustomFieldParentType
    {
        None = 0,
        Project = 1,
        Contact = 2,
        Personnel = 3,
        Stage = 4,
        Office = 5,
        Staff = 6,
        StaffPrivate = 7
    }

    /// <summary>
    /// Data type ids of custom fields, as the stored fields hold them (Bralario.Data's contact
    /// filters and report tables read 1 multi-select, 2 text, 3 date, 4 number, 5 select,
    /// 6 currency). Several names stand for one type (TextLine, SingleLineText and Memo are Text,
    /// Numeric and Decimal are Number, Dollar is Currency, Select, DropDown and Choice are Option,
    /// CheckboxList, MultiSelect and MultiLineSelect are List).
    /// </summary>
    public static class CustomFieldDataTypes
    {
        public const int Text = 2;
        public const int TextLine = Text;
        public const int Memo = Text;
        public const int Number = 4;
        public const int Numeric = Number;
        public const int Decimal = Number;
        public const int Currency = 6;
        public const int Dollar = Currency;
        public const int Date = 3;
        public const int Yes = 7;
        public const int Option = 5;
        public const int Select = Option;
        public const int DropDown = Option;
        public const int List = 1;
        public const int CheckboxList = List;
        public const int SingleLineText = Text;
        public const int Choice = Option;
        public const int MultiSelect = List;
        public const int MultiLineSelect = List;
    }

    /// <summary>
    /// Project status type ids (the values of WellKnownConstants.StatusType), as
    /// WellKnownConstants.ProjectStatusTypes names them.
    /// </summary>
    public enum EProjectStatusType
    {
        Stage = 10,
        Job = 20,
        WorkinProgressIncomplete = 30,
        OnHold = 40,
        CompleteAndPaid = 50,
        Dropped = 60
    }

    /// <summary>
    /// Kinds of import job (ImportJobStatus.ImportTypeId).
    /// </summary>
    public enum ImportTypes
    {
        StaffsImport = 1,
        ContactsImport = 2,
        ProjectsImport = 3,
        FinancialsImport = 4,
        AccountingContactsImportXero = 5,
        AccountingContactsImportKashflow = 6,
        BillPaymentsImport = 7,
        InvoicePaymentsImport = 8
    }

    /// <summary>
    /// How a stage's forecast is spread over its months.
    /// </summary>
    public enum ForecastDistributionType
    {
        RepeatTotalAmount = 1,
        Custom = 2
    }

    /// <summary>
    /// Stage status types that the revenue forecast leaves out of its budget totals.
    /// </summary>
    public enum RevenueForecastStatusType
    {
        Excluded = 80,
        Exception = 90
    }

    /// <summary>
    /// Filter entity types of the planning boards; WellKnownConstants.FilterEntityNames names each.
    /// </summary>
    public enum ProjectFilterTypes
    {
        PersonStaff = 60,
        PersonZone = 61,
        PersonRole = 62,
        PersonDepartment = 63,
        ProjectName = 64,
        ProjectOffice = 65,
        ProjectDepartment = 66,
        ProjectPartner = 67,
        ProjectStatus = 68,
        ProjectType = 69,
        ProjectTagged = 70,
        ProjectContract = 71,
        ProjectDate = 72,
        ContactOffice = 73,
        ContactCurrency = 74,
        ProductService = 75
    }

    /// <summary>
    /// The minimum product level from which a planning-board filter is offered.
    /// </summary>
    public enum FilterPriority
    {
        High = 300,
        Medium = 400
    }

    /// <summary>
    /// The kind of criteria a list screen keeps (FilterCriteria.CriteriaType).
    /// </summary>
    public enum CriteriaTypes
    {
        ProjectPlanning = 1,
        ProjectSchedule = 2,
        ResourcePlanning = 3,
        RevenueForecasting = 4,
        LeaveCalendar = 5
    }
}
