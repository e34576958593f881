/*
 * Converts an Invoice entity into the extended JSON model sent to clients, and writes client edits
 * from that model back onto an Invoice. ConvertInvoiceToJsonExtended starts from a CopyToNew copy
 * of the invoice and then overrides or adds fields: formatted numbers, contact summaries, currency
 * codes and foreign-currency totals, an overdue warning and a detail URL chosen by invoice type.
 * UpdateInvoiceFromInvoiceJsonExtended goes the other way. It first rebuilds the model's dates
 * from their integer fields, then copies editable values onto the invoice, its stages and their
 * transactions, matching them by StageId and Id. The two methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3.Invoices
{
    /// <summary>
    /// Adds to InvoiceJson the fields needed for editing and display: foreign-currency totals,
    /// integer dates read on update, contact lists and the per-stage breakdown.
    /// </summary>
    public class InvoiceJsonExtended : InvoiceJson
    {
        public bool ShowPhases { get; set; }
        /// <summary>
        /// Set only when a foreign currency is in use, as the base total times ExchangeRate; for
        /// example, TotalExTax 100 at rate 1.5 gives 150. Otherwise it stays 0 and its display
        /// string stays null.
        /// </summary>
        public decimal TotalExTaxForeignCurrency { get; set; }
        public string TotalExTaxDisplayForeignCurrency { get; set; }
        /// <summary>
        /// Filled only when ConvertInvoiceToJsonExtended runs with includeProjectContacts;
        /// otherwise it stays null.
        /// </summary>
        public List<long> CareOfContactIds { get; set; }
        public bool IsUserInitialised { get; set; }

        public int RevisionNumber { get; set; }

        public decimal TotalTaxForeignCurrency { get; set; }
        public string TotalTaxDisplayForeignCurrency { get; set; }
        public decimal TotalIncTaxForeignCurrency { get; set; }
        public string TotalIncTaxDisplayForeignCurrency { get; set; }

        public string BaseCurrencyCode { get; set; }
        public string BaseCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public bool IsForeignCurrencyInUse { get; set; }
        public decimal ExchangeRate { get; set; }
        public string ExchangeRateType { get; set; }

        /// <summary>
        /// These integer dates are what the update method reads: it converts each one with
        /// IntToDate and overwrites Date, From, To and DueDate with the result.
        /// </summary>
        public int DateInt { get; set; }
        public int FromInt { get; set; }
        public int ToInt { get; set; }
        public int DueDateInt { get; set; }
        public bool HasNotes { get; set; }
        public string InvoiceDetailUrl { get; set; }
        /// <summary>
        /// Stays null unless an organisation timezone is passed to the conversion.
        /// </summary>
        public Nullable<bool> invoiceStatusWarning { get; set; }
        public decimal DisplayInvoiceTotalExTax { get; set; }
        public decimal DisplayInvoiceTotalIncTax { get; set; }
        public decimal DisplayCreditTotalExTax { get; set; }
        public decimal DisplayCreditTotalIncTax { get; set; }

        /// <summary>
        /// Stays null when the conversion runs with includeStages set to false.
        /// </summary>
        public List<InvoiceStageJsonExtended> InvoiceStages { get; set; }

        /// <summary>
        /// invoice.Project must be loaded because it is dereferenced without a check. A null
        /// invoiceNumberFormat makes the number come from the stored InvoiceNumber string instead.
        /// An empty orgTimezone skips the overdue warning entirely.
        /// </summary>
        public static InvoiceJsonExtended ConvertInvoiceToJsonExtended(Invoice invoice, long organisationId,
            string slug, Numbering invoiceNumberFormat, Currency baseCurrency,
            Numbering applicationNumberFormat = null, bool includeStages = true, bool includeProjectContacts = true, string orgTimezone = "")
        {
            var preferredCurrency = invoice.Project.Currency;
            if (preferredCurrency == null)
            {
                // When the project has no currency, a Currency is built from the current UI
                // culture's region, and only its Symbol is set.
                var regInfo = new System.Globalization.RegionInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.LCID);
                preferredCurrency = new Currency { Symbol = regInfo.CurrencySymbol };
            }

            // Everything not set below keeps whatever CopyToNew produced, including
            // InvoiceContacts and the totals used for the foreign-currency figures.
            var model = invoice.CopyToNew<InvoiceJsonExtended>();
            model.DateFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
            model.CurrencySymbol = preferredCurrency.Symbol;
            model.Id = invoice.Id;
            // Strips the time of day so each date is sent as midnight.
            model.Date = model.Date.Date;
            model.DueDate = model.DueDate.Date;
            model.From = model.From.Date;
            model.To = model.To.Date;
            if (includeStages)
            {
                // Each stage is converted with the same slug, so stage-level links share the
                // project path.
                model.InvoiceStages = invoice.InvoiceStages.Select(s => InvoiceStageJsonExtended.ConvertInvoiceStageToJsonExtended(s, slug)).ToList();
            }

            // An invoice with no term gets an empty description and type ID 0 rather than nulls.
            model.InvoiceTerm = invoice.InvoiceTerm == null ? "" : invoice.InvoiceTerm.Description;
            model.InvoiceTermTypeId = invoice.InvoiceTerm == null ? 0 : invoice.InvoiceTerm.InvoiceTermTypeId;

            model.ProjectId = invoice.ProjectId;
            model.ProjectNumber = invoice.Project.Number;
            model.ProjectName = invoice.Project.Name;

            model.Text = invoice.Text;
            model.InvoiceNumber = invoice.InvoiceNumber;
            model.SecondaryNumber = invoice.SecondaryNumber;
            model.RevisionNumber = invoice.RevisionNumber;

            if (invoiceNumberFormat != null)
            {
                model.Prefix = invoiceNumberFormat.Prefix;
                model.Number = invoice.Number;
                // A null Format falls back to "#". For example, Number 42 gives "0042" with Format
                // "0000" and "42" with "#"; with "#", a Number of 0 gives an empty string.
                model.NumberFormatted = invoice.Number.ToString(invoiceNumberFormat.Format ?? "#");
            }
            else
            {
                if (invoice.Status != "DRAFT")
                {
                    // This drops as many leading characters as Prefix has: InvoiceNumber
                    // "INV-0042" with Prefix "INV-" gives "0042". Drafts skip this and keep
                    // whatever NumberFormatted was copied.
                    model.NumberFormatted = invoice.InvoiceNumber.Substring(invoice.Prefix.Length);
                }
            }

            // The application number is filled only when both a format and a value exist;
            // otherwise the copied values stay as they are.
            if (applicationNumberFormat != null && invoice.ApplicationNumber != null)
            {
                model.ApplicationPrefix = applicationNumberFormat.Prefix;
                model.ApplicationNumber = invoice.ApplicationNumber.Value;
                model.ApplicationNumberFormatted =
                    invoice.ApplicationNumber.Value.ToString(applicationNumberFormat.Format ?? "#");
            }

            if (includeProjectContacts)
            {
                // Only active, non-staff project contacts count. The query is deferred, so it is
                // evaluated again by each of the three projections below.
                var projectContacts = invoice.Project.ProjectContacts.Where(p => !p.Contact.IsStaff && p.IsActive);
                model.ProjectContactIds = projectContacts.Select(p => p.ContactId).ToList();
                List<long> careOfContactIds = projectContacts.Where(p => p.IsCareOf).Select(p => p.ContactId).ToList();
                // A care-of contact's linked personnel contact is also treated as care-of.
                List<long> careOfContactStaffIds = projectContacts.Where(p => p.IsCareOf).Where(p => p.PersonnelContactId != null).Select(p => (long)p.PersonnelContactId).ToList();
                careOfContactIds.AddRange(careOfContactStaffIds);
                // Distinct merges IDs that appear both as a contact and as a personnel contact.
                // For example, care-of contacts 5 and 7 with personnel contact 5 give [5, 7].
                model.CareOfContactIds = careOfContactIds.Distinct().ToList();
            }

            // When the copy has no invoice contacts, one is built from the invoice's own contact,
            // attention contact and address, so clients always get at least one entry.
            if (model.InvoiceContacts.Count == 0)
            {
                var newInvoiceContact = new InvoiceContactJson();
                if (invoice.Contact != null)
                {
                    newInvoiceContact.Contact = invoice.Contact.Name;
                    newInvoiceContact.ContactId = invoice.Contact.Id;
                    newInvoiceContact.ContactUniqueId = invoice.Contact.CardId;
                }
                if (invoice.Attention != null)
                {
                    newInvoiceContact.AttentionContact = invoice.Attention.Name;
                    newInvoiceContact.AttentionContactId = invoice.Attention.Id;
                    newInvoiceContact.AttentionContactUniqueId = invoice.Attention.CardId;
                }
                newInvoiceContact.AddressId = invoice.AddressId;
                // An AddressId of 0 is treated like null, and the Address navigation is only read
                // when a real ID is present.
                if (invoice.AddressId != null && invoice.AddressId != 0)
                {
                    newInvoiceContact.Address = invoice.Address.Singleline;
                }
                else
                {
                    newInvoiceContact.Address = string.Empty;
                }
                model.InvoiceContacts.Add(newInvoiceContact);
            }

            // The summary object is always created. When the invoice has no contact it stays
            // empty, and InvoiceContactId keeps its copied value.
            model.InvoiceContact = new InvoiceContactSummaryJson();
            if (invoice.Contact != null)
            {
                model.InvoiceContactId = invoice.Contact.Id;
                model.InvoiceContact.ContactId = invoice.Contact.Id;
                model.InvoiceContact.Contact = invoice.Contact.Name;
                model.InvoiceContact.Email = invoice.Contact.Email;
                model.InvoiceContact.Phone = invoice.Contact.PhoneDisplay;
                model.InvoiceContact.TagsTooltip = invoice.Contact.TagValuesForSearch;
                model.InvoiceContact.EmailTooltip = invoice.Contact.Email;
                model.InvoiceContact.ContactStatusId = invoice.Contact.ContactStatusId;
            }

            if (invoice.Attention != null)
            {
                // Unlike the main contact summary, the attention contact also gets mailto: and
                // tel: links.
                model.AttentionContact = new InvoiceContactSummaryJson
                {
                    ContactId = invoice.Attention.Id,
                    Contact = invoice.Attention.Name,
                    Email = invoice.Attention.Email,
                    Phone = invoice.Attention.PhoneDisplay,
                    EmailUrl = "mailto:" + invoice.Attention.Email,
                    PhoneUrl = "tel:" + invoice.Attention.PhoneDisplay,
                    ContactStatusId = invoice.Attention.ContactStatusId,
                    TagsTooltip = invoice.Attention.TagValuesForSearch,
                    EmailTooltip = invoice.Attention.Email
                };
            }
            if (invoice.ShareWithLast != null)
            {
                model.LastSharedWithContact = new InvoiceContactSummaryJson
                {
                    ContactId = invoice.ShareWithLast.Id,
                    Contact = invoice.ShareWithLast.Name,
                    Email = invoice.ShareWithLast.Email,
                    Phone = invoice.ShareWithLast.PhoneDisplay,
                    EmailTooltip = invoice.ShareWithLast.Email
                };
                if (invoice.ShareWithCount > 0)
                {
                    // Stores how many others the invoice was shared with besides the last contact:
                    // a count of 3 gives 2, and 0 or less gives 0.
                    model.LastSharedWithContact.ShareWithCount = invoice.ShareWithCount - 1;
                }
                else
                {
                    model.LastSharedWithContact.ShareWithCount = 0;
                }
            }

            model.IsUserInitialised = invoice.IsUserInitialised;

            model.LastSentDate = invoice.SentDate;

            var currency = preferredCurrency;

            if (baseCurrency != null)
            {
                model.BaseCurrencyCode = baseCurrency.Code;
                model.BaseCurrencySymbol = baseCurrency.Symbol;
            }

            // This reads the preferred currency, which falls back as above when the project has
            // no currency.
            model.ForeignCurrencyCode = currency.Code;
            model.ForeignCurrencySymbol = currency.Symbol;


            // The "c" format uses the current culture's currency symbol, not the project currency.
            // The foreign-currency strings below instead prepend the project currency's symbol to
            // an "N"-formatted number.
            model.OwingIncTaxDisplay = invoice.OwingIncTax.ToString("c");
            model.PaymentsIncTaxDisplay = invoice.PaymentsIncTax.ToString("c");
            model.PaymentsIncTax = invoice.PaymentsIncTax;

            model.InvoiceTotalExTax = invoice.InvoiceTotalExTax;
            model.CreditsAndWriteOffsExTax = invoice.CreditsAndWriteOffsAmountExTax;
            model.AdjustedAmountExTax = invoice.AdjustedAmountExTax;
            model.AdjustedAmountIncTax = invoice.AdjustedAmountIncTax;
            model.OwingIncTax = invoice.OwingIncTax;

            model.InvoiceTotalExTaxDisplay = invoice.InvoiceTotalExTax.ToString("c");
            model.CreditsAndWriteOffsExTaxDisplay = invoice.CreditsAndWriteOffsAmountExTax.ToString("c");
            model.AdjustedAmountExTaxDisplay = invoice.AdjustedAmountExTax.ToString("c");
            model.AdjustedAmountIncTaxDisplay = invoice.AdjustedAmountIncTax.ToString("c");

            // Foreign-currency figures appear only when a base currency is supplied, its code
            // differs from the project currency's code, and the project has a positive
            // ExchangeRateType.
            if (baseCurrency != null && baseCurrency.Code != currency.Code)
            {
                var exRateType = invoice.Project.ExchangeRateType;
                if (exRateType > 0)
                {
                    decimal rate;

                    model.IsForeignCurrencyInUse = true;
                    // The rate comes from the invoice rather than the project, so each invoice
                    // keeps its own rate.
                    rate = invoice.ExchangeRate;
                    // Type 10 is labelled Fixed, and any other positive type is labelled Variable.
                    model.ExchangeRateType = exRateType == 10 ? "Fixed" : "Variable";
                    model.ExchangeRate = rate;

                    model.TotalExTaxForeignCurrency = model.TotalExTax * rate;
                    model.TotalExTaxDisplayForeignCurrency = currency.Symbol + model.TotalExTaxForeignCurrency.ToString("N");
                    model.TotalTaxForeignCurrency = model.TotalTax * rate;
                    model.TotalTaxDisplayForeignCurrency = currency.Symbol + model.TotalTaxForeignCurrency.ToString("N");
                    // The display strings use "N", so with a two-decimal culture a total of 110 at
                    // rate 0.8 shows as the symbol followed by "88.00".
                    model.TotalIncTaxForeignCurrency = model.TotalIncTax * rate;
                    model.TotalIncTaxDisplayForeignCurrency = currency.Symbol + model.TotalIncTaxForeignCurrency.ToString("N");
                }
            }

            if (orgTimezone != "")
            {
                // An owing invoice is flagged once today's date in the organisation's timezone is
                // past its To date. For example, with To one day before today the warning is true;
                // on the To day itself it is false.
                if (invoice.Status == "OWING" && DateTimeExtensions.AsLocalTime(DateTime.UtcNow, orgTimezone).Date > invoice.To)
                {
                    model.invoiceStatusWarning = true;
                }
                else
                {
                    model.invoiceStatusWarning = false;
                }
            }

            // Only ordinary drafts ("I") open the draft view. A draft of another type falls
            // through to the type-specific routes below.
            if (invoice.Status == "DRAFT" && invoice.InvoiceType == "I")
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.Id}/#/draft";
            }
            else if (invoice.InvoiceType == "W")
            {
                // Write-off, credit-reversal, credit, return-to-WIP and "D" records route through
                // their parent invoice's page, with their own ID in the fragment.
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.ParentInvoiceId}/#/invoicewriteoff?id={invoice.Id}";
            }
            else if (invoice.InvoiceType == "R")
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.ParentInvoiceId}/#/invoicecreditreversal?id={invoice.Id}";
            }
            else if (invoice.InvoiceType == "C")
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.ParentInvoiceId}/#/invoicecredit/{invoice.Id}";
            }
            else if (invoice.InvoiceType == "F")
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.ParentInvoiceId}/#/invoicecreditreturntowip/{invoice.Id}";
            }
            else if (invoice.InvoiceType == "D")
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.ParentInvoiceId}/#/credit/{invoice.Id}";
            }
            else
            {
                model.InvoiceDetailUrl = $"/Project/{slug}/{invoice.ProjectId}/Invoices/Invoice/{invoice.Id}/#/invoice";
            }

            // Parent fields are set only when the ParentInvoice navigation is non-null; otherwise
            // the copied values stay.
            if (invoice.ParentInvoice != null)
            {
                model.ParentInvoiceId = invoice.ParentInvoice.Id;
                model.ParentInvoiceDate = invoice.ParentInvoice.Date;
            }

            return model;
        }


        /// <summary>
        /// The model's dates are rebuilt from their integer fields even when invoice is null, so
        /// the model is changed in either case. The same invoice instance is returned, or null.
        /// </summary>
        public static Invoice UpdateInvoiceFromInvoiceJsonExtended(InvoiceJsonExtended model, Invoice invoice)
        {
            model.Date = model.DateInt.IntToDate();
            model.From = model.FromInt.IntToDate();
            model.To = model.ToInt.IntToDate();
            model.DueDate = model.DueDateInt.IntToDate();

            if (invoice != null)
            {
                invoice.Text = model.Text;
                // A NumberingId of 0 means "no change". InvoiceTermId and a stage's TaxRuleId
                // below follow the same rule.
                if (model.NumberingId != 0) invoice.NumberingId = model.NumberingId;
                int number = 0;
                // NumberFormatted must parse as an int. "0042" gives 42, while an empty or
                // non-numeric value such as "INV-7" resets Number to 0.
                if (!string.IsNullOrEmpty(model.NumberFormatted))
                {
                    if (int.TryParse(model.NumberFormatted, out number))
                    {
                        invoice.Number = number;
                    }
                    else
                    {
                        invoice.Number = 0;
                    }
                }
                else
                {
                    invoice.Number = 0;
                }

                // Unlike NumberingId, this is copied even when it is 0.
                invoice.ApplicationNumberingId = model.ApplicationNumberingId;
                if (!string.IsNullOrEmpty(model.ApplicationNumberFormatted))
                {
                    long appNumber = 0;
                    // An empty or non-numeric application number clears ApplicationNumber to null.
                    if (long.TryParse(model.ApplicationNumberFormatted, out appNumber))
                    {
                        invoice.ApplicationNumber = appNumber;
                    }
                    else
                    {
                        invoice.ApplicationNumber = null;
                    }
                }
                else
                {
                    invoice.ApplicationNumber = null;
                }
                // Only the date part is stored, so any time the client sent is dropped.
                invoice.Date = model.Date.Date;
                invoice.DueDate = model.DueDate.Date;
                invoice.From = model.From.Date;
                invoice.To = model.To.Date;
                if (model.InvoiceTermId != 0) invoice.InvoiceTermId = model.InvoiceTermId;
                // Only the first contact entry is written back. An AddressId that is null or not
                // positive clears the invoice address.
                if (model.InvoiceContacts.Count > 0)
                {
                    invoice.ContactId = model.InvoiceContacts[0].ContactId;
                    invoice.AttentionId = model.InvoiceContacts[0].AttentionContactId;
                    invoice.AddressId = model.InvoiceContacts[0].AddressId > 0
                        ? model.InvoiceContacts[0].AddressId
                        : null;
                }

                if (invoice.InvoiceStages != null && model.InvoiceStages != null)
                {
                    foreach (var invoiceStage in invoice.InvoiceStages)
                    {
                        // Invoice stages with no matching StageId in the model are left untouched,
                        // and model stages absent from the invoice are ignored. If StageIds
                        // repeat, the first match wins.
                        var modelStage = model.InvoiceStages.Where(s => s.StageId == invoiceStage.StageId)
                            .FirstOrDefault();

                        if (modelStage != null)
                        {
                            invoiceStage.IsSelected = modelStage.IsSelected;
                            // Stage values are copied only for selected stages, so a deselected
                            // stage keeps its previous percent and totals.
                            if (invoiceStage.IsSelected)
                            {
                                if (modelStage.TaxRuleId != 0) invoiceStage.TaxRuleId = modelStage.TaxRuleId;
                                invoiceStage.InvoicedPercent = modelStage.InvoicedPercent;
                                invoiceStage.TotalExTax = modelStage.TotalExTax;
                                invoiceStage.AutoInvoicedPercent = modelStage.AutoInvoicedPercent;
                                invoiceStage.PrebillingOption = modelStage.PrebillingOption;
                                if (invoiceStage.Transactions != null)
                                {
                                    invoiceStage.Transactions.ForEach(t =>
                                    {
                                        var modelTransaction =
                                            modelStage.Transactions.Where(mt => mt.Id == t.Id).FirstOrDefault();
                                        if (modelTransaction != null)
                                        {
                                            t.Selected = modelTransaction.Selected;
                                            t.Note = modelTransaction.Note;
                                            t.InvoiceRateId = modelTransaction.InvoiceRateId;
                                            // The client's units, total and lock state are stored
                                            // in the Draft fields, not in the transaction's final
                                            // amounts.
                                            t.DraftInvoiceUnits = modelTransaction.InvoiceUnits;
                                            t.DraftInvoiceTotalExTax = modelTransaction.InvoiceTotalExTax;
                                            t.DraftInvoiceLocked = modelTransaction.IsLocked;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                // Deselecting a stage deselects all of its transactions. Like
                                // the selected branch, this checks Transactions for null.
                                if (invoiceStage.Transactions != null)
                                {
                                    invoiceStage.Transactions.ForEach(t =>
                                    {
                                        t.Selected = false;
                                    });
                                }
                            }
                        }
                    }
                }
                // These three fields are copied unconditionally, including zero or empty values.
                invoice.IsUserInitialised = model.IsUserInitialised;
                invoice.ExchangeRate = model.ExchangeRate;
                invoice.SubStatus = model.SubStatus;
            }
            return invoice;
        }
    }
}
