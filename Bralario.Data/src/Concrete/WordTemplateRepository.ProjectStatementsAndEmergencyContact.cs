/*
 * Builds three ready-made Word document templates for one organisation, a project statement, a
 * foreign-currency variant of it and a staff emergency contact form, each with the bookmarks that
 * tie places in the document to data fields. Each private builder creates one WordTemplate and its
 * WordTemplateBookmark rows, then appends them to two caller-owned lists rather than saving
 * anything. The bookmarks reach their template only through the object reference t, so the caller
 * must keep both lists together. Each builder makes its own security-level lookup through the
 * shared unitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {

        /// <summary>
        /// Adds one project statement template and its 14 bookmarks for organisationId. The lists
        /// are only appended to and never reassigned, and nothing checks for an existing template,
        /// so calling this twice adds a second copy of each entry.
        /// </summary>
        private void CreateProjectStatement(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // The template starts at Versions 0 with LatestVersion set to the local current time.
            // It is active but not the default. FileName is the localised name plus ".docx", so a
            // name of "Project Statement" gives "Project Statement.docx". DefaultName keeps its
            // bracketed tokens literally.
            WordTemplate t = new WordTemplate()
            {
                Name = L10n.Strings.ProjectStatement,
                Description = L10n.Strings.ProjectStatementDescription,
                DocumentType = "project",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = false,
                FileName = String.Format("{0}{1}", L10n.Strings.ProjectStatement, ".docx"),
                LatestVersion = DateTime.Now,
                DefaultName = "[currentdate] Statement for Project [project.number]",
                DefaultFolder = @"\" + L10n.Strings.ProjectFolderDocumentation
            };

            // Name is the bookmark as it appears in the document and Source is the field it draws
            // from, and the two can differ, as in Project_External_Name reading
            // Project_Reference_Name. Where Source holds a pipe, the part before it matches
            // Prefix. Organisation and date bookmarks carry no Prefix. Currency_Code is tagged
            // "Project" although its description has no "Project " in front.
            List<WordTemplateBookmark> b = new List<WordTemplateBookmark>() {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "PROJECT_STATEMENT_TABLE", Source = "PROJECT_STATEMENT_TABLE", Description = "Project Statement" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = String.Concat(L10n.Strings.BookmarkCommonABN) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Address", Source = "Organisation_Address", Description = String.Concat(L10n.Strings.BookmarkCommonAddress) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Current_Date", Source = "Current_Date", Description = String.Concat(L10n.Strings.BookmarkCommonCurrentDate) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Email", Source = "Organisation_Email", Description = String.Concat(L10n.Strings.BookmarkCommonEmail) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Name", Source = "Organisation_Name", Description = String.Concat(L10n.Strings.BookmarkCommonName) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = String.Concat(L10n.Strings.BookmarkCommonPhone) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Website", Source = "Organisation_Website", Description = String.Concat(L10n.Strings.BookmarkCommonWebsite) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + L10n.Strings.BookmarkProjectReferenceName, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Project_Number", Source = "Project_Number", Description = "Project "  + L10n.Strings.BookmarkProjectNumber, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice Contact " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Contact_Postal_Address", Source = "Invoice Contact|Postal_Address", Description = "Invoice Contact " + L10n.Strings.BookmarkContactPostalAddress, Prefix = "Invoice Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Personnel_Name", Source = "Invoice Personnel|Name", Description = "Invoice Personnel " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Personnel" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Currency_Code", Source = "Currency_Code", Description = String.Concat(L10n.Strings.BookmarkCurrencyCode), Prefix = "Project" }
            };
            
            // Bookmarks are appended before their template, and nothing in this method relies on
            // that order. Every entry in b already points at t.
            bookmarks.AddRange(b);
            // t goes into the caller's list without an id, so it can be found only through the
            // references held by the bookmarks just added.
            templates.Add(t);
        }


        /// <summary>
        /// Same shape as CreateProjectStatement, with a different localised name, description and
        /// DefaultName. It adds 17 bookmarks: the same first 13, then four project currency fields
        /// in place of the single Currency_Code.
        /// </summary>
        private void CreateProjectStatementForeignCurrency(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // Apart from the localised name, description and DefaultName, every field matches the
            // plain project statement. As there, each call makes its own GetUserSecurityLevel
            // lookup.
            WordTemplate t = new WordTemplate()
            {
                Name = L10n.Strings.ProjectStatementForeignCurrency,
                Description = L10n.Strings.ProjectStatementDescriptionForeignCurrency,
                DocumentType = "project",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = false,
                FileName = String.Format("{0}{1}", L10n.Strings.ProjectStatementForeignCurrency, ".docx"),
                LatestVersion = DateTime.Now,
                DefaultName = "[currentdate] Statement for Project in foreign currency [project.number]",
                DefaultFolder = @"\" + L10n.Strings.ProjectFolderDocumentation
            };

            // The last four bookmarks cover the base currency code, the foreign currency code and
            // the exchange rate. Bookmark names must be unique within a Word document.
            // Prj_Currency_Code_Foreign_Currency2 therefore reads the same Source as the entry
            // before it under a second name, so the value can appear twice. The Prj_ names keep
            // Project_ in their Source.
            List<WordTemplateBookmark> b = new List<WordTemplateBookmark>() {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "PROJECT_STATEMENT_TABLE", Source = "PROJECT_STATEMENT_TABLE", Description = "Project Statement" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = String.Concat(L10n.Strings.BookmarkCommonABN) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Address", Source = "Organisation_Address", Description = String.Concat(L10n.Strings.BookmarkCommonAddress) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Current_Date", Source = "Current_Date", Description = String.Concat(L10n.Strings.BookmarkCommonCurrentDate) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Email", Source = "Organisation_Email", Description = String.Concat(L10n.Strings.BookmarkCommonEmail) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Name", Source = "Organisation_Name", Description = String.Concat(L10n.Strings.BookmarkCommonName) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = String.Concat(L10n.Strings.BookmarkCommonPhone) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Website", Source = "Organisation_Website", Description = String.Concat(L10n.Strings.BookmarkCommonWebsite) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + L10n.Strings.BookmarkProjectReferenceName, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Project_Number", Source = "Project_Number", Description = "Project "  + L10n.Strings.BookmarkProjectNumber, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice Contact " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Contact_Postal_Address", Source = "Invoice Contact|Postal_Address", Description = "Invoice Contact " + L10n.Strings.BookmarkContactPostalAddress, Prefix = "Invoice Contact" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Invoice_Personnel_Name", Source = "Invoice Personnel|Name", Description = "Invoice Personnel " + L10n.Strings.BookmarkContactName, Prefix = "Invoice Personnel" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Project_Base_Currency_Code", Source = "Project_Base_Currency_Code", Description = "Project " + L10n.Strings.BookmarkCurrencyCode, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Prj_Currency_Code_Foreign_Currency", Source = "Project_Currency_Code_Foreign_Currency", Description = "Project " + L10n.Strings.BookmarkProjectCurrencyCodeForeignCurrency, Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Prj_Currency_Code_Foreign_Currency2", Source = "Project_Currency_Code_Foreign_Currency", Description = "Project " + L10n.Strings.BookmarkProjectCurrencyCodeForeignCurrency + " (2)", Prefix = "Project" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Prj_Currency_Rate_Foreign_Currency", Source = "Project_Currency_Rate_Foreign_Currency", Description = "Project " + L10n.Strings.BookmarkProjectCurrencyRateForeignCurrency, Prefix = "Project" }
            };

            // Appends all 17 bookmarks, each linked to t by reference.
            bookmarks.AddRange(b);
            // The caller receives this second project template beside the plain one if both
            // builders run. The two are told apart by Name and FileName, as both use the "project"
            // document type.
            templates.Add(t);
        }
        
        /// <summary>
        /// Adds one staff emergency contact template and 8 bookmarks. It is the only builder here
        /// with DocumentType "staff". Its bookmarks cover organisation details and the staff
        /// member's name, with no date or table bookmark.
        /// </summary>
        private void CreateStaffEmergencyContact(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // DefaultFolder joins two localised segments under a leading "\\", where the project
            // builders use a single "\". DefaultName uses the [staff.name] token, not a project
            // token.
            WordTemplate t = new WordTemplate()
            {
                Name = L10n.Strings.StaffEmergencyContactDetails,
                Description = L10n.Strings.StaffEmergencyContactDetailsDescription,
                DocumentType = "staff",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = false,
                FileName = String.Format("{0}{1}", L10n.Strings.StaffEmergencyContactDetails, ".docx"),
                LatestVersion = DateTime.Now,
                DefaultName = "[currentdate] - Emergency contact for [staff.name]",
                DefaultFolder = @"\\" + L10n.Strings.StaffFolderCommunications + @"\" + L10n.Strings.StaffFolderCommunicationsForms
            };

            // Organisation_Name2 repeats the Organisation_Name source under a second bookmark
            // name, so the organisation name can be placed twice. Staff_Name follows the pipe form
            // "Staff|Name", with Prefix "Staff" matching the part before the pipe.
            List<WordTemplateBookmark> b = new List<WordTemplateBookmark>() {
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = String.Concat(L10n.Strings.BookmarkCommonABN) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Address", Source = "Organisation_Address", Description = String.Concat(L10n.Strings.BookmarkCommonAddress) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Email", Source = "Organisation_Email", Description = String.Concat(L10n.Strings.BookmarkCommonEmail) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Name", Source = "Organisation_Name", Description = String.Concat(L10n.Strings.BookmarkCommonName) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Name2", Source = "Organisation_Name", Description = String.Concat(L10n.Strings.BookmarkCommonName) + " (2)" },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = String.Concat(L10n.Strings.BookmarkCommonPhone) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Organisation_Website", Source = "Organisation_Website", Description = String.Concat(L10n.Strings.BookmarkCommonWebsite) },
                new WordTemplateBookmark() { OrganisationId = organisationId, WordTemplate = t, Name = "Staff_Name", Source = "Staff|Name", Description = "Staff " + L10n.Strings.BookmarkStaffName, Prefix = "Staff" }
            };

            // Appends the 8 staff bookmarks, all linked to t, in the same bookmarks-then-template
            // order as the other builders.
            bookmarks.AddRange(b);
            // Completes the pair the caller must keep together. t has no id here, and its
            // bookmarks find it only through the object reference.
            templates.Add(t);
        }

    }

}
