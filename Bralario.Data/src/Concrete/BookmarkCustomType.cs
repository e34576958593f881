namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Placeholder names of the credit table cells, as GetTableBookmarkValue matches them: the
    /// text between "&lt;" and "&gt;" in a cell, upper-cased, in the same readable form as the
    /// phase placeholders ("PHASE NAME", "THIS CLAIM (INC TAX)").
    /// </summary>
    public static class BookmarkCustomType
    {
        public const string PhaseName = "PHASE NAME";
        public const string PhaseOrder = "PHASE ORDER";
        public const string CurrencySymbol = "CURRENCY SYMBOL";
        public const string CurrencySymbolForeignCurrency = "CURRENCY SYMBOL FOREIGN CURRENCY";
        public const string WordTable = "WORD TABLE";
        public const string CreditType = "CREDIT TYPE";
        public const string CreditTypeFull = "CREDIT TYPE FULL";
        public const string WOUnderWhich = "WO UNDER WHICH";
        public const string OrderNumber = "ORDER NUMBER";
        public const string PreviousPercentage = "PREVIOUS PERCENTAGE";
        public const string TotalFee = "TOTAL FEE";
        public const string CreditedFeePercentage = "CREDITED FEE PERCENTAGE";
        public const string VariationFee = "VARIATION FEE";
        public const string VariationFeePercentage = "VARIATION FEE PERCENTAGE";
        public const string Timesheets = "TIMESHEETS";
        public const string TimesheetSumTotalIncTax = "TIMESHEET SUM TOTAL (INC TAX)";
        public const string OwnerRequisitionSum = "OWNER REQUISITION SUM";
        public const string ThisClaim = "THIS CLAIM";
        public const string ThisClaimForeignCurrency = "THIS CLAIM FOREIGN CURRENCY";
        public const string Tax = "TAX";
        public const string TaxForeignCurrency = "TAX FOREIGN CURRENCY";
        public const string ThisClaimIncTax = "THIS CLAIM (INC TAX)";
        public const string ThisClaimIncTaxForeignCurrency = "THIS CLAIM (INC TAX) FOREIGN CURRENCY";
    }
}
