/*
 * Carries rows of an invoice import to the client as JSON, with one shape for invoice headers, one
 * for their stages and one for invoiced transactions. Each class has a static CopyToViewModel that
 * copies a matching import row, field by field, into a new instance. A caller reads rows, maps
 * each one and serializes the results. All three shapes share the same bookkeeping fields (Id,
 * ParentId, DatabaseId, job id and tag, InvoiceNumber). They also share HasError, Errors and
 * Skipped, which carry each row's validation outcome unchanged.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    /// <summary>
    /// Header-level import record. Dates appear twice: the raw text as read from the import, and a
    /// nullable parsed DateTime beside it.
    /// </summary>
    public class ImportInvoiceJson
    {
        public long Id {get;set;}
        public long? ParentId {get;set;}
        public long DatabaseId {get;set;}
        public string ImportJobId {get;set;}
        public string ImportJobTag {get;set;}
        public string InvoiceNumber {get;set;}
        public string InvoicePrefix {get;set;}
        public string InvoiceDate {get;set;}
        /// <summary>
        /// CopyToViewModel does not assign the Parsed* dates, so a model built there has
        /// ParsedInvoiceDate, ParsedStartDate and ParsedEndDate null until something else sets
        /// them.
        /// </summary>
        public DateTime? ParsedInvoiceDate {get;set;}
        public string ProjectName {get;set;}
        public string ContactName {get;set;}
        public string AttentionName {get;set;}
        public string Address {get;set;}

        public string InvoiceTerms {get;set;}
        
        public string StartDate {get;set;}
        public DateTime? ParsedStartDate {get;set;}
        public string EndDate {get;set;}
        public DateTime? ParsedEndDate {get;set;}
        public string Summary {get;set;}
        /// <summary>
        /// Amounts are nullable; a null on the row stays null here and is not turned into 0.
        /// </summary>
        public decimal? SubTotal {get;set;}
        public decimal? Tax {get;set;}
        public decimal? Total {get;set;}
        public bool HasError {get;set;}
        /// <summary>
        /// Holds the row's error messages. HasError is copied separately from the row and is not
        /// derived from this list's count.
        /// </summary>
        public List<string> Errors {get;set;}
        public bool Skipped {get;set;}


        /// <summary>
        /// Builds a new model from an import row by plain assignment, with no parsing or checks. A
        /// null row throws NullReferenceException on the first read of row.Id.
        /// </summary>
        public static ImportInvoiceJson CopyToViewModel(ImportInvoicesRow row)
        {
            ImportInvoiceJson model = new ImportInvoiceJson();
            model.Id = row.Id;
            model.ParentId = row.ParentId;
            model.DatabaseId = row.DatabaseId;
            model.ImportJobId = row.ImportJobId;
            model.ImportJobTag = row.ImportJobTag;
            model.InvoiceNumber = row.InvoiceNumber;
            model.InvoicePrefix = row.InvoicePrefix;
            model.InvoiceDate = row.InvoiceDate;
            model.ProjectName = row.ProjectName;
            model.ContactName = row.ContactName;
            model.AttentionName = row.AttentionName;
            model.Address = row.Address;
            model.InvoiceTerms = row.InvoiceTerms;
            model.StartDate = row.StartDate;
            model.EndDate = row.EndDate;
            model.Summary = row.Summary;
            model.SubTotal = row.SubTotal;
            model.Tax = row.Tax;
            model.Total = row.Total;
            model.HasError = row.HasError;
            model.Errors = row.Errors;
            model.Skipped = row.Skipped;

            return model;
        }
    }

    /// <summary>
    /// Stage-level import record carrying InvoiceNumber, PhaseName and StageName, with TaxRule
    /// beside the nullable amounts.
    /// </summary>
    public class ImportInvoiceStageJson
    {
        public long Id {get;set;}
        public long? ParentId {get;set;}
        public long DatabaseId {get;set;}
        public string ImportJobId {get;set;}
        public string ImportJobTag {get;set;}
        public string InvoiceNumber {get;set;}
        public string PhaseName {get;set;}
        public string StageName {get;set;}
        public decimal? SubTotal {get;set;}
        public decimal? Tax {get;set;}
        public string TaxRule {get;set;}
        public decimal? Total {get;set;}
        public bool HasError {get;set;}
        public List<string> Errors {get;set;}
        public bool Skipped {get;set;}

        /// <summary>
        /// Copies each property of the stage row one to one; nullable amounts and a null Errors
        /// list pass through as they are.
        /// </summary>
        public static ImportInvoiceStageJson CopyToViewModel(ImportInvoiceStagesRow row)
        {
            ImportInvoiceStageJson model = new ImportInvoiceStageJson();
            model.Id = row.Id;
            model.ParentId = row.ParentId;
            model.DatabaseId = row.DatabaseId;
            model.ImportJobId = row.ImportJobId;
            model.ImportJobTag = row.ImportJobTag;
            model.InvoiceNumber = row.InvoiceNumber;
            model.PhaseName = row.PhaseName;
            model.StageName = row.StageName;
            model.SubTotal = row.SubTotal;
            model.Tax = row.Tax;
            model.TaxRule = row.TaxRule;
            model.Total = row.Total;
            model.HasError = row.HasError;
            model.Errors = row.Errors;
            model.Skipped = row.Skipped;
            return model;
        }
    }

    /// <summary>
    /// Transaction-level import record. Date stays raw text with no parsed counterpart, and
    /// Quantity, RateValue, InvoicedValue and Cost are nullable decimals.
    /// </summary>
    public class ImportInvoiceTransactionJson 
    {
        public long Id {get;set;}
        public long? ParentId {get;set;}
        public long DatabaseId {get;set;}
        public string ImportJobId {get;set;}
        public string ImportJobTag {get;set;}
        public string InvoiceNumber {get;set;}
        public string PhaseName {get;set;}
        public string StageName {get;set;}
        public string Type {get;set;}
        public string Date {get;set;}
        public string StaffName {get;set;}
        public string TaskName {get;set;}
        public string RateName {get;set;}
        public decimal? Quantity {get;set;}
        public string Note {get;set;}
        public string ExpenseType {get;set;}
        public string TaxRule {get;set;}
        public decimal? RateValue {get;set;}
        public decimal? InvoicedValue {get;set;}
        public decimal? Cost {get;set;}
        public bool HasError {get;set;}
        public List<string> Errors {get;set;}
        public bool Skipped {get;set;}

        /// <summary>
        /// Same one-to-one copy as the other two mappers, from ImportInvoicedTransactionsRow; a
        /// null row throws before any field is set.
        /// </summary>
        public static ImportInvoiceTransactionJson CopyToViewModel(ImportInvoicedTransactionsRow row)
        {
            ImportInvoiceTransactionJson model = new ImportInvoiceTransactionJson();
            model.Id = row.Id;
            model.ParentId = row.ParentId;
            model.DatabaseId = row.DatabaseId;
            model.ImportJobId = row.ImportJobId;
            model.ImportJobTag = row.ImportJobTag;
            model.InvoiceNumber = row.InvoiceNumber;
            model.PhaseName = row.PhaseName;
            model.StageName = row.StageName;
            model.Type = row.Type;
            model.Date = row.Date;
            model.StaffName = row.StaffName;
            model.TaskName = row.TaskName;
            model.RateName = row.RateName;
            model.Quantity = row.Quantity;
            model.Note = row.Note;
            model.ExpenseType = row.ExpenseType;
            model.TaxRule = row.TaxRule;
            model.RateValue = row.RateValue;
            model.InvoicedValue = row.InvoicedValue;
            model.Cost = row.Cost;
            model.HasError = row.HasError;
            model.Errors = row.Errors;
            model.Skipped = row.Skipped;
            return model;
        }
    }
}
