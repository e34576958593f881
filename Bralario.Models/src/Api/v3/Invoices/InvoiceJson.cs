/*
 * Carries an invoice between the API and the client: identity, project, status, numbering, amounts
 * with display strings, contacts, dates, terms, and the stages and contacts to invoice.
 * CopyFromInvoice builds it from an Invoice through CopyToNew, then fills the currency display
 * strings and the term type. An instance made with the constructor alone has those display strings
 * null. The constructor makes sure the stage, contact and id lists and two contact summaries are
 * non-null.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v3.Invoices
{
    // JSON Object for communicating Invoice to and from the API.

    public class InvoiceJson
    {
        // Constructor
        public InvoiceJson()
        {
            // Lists and the invoice and primary contact summaries start empty, not null.
            // AttentionContact and LastSharedWithContact are not created here and stay null until
            // set.
            InvoiceStages = new List<InvoiceStageJson>();
               InvoiceContacts = new List<InvoiceContactJson>();
            ProjectContactIds = new List<long>();
            InvoiceContact = new InvoiceContactSummaryJson();
            PrimaryContact = new InvoiceContactSummaryJson();
            Finalize = false;
            IsApprovalsOverriden = false;
        }

        // The Display Settings for the Formatting of some of the variables.

        public string DateFormat
        {
            get;
            set;
        }
        /// <summary>
        /// Not read by CopyFromInvoice: the ToString("c") display strings take their symbol from
        /// the current culture, not from this property.
        /// </summary>
        public string CurrencySymbol
        {
            get;
            set;
        }

        // Invoice Section Information.
        public long Id
        {
            get;
            set;
        }

        public long OrganisationId
        {
            get;
            set;
        }

        // Project Section Information.
        public long ProjectId
        {
            get;
            set;
        }

        public string ProjectNumber
        {
            get;
            set;
        }

        public string ProjectName
        {
            get;
            set;
        }

        // Invoice Status Information.
        public string Status
        {
            get;
            set;
        }

        public string StatusDisplay
        {
            get;
            set;
        }

        public string SubStatus
        {
            get;
            set;
        }

        public string SubStatusDisplay
        {
            get;
            set;
        }

        public string InvoiceNumber
        {
            get;
            set;
        }

        public long SecondaryNumber
        {
            get;
            set;
        }

        public string InvoiceNumberDisplay
        {
            get;
            set;
        }

        // Numbering Settings for the Invoice
        public long NumberingId
        {
            get;
            set;
        }
        public string Prefix
        {
            get;
            set;
        }
        public long Number
        {
            get;
            set;
        }
        public string NumberFormatted
        {
            get;
            set;
        }

        /// <summary>
        /// The application numbering fields are nullable, unlike NumberingId and Number, so they
        /// may be absent.
        /// </summary>
        public long? ApplicationNumberingId
        {
            get;
            set;
        }
        public string ApplicationPrefix
        {
            get;
            set;
        }
        public long? ApplicationNumber
        {
            get;
            set;
        }
        public string ApplicationNumberFormatted
        {
            get;
            set;
        }

        public string ApplicationFullNumber
        {
            get;
            set;
        }

        public string InvoiceType
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Each decimal total has a *Display string partner. Only CopyFromInvoice fills those
        /// strings, so setting a decimal later does not update its string.
        /// </summary>
        public decimal TotalExTax
        {
            get;
            set;
        }

        public string TotalExTaxDisplay
        {
            get;
            set;
        }

        public decimal TotalTax
        {
            get;
            set;
        }

        public string TotalTaxDisplay
        {
            get;
            set;
        }

        public decimal TotalIncTax
        {
            get;
            set;
        }

        public string TotalIncTaxDisplay
        {
            get;
            set;
        }

        public decimal OwingIncTax
        {
            get;
            set;
        }

        public string OwingIncTaxDisplay
        {
            get;
            set;
        }

        public decimal PaymentsIncTax
        {
            get;
            set;
        }

        public string PaymentsIncTaxDisplay
        {
            get;
            set;
        }

        // Contact Information about the Project

        public string AgedDebtor
        {
            get;
            set;
        }

        /// <summary>
        /// InvoiceContactId and PrimaryContactId are nullable ids beside their summary objects. The
        /// constructor creates those summaries empty whether or not an id is set.
        /// </summary>
        public long? InvoiceContactId
        {
            get;
            set;
        }

        public InvoiceContactSummaryJson InvoiceContact
        {
            get;
            set;
        }

        public long? PrimaryContactId
        {
            get;
            set;
        }

        public InvoiceContactSummaryJson PrimaryContact
        {
            get;
            set;
        }


        public DateTime Date { get; set; }

        /// <summary>
        /// The date display getters call ToShortDateString with the current culture and are
        /// computed on each read; DateFormat is not used by them.
        /// </summary>
        public string DateDisplay { get => Date.ToShortDateString(); }

        public DateTime From { get; set; }

        public string FromDisplay { get => From.ToShortDateString(); }

        public DateTime To { get; set; }

        public string ToDisplay { get => To.ToShortDateString(); }

        public DateTime DueDate { get; set; }

        public string DueDateDisplay { get => DueDate.ToShortDateString(); }

        // Payments Terms and Fees
        public long InvoiceTermId
        {
            get;
            set;
        }

        public string InvoiceTerm
        {
            get;
            set;
        }

        public long InvoiceTermTypeId
        {
            get;
            set;
        }

        // List of Item Details and their values as well as the contacts to include them on.
        public List<InvoiceStageJson> InvoiceStages
        {
            get;
            set;
        }

        public List<InvoiceContactJson> InvoiceContacts
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectContactIds holds plain ids, while InvoiceContacts holds full contact entries
        /// whose InvoicePercent defaults to 100.
        /// </summary>
        public List<long> ProjectContactIds
        {
            get;
            set;
        }

        // Whether or not to save as draft or actually Finalize the invoices.
        public bool Finalize
        {
            get;
            set;
        }


        /// <summary>
        /// Starts false in the constructor, as does Finalize.
        /// </summary>
        public bool IsApprovalsOverriden
        {
            get;
            set;
        }

        /// <summary>
        /// Copies the invoice with CopyToNew, then formats each amount with the "c" currency format
        /// of the current culture; 1234.5 under en-US gives "$1,234.50". Requires
        /// invoice.InvoiceTerm to be non-null, because its InvoiceTermTypeId is read directly.
        /// </summary>
        public static InvoiceJson CopyFromInvoice(Invoice invoice)
        {
            InvoiceJson me = invoice.CopyToNew<InvoiceJson>();
            me.TotalExTaxDisplay = me.TotalExTax.ToString("c");
            me.TotalTaxDisplay = me.TotalTax.ToString("c");
            me.TotalIncTaxDisplay = me.TotalIncTax.ToString("c");
            me.OwingIncTaxDisplay = me.OwingIncTax.ToString("c");
            me.PaymentsIncTaxDisplay = me.PaymentsIncTax.ToString("c");
            // These four display strings are formatted from the invoice's own properties rather
            // than from this object's decimals. CreditsAndWriteOffsExTaxDisplay comes from
            // invoice.CreditsAndWriteOffsAmountExTax, whose name differs from
            // CreditsAndWriteOffsExTax here.
            me.InvoiceTotalExTaxDisplay = invoice.InvoiceTotalExTax.ToString("c");
            me.CreditsAndWriteOffsExTaxDisplay = invoice.CreditsAndWriteOffsAmountExTax.ToString("c");
            me.AdjustedAmountExTaxDisplay = invoice.AdjustedAmountExTax.ToString("c");
            me.AdjustedAmountIncTaxDisplay = invoice.AdjustedAmountIncTax.ToString("c");
            me.InvoiceTermTypeId = invoice.InvoiceTerm.InvoiceTermTypeId;
            return me;
        }


        /// <summary>
        /// Nullable, so an invoice without a parent carries null for both the id and the date.
        /// </summary>
        public long? ParentInvoiceId { get; set; }

        public DateTime? ParentInvoiceDate { get; set; }

        public string InvoiceTotalExTaxDisplay { get; set; }

        public string CreditsAndWriteOffsExTaxDisplay { get; set; }

        public string AdjustedAmountExTaxDisplay { get; set; }

        public string AdjustedAmountIncTaxDisplay { get; set; }

        public decimal InvoiceTotalExTax { get; set; }

        public decimal CreditsAndWriteOffsExTax { get; set; }

        public decimal AdjustedAmountExTax { get; set; }

        public decimal AdjustedAmountIncTax { get; set; }

        public InvoiceContactSummaryJson AttentionContact { get; set; }

        public int PaymentDays { get; set; }

        public string AgedDebtorColor { get; set; }

        public InvoiceContactSummaryJson LastSharedWithContact { get; set; }

        /// <summary>
        /// Nullable, so an invoice never sent has no date; LastSentDateDisplay handles that case.
        /// </summary>
        public DateTime? LastSentDate { get; set; }

        public string LastSentDateDisplay
        {
            get
            {
                // A null LastSentDate yields an empty string instead of null, so the client always
                // gets text. A set date is formatted with the current culture's short date
                // pattern.
                return LastSentDate?.ToShortDateString()??string.Empty;
            }
        }
    }
}
