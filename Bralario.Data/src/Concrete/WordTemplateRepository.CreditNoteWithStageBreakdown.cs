/*
 * Builds the default credit-note-with-stage-breakdown Word template for one organisation, along
 * with the bookmark records that belong to it. The template is created first, and every bookmark
 * points back to that same in-memory object. The bookmarks are gathered in a local list and only
 * handed to the caller's collections at the very end. Nothing here saves anything; persisting the
 * two lists is left to whoever supplies them.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        #region Default Templates

        /// <summary>
        /// Appends exactly one WordTemplate to templates and 34 WordTemplateBookmark entries to
        /// bookmarks, all stamped with organisationId. It never reads, clears or replaces what the
        /// lists already hold, so calling it twice for the same organisation adds a second full
        /// set.
        /// </summary>
        private void CreateCreditNoteWithStageBreakdown(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // Name and FileName both come from the same localized string, so if
            // Strings.CreditNoteWithStageBreakdown were "Credit Note", string.Format would give
            // FileName "Credit Note.docx". The template starts at Versions 0, active and not
            // default, and LatestVersion uses local time from DateTime.Now. SecurityLevelId is
            // looked up once through unitOfWork for this organisation, so a failure there throws
            // before either caller list is touched.
            WordTemplate creditNoteWithStageBreakdownTemplate = new WordTemplate
                                                      {
                                                          Name = Strings.CreditNoteWithStageBreakdown,
                                                          Description = Strings.CreditNoteWithStageBreakdownDescription,
                                                          DocumentType = "credit",
                                                          SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                                                          Versions = 0,
                                                          Active = true,
                                                          OrganisationId = organisationId,
                                                          IsDefault = false,
                                                          FileName = string.Format("{0}{1}", Strings.CreditNoteWithStageBreakdown, ".docx"),
                                                          LatestVersion = DateTime.Now
                                                      };

            // The entries are collected here instead of going straight into bookmarks. That way
            // the caller's list gets nothing until every entry has been built, and then receives
            // the whole set in one AddRange.
            List<WordTemplateBookmark> results = new List<WordTemplateBookmark>();
            // Each bookmark links to the template through the WordTemplate object reference, not
            // through an id, because this freshly built template has no Id assigned in this
            // method. This first entry and the six Organisation_* entries after it are the only
            // ones without a Prefix. Its Description is a fixed English string, not a localized
            // one.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "FEE_DETAILS_TABLE",
                Source = "FEE_DETAILS_TABLE",
                Description = "Fee Details"
            });

            // The Organisation_* descriptions fall back to "" through ?? when the localized string
            // is null, so Description is never null for these entries.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_ABN",
                Source = "Organisation_ABN",
                Description = Strings.BookmarkCommonABN ?? ""
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_Address",
                Source = "Organisation_Address",
                Description = Strings.BookmarkCommonAddress ?? ""
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_Email",
                Source = "Organisation_Email",
                Description = Strings.BookmarkCommonEmail ?? ""
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_Name",
                Source = "Organisation_Name",
                Description = Strings.BookmarkCommonName ?? ""
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_Phone",
                Source = "Organisation_Phone",
                Description = Strings.BookmarkCommonPhone ?? ""
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Organisation_Website",
                Source = "Organisation_Website",
                Description = Strings.BookmarkCommonWebsite ?? ""
            });

            // The Source takes the form "Attention|Name", with the part before the pipe equal to
            // Prefix. Only three entries use this pipe form: Attention, Invoice Contact and
            // Project Manager. The Description is built by concatenation, and C# treats a null
            // operand as empty, so a null Strings.BookmarkContactName yields "Attention " and
            // never null.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Attention_Name",
                Source = "Attention|Name",
                Description = "Attention " + Strings.BookmarkContactName,
                Prefix = "Attention"
            });

            // From here on each entry carries a Prefix, which for most entries is also the first
            // word of its Name.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Address",
                Source = "Credit_Address",
                Description = Strings.CreditInvoiceAddress ?? "",
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Date",
                Source = "Credit_Date",
                Description = Strings.CreditDate ?? "",
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Number",
                Source = "Credit_Number",
                Description = Strings.CreditNumber ?? "",
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Number",
                Source = "Invoice_Number",
                Description = "Invoice " + Strings.BookmarkInvoiceNumber,
                Prefix = "Invoice"
            });

            // Name and Source do not have to match. This entry is named Project_External_Name but
            // reads from Project_Reference_Name.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Project_External_Name",
                Source = "Project_Reference_Name",
                Description = "Project " + Strings.BookmarkProjectReferenceName,
                Prefix = "Project"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Project_Number",
                Source = "Project_Number",
                Description = "Project " + Strings.BookmarkProjectNumber,
                Prefix = "Project"
            });

            // Same pipe-style Source as the Attention entry, with the two-word prefix "Invoice
            // Contact" in front of the field.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Contact_Name",
                Source = "Invoice Contact|Name",
                Description = "Invoice Contact " + Strings.BookmarkContactName,
                Prefix = "Invoice Contact"
            });

            // The Credit_Text and Credit_Type descriptions follow the common pattern of an English
            // prefix word plus a localized suffix, for example "Credit " +
            // Strings.CreditInvoiceType.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Text",
                Source = "Credit_Text",
                Description = "Credit " + Strings.CreditInvoiceText,
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Type",
                Source = "Credit_Type",
                Description = "Credit " + Strings.CreditInvoiceType,
                Prefix = "Credit"
            });

            // Source is Document_Name, which has no Credit_ part even though the Name and Prefix
            // do.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Document_Name",
                Source = "Document_Name",
                Description = "Credit " + Strings.CreditDocumentName,
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Document_Name",
                Source = "Document_Name",
                Description = "Credit " + Strings.CreditDocumentName + " (2)",
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Total_Incl_Tax",
                Source = "Credit_Total_Incl_Tax",
                Description = "Credit " + Strings.CreditInvoiceTotalIncludingTax,
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Total",
                Source = "Invoice_Total",
                Description = "Invoice " + Strings.CreditInvoiceTotal,
                Prefix = "Credit"
            });

            // This description relies only on the localized string, with a "" fallback, and adds
            // no "Credit " prefix.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Adjusted_Total_Incl_Tax",
                Source = "Adjusted_Total_Incl_Tax",
                Description = Strings.CreditInvoiceAdjustedTotalIncludingTax ?? "",
                Prefix = "Credit"
            });

            // The third pipe-form Source; its Description combines the prefix with the staff-name
            // string, not the contact-name string.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Project_Manager_Name",
                Source = "Project Manager|Name",
                Description = "Project Manager " + Strings.BookmarkStaffName,
                Prefix = "Project Manager"
            });

            // Invoice_Due_Date_Long uses the same Name and Source, with the prefix word in front
            // of the localized due-date label.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Due_Date_Long",
                Source = "Invoice_Due_Date_Long",
                Description = "Invoice " + Strings.BookmarkInvoiceDueDateLong,
                Prefix = "Invoice"
            });

            // Several entries repeat the Source of an earlier one under a different Name.
            // Invoice_Number2, Credit_Number2, Credit_Currency_Symbol2 and
            // Invoice_Currency_Symbol2 add a "2" to the Name and " (2)" to the Description. For
            // example, this one reads Invoice_Number, just like the Invoice_Number entry above it.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Number2",
                Source = "Invoice_Number",
                Description = "Invoice " + Strings.BookmarkInvoiceNumber + " (2)",
                Prefix = "Invoice"
            });

            // Reads the same Credit_Number source as the earlier Credit_Number entry. Its
            // description is built from Strings.CreditInvoiceNumber, while the first entry used
            // Strings.CreditNumber.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Number2",
                Source = "Credit_Number",
                Description = "Credit " + Strings.CreditInvoiceNumber + " (2)",
                Prefix = "Credit"
            });

            // Differs from the Credit_Total_Incl_Tax entry only in Name; it has the same Source,
            // Description and Prefix.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Total_Including_Tax",
                Source = "Credit_Total_Incl_Tax",
                Description = "Credit " + Strings.CreditInvoiceTotalIncludingTax,
                Prefix = "Credit"
            });

            // The currency-symbol entries come in pairs, one pair for Credit and one for Invoice,
            // and each pair shares a Source.
            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Currency_Symbol",
                Source = "Credit_Currency_Symbol",
                Description = "Credit " + Strings.CreditInvoiceCurrencySymbol,
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Credit_Currency_Symbol2",
                Source = "Credit_Currency_Symbol",
                Description = "Credit " + Strings.CreditInvoiceCurrencySymbol + " (2)",
                Prefix = "Credit"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Currency_Symbol",
                Source = "Invoice_Currency_Symbol",
                Description = "Invoice " + Strings.BookmarkInvoiceCurrencySymbol,
                Prefix = "Invoice"
            });

            results.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Invoice_Currency_Symbol2",
                Source = "Invoice_Currency_Symbol",
                Description = "Invoice " + Strings.BookmarkInvoiceCurrencySymbol + " (2)",
                Prefix = "Invoice"
            });

            // These last three entries all take their Description from
            // Strings.BookmarkCurrencyCode with a "" fallback, so the three descriptions are
            // identical.
            results.Add(new WordTemplateBookmark()
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Currency_Code",
                Source = "Currency_Code",
                Description = Strings.BookmarkCurrencyCode ?? "",
                Prefix = "Credit"
            });

            // Prj_Currency_Code_FX and the entry after it both read
            // Currency_Code_Foreign_Currency, which is a separate source from the plain
            // Currency_Code above.
            results.Add(new WordTemplateBookmark()
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Prj_Currency_Code_FX",
                Source = "Currency_Code_Foreign_Currency",
                Description = Strings.BookmarkCurrencyCode ?? "",
                Prefix = "Credit"
            });

            // The last bookmark differs from the one before it only by the "2" at the end of its
            // Name.
            results.Add(new WordTemplateBookmark()
            {
                OrganisationId = organisationId,
                WordTemplate = creditNoteWithStageBreakdownTemplate,
                Name = "Prj_Currency_Code_FX2",
                Source = "Currency_Code_Foreign_Currency",
                Description = Strings.BookmarkCurrencyCode ?? "",
                Prefix = "Credit"
            });

            // The bookmarks are appended first and the template second. Both happen only after
            // every entry has been built, so they are added to the caller's lists together.
            bookmarks.AddRange(results);
            // Adding the template to templates is the method's only effect on that list; it is the
            // same object every bookmark references.
            templates.Add(creditNoteWithStageBreakdownTemplate);
        }

        #endregion
    }
}
