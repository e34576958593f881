/*
 * Builds three ready-made Word templates (an invoice summary and two contact statement variants),
 * each with its list of bookmark definitions, for one organisation. Each method follows the same
 * path: it creates a new WordTemplate, creates bookmarks that point back to that template object,
 * and appends both to lists the caller passes in. Nothing is saved here; the caller's two lists
 * collect the results. The only other state read is unitOfWork, which supplies the security level
 * stamped on each template.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Data.Abstract;
using System.Data.SqlClient;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using Bralario.Infrastructure;
using Bralario.L10n;


namespace Bralario.Data.Concrete
{
	public partial class WordTemplateRepository : IWordTemplateRepository
	{
        /// <summary>
        /// Adds the invoice summary template and its 24 bookmarks to the caller's lists. Existing
        /// entries in both lists are left untouched, so one pair of lists can collect several
        /// templates in turn.
        /// </summary>
        private void CreateInvoiceSummaryTemplateForeignCurrencyVariable(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // SecurityLevelId comes from a fresh lookup for the organisation on every call, and
            // its Id is read directly, so the lookup must return a level. FileName is the
            // localised template name plus ".docx": a name of "Foo" gives "Foo.docx", so the file
            // name changes with the current language. LatestVersion uses DateTime.Now, which is
            // local time.
            WordTemplate template = new WordTemplate()
            {
                Name = Strings.InvoiceSummaryForeignCurrencyVariable,
                Description = Strings.InvoiceSummaryForeignCurrencyVariableDescription,
                DocumentType = "invoice",
                OrganisationId = organisationId,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                IsDefault = false,
                Versions = 0,
                Active = true,
                FileName = String.Format("{0}{1}", Strings.InvoiceSummaryForeignCurrencyVariable, ".docx"),
                LatestVersion = DateTime.Now
            };

            // Each bookmark links to its template through the WordTemplate object reference, not a
            // key, so the link holds before anything is saved. Name must be unique within one
            // template, because Word requires bookmark names to be unique in a document. To show
            // one value twice, a second bookmark gets a "2" suffix and reuses the same Source:
            // Organisation_Name2 reads Organisation_Name. Name and Source can also differ:
            // Project_External_Name reads Project_Reference_Name, and Invoice_Currency_Code_FX
            // reads Currency_Code_Foreign_Currency. Where Source contains "|", the text before the
            // bar matches Prefix, as with "Attention|Name" and Prefix "Attention".
            // FEE_DETAILS_TABLE has no Prefix.
            List<WordTemplateBookmark> _bookMarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="FEE_DETAILS_TABLE", Source = "FEE_DETAILS_TABLE", Description="Fee Details" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_ABN", Source = "Organisation_ABN", Description=Strings.BookmarkCommonABN },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Address", Source = "Organisation_Address", Description=Strings.BookmarkCommonAddress },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Email", Source = "Organisation_Email", Description=Strings.BookmarkCommonEmail },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Name", Source = "Organisation_Name", Description=Strings.BookmarkCommonName },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Name2", Source = "Organisation_Name", Description=Strings.BookmarkCommonName + " (2)" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Phone", Source = "Organisation_Phone", Description=Strings.BookmarkCommonPhone },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Phone2", Source = "Organisation_Phone", Description=Strings.BookmarkCommonPhone + " (2)" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Website", Source = "Organisation_Website", Description=Strings.BookmarkCommonWebsite },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Attention_Name", Source = "Attention|Name", Description="Attention " + Strings.BookmarkContactName, Prefix="Attention" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Address", Source = "Invoice_Address", Description="Invoice " + Strings.BookmarkInvoiceAddress, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Date", Source = "Invoice_Date", Description="Invoice " + Strings.BookmarkInvoiceDate, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Due_Date", Source = "Invoice_Due_Date", Description="Invoice " + Strings.BookmarkInvoiceDueDate, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Number", Source = "Invoice_Number", Description="Invoice " + Strings.BookmarkInvoiceNumber, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Text", Source = "Invoice_Text", Description="Invoice " + Strings.BookmarkInvoiceText, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Number2", Source = "Invoice_Number", Description="Invoice " + Strings.BookmarkInvoiceNumber + " (2)", Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Project_External_Name", Source = "Project_Reference_Name", Description="Project " + Strings.BookmarkProjectReferenceName, Prefix="Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Project_Number", Source = "Project_Number", Description="Project " + Strings.BookmarkProjectNumber, Prefix="Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Contact_Name", Source = "Invoice Contact|Name", Description="Invoice contact " + Strings.BookmarkContactName, Prefix="Invoice Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Due_Days", Source = "Invoice_Due_Days", Description="Invoice " + Strings.BookmarkInvoiceDueDays, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Exchange_Rate", Source = "Invoice_Exchange_Rate", Description="Invoice " + Strings.BookmarkInvoiceExchangeRate, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Currency_Code_FX", Source = "Currency_Code_Foreign_Currency", Description="Invoice " + Strings.BookmarkCurrencyCodeForeignCurrency, Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Currency_Code_FX2", Source = "Currency_Code_Foreign_Currency", Description="Invoice " + Strings.BookmarkCurrencyCodeForeignCurrency + " (2)", Prefix="Invoice" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Invoice_Currency_Code", Source = "Currency_Code", Description="Invoice " + Strings.BookmarkCurrencyCode, Prefix="Invoice" }

            };

            // Bookmarks are appended before the template, but both carry the same template
            // reference, so this order does not change the link between them.
            bookmarks.AddRange(_bookMarks);

            // The template instance added here is the same object every bookmark above points to.
            // Replacing it with a copy would leave those bookmarks tied to an object the caller
            // never receives.
            templates.Add(template);
        }

        /// <summary>
        /// Adds the six-column contact statement template and its 11 bookmarks to the caller's
        /// lists. Of the three templates built in this file, it is the only one with IsDefault set
        /// to true.
        /// </summary>
        private void CreateContact6ColumnStatement(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // DefaultName contains the tokens [currentdate] and [contact.name], which are left in
            // the string as written. In DefaultFolder the C# literal "\\\\" is two backslash
            // characters, and "\\" is one. With localised folder names A and B, the result is
            // \\A\B.
            WordTemplate template = new WordTemplate()
            {
                Name = Strings.ContactStatement6Column,
                Description = Strings.ContactStatement6ColumnDescription,
                DocumentType = "contact",
                OrganisationId = organisationId,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                IsDefault = true,
                Versions = 0,
                Active = true,
                FileName = String.Format("{0}{1}", Strings.ContactStatement6Column, ".docx"),
                DefaultName = "[currentdate] Statement for [contact.name]",
                DefaultFolder = "\\\\" + Strings.ContactFolderCommunications + "\\" + Strings.ContactFolderCommunicationsStatements,
                LatestVersion = DateTime.Now
            };

            // This list contains no "2" duplicates, and unlike the invoice list it includes
            // Current_Date. CONTACT_STATEMENT_TABLE has no Prefix, like the fee table in the
            // invoice template. The Attention_To_Name prefix contains a space, "Attention To", and
            // the Source repeats it before the bar. Name therefore cannot be used to rebuild
            // Prefix or Source.
            List<WordTemplateBookmark> _bookMarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="CONTACT_STATEMENT_TABLE", Source = "CONTACT_STATEMENT_TABLE", Description="Contact Statement" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_ABN", Source = "Organisation_ABN", Description=Strings.BookmarkCommonABN },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Address", Source = "Organisation_Address", Description=Strings.BookmarkCommonAddress },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Current_Date", Source = "Current_Date", Description=Strings.BookmarkCommonCurrentDate },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Email", Source = "Organisation_Email", Description=Strings.BookmarkCommonEmail },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Name", Source = "Organisation_Name", Description=Strings.BookmarkCommonName },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Phone", Source = "Organisation_Phone", Description=Strings.BookmarkCommonPhone },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Website", Source = "Organisation_Website", Description=Strings.BookmarkCommonWebsite },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Contact_Name", Source = "Contact|Name", Description="Contact " + Strings.BookmarkContactName, Prefix="Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Contact_Postal_Address", Source = "Contact|Postal_Address", Description="Contact " + Strings.BookmarkContactPostalAddress, Prefix="Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Attention_To_Name", Source = "Attention To|Name", Description="Attention To " + Strings.BookmarkContactName, Prefix="Attention To" }
            };

            // Appends to the shared list, so bookmarks from earlier calls stay ahead of these.
            // Each entry still points to its own template object.
            bookmarks.AddRange(_bookMarks);

            // The template follows its bookmarks into the caller's list. The bookmarks already
            // reference this instance.
            templates.Add(template);
        }

        /// <summary>
        /// Adds the seven-column contact statement template. Its bookmark list matches the
        /// six-column version entry for entry. It differs only in its localised names, IsDefault
        /// set to false, and a DefaultName that puts the contact name before the date.
        /// </summary>
        private void CreateContact7ColumnStatement(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // DefaultFolder is built exactly as in the six-column template, so documents from both
            // statement templates default to the same folder. Only DefaultName differs: "Statement
            // for [contact.name] as at [currentdate]".
            WordTemplate template = new WordTemplate()
            {
                Name = Strings.ContactStatement7Column,
                Description = Strings.ContactStatement7ColumnDescription,
                DocumentType = "contact",
                OrganisationId = organisationId,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                IsDefault = false,
                Versions = 0,
                Active = true,
                FileName = String.Format("{0}{1}", Strings.ContactStatement7Column, ".docx"),
                DefaultName = "Statement for [contact.name] as at [currentdate]",
                DefaultFolder = "\\\\" + Strings.ContactFolderCommunications + "\\" + Strings.ContactFolderCommunicationsStatements,
                LatestVersion = DateTime.Now
            };

            // These 11 bookmarks match the six-column list in the same order. A bookmark added to
            // one statement template and not the other makes the two templates offer different
            // fields.
            List<WordTemplateBookmark> _bookMarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="CONTACT_STATEMENT_TABLE", Source = "CONTACT_STATEMENT_TABLE", Description="Contact Statement" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_ABN", Source = "Organisation_ABN", Description=Strings.BookmarkCommonABN },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Address", Source = "Organisation_Address", Description=Strings.BookmarkCommonAddress },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Current_Date", Source = "Current_Date", Description=Strings.BookmarkCommonCurrentDate },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Email", Source = "Organisation_Email", Description=Strings.BookmarkCommonEmail },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Name", Source = "Organisation_Name", Description=Strings.BookmarkCommonName },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Phone", Source = "Organisation_Phone", Description=Strings.BookmarkCommonPhone },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Organisation_Website", Source = "Organisation_Website", Description=Strings.BookmarkCommonWebsite },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Contact_Name", Source = "Contact|Name", Description="Contact " + Strings.BookmarkContactName, Prefix="Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Contact_Postal_Address", Source = "Contact|Postal_Address", Description="Contact " + Strings.BookmarkContactPostalAddress, Prefix="Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = template, Name="Attention_To_Name", Source = "Attention To|Name", Description="Attention To " + Strings.BookmarkContactName, Prefix="Attention To" }

            };

            // As in the other two methods, the bookmarks go into the caller's list first. Each one
            // keeps its reference to this method's template.
            bookmarks.AddRange(_bookMarks);

            // After this call, templates has gained exactly one entry and bookmarks exactly
            // eleven.
            templates.Add(template);
        }
    }
}
