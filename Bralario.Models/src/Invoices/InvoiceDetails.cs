/*
 * Turns stored invoice entities into display models for the invoice and credit screens, and copies
 * edited header fields back onto an invoice. InvoiceFinalised.CopyFromInvoice is the top-level
 * path: it builds the header through InvoiceDetails.CopyFromInvoice. For each stage it looks up
 * the stage with the same StageId on the original invoice and builds the row through
 * InvoiceDisplayStage.CopyFromInvoiceStage, which copies each transaction through
 * InvoiceDisplayTransaction.CopyFromTransaction. CreditFromInvoiceStage is the alternative stage
 * mapping used to start a credit, and UpdateFromInvoiceDetailsJson runs in the opposite direction.
 * The mappers read navigation properties such as Contact, Manager and TaxRule without null checks,
 * so callers must load them first.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Linq;

namespace Bralario.Models.Invoices
{
    /// <summary>
    /// Header details of an invoice as shown on invoice and credit screens.
    /// </summary>
    public class InvoiceDetails
    {
        public long Id { get; set; }

        /// <summary>
        /// Filled from the invoice's Date property and written back to it by
        /// UpdateFromInvoiceDetailsJson.
        /// </summary>
        public System.DateTime InvoiceDate { get; set; }

        /// <summary>
        /// The Display properties format in the current thread culture's short date pattern, so
        /// output differs by locale.
        /// </summary>
        public string InvoiceDateDisplay => InvoiceDate.ToShortDateString();

        public System.DateTime DueDate { get; set; }

        public string DueDateDisplay => DueDate.ToShortDateString();

        public System.DateTime From { get; set; }

        public string FromDisplay => From.ToShortDateString();

        public System.DateTime To { get; set; }

        public string ToDisplay => To.ToShortDateString();

        public string InvoiceNumber { get; set; }

        /// <summary>
        /// PaymentDays and DueDate are each copied on their own; neither is computed from the other
        /// in this class.
        /// </summary>
        public int PaymentDays { get; set; }

        public long InvoiceTermId { get; set; }

        /// <summary>
        /// Empty string when the invoice has no InvoiceTerm loaded, otherwise the invoice's
        /// InvoiceTermDisplay.
        /// </summary>
        public string InvoiceTermDescription { get; set; }

        public string Text { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Copied from the invoice's own StatusDisplay, not derived from Status here.
        /// </summary>
        public string StatusDisplay { get; set; }

        /// <summary>
        /// Read from the invoice for display only; UpdateFromInvoiceDetailsJson never writes it
        /// back.
        /// </summary>
        public decimal OwingIncTax { get; set; }

        public int SharedContactsCount { get; set; }

        /// <summary>
        /// CopyFromInvoice fills only Id, Contact and ContactTypeId; the other fields keep their
        /// defaults, including InvoicePercent of 100.
        /// </summary>
        public InvoiceDisplayContact Contact { get; set; }

        public InvoiceDisplayContact Attention { get; set; }

        /// <summary>
        /// Stays null when the invoice has no address, so consumers must check it before use.
        /// </summary>
        public InvoiceAddress Address { get; set; }

        /// <summary>
        /// Requires model.Contact and model.Attention to be loaded; either being null throws here.
        /// </summary>
        public static InvoiceDetails CopyFromInvoice(Invoice model)
        {
            // Contact and Attention are new InvoiceDisplayContact objects, so changing them on the
            // result does not touch the entity's contacts. InvoiceTermDisplay is read only when
            // InvoiceTerm is present.
            var result = new InvoiceDetails
            {
                Id = model.Id,
                InvoiceDate = model.Date,
                DueDate = model.DueDate,
                From = model.From,
                To = model.To,
                InvoiceNumber = model.InvoiceNumber,
                PaymentDays = model.PaymentDays,
                InvoiceTermId = model.InvoiceTermId,
                InvoiceTermDescription = model.InvoiceTerm == null ? "" : model.InvoiceTermDisplay,
                Text = model.Text,
                Status = model.Status,
                StatusDisplay = model.StatusDisplay,
                OwingIncTax = model.OwingIncTax,
                Contact = new InvoiceDisplayContact
                {
                    Id = model.Contact.Id,
                    Contact = model.Contact.Name,
                    ContactTypeId = model.Contact.ContactTypeId
                },
                Attention = new InvoiceDisplayContact
                {
                    Id = model.Attention.Id,
                    Contact = model.Attention.Name,
                    ContactTypeId = model.Attention.ContactTypeId
                }
            };

            // When a contact of type 20 is also the attention contact, the attention line shows
            // the localised manager text instead of repeating the name.
            if(model.Contact.ContactTypeId == 20L 
                && model.Attention.Id == model.Contact.Id)
            {
                // For example, contact id 7 of type 20 with attention id 7 gives an attention name
                // of Strings.TheManager. Attention.Id and ContactTypeId still come from the
                // attention contact.
                result.Attention.Contact = Strings.TheManager;
            }


            // Address
            if (model.Address != null)
            {
                // Each address field is copied into a new InvoiceAddress, so the result holds no
                // reference to the entity's address.
                result.Address = new InvoiceAddress
                {
                    Id = model.Address.Id,
                    Address1 = model.Address.Address1,
                    Address2 = model.Address.Address2,
                    Town = model.Address.Town,
                    State = model.Address.State,
                    ZipCode = model.Address.ZipCode,
                    Country = model.Address.Country,
                    Singleline = model.Address.Singleline
                };
            }

            return result;
        }

        /// <summary>
        /// Copies only the editable header fields back onto the invoice; status, owing amount,
        /// contacts and address are left unchanged.
        /// </summary>
        public static void UpdateFromInvoiceDetailsJson(Invoice invoice, InvoiceDetails invoiceCreditJson)
        {
            // Every assignment overwrites the invoice value, including with null strings or
            // default dates from the incoming object; nothing here checks the values.
            invoice.Date = invoiceCreditJson.InvoiceDate;
            invoice.DueDate = invoiceCreditJson.DueDate;
            invoice.From = invoiceCreditJson.From;
            invoice.To = invoiceCreditJson.To;
            invoice.InvoiceNumber = invoiceCreditJson.InvoiceNumber;
            invoice.PaymentDays = invoiceCreditJson.PaymentDays;
            // Only the id is set; the invoice's InvoiceTerm navigation and the incoming
            // InvoiceTermDescription are not touched.
            invoice.InvoiceTermId = invoiceCreditJson.InvoiceTermId;
            invoice.Text = invoiceCreditJson.Text;
        }
    }

    /// <summary>
    /// Contact line on an invoice, with the share of the invoice billed to it.
    /// </summary>
    public class InvoiceDisplayContact
    {
        /// <summary>
        /// Contacts built by InvoiceDetails.CopyFromInvoice keep this 100, because that method does
        /// not set InvoicePercent.
        /// </summary>
        public InvoiceDisplayContact()
        {
            // Default of 100%.
            InvoicePercent = 100;
        }

        public long Id { get; set; }

        public long ContactId { get; set; }

        public long ContactTypeId { get; set; }

        public string Contact { get; set; }

        public string ContactUniqueId { get; set; }

        public long AttentionContactId { get; set; }

        public string AttentionContact { get; set; }

        public string AttentionContactUniqueId { get; set; }

        public long? AddressId { get; set; }

        public string Address { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Town { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public double InvoicePercent { get; set; }
    }

    /// <summary>
    /// One stage line of an invoice display, with its amounts, credits and transactions.
    /// </summary>
    public class InvoiceDisplayStage
    {
        /// <summary>
        /// Transactions starts as an empty list, so both stage mappers can Add to it without a null
        /// check.
        /// </summary>
        public InvoiceDisplayStage()
        {
            Transactions = new System.Collections.Generic.List<InvoiceDisplayTransaction>();
        }

        public long Id { get; set; }

        public long OriginalStageId { get; set; }

        /// <summary>
        /// Only CreditFromInvoiceStage sets this; CopyFromInvoiceStage leaves it at 0.
        /// </summary>
        public long StageId { get; set; }

        public string Name { get; set; }

        public string Phase { get; set; }

        public string PhaseDescription { get; set; }

        public int Sort { get; set; }

        public long ManagerId { get; set; }

        public string Manager { get; set; }

        public long StatusId { get; set; }

        public string Status { get; set; }

        public long FeeTypeId { get; set; }

        public string FeeType { get; set; }

        public decimal AgreedFee { get; set; }

        public decimal Percent { get; set; }

        public decimal Cap { get; set; }

        public decimal Budget { get; set; }

        public decimal BudgetRemaining { get; set; }

        public decimal PercentBudgetRemaining { get; set; }

        public decimal PreviouslyInvoiced { get; set; }

        public decimal InvoicedThisMonth { get; set; }

        public decimal Residual { get; set; }

        public decimal ForecastThisMonth { get; set; }

        public decimal AdjustmentPercent { get; set; }

        public decimal AdjustmentAmount { get; set; }

        public decimal AmountAdjustment { get; set; }

        public decimal AdjustedIncTax { get; set; }

        public decimal CreditExTax { get; set; }

        public decimal CreditTax { get; set; }

        public decimal CreditIncTax { get; set; }

        public int CreditsPercent { get; set; }

        public decimal AmountExTax { get; set; }

        public decimal AmountTax { get; set; }

        public decimal AmountIncTax { get; set; }

        /// <summary>
        /// These stay null when no stage of the original invoice matched, which is how display code
        /// can tell that no original total exists.
        /// </summary>
        public decimal? OriginalInvoiceTotalExTax { get; set; }

        public decimal? OriginalInvoiceTotalIncTax { get; set; }

        public decimal TotalExTax { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalIncTax { get; set; }

        public bool AutoInvoicedPercent { get; set; }

        public decimal InvoicedPercent { get; set; }

        /// <summary>
        /// Set from the entity's AmountTransactionBalance, and only by CopyFromInvoiceStage.
        /// </summary>
        public decimal TransactionBalance { get; set; }

        public decimal TaxAdjustment { get; set; }

        public long TaxRuleId { get; set; }

        public string TaxRule { get; set; }

        public string TaxRuleCode { get; set; }

        public long? DisciplineId { get; set; }

        public string Discipline { get; set; }

        public long? CostCentreId { get; set; }

        public string CostCentre { get; set; }

        /// <summary>
        /// The four fee type flags are set from FeeTypeId in CopyFromInvoiceStage, so at most one
        /// of them is true.
        /// </summary>
        public bool IsFeeTypeRates { get; set; }

        public bool IsFeeTypeCapped { get; set; }

        public bool IsFeeTypeFixed { get; set; }

        public bool IsFeeTypePercent { get; set; }

        /// <summary>
        /// Drives the prebill count in InvoiceFinalised.CopyFromInvoice.
        /// </summary>
        public bool IsPrebill { get; set; }

        public bool IsSelected { get; set; }

        public bool CanEditTotal { get; set; }

        public decimal TotalWip { get; set; }

        public System.Collections.Generic.List<InvoiceDisplayTransaction> Transactions { get; set; }

        /// <summary>
        /// Copies a stored invoice stage for display; Manager and TaxRule must be loaded or this
        /// throws.
        /// </summary>
        public static InvoiceDisplayStage CopyFromInvoiceStage(InvoiceStage model, InvoiceStage originalInvoiceStage)
        {
            // Phase and PhaseDescription set here are replaced just below. Manager.Name and
            // TaxRule.Code are dereferenced directly, as the summary notes.
            var result = new InvoiceDisplayStage
            {
                Id = model.Id,
                Name = model.Name,
                ManagerId = model.ManagerId,
                Manager = model.Manager.Name,
                FeeTypeId = model.FeeTypeId,
                FeeType = model.FeeType,
                TaxRuleId = model.TaxRuleId,
                TaxRule = model.TaxRule.Code,
                Percent = model.Percent,
                InvoicedPercent = model.InvoicedPercent,
                Phase = model.Phase,
                PhaseDescription = model.PhaseDescription,
                AdjustmentAmount = model.AdjustmentAmount,
                AdjustmentPercent = model.AdjustmentPercent,
                AmountAdjustment = model.AmountAdjustment,
                AmountExTax = model.AmountExTax,
                AmountTax = model.AmountTax,
                AmountIncTax = model.AmountIncTax,
                CreditExTax = model.CreditsExTax,
                CreditTax = model.CreditsTax,
                CreditIncTax = model.CreditsIncTax,
                CreditsPercent = model.CreditsPercent,
                TotalExTax = model.TotalExTax,
                TotalTax = model.TotalTax,
                TotalIncTax = model.TotalIncTax,
                OriginalInvoiceTotalExTax = originalInvoiceStage?.TotalExTax,
                OriginalInvoiceTotalIncTax = originalInvoiceStage?.TotalIncTax,
                PreviouslyInvoiced = model.PreviouslyInvoiced
            };

            // Overrides the Phase values set above with the linked stage's phase, or null when no
            // stage or phase is linked.
            result.Phase = model.Stage?.Phase?.Name;
            result.PhaseDescription = model.Stage?.Phase?.Note;
            // CreditFromInvoiceStage does not set this, so credit rows keep a balance of zero.
            result.TransactionBalance = model.AmountTransactionBalance;

            // Fee type flags come from fixed ids: 10 percent, 20 rates, 50 fixed and 40 capped.
            result.IsFeeTypeRates = model.FeeTypeId == 20L;
            // A FeeTypeId outside 10, 20, 40 and 50, such as 30, leaves all four flags false.
            result.IsFeeTypeCapped = model.FeeTypeId == 40L;
            result.IsFeeTypeFixed = model.FeeTypeId == 50L;
            result.IsFeeTypePercent = model.FeeTypeId == 10L;
            // Prebilling options 1 and 3 count as prebill; any other value does not.
            result.IsPrebill = model.PrebillingOption == 1 || model.PrebillingOption == 3;

            // When the stage has no transactions loaded, the row keeps the empty list from the
            // constructor.
            if (model.Transactions != null)
            {
                model.Transactions.ToList().ForEach(trans =>
                {
                    result.Transactions.Add(InvoiceDisplayTransaction.CopyFromTransaction(trans));
                });
            }

            return result;
        }

        /// <summary>
        /// Starts a new credit for a stage: credits are zero and totals equal the stage amounts, so
        /// nothing is credited yet.
        /// </summary>
        public static InvoiceDisplayStage CreditFromInvoiceStage(InvoiceStage model, InvoiceStage originalInvoiceStage)
        {
            // Percent, InvoicedPercent, the fee type flags, IsPrebill, PreviouslyInvoiced and
            // TransactionBalance keep their defaults here. For example, a stage with AmountIncTax
            // 110 gives TotalIncTax 110 and CreditIncTax 0.
            var result = new InvoiceDisplayStage
            {
                Id = model.Id,
                Name = model.Name,
                ManagerId = model.ManagerId,
                Manager = model.Manager.Name,
                FeeTypeId = model.FeeTypeId,
                FeeType = model.FeeType,
                TaxRuleId = model.TaxRuleId,
                TaxRule = model.TaxRule.Code,
                AmountExTax = model.AmountExTax,
                AmountTax = model.AmountTax,
                AmountIncTax = model.AmountIncTax,
                CreditExTax = 0m,
                CreditTax = 0m,
                CreditIncTax = 0m,
                TotalExTax = model.AmountExTax,
                TotalTax = model.AmountTax,
                TotalIncTax = model.AmountIncTax,
                OriginalInvoiceTotalExTax = originalInvoiceStage?.TotalExTax,
                OriginalInvoiceTotalIncTax = originalInvoiceStage?.TotalIncTax,
                StageId = model.StageId
            };

            // Unlike CopyFromInvoiceStage, Phase and PhaseDescription are set only from the linked
            // stage.
            result.Phase = model.Stage?.Phase?.Name;
            result.PhaseDescription = model.Stage?.Phase?.Note;

            // Transactions are copied in the same way as for a finalised stage, so the credit
            // screen lists the same lines.
            if (model.Transactions != null)
            {
                model.Transactions.ToList().ForEach(trans =>
                {
                    result.Transactions.Add(InvoiceDisplayTransaction.CopyFromTransaction(trans));
                });
            }
            return result;
        }
    }

    /// <summary>
    /// Display row for one transaction. CopyFromTransaction fills only the identifying, staff,
    /// description, units and total fields; the rate and invoice rate fields keep their defaults
    /// unless set elsewhere.
    /// </summary>
    public class InvoiceDisplayTransaction
    {
        public long Id { get; set; }

        public long ProjectId { get; set; }

        public long StageId { get; set; }

        public string Slug { get; set; }

        public System.DateTime Date { get; set; }

        /// <summary>
        /// Integer form of Date from the DateToInt extension, usable for comparing or sorting
        /// dates.
        /// </summary>
        public int DateAsInt => Date.DateToInt();

        public decimal Cost { get; set; }

        public decimal CostTotal { get; set; }

        public decimal TargetChargeTotal { get; set; }

        public decimal ValueTotal { get; set; }

        public long RateId { get; set; }

        public long RateTypeId { get; set; }

        public string RateType { get; set; }

        public string RateDescription { get; set; }

        public decimal RateValue { get; set; }

        public decimal RateMarkup { get; set; }

        public string RateDisplayValue { get; set; }

        public bool RateIsMarkup { get; set; }

        public long? TaskId { get; set; }

        public string Task { get; set; }

        public bool Selected { get; set; }

        public long StatusId { get; set; }

        public string StatusDisplay { get; set; }

        /// <summary>
        /// MaxLength is only checked where data annotations are validated; CopyFromTransaction
        /// copies Description without shortening it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(200)]
        public string Description { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(200)]
        public string Note { get; set; }

        public decimal Units { get; set; }

        public long InvoiceRateId { get; set; }

        public string InvoiceRateDescription { get; set; }

        public decimal InvoiceRateValue { get; set; }

        public decimal InvoiceRateMarkup { get; set; }

        public string InvoiceRateDisplayValue { get; set; }

        public decimal InvoiceUnits { get; set; }

        public decimal InvoiceTotalExTax { get; set; }

        public bool IsLocked { get; set; }

        public long TransactionTypeId { get; set; }

        /// <summary>
        /// Holds the transaction's RateId as copied by CopyFromTransaction.
        /// </summary>
        public long OrigininalRateId { get; set; }

        public long StaffId { get; set; }

        public string StaffName { get; set; }

        public decimal TotalExTax { get; set; }

        /// <summary>
        /// A null transaction gives an empty display row rather than an exception.
        /// </summary>
        public static InvoiceDisplayTransaction CopyFromTransaction(Transaction model)
        {
            // The empty row has Id 0 and default values throughout.
            if (model == null) return new InvoiceDisplayTransaction();

            // A transaction without staff gives StaffId 0 from GetValueOrDefault, and a Staff that
            // is not loaded gives an empty StaffName instead of throwing.
            return new InvoiceDisplayTransaction
            {
                Id = model.Id,
                TransactionTypeId = model.TransactionTypeId,
                StatusId = model.StatusId,
                StageId = model.StageId,
                OrigininalRateId = model.RateId,
                Date = model.Date,
                StaffId = model.StaffId.GetValueOrDefault(),
                StaffName = model.Staff != null ? model.Staff.Name : "",
                Description = model.Description,
                Units = model.Units,
                TotalExTax = model.TotalExTax
            };
        }
    }

    /// <summary>
    /// Display model for a finalised invoice, with totals and per-stage originals.
    /// </summary>
    public class InvoiceFinalised
    {
        /// <summary>
        /// A new instance never has null nested objects. CopyFromInvoice replaces InvoiceDetails
        /// and Totals, while ForeignCurrencyTotals and InvoiceCurrency keep these empty defaults.
        /// </summary>
        public InvoiceFinalised()
        {
            InvoiceDetails = new InvoiceDetails();
            Stages = new System.Collections.Generic.List<InvoiceDisplayStage>();
            Totals = new InvoiceTotals();
            ForeignCurrencyTotals = new InvoiceTotals();
            InvoiceCurrency = new InvoiceCurrency();
        }

        public long Id { get; set; }

        public long ProjectId { get; set; }

        public long DocumentId { get; set; }

        public long PDFDocumentId { get; set; }

        public long DraftCreditId { get; set; }

        public string DraftCreditType { get; set; }

        public string InvoiceType { get; set; }

        public bool CanCancel { get; set; }

        public bool ShowPhases { get; set; }

        public int RevisionNumber { get; set; }

        public bool AllPrebillStage { get; set; }

        public string LastInvoiceSentDateDisplay { get; set; }

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int? From { get; set; } = 1;

        public InvoiceDetails InvoiceDetails { get; set; }

        public System.Collections.Generic.List<InvoiceDisplayStage> Stages { get; set; }

        public InvoiceTotals Totals { get; set; }

        public InvoiceTotals ForeignCurrencyTotals { get; set; }

        public InvoiceCurrency InvoiceCurrency { get; set; }

        public bool IsImported { get; set; }

        /// <summary>
        /// originalInvoice may be null; stages then carry no original totals.
        /// </summary>
        public static InvoiceFinalised CopyFromInvoice(Invoice model, Invoice originalInvoice)
        {
            // Building InvoiceDetails here means the invoice's Contact and Attention must be
            // loaded before this method is called.
            var result = new InvoiceFinalised
            {
                Id = model.Id,
                ProjectId = model.ProjectId,
                DocumentId = model.DocumentId,
                PDFDocumentId = model.PDFDocumentId,
                InvoiceDetails = InvoiceDetails.CopyFromInvoice(model),
                InvoiceType = model.InvoiceType,
                RevisionNumber = model.RevisionNumber,
                IsImported = model.IsImported
            };

            // With no stages loaded, Stages stays empty and AllPrebillStage stays false, unlike an
            // empty but loaded list, which sets it to true.
            if (model.InvoiceStages != null)
            {
                // Captured by the ForEach lambda and read after the loop.
                int countPrebillStage = 0;

                model.InvoiceStages.ToList().ForEach(stage =>
                {
                    InvoiceStage originalInvoiceStageFound = null;
                    // When an original invoice is given, its InvoiceStages must be loaded.
                    // FirstOrDefault returns null when no stage shares the StageId, and returns
                    // the first match when several do.
                    if (originalInvoice != null)
                    {
                        originalInvoiceStageFound = originalInvoice.InvoiceStages.Where(originalInvoiceStage => originalInvoiceStage.StageId == stage.StageId).FirstOrDefault();
                    }

                    // Stage, transactions and original totals are all built in this one call, so
                    // the count below sees the final IsPrebill and TotalIncTax.
                    InvoiceDisplayStage invoiceDisplayStage = InvoiceDisplayStage.CopyFromInvoiceStage(stage, originalInvoiceStageFound);

                    // Stages that are prebill or total zero or less are counted together, since
                    // both mean no charge on this invoice.
                    if (invoiceDisplayStage.IsPrebill || invoiceDisplayStage.TotalIncTax <= decimal.Zero)
                    {
                        countPrebillStage += 1;
                    }

                    result.Stages.Add(invoiceDisplayStage);
                });

                // Set when every stage was counted, for example 3 stages of which 2 prebill and 1
                // zero total gives 3 of 3; an empty stage list also sets it, as 0 of 0 counts.
                if (countPrebillStage >= model.InvoiceStages.ToList().Count)
                {
                    result.AllPrebillStage = true;
                }
            }

            // Both InvoiceTotalIncTax and TotalIncTax take the invoice's TotalIncTax. The credit
            // fields stay zero and Lines stays an empty list, because a new InvoiceTotals replaces
            // the default one.
            result.Totals = new InvoiceTotals
            {
                InvoiceTotalIncTax = model.TotalIncTax,
                OwingTotalIncTax = model.OwingIncTax,
                TotalExTax = model.TotalExTax,
                TotalTax = model.TotalTax,
                TotalIncTax = model.TotalIncTax
            };

            return result;
        }
    }
}
