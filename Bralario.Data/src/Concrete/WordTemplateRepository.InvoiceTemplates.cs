/*
 * Builds two starter invoice Word templates for one organisation, each with a fixed set of
 * bookmarks. A bookmark ties a named spot in the document to the data source that fills it. Each
 * builder creates a WordTemplate, takes the organisation's security level through unitOfWork, and
 * builds bookmarks that hold a reference to that same template object. It then appends the
 * bookmarks and the template to the lists passed in by the caller. Nothing is saved here, and the
 * two builders share only those lists and unitOfWork, so they can run in either order.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Generate Invoice Summary Word Template
        /// </summary>
        /// <param name="templates">generated wordtemplates</param>
        /// <param name="bookmarks">created bookmarks for the templates</param>
        private void CreateInvoiceSummaryTemplate(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // The template is built first so every bookmark below can point at this instance.
            // IsDefault is true here and false in the transaction-table variant, so the summary is
            // the default of the two. FileName is the localised name plus ".docx". For example, a
            // name of "Invoice Summary" gives "Invoice Summary.docx". Versions starts at 0 and
            // LatestVersion takes the current local time. The security level lookup runs once per
            // template, and its Id is used directly.
            var template = new WordTemplate
            {
                Name = L10n.Strings.InvoiceSummary,
                Description = L10n.Strings.InvoiceSummaryDescription,
                DocumentType = "invoice",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                OrganisationId = organisationId,
                IsDefault = true,
                Versions = 0,
                FileName = string.Format("{0}{1}", L10n.Strings.InvoiceSummary, ".docx"),
                Active = true,
                LatestVersion = DateTime.Now
            };
            // Builds 21 bookmarks. Name is the tag placed in the document and Source says which
            // value fills it. Word needs bookmark names to be unique within a document. So a value
            // shown twice gets numbered names, such as Organisation_Name2 and Invoice_Number2,
            // that share the base Source. Name and Source can also differ outright, as with
            // Project_External_Name, which reads Project_Reference_Name. Sources with a pipe, such
            // as "Attention|Name", have a Prefix equal to the text before the pipe.
            // Currency_Code's description falls back to an empty string when the localised text is
            // null.
            var createdBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "FEE_DETAILS_TABLE", Source = "FEE_DETAILS_TABLE", Description = "Fee Details" },

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = L10n.Strings.BookmarkCommonABN },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Address", Source = "Organisation_Address", Description = L10n.Strings.BookmarkCommonAddress },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Email", Source = "Organisation_Email", Description = L10n.Strings.BookmarkCommonEmail },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Name", Source = "Organisation_Name", Description = L10n.Strings.BookmarkCommonName },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Name2", Source = "Organisation_Name", Description = L10n.Strings.BookmarkCommonName + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Phone2", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Website", Source = "Organisation_Website", Description = L10n.Strings.BookmarkCommonWebsite },

                new WordTemplateBookmark {OrganisationId = organisationId, WordTemplate = template, Name = "Attention_Name", Source = "Attention|Name", Description = "Attention " + L10n.Strings.BookmarkContactName, Prefix = "Attention"},

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Address", Source = "Invoice_Address", Description = "Invoice " + L10n.Strings.BookmarkInvoiceAddress, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Date", Source = "Invoice_Date", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDate, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Due_Date", Source = "Invoice_Due_Date", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDueDate, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Number", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Text", Source = "Invoice_Text", Description = "Invoice " + L10n.Strings.BookmarkInvoiceText, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Number2", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber + " (2)", Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + L10n.Strings.BookmarkProjectReferenceName, Prefix = "Project"},
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Project_Number", Source = "Project_Number", Description = "Project " + L10n.Strings.BookmarkProjectNumber, Prefix = "Project" },

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice contact " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Contact"},

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Due_Days", Source = "Invoice_Due_Days", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDueDays, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Currency_Code", Source = "Currency_Code", Description = L10n.Strings.BookmarkCurrencyCode ?? "", Prefix = "Invoice" }
            };

            // Bookmarks are linked to their template through the WordTemplate reference, not
            // through their position in the list, so adding them before the template is harmless.
            // Nothing checks what the lists already hold. Calling this twice with the same lists
            // adds a second template and 21 more bookmarks.
            bookmarks.AddRange(createdBookmarks);
            // The template joins the shared list only after its bookmarks, so on return both lists
            // hold the complete set for this template.
            templates.Add(template);
        }

        /// <summary>
        /// Generate Invoice with Transaction Table Template
        /// </summary>
        /// <param name="templates">generated wordtemplates</param>
        /// <param name="bookmarks">created bookmarks for the templates</param>
        private void CreateInvoiceWithTransactionTableTemplate(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // Built the same way as the summary template. Only the localised name, description and
            // file name differ, and IsDefault is false. The security level is looked up again here
            // rather than shared with the other builder.
            var template = new WordTemplate
            {
                Name = L10n.Strings.InvoiceWithTransactionsTable,
                Description = L10n.Strings.InvoiceWithTransactionsTableDescription,
                DocumentType = "invoice",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                OrganisationId = organisationId,
                IsDefault = false,
                Versions = 0,
                FileName = string.Format("{0}{1}", L10n.Strings.InvoiceWithTransactionsTable, ".docx"),
                Active = true,
                LatestVersion = DateTime.Now
            };

            // Builds 26 bookmarks. This is the summary's set plus TRANSACTION_TABLE, next to
            // FEE_DETAILS_TABLE, and extra numbered organisation copies. Those copies are
            // Address2, Email2, Phone3 and Website2, so the organisation phone can fill three
            // spots. Each numbered copy reuses its base Source, so one value appears in several
            // places without breaking Word's unique-name rule. The pipe-style sources for
            // Attention and Invoice Contact again carry a Prefix matching the text before the
            // pipe.
            var createdBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "FEE_DETAILS_TABLE", Source = "FEE_DETAILS_TABLE", Description = "Fee Details" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "TRANSACTION_TABLE", Source = "TRANSACTION_TABLE", Description = "Transaction Table" },

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = L10n.Strings.BookmarkCommonABN },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Address", Source = "Organisation_Address", Description = L10n.Strings.BookmarkCommonAddress },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Address2", Source = "Organisation_Address", Description = L10n.Strings.BookmarkCommonAddress + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Email", Source = "Organisation_Email", Description = L10n.Strings.BookmarkCommonEmail },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Email2", Source = "Organisation_Email", Description = L10n.Strings.BookmarkCommonEmail + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Name", Source = "Organisation_Name", Description = L10n.Strings.BookmarkCommonName },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Name2", Source = "Organisation_Name", Description = L10n.Strings.BookmarkCommonName + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Phone2", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Phone3", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone + " (3)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Website", Source = "Organisation_Website", Description = L10n.Strings.BookmarkCommonWebsite },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Organisation_Website2", Source = "Organisation_Website", Description = L10n.Strings.BookmarkCommonWebsite + " (2)" },

                new WordTemplateBookmark {OrganisationId = organisationId, WordTemplate = template, Name = "Attention_Name", Source = "Attention|Name", Description = "Attention " + L10n.Strings.BookmarkContactName, Prefix = "Attention"},

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Address", Source = "Invoice_Address", Description = "Invoice " + L10n.Strings.BookmarkInvoiceAddress, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Date", Source = "Invoice_Date", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDate, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Due_Date", Source = "Invoice_Due_Date", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDueDate, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Number", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Text", Source = "Invoice_Text", Description = "Invoice " + L10n.Strings.BookmarkInvoiceText, Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Number2", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber + " (2)", Prefix = "Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + L10n.Strings.BookmarkProjectReferenceName, Prefix = "Project"},
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Project_Number", Source = "Project_Number", Description = "Project " + L10n.Strings.BookmarkProjectNumber, Prefix = "Project" },

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice Contact " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Contact"},

                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Invoice_Due_Days", Source = "Invoice_Due_Days", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDueDays },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = template, Name = "Currency_Code", Source = "Currency_Code", Description = L10n.Strings.BookmarkCurrencyCode ?? "", Prefix = "Invoice" }
            };

            // As in the summary builder, repeated calls append duplicates, because the lists are
            // only added to and never searched or cleared.
            bookmarks.AddRange(createdBookmarks);
            // The template is appended last. Its bookmarks were added just above and point at it
            // by reference.
            templates.Add(template);
        }
    }
}
