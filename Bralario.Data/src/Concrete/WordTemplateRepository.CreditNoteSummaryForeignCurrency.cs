/*
 * Builds, in memory only, one organisation's default foreign-currency credit note summary Word
 * template and the 40 bookmarks that tie its named places to data fields, then appends both to
 * lists the caller owns. The only read is the organisation's user security level through the
 * repository's unitOfWork, and its Id becomes the template's SecurityLevelId. The file name is the
 * localised template name with ".docx" added, so it changes with
 * L10n.Strings.CreditNoteSummaryForeignCurrency. The six organisation bookmarks fall back to an
 * empty description when the localised text is null. Most others join an English word such as
 * "Credit " to the text, and in C# that leaves just the word when the text is null. Every bookmark
 * except the organisation ones has a Prefix equal to that leading word, for example "Invoice
 * Contact" for Invoice_Contact_Name.
 */
using Microsoft.WindowsAzure.Storage;
using Bralario.Data.Abstract;
using Bralario.Data.Office;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        #region InitialTemplates

        /// <summary>
        /// Adds the default foreign-currency credit note summary template and its bookmarks for
        /// organisationId to the caller's lists. Nothing is saved here, so saving them is up to the
        /// caller. The lists are passed by ref, but only their contents change, so both must be
        /// non-null. Calling this twice for one organisation adds duplicate defaults, because
        /// nothing here checks what the lists already hold.
        /// </summary>
        private void CreateCreditNoteSummaryTemplateForeignCurrency(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // This is an organisation's default template, built ready to use. Versions starts at 0
            // and LatestVersion uses local time, not UTC.
            WordTemplate item = new WordTemplate()
            {
                Name = L10n.Strings.CreditNoteSummaryForeignCurrency,
                Description = L10n.Strings.CreditNoteSummaryForeignCurrencyDescription,
                DocumentType = "credit",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = true,
                FileName = string.Format("{0}{1}", L10n.Strings.CreditNoteSummaryForeignCurrency, ".docx"),
                LatestVersion = DateTime.Now
            };

            // Bookmark names and sources are two separate things. Name is the bookmark as it
            // appears in the .docx, and Source is the field that fills it. Several names share one
            // source, such as Credit_Number and Credit_Number2, or the four
            // Credit_Currency_Symbol_FX entries, so one value can be printed in several places in
            // the document. A name can only appear once in a Word document, so each repeat gets
            // its own suffixed name and a "(2)", "(3)" or "(4)" description. The names must match
            // the bookmarks in the default .docx exactly, so renaming one here without changing
            // the document leaves that spot empty.
            List<WordTemplateBookmark> itemBookmarks = new List<WordTemplateBookmark>()
                {
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = L10n.Strings.BookmarkCommonABN ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_Address", Source = "Organisation_Address", Description = L10n.Strings.BookmarkCommonAddress ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_Email", Source = "Organisation_Email", Description = L10n.Strings.BookmarkCommonEmail ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_Name", Source = "Organisation_Name", Description = L10n.Strings.BookmarkCommonName ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = L10n.Strings.BookmarkCommonPhone ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Organisation_Website", Source = "Organisation_Website", Description = L10n.Strings.BookmarkCommonWebsite ?? "" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Attention_Name", Source = "Attention|Name", Description = "Attention " + L10n.Strings.BookmarkContactName, Prefix = "Attention"},
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Address", Source = "Credit_Address", Description = L10n.Strings.CreditInvoiceAddress ?? "", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Date", Source = "Credit_Date", Description = "Credit " + L10n.Strings.CreditInvoiceDate, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Number", Source = "Credit_Number", Description = "Credit " + L10n.Strings.CreditInvoiceNumber, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Number", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber, Prefix = "Invoice" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + L10n.Strings.BookmarkProjectReferenceName, Prefix = "Project" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Project_Number", Source = "Project_Number", Description = "Project " + L10n.Strings.BookmarkProjectNumber, Prefix = "Project" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice Contact " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Contact" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Text", Source = "Credit_Text", Description = "Credit " + L10n.Strings.CreditInvoiceText, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Type", Source = "Credit_Type", Description = "Credit " + L10n.Strings.CreditInvoiceType, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Document_Name", Source = "Document_Name", Description = "Credit " + L10n.Strings.CreditDocumentName, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Document_Name2", Source = "Document_Name", Description = "Credit " + L10n.Strings.CreditDocumentName + " (2)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Project_Manager_Name", Source = "Project Manager|Name", Description = "Project Manager " + L10n.Strings.BookmarkStaffName, Prefix = "Project Manager" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Due_Date_Long", Source = "Invoice_Due_Date_Long", Description = "Invoice " + L10n.Strings.BookmarkInvoiceDueDateLong, Prefix = "Invoice" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Number2", Source = "Invoice_Number", Description = "Invoice " + L10n.Strings.BookmarkInvoiceNumber + " (2)", Prefix = "Invoice" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Number2", Source = "Credit_Number", Description = "Credit " + L10n.Strings.CreditInvoiceNumber + " (2)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Total_FX", Source = "Invoice_Total_Foreign_Currency", Description = "Invoice " + L10n.Strings.CreditInvoiceTotalForeignCurrency, Prefix = "Invoice"},
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "CreditAdjusted_Total_Including_Tax_FX", Source = "Adjusted_Total_Incl_Tax_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceAdjustedTotalIncludingTaxForeignCurrency, Prefix = "Credit"},
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Total_Incl_Tax_FX", Source = "Credit_Total_Incl_Tax_Foreign_Currency", Description = "Credit "+ L10n.Strings.CreditInvoiceTotalIncludingTaxForeignCurrency, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Total_Incl_Tax_FX2", Source = "Credit_Total_Incl_Tax_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceTotalIncludingTaxForeignCurrency + " (2)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Total_Incl_Tax_FX3", Source = "Credit_Total_Incl_Tax_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceTotalIncludingTaxForeignCurrency + " (3)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Symbol_FX", Source = "Credit_Currency_Symbol_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceCurrencySymbolForeignCurrency, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Symbol_FX2", Source = "Credit_Currency_Symbol_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceCurrencySymbolForeignCurrency + " (2)", Prefix = "Credit"  },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Symbol_FX3", Source = "Credit_Currency_Symbol_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceCurrencySymbolForeignCurrency + " (3)", Prefix = "Credit"  },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Symbol_FX4", Source = "Credit_Currency_Symbol_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceCurrencySymbolForeignCurrency + " (4)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Currency_Symbol_FX", Source = "Invoice_Currency_Symbol_Foreign_Currency", Description = "Invoice " + L10n.Strings.BookmarkInvoiceCurrencySymbolForeignCurrency, Prefix = "Invoice"  },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Currency_Symbol_FX2", Source = "Invoice_Currency_Symbol_Foreign_Currency", Description = "Invoice " + L10n.Strings.BookmarkInvoiceCurrencySymbolForeignCurrency + " (2)", Prefix = "Invoice"   },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Currency_Symbol_FX3", Source = "Invoice_Currency_Symbol_Foreign_Currency", Description = "Invoice " + L10n.Strings.BookmarkInvoiceCurrencySymbolForeignCurrency + " (3)", Prefix = "Invoice"    },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Invoice_Exchange_Rate", Source = "Invoice_Exchange_Rate", Description = "Invoice " + L10n.Strings.BookmarkInvoiceExchangeRate, Prefix = "Invoice"    },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Code_Foreign_Currency", Source = "Currency_Code_Foreign_Currency", Description = "Credit " + L10n.Strings.BookmarkCurrencyCodeForeignCurrency, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "CreditCurrencyCodeForeignCurrency2", Source = "Currency_Code_Foreign_Currency", Description = "Credit " + L10n.Strings.BookmarkCurrencyCodeForeignCurrency + " (2)", Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Currency_Code", Source = "Currency_Code", Description = "Credit " + L10n.Strings.BookmarkCreditCurrencyCode, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Total_FX", Source = "Credit_Total_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceTotalForeignCurrency, Prefix = "Credit" },
                    new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = item, Name = "Credit_Tax_Total_FX", Source = "Credit_Tax_Total_Foreign_Currency", Description = "Credit " + L10n.Strings.CreditInvoiceTaxTotalForeignCurrency, Prefix = "Credit" }
                };

            // Bookmarks go in before the template, but both lists only receive items here. Each
            // bookmark already points at item through WordTemplate, so the caller's lists can be
            // saved together without matching IDs by hand. If one list is filled and the other is
            // not, bookmarks would point at a template the caller never adds.
            bookmarks.AddRange(itemBookmarks);
            // After one call, templates has grown by exactly one and bookmarks by 40. All 40 new
            // bookmarks refer to this same item and carry the same organisationId as the template.
            templates.Add(item);
        }

        #endregion
    }
}
