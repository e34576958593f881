namespace Bralario.Business.Practice.Concrete.Connect
{
    /// <summary>
    /// Ids of the Xero sync-setting options (the Xero entries of the connect options list in
    /// Bralario.Data's ConnectOptionsRepository), by the setting they are chosen for.
    /// </summary>
    public enum SynergyStrings
    {
        // Invoices: item code
        InventoryItemSelectedNone = 26,
        InventoryItemSelectedProject = 38,
        InventoryItemSelectedDiscipline = 18,
        InventoryItemSelectedCostCenter = 19,

        // Invoices: reference
        ReferenceSourceInvoiceDescription = 41,
        ReferenceSourceProjectNumber = 42,
        ReferenceSourceClientReference = 43,
        ReferenceSourceNone = 47,

        // Invoices: account code
        AccountSourceFixedId = 44,
        AccountSourceDiscipline = 45,
        AccountSourceCostCenter = 46,

        // Tracking categories
        TrackingCategoryNone = 48,
        TrackingCategoryProjectManager = 49,
        TrackingCategoryContactAccountManager = 50,
        TrackingCategoryStageManager = 51,
        TrackingCategoryDiscipline = 52,
        TrackingCategoryCostCenter = 53,

        // Bills: line description (the list offers 79 and 80 only; the other three share the
        // expense options' ids so that an older bill setting still reads back)
        BillLineDesc_ExpenseType = 79,
        BillLineDesc_BillNote = 80,
        BillLineDesc_ProjectStageRateExpenseType = 86,
        BillLineDesc_ProjectStage = 87,
        BillLineDesc_RateExpenseType = 88,

        // Bills: account code
        BillAccountSourceFixedId = 81,
        BillAccountSourceExpenseType = 82,

        // Bills: item code (84 is in no option list)
        BillInventoryItemSelectedNone = 83,
        BillInventoryItemSelectedProject = 84,
        BillInventoryItemSelectedExpenseType = 85,
        BillInventoryItemSelectedDiscipline = 96,
        BillInventoryItemSelectedCostCenter = 97,

        // Expenses: line description
        ExpenseLineDesc_ProjectStageRateExpenseType = 86,
        ExpenseLineDesc_ProjectStage = 87,
        ExpenseLineDesc_RateExpenseType = 88,
        ExpenseLineDesc_ExpenseType = 89,
        ExpenseLineDesc_ExpenseNote = 90,

        // Expenses: account code
        ExpenseAccountSourceFixedId = 91,
        ExpenseAccountSourceExpenseType = 92,

        // Expenses: item code
        ExpenseInventoryItemSelectedNone = 93,
        ExpenseInventoryItemSelectedProject = 94,
        ExpenseInventoryItemSelectedExpenseType = 95
    }
}
