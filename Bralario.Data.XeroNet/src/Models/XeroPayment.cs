/*
 * Converts payments between the Xero library's Payment and a local model that adds its own fields
 * for the source record, payment type, project and foreign currency. Reading from the library also
 * converts any attached credit note, invoice and account through their own converters, and keeps
 * the validation status plus error and warning messages. Writing back converts the account and
 * invoice but not the credit note. Neither converter sets OriginalXeroAmount or the synergy
 * fields.
 */
using System;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroPayment 
        : XeroCommon
    {
        /// <summary>
        /// Errors and Warnings start as empty lists so ConvertFromModel can append to them without
        /// null checks.
        /// </summary>
        public XeroPayment()
        {
            Errors = new System.Collections.Generic.List<XeroValidationError>();
            Warnings = new System.Collections.Generic.List<XeroWarning>();
        }

        public static XeroPayment ConvertFromModel(I.Payment model)
        {
            // Status and Type are cast by their underlying numbers, so XeroPaymentStatus and
            // XeroPaymentType must keep the numbering of the library's enums.
            var xp = new XeroPayment
            {
                Amount = model.Amount,
                BankAmount = model.BankAmount,
                CurrencyRate = model.CurrencyRate,
                Date = model.Date,
                Id = model.Id,
                IsReconciled = model.IsReconciled,
                Reference = model.Reference,
                Status = (XeroPaymentStatus)model.Status,
                Type = (XeroPaymentType)model.Type
            };
            // Each nested object is converted only when present, so a payment without an invoice
            // leaves Invoice null instead of calling the invoice converter with null.
            if (model.CreditNote != null)
            {
                xp.CreditNote = XeroCreditNote.ConvertFromModel(model.CreditNote);
            }
            if (model.Invoice != null)
            {
                xp.Invoice = XeroInvoice.ConvertFromModel(model.Invoice);
            }
            if(model.Account != null)
            {
                xp.Account = XeroAccount.ConvertFromModel(model.Account);
            }
            xp.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            // Only the message text of each error and warning is kept.
            if(model.Errors != null)
            {
                foreach(var e in model.Errors)
                {
                    xp.Errors.Add(new XeroValidationError {Message = e.Message});
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xp.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xp;
        }

        public static I.Payment ConvertToModel(XeroPayment entity)
        {
            // Unlike the inbound path, Account and Invoice are converted unconditionally.
            // CreditNote, the validation data and the synergy fields are not carried to the
            // library model.
            var xp = new I.Payment
            {
                Account = XeroAccount.ConvertToModel(entity.Account),
                Amount = entity.Amount,
                BankAmount = entity.BankAmount,
                CurrencyRate = entity.CurrencyRate,
                Date = entity.Date,
                Id = entity.Id,
                Invoice = XeroInvoice.ConvertToModel( entity.Invoice),
                IsReconciled = entity.IsReconciled,
                Reference = entity.Reference,
                Status = (I.PaymentStatus)entity.Status,
                Type = (I.PaymentType)entity.Type
            };
             return xp;
        }

        #region properties
        public XeroAccount Account { get; set; }
        public decimal? OriginalXeroAmount { get; set; }
        public decimal? Amount { get; set; }
        public decimal? BankAmount { get; set; }
        public XeroCreditNote CreditNote { get; set; }
        public decimal CurrencyRate { get; set; }
        public DateTime Date { get; set; }
        public Guid Id { get; set; }
        public XeroInvoice Invoice { get; set; }
        public bool? IsReconciled { get; set; }
        public string Reference { get; set; }
        public XeroPaymentStatus Status { get; set; }
        public XeroPaymentType Type { get; set; }
        #endregion

        #region synergy properties
        public string Source { get; set; }
        public string SourceReference { get; set; }
        public decimal SourceAmountIncTax { get; set; }
        public long SynergyInvoiceId { get; set; }
        public long SynergyPaymentTypeId { get; set; }
        public string SynergyPaymentTypeName { get; set; }
        public long SynergyPaymentId { get; set; }
        public long SynergyProjectId { get; set; }
        public bool IsForeignCurrency { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        #endregion
    }
}
