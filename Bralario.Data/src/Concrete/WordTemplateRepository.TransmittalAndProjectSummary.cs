/*
 * Builds the default Word document templates for one organisation, a transmittal and a project
 * summary, together with the bookmarks each one declares. Each builder makes a single
 * WordTemplate, creates a bookmark list in which every entry points at that same instance, then
 * appends the bookmarks and the template to lists the caller owns. Nothing is saved or tracked
 * here; the caller decides when the collected objects are stored. The only outside call is the
 * unit of work's security-level lookup for the organisation, made once per builder. Both builders
 * can add to the same pair of lists, because each creates its own template and bookmark objects.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;

using Bralario.Data.Abstract;
using Bralario.Data.Office;
using Bralario.Identity;
using Bralario.Models;
    
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository class for <see cref="WordTemplate"/> persistence
    /// </summary>
    public partial class WordTemplateRepository : IWordTemplateRepository
    {        
        /// <summary>
        /// Adds one transmittal template and its 15 bookmarks for the given organisation to the
        /// caller's lists. The method only calls Add and AddRange on the lists passed in and never
        /// assigns new lists to the parameters, so the caller's own list instances receive the
        /// items. Calling it twice for the same organisation adds a second template and a second
        /// set of bookmarks; nothing here checks for one that already exists.
        /// </summary>
        private void CreateTransmittal(
            long organisationId, 
            ref List<WordTemplate> templates, 
            ref List<WordTemplateBookmark> bookmarks)
        {
            // The template is active, marked as a default and has a version count of zero. Name
            // and FileName come from the same localized string, so if L10n.Strings.Transmittal
            // were "Transmittal" the file name would be "Transmittal.docx". LatestVersion uses
            // DateTime.Now, which is local time rather than UTC. The escaped literal
            // "\\Transmittals" holds one backslash, so the stored folder is \Transmittals.
            // SecurityLevelId takes the Id of the level returned for the organisation, so that
            // lookup must return a level before the template can be built.
            var template = new WordTemplate
            {
                Name = L10n.Strings.Transmittal,
                Description = L10n.Strings.TransmittalDescription,
                DocumentType = "transmittal",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = true,
                FileName = $"{L10n.Strings.Transmittal}.docx",
                LatestVersion = DateTime.Now,
                DefaultName = "Transmittal",
                DefaultFolder = "\\Transmittals"
            };

            // Every bookmark refers to the template object itself, not to a template id, because
            // the new template has no key yet. The link holds only while these entries and the
            // instance added to templates are the same object, so building a copy of the template
            // would leave these bookmarks pointing at the wrong one. Bookmarks with the same names
            // in the project summary are separate objects, so each template gets its own rows.
            var tBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark 
                { 
                    // Each bookmark repeats the organisation id that is already on the template,
                    // so both carry the same owner. Name is the bookmark's key within this
                    // template and Source is the data key it reads from. In this list the two are
                    // always equal. Entries whose names start with "Project" also set Prefix to
                    // "Project". The upper-case names ending in _TABLE follow a separate naming
                    // pattern from the field bookmarks.
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Phone",
                    Source = "Organisation_Phone",
                    Description = $"{L10n.Strings.BookmarkCommonPhone}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Website",
                    Source = "Organisation_Website",
                    Description = $"{L10n.Strings.BookmarkCommonWebsite}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Email",
                    Source = "Organisation_Email",
                    Description = $"{L10n.Strings.BookmarkCommonEmail}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Address",
                    Source = "Organisation_Address",
                    Description = $"{L10n.Strings.BookmarkCommonAddress}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Number",
                    Source = "Project_Number",
                    Description = $"Project {L10n.Strings.BookmarkProjectNumber}",
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Title",
                    Source = "Project_Title",
                    Description = $"Project {L10n.Strings.BookmarkProjectTitle}",
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "DISTRIBUTION_LIST_TABLE",
                    Source = "DISTRIBUTION_LIST_TABLE",
                    Description = $"{L10n.Strings.DistributionList}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "TRANSMITTAL_FILES_TABLE",
                    Source = "TRANSMITTAL_FILES_TABLE",
                    Description = $"{L10n.Strings.TransmittalFiles}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Display_Number",
                    Source = "Transmittal_Display_Number",
                    Description = $"{L10n.Strings.BookmarkTransmittalDisplayNumber}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Subject",
                    Source = "Transmittal_Subject",
                    Description = $"{L10n.Strings.BookmarkTransmittalSubject}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Sender",
                    Source = "Transmittal_Sender",
                    Description = $"{L10n.Strings.BookmarkTransmittalSender}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_SentDate",
                    Source = "Transmittal_SentDate",
                    Description = $"{L10n.Strings.BookmarkTransmittalSentDate}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Reason",
                    Source = "Transmittal_Reason",
                    Description = $"{L10n.Strings.BookmarkTransmittalReason}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Delivered_By",
                    Source = "Transmittal_Delivered_By",
                    Description = $"{L10n.Strings.BookmarkTransmittalDeliveredBy}"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Transmittal_Message",
                    Source = "Transmittal_Message",
                    Description = $"{L10n.Strings.BookmarkTransmittalMessage}",
                }
            };

            // The bookmarks are appended before the template. This order does not affect the link
            // between them, because that link is the shared object reference set above.
            bookmarks.AddRange(tBookmarks);
            // The template joins the caller's list only after its bookmarks have been queued, so
            // both lists grow together within one call.
            templates.Add(template);
        }

        /// <summary>
        /// Adds one project summary template and its 23 bookmarks for the given organisation to the
        /// caller's lists. It works the same way as the transmittal builder: one template instance,
        /// bookmarks that reference it, and the lists filled by Add and AddRange without being
        /// replaced. It also calls the security-level lookup again, so running both builders
        /// queries the unit of work twice.
        /// </summary>
        private void CreateProjectSummary(
            long organisationId, 
            ref List<WordTemplate> templates, 
            ref List<WordTemplateBookmark> bookmarks)
        {
            // DocumentType "project" separates this template from the transmittal one. DefaultName
            // keeps the bracketed token "[project.name]" as literal text; nothing in this method
            // replaces it. DefaultFolder joins a single backslash to the localized folder name, so
            // a value of "Documentation" would give \Documentation. FileName follows the same
            // pattern as the transmittal, the localized name plus ".docx". Versions, Active,
            // IsDefault and LatestVersion are set exactly as they are for the transmittal.
            var template = new WordTemplate
            {
                Name = L10n.Strings.ProjectSummary,
                Description = L10n.Strings.ProjectSummaryDescription,
                DocumentType = "project",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = true,
                FileName = $"{L10n.Strings.ProjectSummary}.docx",
                LatestVersion = DateTime.Now,
                DefaultName = "Project summary [project.name]",
                DefaultFolder = "\\" + L10n.Strings.ProjectFolderDocumentation
            };

            // In several entries Name and Source differ, so more than one bookmark can read the
            // same data. Organisation_Name, Organisation_Name2 and Organisation_Name3 all read
            // Organisation_Name, which lets the value appear in three places under distinct
            // bookmark names. Project_External_Name reads Project_Reference_Name.
            // Project_Manager_Name, Project_Office_Name and Primary_Contact_Name use a Source made
            // of two parts joined by a pipe, and the first part matches the entry's Prefix; for
            // example, "Project Manager|Name" has the Prefix "Project Manager". Descriptions mix
            // literal English text with localized strings, so only the localized part changes with
            // the culture.
            var tBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark
                {
                    // The first three entries are table bookmarks and carry fixed English
                    // descriptions, not localized ones. Organisation_Name uses ?? "" so its
                    // description is never null. Name2 and Name3 concatenate a suffix, and in C#
                    // concatenating a null string with " (2)" still gives " (2)". If
                    // BookmarkCommonName were "Name", the three descriptions would be "Name",
                    // "Name (2)" and "Name (3)".
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "PROJECT_CONTACTS_TABLE",
                    Source = "PROJECT_CONTACTS_TABLE",
                    Description = $"Project Contacts",
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "WORK_BREAKDOWN_OVERVIEW_TABLE",
                    Source = "WORK_BREAKDOWN_OVERVIEW_TABLE",
                    Description = $"Work breakdown overview",
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "PROJECT_NOTES_TABLE",
                    Source = "PROJECT_NOTES_TABLE",
                    Description = $"Project Notes",
                },
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_ABN",
                    Source = "Organisation_ABN",
                    Description = $"{L10n.Strings.BookmarkCommonABN}",
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Address",
                    Source = "Organisation_Address",
                    Description = $"{L10n.Strings.BookmarkCommonAddress}",
                },
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Current_Date",
                    Source = "Current_Date",
                    Description = $"{L10n.Strings.BookmarkCommonCurrentDate}"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Email",
                    Source = "Organisation_Email",
                    Description = $"{L10n.Strings.BookmarkCommonEmail}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Name",
                    Source = "Organisation_Name",
                    Description = L10n.Strings.BookmarkCommonName ?? "",
                },
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Name2",
                    Source = "Organisation_Name",
                    Description = L10n.Strings.BookmarkCommonName + " (2)",
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Name3",
                    Source = "Organisation_Name",
                    Description = L10n.Strings.BookmarkCommonName + " (3)",
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Phone",
                    Source = "Organisation_Phone",
                    Description = $"{L10n.Strings.BookmarkCommonPhone}",
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Organisation_Website",
                    Source = "Organisation_Website",
                    Description = $"{L10n.Strings.BookmarkCommonWebsite}",
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_External_Name",
                    Source = "Project_Reference_Name",
                    Description = $"Project {L10n.Strings.BookmarkProjectReferenceName}",
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Number",
                    Source = "Project_Number",
                    Description = $"Project {L10n.Strings.BookmarkProjectNumber}",
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Site_Address",
                    Source = "Project_Site_Address",
                    Description = $"Project {L10n.Strings.BookmarkProjectSiteAddress}",
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Scope_Of_Work",
                    Source = "Project_Scope_Of_Work",
                    Description = $"Project {L10n.Strings.BookmarkProjectScopeOfWork}",
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Manager_Name",
                    Source = "Project Manager|Name",
                    Description = $"Project Manager {L10n.Strings.BookmarkStaffName}",
                    Prefix = "Project Manager"
                }, 
                new WordTemplateBookmark
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Office_Name",
                    Source = "Project Office|Name",
                    Description = $"Project Office {L10n.Strings.OFFICENAME}",
                    Prefix = "Project Office"
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Client_Reference_Number",
                    Source = "Project_Client_Reference_Number",
                    Description = L10n.Strings.BookmarkProjectClientReferenceNumber,
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Start_Date",
                    Source = "Project_Start_Date",
                    Description = L10n.Strings.BookmarkProjectStartDate,
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_End_Date",
                    Source = "Project_End_Date",
                    Description = L10n.Strings.BookmarkProjectEndDate,
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark 
                { 
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Project_Project_Type",
                    Source = "Project_Project_Type",
                    Description = L10n.Strings.BookmarkProjectProjectType,
                    Prefix = "Project"
                }, 
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = template,
                    Name = "Primary_Contact_Name",
                    Source = "Primary Contact|Name",
                    Description = $"Primary Contact {L10n.Strings.BookmarkContactName}",
                    Prefix = "Primary Contact"
                }
            };

            // This appends all 23 bookmarks in the order written, after any items the caller
            // already holds, including bookmarks from the transmittal builder if that ran first on
            // the same list.
            bookmarks.AddRange(tBookmarks);
            // Adding the template last completes the pair for this call. The caller must store
            // this instance together with its bookmarks so the shared reference becomes a stored
            // relationship.
            templates.Add(template);
        }
    }
}
