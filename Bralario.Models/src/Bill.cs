/*
 * Describes a bill as an Entity Framework entity: a header tied to a required contact, with
 * optional office, discipline, cost centre and purchase order, and a collection of BillItem lines.
 * Amount fields are stored as given, and nothing in this class adds up the lines into SubTotal,
 * Tax or TotalIncTax. OrganisationId and StatusId form the composite index IX_Bills_1 in that
 * order, so a query filtering by organisation and then by status can use it. ContactName and
 * StatusDescription are NotMapped, so they are never stored and stay null until the code loading a
 * bill fills them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
  public class Bill : BasePracticeModelWithOrganisationId
  {
    /// <summary>
    /// Both dates default to today's local date with the time cut off, so a new bill is dated and
    /// due on the day it is built.
    /// </summary>
    public Bill()
    {
      Date = DateTime.Now.Date;
      DueDate = DateTime.Now.Date;
    }

    public long Id { get; set; }
    [Index("IX_Bills_1", Order = 1)]
    public override long OrganisationId { get; set; }
    public long? TransactionId { get; set; }

    [MaxLength(50)]
    public string BillNumber { get; set; }

    [Required]
    [Display(Name = nameof(Strings.Contact), ResourceType = typeof(Strings))]
    public long ContactId { get; set; }
    public virtual Contact Contact { get; set; }
    [NotMapped]
    public string ContactName { get; set; }

    public long? OfficeId { get; set; }
    public virtual Office Office { get; set; }

    /// <summary>
    /// Date is nullable even though the constructor sets it, so a stored row may carry no date,
    /// while DueDate always holds a value.
    /// </summary>
    [Display(Name = nameof(Strings.Date), ResourceType = typeof(Strings))]
    public DateTime? Date { get; set; }

    public DateTime DueDate { get; set; }

    /// <summary>
    /// StatusId is the second key of IX_Bills_1 after OrganisationId; the index order must stay in
    /// step with the queries that rely on it.
    /// </summary>
    [Display(Name = nameof(Strings.Status), ResourceType = typeof(Strings))]
    [Index("IX_Bills_1", Order = 2)]
    public long StatusId { get; set; }

    [Display(Name = nameof(Strings.Notes), ResourceType = typeof(Strings))]
    public string Notes { get; set; }

    [Display(Name = nameof(Strings.SubTotal), ResourceType = typeof(Strings))]
    public decimal SubTotal { get; set; }
    [Display(Name = nameof(Strings.Tax), ResourceType = typeof(Strings))]
    public decimal Tax { get; set; }
    [Display(Name = nameof(Strings.TotalIncTax), ResourceType = typeof(Strings))]
    public decimal TotalIncTax { get; set; }

    public bool ExportToConnect { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
    [Display(Name = nameof(Strings.StatusDescription), ResourceType = typeof(Strings))]
    [NotMapped]
    public string StatusDescription { get; set; }
    public virtual ICollection<BillItem> BillItems { get; set; }

    /// <summary>
    /// IsLocked, IsPaid, PaidDate, PaidBy and PaidNotes are independent columns, and nothing here
    /// sets the paid details when IsPaid changes.
    /// </summary>
    public bool IsLocked { get; set; }
    public bool IsPaid { get; set; }
    public DateTime? PaidDate { get; set; }
    [MaxLength(100)]
    public string PaidBy { get; set; }
    [MaxLength(500)]
    public string PaidNotes { get; set; }
    public long? DisciplineId { get; set; }
    public virtual Discipline Discipline { get; set; }
    public long? CostCentreId { get; set; }
    public virtual CostCentre CostCentre { get; set; }

    public long? PurchaseOrderId { get; set; }
    public bool IsImported { get; set; }
  }
}
