/*
 * Builds, in memory, the default credit-note summary Word template for an organisation, marked
 * default and active, together with its merge bookmarks. The bookmarks hold a reference to the
 * template object rather than its id, so the link already exists before either is saved. Bookmark
 * descriptions come from localized resources, partly joined with fixed English words such as
 * Credit or Invoice.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Resources;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        #region CreateCreditNoteSummaryTemplate

        /// <summary>
        /// Builds one default credit-note template for the organisation and its merge bookmarks,
        /// appending them to the caller's lists rather than saving them. Nothing is persisted here,
        /// so the caller decides when both lists are written together. The lists are taken by ref
        /// but only appended to, never reassigned, so the caller's list instances stay the same.
        /// </summary>
        private void CreateCreditNoteSummaryTemplate(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // Versions starts at 0 and LatestVersion takes the local server clock, not UTC, so
            // comparisons against other timestamps must use the same clock. FileName is built from
            // a localized string, so the .docx name follows the resource culture active when this
            // runs. SecurityLevelId calls GetUserSecurityLevel and reads Id on the result straight
            // away, so an organisation for which that call returns null fails here before anything
            // is added to either list.
            var template = new WordTemplate
            {
                OrganisationId = organisationId,
                Name = Strings.CreditNoteSummary,
                Description = Strings.CreditNoteSummaryDescription,
                DocumentType = "credit",
                IsDefault = true,
                FileName = $"{Strings.CreditNoteSummary}.docx",
                LatestVersion = DateTime.Now,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Active = true,
                Versions = 0
            };

            // Names are unique across this list, but Source values repeat, so several bookmarks
            // can read the same value. For example, Credit_Currency_Symbol through
            // Credit_Currency_Symbol4 all read Credit_Currency_Symbol, and their descriptions
            // carry (2) to (4) to tell them apart. A Source with a bar, such as Invoice
            // Contact|Name, pairs a role with a field, and Prefix then holds that role.
            // Organisation bookmarks have no Prefix. Descriptions built with ?? fall back to an
            // empty string, while concatenated ones keep their English lead word even when the
            // resource is null.
            var newBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark
                {
                    // Every bookmark repeats the template's organisation id, so bookmarks can be
                    // filtered per organisation without going through the template.
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_ABN",
                    Source = "Organisation_ABN",
                    Description = Strings.BookmarkCommonABN ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Address",
                    Source = "Organisation_Address",
                    Description = Strings.BookmarkCommonAddress ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Email",
                    Source = "Organisation_Email",
                    Description = Strings.BookmarkCommonEmail ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Name",
                    Source = "Organisation_Name",
                    Description = Strings.BookmarkCommonName ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Phone",
                    Source = "Organisation_Phone",
                    Description = Strings.BookmarkCommonPhone ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Website",
                    Source = "Organisation_Website",
                    Description = Strings.BookmarkCommonWebsite ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Attention_Name",
                    Source = "Attention|Name",
                    Description = "Attention " + Strings.BookmarkContactName,
                    Prefix = "Attention"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Address",
                    Source = "Credit_Address",
                    Description = Strings.CreditInvoiceAddress ?? "",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Date",
                    Source = "Credit_Date",
                    Description = "Credit " + Strings.CreditInvoiceDate,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Number",
                    Source = "Credit_Number",
                    Description = "Credit " + Strings.CreditInvoiceNumber,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Number",
                    Source = "Invoice_Number",
                    Description = "Invoice " + Strings.BookmarkInvoiceNumber,
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_External_Name",
                    Source = "Project_Reference_Name",
                    Description = "Project " + Strings.BookmarkProjectReferenceName,
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Number",
                    Source = "Project_Number",
                    Description = "Project " + Strings.BookmarkProjectNumber,
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Contact_Name",
                    Source = "Invoice Contact|Name",
                    Description = "Invoice Contact " + Strings.BookmarkContactName,
                    Prefix = "Invoice Contact"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Text",
                    Source = "Credit_Text",
                    Description = "Credit " + Strings.CreditInvoiceText,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Type",
                    Source = "Credit_Type",
                    Description = "Credit " + Strings.CreditInvoiceType,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Document_Name",
                    Source = "Document_Name",
                    Description = "Credit " + Strings.CreditDocumentName,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Document_Name2",
                    Source = "Document_Name",
                    Description = "Credit " + Strings.CreditDocumentName + " (2)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Total_Incl_Tax",
                    Source = "Credit_Total_Incl_Tax",
                    Description = "Credit " + Strings.CreditInvoiceTotalIncludingTax,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Total",
                    Source = "Credit_Total",
                    Description = "Credit " + Strings.CreditInvoiceTotal,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Tax_Total",
                    Source = "Credit_Tax_Total",
                    Description = "Credit " + Strings.CreditInvoiceTaxTotal,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Total_Incl_Tax2",
                    Source = "Credit_Total_Incl_Tax",
                    Description = "Credit " + Strings.CreditInvoiceTotalIncludingTax + " (2)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Total",
                    Source = "Invoice_Total",
                    Description = "Invoice " + Strings.BookmarkInvoiceTotal,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Total_Incl_Tax3",
                    Source = "Credit_Total_Incl_Tax",
                    Description = "Credit " + Strings.CreditInvoiceTotalIncludingTax + " (3)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Adjusted_Total_Incl_Tax",
                    Source = "Adjusted_Total_Incl_Tax",
                    Description = Strings.CreditInvoiceAdjustedTotalIncludingTax ?? "",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Manager_Name",
                    Source = "Project Manager|Name",
                    Description = "Project Manager " + Strings.BookmarkStaffName,
                    Prefix = "Project Manager"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Due_Date_Long",
                    Source = "Invoice_Due_Date_Long",
                    Description = "Invoice " + Strings.BookmarkInvoiceDueDateLong,
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Number2",
                    Source = "Invoice_Number",
                    Description = "Invoice " + Strings.BookmarkInvoiceNumber + " (2)",
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Number2",
                    Source = "Credit_Number",
                    Description = "Credit " + Strings.CreditInvoiceNumber + " (2)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Currency_Symbol",
                    Source = "Credit_Currency_Symbol",
                    Description = "Credit " + Strings.CreditInvoiceCurrencySymbol,
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Currency_Symbol2",
                    Source = "Credit_Currency_Symbol",
                    Description = "Credit " + Strings.CreditInvoiceCurrencySymbol + " (2)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Currency_Symbol3",
                    Source = "Credit_Currency_Symbol",
                    Description = "Credit " + Strings.CreditInvoiceCurrencySymbol + " (3)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Credit_Currency_Symbol4",
                    Source = "Credit_Currency_Symbol",
                    Description = "Credit " + Strings.CreditInvoiceCurrencySymbol + " (4)",
                    Prefix = "Credit"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Currency_Symbol",
                    Source = "Invoice_Currency_Symbol",
                    Description = "Invoice " + Strings.BookmarkInvoiceCurrencySymbol,
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Currency_Symbol2",
                    Source = "Invoice_Currency_Symbol",
                    Description = "Invoice " + Strings.BookmarkInvoiceCurrencySymbol + " (2)",
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Invoice_Currency_Symbol3",
                    Source = "Invoice_Currency_Symbol",
                    Description = "Invoice " + Strings.BookmarkInvoiceCurrencySymbol + " (3)",
                    Prefix = "Invoice"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Currency_Code",
                    Source = "Currency_Code",
                    Description = Strings.BookmarkCurrencyCode ?? "",
                    Prefix = "Credit"
                }
            };

            // Bookmarks are appended before the template is added, but both lists are only saved
            // later, so this order has no effect on what ends up stored. If either list is
            // dropped, the other is left holding references to a template or bookmarks that never
            // get saved.
            bookmarks.AddRange(newBookmarks);
            // A successful call grows templates by one and bookmarks by 37, all of which point at
            // this template object. Calling it again for the same organisation adds another
            // default template with 37 more bookmarks, because nothing here checks for an existing
            // one.
            templates.Add(template);
        }

        #endregion CreateCreditNoteSummaryTemplate
    }
}
