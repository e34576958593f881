/*
 * Maps a bill header and its lines between the Bill domain model and the API shape. ConvertToJson
 * copies the header only and leaves Lines as the empty list from the constructor. ConvertFromJson
 * rebuilds the header and converts every entry of Lines through BillItemJson.ConvertFromJson.
 * Dates travel twice, as a DateTime and as an integer form produced by the DateToInt and IntToDate
 * helpers, and only the integer form is read back.
 */
namespace Bralario.Models.Api.v2
{
    using System;
    using System.Collections.Generic;

    using Bralario.Infrastructure;

    public class BillJson
    {
        /// <summary>
        /// Lines starts empty so that ConvertFromJson's loop has a list to walk even when no lines
        /// were added.
        /// </summary>
        public BillJson()
        {
            this.Lines = new List<BillItemJson>();
        }

        public long Id { get; set; }

        public string BillNumber { get; set; }

        public DateTime BillDate { get; set; }

        public string BillDateDisplay { get; set; }

        /// <summary>
        /// Integer form of BillDate produced by DateToInt; ConvertFromJson reads the bill date from
        /// here rather than from BillDate.
        /// </summary>
        public int BillDateAsInt { get; set; }

        public DateTime DueDate { get; set; }

        public string DueDateDisplay { get; set; }

        /// <summary>
        /// Integer form of DueDate; like BillDateAsInt, this is the field that ConvertFromJson
        /// turns back into a date.
        /// </summary>
        public int DueDateAsInt { get; set; }

        public string Note { get; set; }

        public long ContactId { get; set; }

        public string ContactName { get; set; }

        public int BillType { get; set; }

        public decimal TotalIncTax { get; set; }

        public string TotalIncTaxDisplay { get; set; }

        /// <summary>
        /// Maps to Bill.SubTotal in both directions.
        /// </summary>
        public decimal TotalExTax { get; set; }

        public string TotalExTaxDisplay { get; set; }

        public decimal TotalTax { get; set; }

        public bool ExportToConnect { get; set; }

        public decimal NotDisbursed { get; set; }

        public string NotDisbursedDisplay { get; set; }

        public string DateFormat { get; set; }

        public long StatusId { get; set; }

        public string StatusDescription { get; set; }

        public List<BillItemJson> Lines { get; set; }

        public long DefaultTaxRuleId { get; set; }

        public bool IsPaid { get; set; }

        public string PaidBy { get; set; }

        public string PaidNotes { get; set; }

        public string PaidByDisplay { get; set; }

        public DateTime? PaidDate { get; set; }

        public string PaidDateDisplay { get; set; }

        public bool IsLocked { get; set; }

        public string ProjectNumber { get; set; }

        public string ProjectName { get; set; }

        public string InvoiceNumber { get; set; }

        public string BillItemStatusDescription { get; set; }

        public bool CanEditDate { get; set; }

        public bool CanEdit { get; set; }

        public long? DisciplineId { get; set; }

        public string DisciplineName { get; set; }

        public long? CostCentreId { get; set; }

        public string CostCentreName { get; set; }

        public long? OfficeId { get; set; }

        public string OfficeName { get; set; }

        public long? PurchaseOrderId { get; set; }

        public string Url { get; set; }

        public bool IsImported { get; set; }

        /// <summary>
        /// A bill with no Date is shown with today's local date from DateTime.Now, cut to midnight,
        /// for both BillDate and BillDateAsInt; DueDate is also cut to its date part. A null
        /// OfficeId is sent as 0, and a missing Discipline, CostCentre or Office gives an empty
        /// name rather than null.
        /// </summary>
        public static BillJson ConvertToJson(Bill model)
        {
            return new BillJson
            {
                Id = model.Id,
                BillNumber = model.BillNumber,
                BillDate = (model.Date ?? DateTime.Now).Date,
                BillDateAsInt = (model.Date ?? DateTime.Now).Date.DateToInt(),
                DueDate = model.DueDate.Date,
                DueDateAsInt = model.DueDate.DateToInt(),
                Note = model.Notes,
                ContactId = model.ContactId,
                ContactName = model.ContactName,
                TotalIncTax = model.TotalIncTax,
                TotalExTax = model.SubTotal,
                TotalTax = model.Tax,
                ExportToConnect = model.ExportToConnect,
                StatusId = model.StatusId,
                StatusDescription = model.StatusDescription,
                IsPaid = model.IsPaid,
                PaidBy = model.PaidBy,
                PaidNotes = model.PaidNotes,
                PaidDate = model.PaidDate,
                IsLocked = model.IsLocked,
                DisciplineId = model.DisciplineId,
                DisciplineName = model.Discipline?.Name ?? "",
                CostCentreId = model.CostCentreId,
                CostCentreName = model.CostCentre?.Name ?? "",
                OfficeId = model.OfficeId.GetValueOrDefault(),
                OfficeName = model.Office?.Name ?? "",
                PurchaseOrderId = model.PurchaseOrderId,
                IsImported = model.IsImported
            };
        }

        /// <summary>
        /// The DateTime fields BillDate and DueDate are ignored in favour of their AsInt fields, so
        /// a changed BillDate paired with a stale BillDateAsInt yields the old date. ContactName,
        /// the names and the display strings are not copied back.
        /// </summary>
        public static Bill ConvertFromJson(BillJson billJson)
        {
            Bill model = new Bill
            {
                Id = billJson.Id,
                BillNumber = billJson.BillNumber,
                ContactId = billJson.ContactId,
                Date = billJson.BillDateAsInt.IntToDate(),
                DueDate = billJson.DueDateAsInt.IntToDate(),
                ExportToConnect = billJson.ExportToConnect,
                Notes = billJson.Note,
                StatusId = billJson.StatusId,
                SubTotal = billJson.TotalExTax,
                Tax = billJson.TotalTax,
                TotalIncTax = billJson.TotalIncTax,
                IsPaid = billJson.IsPaid,
                PaidBy = billJson.PaidBy,
                PaidDate = billJson.PaidDate,
                PaidNotes = billJson.PaidNotes,
                IsLocked = billJson.IsLocked,
                DisciplineId = billJson.DisciplineId,
                CostCentreId = billJson.CostCentreId,
                OfficeId = billJson.OfficeId,
                PurchaseOrderId = billJson.PurchaseOrderId,
                IsImported = billJson.IsImported
            };

            // BillItems is replaced with a new list holding each line, converted in order; a null
            // Lines makes the loop throw.
            model.BillItems = new List<BillItem>();
            foreach (BillItemJson lineJson in billJson.Lines)
            {
                model.BillItems.Add(BillItemJson.ConvertFromJson(lineJson));
            }

            return model;
        }
    }
}
