 
/*
 * Holds yes/no checks on a project's invoicing readiness: draft invoices and credits, invoice
 * contact, stage state and active status.
 */
namespace Bralario.Models.Api.v3.Projects
{
    public class ProjectValidationResultJson
    {
        public bool CanCreateDraftInvoice { get; set; }
        public bool HasInvoiceContact { get; set; }
        public bool StagesReadyForInvoice { get; set; }
        public bool HasDraftCredit { get; set; }
        public bool HasStagesWithoutFee { get; set; }
        public bool IsActive { get; set; }
        public bool HasActiveStages { get; set; }
    }
}
