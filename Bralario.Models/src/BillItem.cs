/*
 * Describes one line of a Bill: units, a unit amount, a tax rule and separately stored tax,
 * inclusive and exclusive amounts, with optional links to a project, group and tran ids, a bill
 * option, a bill rate, a purchase order item, a transaction and an expense type. BillId joins the
 * line to its parent through the Bill navigation property, and Transactions holds related
 * Transaction rows. No amount is worked out from Units and UnitAmount here, so whoever writes a
 * line must keep TaxAmount, AmountExTax and AmountIncTax consistent with them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
  public class BillItem : BasePracticeModelWithOrganisationId
  {
    /// <summary>
    /// Transactions starts as an empty list so a new item can have rows added without a null check.
    /// </summary>
    public BillItem()
    {
      Transactions = new List<Transaction>();
    }
    public long Id { get; set; }

    public override long OrganisationId { get; set; }

    [Display(Name = nameof(Strings.Bill), ResourceType = typeof(Strings))]
    public long BillId { get; set; }

    [Display(Name = nameof(Strings.Notes), ResourceType = typeof(Strings))]
    public string Notes { get; set; }

    [Display(Name = nameof(Strings.PONumber), ResourceType = typeof(Strings))]
    public string PONumber { get; set; }

    [Display(Name = nameof(Strings.Units), ResourceType = typeof(Strings))]
    public decimal Units { get; set; }
    [Display(Name = nameof(Strings.UnitAmount), ResourceType = typeof(Strings))]
    public decimal UnitAmount { get; set; }

    [Display(Name = nameof(Strings.TaxRule), ResourceType = typeof(Strings))]
    public long TaxRuleId { get; set; }
    public virtual TaxRule TaxRule { get; set; }

    [Display(Name = nameof(Strings.TaxAmount), ResourceType = typeof(Strings))]
    public decimal TaxAmount { get; set; }
    [Display(Name = nameof(Strings.AmountIncTax), ResourceType = typeof(Strings))]
    public decimal AmountIncTax { get; set; }
    [Display(Name = nameof(Strings.AmountExTax), ResourceType = typeof(Strings))]
    public decimal AmountExTax { get; set; }

    [Display(Name = nameof(Strings.Project), ResourceType = typeof(Strings))]
    public long? ProjectId { get; set; }

    public long? Group1Id { get; set; }
    public long? Tran1Id { get; set; }

    public long? BillOptionId { get; set; }
    public long? BillRateId { get; set; }

    // PurchaseOrder
    public long? PurchaseOrderItemId { get; set; }

    public long? TransactionId { get; set; }

    public virtual Bill Bill { get; set; }

    public virtual List<Transaction> Transactions { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }

    public DateTime CreatedDate { get; set; }
    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
    /// <summary>
    /// CanEdit and CanDelete are NotMapped, so they are never saved and must be set each time the
    /// item is loaded for display.
    /// </summary>
    [NotMapped]
    public bool CanEdit { get; set; }
    [NotMapped]
    public bool CanDelete { get; set; }

    public long? ExpenseTypeId { get; set; }
    public virtual ExpenseType ExpenseType { get; set; }
  }
}
