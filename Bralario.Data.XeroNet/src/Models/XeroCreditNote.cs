/*
 * Maps credit notes between the service library's model and the local model. ConvertFromModel
 * copies the header fields, converts the nested contact and each line item through XeroContact and
 * XeroLineItem, then copies validation status, errors and warnings. ConvertToModel rebuilds the
 * header, contact and line items but no errors or warnings. Enums cross by numeric cast, so local
 * and service enums must keep matching underlying values, and the number is trimmed in both
 * directions.
 */
using System;
using System.Collections.Generic;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Holds a credit note as the service sends it, plus local project and currency fields that
    /// never go to or come from the service.
    /// </summary>
    public class XeroCreditNote
        : XeroCommon
    {
        /// <summary>
        /// LineItems starts empty so that ConvertFromModel can append to it without a null check.
        /// </summary>
        public XeroCreditNote()
        {
            LineItems = new List<XeroLineItem>();
        }

        /// <summary>
        /// Converts a service credit note into the local model, including its contact, line items,
        /// errors and warnings.
        /// </summary>
        public static XeroCreditNote ConvertFromModel(I.CreditNote model)
        {
            // model must not be null. Number is trimmed, so " CN-7 " arrives as "CN-7", while a
            // null number stays null; Status uses the invoice status enum, cast by number.
            var xc = new XeroCreditNote
            {
                BrandingThemeId = model.BrandingThemeId,
                CurrencyCode = model.CurrencyCode,
                CurrencyRate = model.CurrencyRate,
                Date = model.Date,
                DueDate = model.DueDate,
                FullyPaidOnDate = model.FullyPaidOnDate,
                HasAttachments = model.HasAttachments,
                Id = model.Id,
                LineAmountTypes = (XeroLineAmountType)model.LineAmountTypes,
                Number = model.Number?.Trim(),
                Reference = model.Reference,
                RemainingCredit = model.RemainingCredit,
                SentToContact = model.SentToContact,
                Status = (XeroInvoiceStatus)model.Status,
                SubTotal = model.SubTotal,
                Total = model.Total,
                TotalTax = model.TotalTax,
                Type = (XeroCreditNoteType)model.Type
            };
            // Without a contact from the service, the local Contact stays null, and ConvertToModel
            // later turns that back into a null service contact.
            if (model.Contact != null)
            {
                xc.Contact = XeroContact.ConvertFromModel(model.Contact);
            }
            // Line items are converted one by one in service order; a null collection leaves the
            // local list empty.
            if (model.LineItems != null)
            {
                foreach (var lineItemModel in model.LineItems)
                {
                    xc.LineItems.Add(XeroLineItem.ConvertFromModel(lineItemModel));
                }
            }

            // Validation status is cast by number, and errors and warnings keep only their message
            // text.
            xc.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            if (model.Errors != null)
            {
                foreach (var e in model.Errors)
                {
                    xc.Errors.Add(new XeroValidationError { Message = e.Message });
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xc.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xc;
        }

        /// <summary>
        /// Builds a service credit note from the local model; local-only fields are not sent.
        /// </summary>
        public static I.CreditNote ConvertToModel(XeroCreditNote entity)
        {
            // entity must not be null, though its Contact may be, because
            // XeroContact.ConvertToModel returns null for it. Remaining credit, totals and dates
            // are sent as held locally and are not recomputed.
            var xc = new I.CreditNote
            {
                BrandingThemeId = entity.BrandingThemeId,
                Contact = XeroContact.ConvertToModel(entity.Contact),
                CurrencyCode = entity.CurrencyCode,
                CurrencyRate = entity.CurrencyRate,
                Date = entity.Date,
                DueDate = entity.DueDate,
                FullyPaidOnDate = entity.FullyPaidOnDate,
                HasAttachments = entity.HasAttachments,
                Id = entity.Id,
                LineAmountTypes = (I.LineAmountType)entity.LineAmountTypes,
                Number = entity.Number?.Trim(),
                Reference = entity.Reference,
                RemainingCredit = entity.RemainingCredit,
                SentToContact = entity.SentToContact,
                Status = (I.InvoiceStatus)entity.Status,
                SubTotal = entity.SubTotal,
                Total = entity.Total,
                TotalTax = entity.TotalTax,
                Type = (I.CreditNoteType)entity.Type
            };

            // The service list is always created, so a local null LineItems sends an empty list
            // rather than none.
            xc.LineItems = new List<I.LineItem>();
            if (entity.LineItems != null)
            {
                foreach (var lineItem in entity.LineItems)
                {
                    xc.LineItems.Add(XeroLineItem.ConvertToModel(lineItem));
                }
            }
            return xc;
        }

        #region properties

        /// <summary>
        /// Null means no branding theme is set, and it is passed through unchanged.
        /// </summary>
        public Guid? BrandingThemeId { get; set; }
        public XeroContact Contact { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? FullyPaidOnDate { get; set; }
        public bool? HasAttachments { get; set; }
        public Guid Id { get; set; }
        public XeroLineAmountType LineAmountTypes { get; set; }
        public List<XeroLineItem> LineItems { get; set; }
        public string Number { get; set; }
        public string Reference { get; set; }
        /// <summary>
        /// Nullable like the totals; null values pass through both conversions as null.
        /// </summary>
        public decimal? RemainingCredit { get; set; }
        public bool? SentToContact { get; set; }
        /// <summary>
        /// Credit notes share the invoice status enum with invoices, and it is the numeric value
        /// that crosses.
        /// </summary>
        public XeroInvoiceStatus Status { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Total { get; set; }
        public decimal? TotalTax { get; set; }
        /// <summary>
        /// Cast by number to and from the service credit note type.
        /// </summary>
        public XeroCreditNoteType Type { get; set; }

        #endregion

        #region synergy properties

        /// <summary>
        /// The fields below are local only and are never copied by either conversion.
        /// </summary>
        public long SynergyInvoiceId { get; set; }
        public long SynergyProjectId { get; set; }
        public string ProjectName { get; set; }
        public string ProjectNumber { get; set; }
        public string Title { get; set; }
        public long SynergyParentInvoiceId { get; set; }
        public string SynergyParentInvoiceNumber { get; set; }
        public DateTime SynergyParentInvoiceDate { get; set; }
        /// <summary>
        /// The foreign currency fields are independent of CurrencyCode and CurrencyRate, and
        /// nothing here keeps them in step.
        /// </summary>
        public bool IsForeignCurrency { get; set; }
        public decimal ForeignTotalIncTax { get; set; }
        public decimal BaseTotalIncTax { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }

        #endregion
    }
}
