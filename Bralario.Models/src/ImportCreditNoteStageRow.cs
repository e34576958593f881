/*
 * Describes one credit-note stage row of an import sheet. Only the credit number, phase, stage and
 * three amounts are tagged with column keys. Every Stage* property below them, and TaxRuleId, is
 * untagged, so it is filled in code rather than from the sheet.
 */
namespace Bralario.Models
{
    public class ImportCreditNoteStageRow : ImportRow
    {
        [ExcelColumn("ImportCreditStages_CreditNumber")]
        public string CreditNumber { get; set; }

        [ExcelColumn("ImportCreditStages_PhaseName")]
        public string PhaseName { get; set; }
        public long PhaseId { get; set; }

        [ExcelColumn("ImportCreditStages_StageName")]
        public string StageName { get; set; }
        public long StageId { get; set; }

        [ExcelColumn("ImportCreditStages_SubTotal")]
        public decimal? SubTotal { get; set; }

        [ExcelColumn("ImportCreditStages_Tax")]
        public decimal? Tax { get; set; }

        [ExcelColumn("ImportCreditStages_Total")]
        public decimal? Total { get; set; }

        public long StageStatusId { get; set; }

        public long StageFeeTypeId { get; set; }

        public long StageManagerId { get; set; }

        /// <summary>
        /// These two nullable ids can be left null. The long and decimal Stage* fields read 0 when
        /// unset.
        /// </summary>
        public long? StageDisciplineId { get; set; }

        public long? StageCostCentreId { get; set; }

        public decimal StageAgreedFee { get; set; }

        public decimal StageBudget { get; set; }

        public decimal StageResidual { get; set; }

        public long StageSort { get; set; }

        public long TaxRuleId { get; set; }
    }
}
