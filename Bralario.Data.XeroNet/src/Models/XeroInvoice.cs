/*
 * Converts invoices both ways between the accounting service model and a local model that also
 * carries project, expense and currency fields. The inbound path copies the scalar fields, then
 * builds the contact, credit notes, line items and payments through their own converters, and adds
 * validation data last. The outbound path sends the scalar fields, contact, line items and
 * payments, and lets a positive bill id replace the reference; it leaves out credit notes and
 * validation data. Payment conversion converts a linked invoice through these same methods, so
 * nesting goes as deep as the payment and invoice objects do.
 */
using System;
using System.Collections.Generic;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Holds an invoice as the service sends it, plus local project, expense and currency fields
    /// that never go to or come from the service.
    /// </summary>
    public class XeroInvoice 
        : XeroCommon
    {
        /// <summary>
        /// All collections start empty, so the conversions below can add to them without null
        /// checks.
        /// </summary>
        public XeroInvoice()
        {
            // Only ConvertFromModel fills credit notes; ConvertToModel never reads them.
            CreditNotes = new List<XeroCreditNote>();
            LineItems = new List<XeroLineItem>();
            Payments = new List<XeroPayment>();
            // Errors and warnings get fresh lists here, so ConvertFromModel can add service
            // messages straight away.
            Errors = new List<XeroValidationError>();
            Warnings = new List<XeroWarning>();
        }

        /// <summary>
        /// Converts a service invoice into the local model, including its contact, credit notes,
        /// line items, payments, errors and warnings.
        /// </summary>
        public static XeroInvoice ConvertFromModel(I.Invoice model)
        {
            // The object initializer runs the constructor first, so every collection already
            // exists when the loops below add to it. Number is trimmed, so " INV-7 " becomes
            // "INV-7", and a null number stays null through the ?. operator.
            var xi = new XeroInvoice
            {
                AmountCredited = model.AmountCredited,
                AmountDue = model.AmountDue,
                AmountPaid = model.AmountPaid,
                BrandingThemeId = model.BrandingThemeId,
                CurrencyCode = model.CurrencyCode,
                CurrencyRate = model.CurrencyRate,
                Date = model.Date,
                DueDate = model.DueDate,
                ExpectedPaymentDate = model.ExpectedPaymentDate,
                FullyPaidOnDate = model.FullyPaidOnDate,
                HasAttachments = model.HasAttachments,
                Id = model.Id,
                LineAmountTypes = (XeroLineAmountType)model.LineAmountTypes,
                Number = model.Number?.Trim(),
                PlannedPaymentDate = model.PlannedPaymentDate,
                Reference = model.Reference,
                SentToContact = model.SentToContact,
                Status = (XeroInvoiceStatus)model.Status,
                SubTotal = model.SubTotal,
                Total = model.Total,
                TotalDiscount = model.TotalDiscount,
                TotalTax = model.TotalTax,
                Type = (XeroInvoiceType)model.Type,
                Url = model.Url
            };
            // Contact stays null when the service sends none.
            if (model.Contact != null)
            {
                xi.Contact = XeroContact.ConvertFromModel(model.Contact);
            }

            if (model.CreditNotes != null)
            {
                foreach (var creditNoteModel in model.CreditNotes)
                {
                    xi.CreditNotes.Add(XeroCreditNote.ConvertFromModel(creditNoteModel));
                }
            }
            if (model.LineItems != null)
            {
                foreach (var lineItemModel in model.LineItems)
                {
                    xi.LineItems.Add(XeroLineItem.ConvertFromModel(lineItemModel));
                }
            }
            if (model.Payments != null)
            {
                foreach (var paymentModel in model.Payments)
                {
                    // Each payment that carries its own invoice has that invoice converted again
                    // through this method, including that invoice's payments.
                    xi.Payments.Add(XeroPayment.ConvertFromModel(paymentModel));
                }
            }

            // The validation enum is cast by numeric value, so the local and service enums must
            // keep matching numbers.
            xi.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            if(model.Errors != null)
            {
                foreach(var e in model.Errors)
                {
                    // Only the message text is kept.
                    xi.Errors.Add(new XeroValidationError {Message = e.Message});
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xi.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xi;
        }

        /// <summary>
        /// Builds a service invoice from the local model; local-only fields are not sent.
        /// </summary>
        public static I.Invoice ConvertToModel(XeroInvoice entity)
        {
            // Contact is passed to its converter even when null, and Number is trimmed the same
            // way as on the way in. Errors, warnings, credit notes and the local-only fields are
            // not sent.
            var xi = new I.Invoice
            {
                AmountCredited = entity.AmountCredited,
                AmountDue = entity.AmountDue,
                AmountPaid = entity.AmountPaid,
                BrandingThemeId = entity.BrandingThemeId,
                Contact = XeroContact.ConvertToModel(entity.Contact),
                CurrencyCode = entity.CurrencyCode,
                CurrencyRate = entity.CurrencyRate,
                Date = entity.Date,
                DueDate = entity.DueDate,
                ExpectedPaymentDate = entity.ExpectedPaymentDate,
                FullyPaidOnDate = entity.FullyPaidOnDate,
                HasAttachments = entity.HasAttachments,
                Id = entity.Id,
                LineAmountTypes = (I.LineAmountType)entity.LineAmountTypes,
                Number = entity.Number?.Trim(),
                PlannedPaymentDate = entity.PlannedPaymentDate,
                Reference = entity.Reference,
                SentToContact = entity.SentToContact,
                Status = (I.InvoiceStatus)entity.Status,
                SubTotal = entity.SubTotal,
                Total = entity.Total,
                TotalDiscount = entity.TotalDiscount,
                TotalTax = entity.TotalTax,
                Type = (I.InvoiceType)entity.Type,
                Url = entity.Url
            };

            // A positive local bill id overrides any reference set above, so the bill can be found
            // from the service record. Zero or a negative id keeps the existing reference.
            if (entity.SynergyBillId > 0)
            {
                // For example, a bill id of 42 sends Reference "42", whatever Reference held
                // locally.
                xi.Reference = entity.SynergyBillId.ToString();
            }

            #region Line Items, Taxes, Tracking Categories

            // Line items and payments are always sent as lists, empty when the local lists are
            // null.
            xi.LineItems = new List<I.LineItem>();
            // Local line items keep their order in the service list, and each brings its tracking
            // categories through its own converter.
            if (entity.LineItems != null)
            {
                foreach (var lineItem in entity.LineItems)
                {
                    xi.LineItems.Add(XeroLineItem.ConvertToModel(lineItem));
                }
            }

            #endregion
            xi.Payments = new List<I.Payment>();
            if (entity.Payments != null)
            {
                foreach (var payment in entity.Payments)
                {
                    // A payment with a linked invoice also sends that invoice, converted through
                    // ConvertToModel.
                    xi.Payments.Add(XeroPayment.ConvertToModel(payment));
                }
            }

            return xi;
        }

        # region properties

        /// <summary>
        /// The amounts are nullable decimals and pass through both conversions unchanged, so null
        /// stays null.
        /// </summary>
        public decimal? AmountCredited { get; set; }
        public decimal? AmountDue { get; set; }
        public decimal? AmountPaid { get; set; }
        public Guid? BrandingThemeId { get; set; }
        public XeroContact Contact { get; set; }
        public List<XeroCreditNote> CreditNotes { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? ExpectedPaymentDate { get; set; }
        public DateTime? FullyPaidOnDate { get; set; }
        public bool? HasAttachments { get; set; }
        /// <summary>
        /// An invoice built locally without an id holds Guid.Empty, which ConvertToModel sends as
        /// is.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Cast by numeric value in both directions, so a round trip keeps the number even when no
        /// member matches it.
        /// </summary>
        public XeroLineAmountType LineAmountTypes { get; set; }
        public List<XeroLineItem> LineItems { get; set; }
        /// <summary>
        /// Trimmed by both conversions.
        /// </summary>
        public string Number { get; set; }
        public List<XeroPayment> Payments { get; set; }
        public DateTime? PlannedPaymentDate { get; set; }
        /// <summary>
        /// On the way out this is replaced when SynergyBillId is positive.
        /// </summary>
        public string Reference { get; set; }
        public bool? SentToContact { get; set; }
        public XeroInvoiceStatus Status { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Total { get; set; }
        public decimal? TotalDiscount { get; set; }
        public decimal? TotalTax { get; set; }
        public XeroInvoiceType Type { get; set; }
        public string Url { get; set; }

        #endregion

        #region synergy properties
 
        /// <summary>
        /// The fields below are local only and are never copied by either conversion.
        /// </summary>
        public long SynergyInvoiceId { get; set; }
        public long SynergyExpenseId {get;set;}
        public string SynergyExpenseType { get; set; }
        /// <summary>
        /// Unlike the other local fields, this one is read by ConvertToModel: a positive value
        /// becomes the outgoing reference.
        /// </summary>
        public long SynergyBillId {get;set;}
        public string ProjectName {get;set;}
        public string ProjectNumber{get;set;}
        public string Title { get; set; }
        public long SynergyProjectId { get; set; }
        public string CostCentreName{ get; set; }
        public string DisciplineName { get; set; }
        /// <summary>
        /// Neither conversion reads or writes these currency fields; the service CurrencyCode and
        /// CurrencyRate above are separate.
        /// </summary>
        public bool IsForeignCurrency { get; set; }
        public decimal ForeignTotalIncTax { get; set; }
        public decimal BaseTotalIncTax { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        #endregion
    }
}
