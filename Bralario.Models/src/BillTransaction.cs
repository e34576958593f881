/*
 * Carries in one flat object a bill line's data with its bill, bill item and transaction ids:
 * date, contact, organisation, project, optional group and tran ids, rate variation, tax rule,
 * units, value and note.
 */
using System;

namespace Bralario.Models
{
  public class BillTransaction : BasePracticeModelWithOrganisationId
  {
    public DateTime? Date { get; set; }
    public long ContactId { get; set; }
    public override long OrganisationId { get; set; }
    public long ProjectId { get; set; }
    public long? Group1Id { get; set; }
    public long? Tran1Id { get; set; }
    public long RateVariationId { get; set; }
    public long TaxRuleId { get; set; }
    public decimal Units { get; set; }
    public decimal Value { get; set; }
    public string Note { get; set; }
    public long BillId { get; set; }
    public long BillItemId { get; set; }
    public long TranasactionId { get; set; }
  }
}
