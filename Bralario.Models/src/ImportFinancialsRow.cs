/*
 * Describes one financials row of an import sheet. Tagged properties take names and amounts
 * through ExcelColumn keys, and most name columns are followed by untagged id fields set in code.
 * The ids for project, fee type, stage status and tax code are plain longs that read 0 when unset.
 * The cost-centre, discipline, rate-group and phase ids are nullable and read null.
 */
namespace Bralario.Models
{
    public class ImportFinancialsRow : ImportRow
    {
        [ExcelColumn("ImportFinancialColumn_ProjectName")]
        public string ProjectName { get; set; }
        public long ProjectId { get; set; }

        [ExcelColumn("ImportFinancialColumn_StageName")]
        public string StageName { get; set; }

        [ExcelColumn("ImportFinancialColumn_FeeType")]
        public string FeeType { get; set; }
        public long FeeTypeId { get; set; }

        [ExcelColumn("ImportFinancialColumn_StageStatus")]
        public string StageStatus { get; set; }
        public long StageStatusId { get; set; }
        /// <summary>
        /// A second untagged id next to StageStatusId; both default to 0.
        /// </summary>
        public long StageStatusTypeId { get; set; }

        [ExcelColumn("ImportFinancialColumn_TaxCode")]
        public string TaxCode { get; set; }
        public long TaxCodeId { get; set; }
        /// <summary>
        /// A string, not an id, and untagged, so it is null until code sets it.
        /// </summary>
        public string TaxCodeDisplay { get; set; }

        [ExcelColumn("ImportFinancialColumn_ContractValue")]
        public decimal? ContractValue { get; set; }

        /// <summary>
        /// ContractValue, ContractPercentage and the three ExTax amounts are nullable, so each can
        /// hold null apart from 0.
        /// </summary>
        [ExcelColumn("ImportFinancialColumn_ContractPercentage")]
        public decimal? ContractPercentage { get; set; }

        [ExcelColumn("ImportFinancialColumn_StageFeeExTax")]
        public decimal? StageFeeExTax { get; set; }

        [ExcelColumn("ImportFinancialColumn_InvoicedExTax")]
        public decimal? InvoicedExTax { get; set; }

        [ExcelColumn("ImportFinancialColumn_CostsExTax")]
        public decimal? CostsExTax { get; set; }

        [ExcelColumn("ImportFinancialColumn_PhaseName")]
        public string PhaseName { get; set; }

        [ExcelColumn("ImportFinancialColumn_CostCentreName")]
        public string CostCentreName { get; set; }
        public long? DatabaseCostCentreId { get; set; }

        [ExcelColumn("ImportFinancialColumn_DisciplineName")]
        public string DisciplineName { get; set; }
        public long? DatabaseDisciplineId { get; set; }

        [ExcelColumn("ImportFinancialColumn_RateGroupName")]
        public string RateGroupName { get; set; }
        public long? DatabaseRateGroupId { get; set; }
        /// <summary>
        /// Untagged and nullable; PhaseName above is the only phase column on this row.
        /// </summary>
        public long? DatabasePhaseId { get; set; }
        /// <summary>
        /// Has no column key and reads 0 until assigned.
        /// </summary>
        public long ProjectManagerId { get; set; }
    }
}
