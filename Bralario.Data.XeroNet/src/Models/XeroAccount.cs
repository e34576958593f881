/*
 * Carries one ledger account between the Xero API model and a local model. ConvertFromModel copies
 * every field from an I.Account, maps each enum by its numeric value, and appends the model's
 * validation errors and warnings. ConvertToModel copies the same fields back into a new I.Account.
 * Neither method validates values, so any change to either side's fields or enum numbering must be
 * mirrored in both methods.
 */
using System;
using I = Xero.Api.Core.Model;
using T = Xero.Api.Core.Model.Types;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Holds one account of the chart of accounts as the service sends it.
    /// </summary>
    public class XeroAccount
        : XeroCommon
    {
        /// <summary>
        /// The model must not be null: it is read without a check, so null throws
        /// NullReferenceException at the first property access.
        /// </summary>
        public static XeroAccount ConvertFromModel(I.Account model)
        {
            // Nullable enums are cast through their numeric value, with null staying null, and a
            // number with no matching local member is still stored as that number. Type is not
            // nullable and is cast directly.
            var xa = new XeroAccount
            {
                BankAccountNumber = model.BankAccountNumber,
                BankAccountType = model.BankAccountType.HasValue ? (XeroBankAccountType?)(XeroBankAccountType)model.BankAccountType.Value : null,
                Class = model.Class.HasValue ? (XeroAccountClassType?)(XeroAccountClassType)model.Class.Value : null,
                Code = model.Code,
                CurrencyCode = model.CurrencyCode,
                Description = model.Description,
                EnablePaymentsToAccount = model.EnablePaymentsToAccount,
                HasAttachments = model.HasAttachments,
                Id = model.Id,
                Name = model.Name,
                ReportingCode = model.ReportingCode,
                ReportingCodeName = model.ReportingCodeName,
                ShowInExpenseClaims = model.ShowInExpenseClaims,
                Status = model.Status.HasValue ? (XeroAccountStatus?)(XeroAccountStatus)model.Status.Value : null,
                SystemAccount = model.SystemAccount.HasValue ? (XeroSystemAccountType?)(XeroSystemAccountType)model.SystemAccount.Value : null,
                TaxType = model.TaxType,
                Type = (XeroAccountType)model.Type
            };

            // The validation status is cast by number, like the enums above.
            xa.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            // Errors and warnings are appended to the lists on the new object, keeping only each
            // message; a null collection adds nothing.
            if (model.Errors != null)
            {
                foreach (var e in model.Errors)
                {
                    xa.Errors.Add(new XeroValidationError { Message = e.Message });
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xa.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xa;
        }

        /// <summary>
        /// Builds a service account from the local model; a null account gives null.
        /// </summary>
        public static I.Account ConvertToModel(XeroAccount entity)
        {
            if (entity == null)
            {
                return null;
            }
            // Only the account fields are written, each enum cast back by its number, so both
            // sides' enums must keep the same values. ValidationStatus, Errors and Warnings are
            // not carried over.
            return new I.Account
            {
                BankAccountNumber = entity.BankAccountNumber,
                BankAccountType = entity.BankAccountType.HasValue ? (T.BankAccountType?)(T.BankAccountType)entity.BankAccountType.Value : null,
                Class = entity.Class.HasValue ? (T.AccountClassType?)(T.AccountClassType)entity.Class.Value : null,
                Code = entity.Code,
                CurrencyCode = entity.CurrencyCode,
                Description = entity.Description,
                EnablePaymentsToAccount = entity.EnablePaymentsToAccount,
                HasAttachments = entity.HasAttachments,
                Id = entity.Id,
                Name = entity.Name,
                ReportingCode = entity.ReportingCode,
                ReportingCodeName = entity.ReportingCodeName,
                ShowInExpenseClaims = entity.ShowInExpenseClaims,
                Status = entity.Status.HasValue ? (Xero.Api.Core.Model.Status.AccountStatus?)(Xero.Api.Core.Model.Status.AccountStatus)entity.Status.Value : null,
                SystemAccount = entity.SystemAccount.HasValue ? (T.SystemAccountType?)(T.SystemAccountType)entity.SystemAccount.Value : null,
                TaxType = entity.TaxType,
                Type = (T.AccountType)entity.Type
            };
        }

        #region properties

        public string BankAccountNumber { get; set; }
        public XeroBankAccountType? BankAccountType { get; set; }
        public XeroAccountClassType? Class { get; set; }
        public string Code { get; set; }
        public string CurrencyCode { get; set; }
        public string Description { get; set; }
        public bool? EnablePaymentsToAccount { get; set; }
        public bool? HasAttachments { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ReportingCode { get; set; }
        public string ReportingCodeName { get; set; }
        public bool? ShowInExpenseClaims { get; set; }
        public XeroAccountStatus? Status { get; set; }
        public XeroSystemAccountType? SystemAccount { get; set; }
        public string TaxType { get; set; }
        public XeroAccountType Type { get; set; }

        #endregion
    }
}
