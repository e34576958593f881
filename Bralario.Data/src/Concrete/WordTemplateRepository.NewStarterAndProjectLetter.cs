/*
 * Builds two default Word templates for one organisation: a staff new-starter details form and a
 * project letter, each with its list of bookmarks. Both methods follow the same path. They build a
 * WordTemplate in memory, then build bookmark objects that point back to it through the
 * WordTemplate property, then append both to lists the caller passes in. Nothing is saved here;
 * persistence is left to whoever owns the lists. Both methods read the security level through the
 * class's unitOfWork field, and neither depends on the other having run, so they can be called in
 * either order.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Adds one staff template and its 13 bookmarks to the caller's lists. The lists are only
        /// added to, never reassigned, so the caller's own list objects end up holding the new
        /// entries. Calling it twice for the same organisation adds a second, identical template
        /// with its own bookmark set, because nothing here checks for an existing one.
        /// </summary>
        private void CreateNewStarter(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // The security level lookup must yield a level, because its Id is read straight away;
            // if it fails, the method stops before either list is touched. FileName comes from the
            // localised name, so a name of "New starter" gives "New starter.docx". Versions starts
            // at 0 and LatestVersion takes local time. The square-bracket tokens in DefaultName
            // stay as literal text here. In the verbatim DefaultFolder string, the leading \\ is
            // two backslash characters, followed by the communications folder and then its forms
            // subfolder.
            var staffNewStarter = new WordTemplate
            {
                Name = Strings.StaffNewStarterDetails,
                Description = Strings.StaffNewStarterDetailsDescription,
                DocumentType = "staff",
                OrganisationId = organisationId,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                IsDefault = true,
                FileName = $"{Strings.StaffNewStarterDetails}.docx",
                LatestVersion = DateTime.Now,
                DefaultName = "[currentdate] - Staff details [staff.name]",
                DefaultFolder = $@"\\{Strings.StaffFolderCommunications}\{Strings.StaffFolderCommunicationsForms}"
            };
            // The bookmarks carry their template as an object reference rather than an Id, because
            // the template has no Id set at this point. The first six read organisation fields
            // through a plain Source with no pipe. The seven staff ones use the form
            // "Staff|Field", and their Prefix matches the text before the pipe.
            var newStarterBookmarks = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark
                {
                    // Each description falls back to "" when its localised string is null, so
                    // Description is never null. The staff descriptions below need no fallback:
                    // interpolating a null string yields empty text, so a null BookmarkStaffTitle
                    // gives "Staff ".
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter, Name = "Organisation_ABN",
                    Source = "Organisation_ABN",
                    Description = Strings.BookmarkCommonABN ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter, Name = "Organisation_Address",
                    Source = "Organisation_Address",
                    Description = Strings.BookmarkCommonAddress ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter, Name = "Organisation_Email",
                    Source = "Organisation_Email",
                    Description = Strings.BookmarkCommonEmail ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter, Name = "Organisation_Name",
                    Source = "Organisation_Name",
                    Description = Strings.BookmarkCommonName ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter, Name = "Organisation_Phone",
                    Source = "Organisation_Phone",
                    Description = Strings.BookmarkCommonPhone ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Organisation_Website",
                    Source = "Organisation_Website",
                    Description = Strings.BookmarkCommonWebsite ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_First_Name",
                    Source = "Staff|First_Name",
                    Description = $"Staff {Strings.BookmarkStaffFirstName}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Last_Name",
                    Source = "Staff|Last_Name",
                    Description = $"Staff {Strings.BookmarkStaffLastName}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Title",
                    Source = "Staff|Title",
                    Description = $"Staff {Strings.BookmarkStaffTitle}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Mobile",
                    Source = "Staff|Mobile",
                    Description = $"Staff {Strings.BookmarkStaffMobile}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Phone",
                    Source = "Staff|Phone",
                    Description = $"Staff {Strings.BookmarkStaffPhone}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Address",
                    Source = "Staff|Address",
                    Description = $"Staff {Strings.BookmarkStaffAddress}",
                    Prefix = "Staff"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = staffNewStarter,
                    Name = "Staff_Postal_Address",
                    Source = "Staff|Postal_Address",
                    Description = $"Staff {Strings.BookmarkStaffPostalAddress}",
                    Prefix = "Staff"
                }
            };

            // The shared list can already hold bookmarks for other templates. These are told apart
            // only by their WordTemplate reference, so that reference must stay set.
            bookmarks.AddRange(newStarterBookmarks);
            // The template is added after its bookmarks. The order does not matter to the lists,
            // since each bookmark already refers to this object.
            templates.Add(staffNewStarter);
        }

        /// <summary>
        /// Adds one project letter template and its 19 bookmarks to the caller's lists, using the
        /// same steps as CreateNewStarter. This set has no staff fields. Instead it mixes
        /// organisation fields, the current date, the current user, project fields and two
        /// attention-to contacts.
        /// </summary>
        private void CreateProjectLetter(long organisationId, ref List<WordTemplate> templates,
            ref List<WordTemplateBookmark> bookmarks)
        {
            // Built like the staff template, except DocumentType is "letter" and the file name
            // comes from the letter's localised name. DefaultFolder begins with a single backslash
            // rather than two, followed by the project documentation folder. The security level is
            // looked up again here, so this method makes its own call instead of reusing the one
            // made for the staff template.
            var letterProject = new WordTemplate
            {
                Name = Strings.LetterProject,
                Description = Strings.LetterProjectDescription,
                DocumentType = "letter",
                OrganisationId = organisationId,
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                IsDefault = true,
                FileName = $"{Strings.LetterProject}.docx",
                LatestVersion = DateTime.Now,
                DefaultName = "[currentdate] - [project.name] letter",
                DefaultFolder = $@"\{Strings.ProjectFolderDocumentation}"
            };
            // Name and Source are separate fields and need not match. Organisation_Name,
            // Organisation_Name2 and Organisation_Name3 all share the Source "Organisation_Name".
            // Word bookmark names must be unique within a document, so putting the organisation
            // name in three places needs three names. Project_External_Name reads from the Source
            // "Project_Reference_Name". Where a Source holds a pipe, as in "Current User|Email" or
            // "Attention To|First_Name", the Prefix equals the text before the pipe. The two
            // project bookmarks carry the Prefix "Project" even though their Sources have no pipe.
            var addContractBookmars = new List<WordTemplateBookmark>
            {
                new WordTemplateBookmark
                {
                    // Single-value bookmarks fall back to an empty description when the localised
                    // string is null. The numbered name copies use interpolation instead, so a
                    // null BookmarkCommonName gives " (2)" and " (3)" rather than empty text. That
                    // still leaves them distinguishable in a list of descriptions.
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_ABN",
                    Source = "Organisation_ABN",
                    Description = Strings.BookmarkCommonABN ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Address",
                    Source = "Organisation_Address",
                    Description = Strings.BookmarkCommonAddress ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Current_Date",
                    Source = "Current_Date",
                    Description = Strings.BookmarkCommonCurrentDate ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Email",
                    Source = "Organisation_Email",
                    Description = Strings.BookmarkCommonEmail ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Name",
                    Source = "Organisation_Name",
                    Description = Strings.BookmarkCommonName ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Name2",
                    Source = "Organisation_Name",
                    Description = $"{Strings.BookmarkCommonName} (2)"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Name3",
                    Source = "Organisation_Name",
                    Description = $"{Strings.BookmarkCommonName} (3)"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject, Name = "Organisation_Phone",
                    Source = "Organisation_Phone",
                    Description = Strings.BookmarkCommonPhone ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Organisation_Website",
                    Source = "Organisation_Website",
                    Description = Strings.BookmarkCommonWebsite ?? ""
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Current_User_Name",
                    Source = "Current User|Name",
                    Description = $"Current User {Strings.BookmarkStaffName}",
                    Prefix = "Current User"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Current_User_Job_Title",
                    Source = "Current User|Job_Title",
                    Description = $"Current User {Strings.BookmarkStaffJobTitle}",
                    Prefix = "Current User"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Current_User_Phone",
                    Source = "Current User|Phone",
                    Description = $"Current User {Strings.BookmarkStaffPhone}",
                    Prefix = "Current User"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Current_User_Email",
                    Source = "Current User|Email",
                    Description = $"Current User {Strings.BookmarkStaffEmail}",
                    Prefix = "Current User"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Project_Number",
                    Source = "Project_Number",
                    Description = $"Project {Strings.BookmarkProjectNumber}",
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Project_External_Name",
                    Source = "Project_Reference_Name",
                    Description = $"Project {Strings.BookmarkProjectReferenceName}",
                    Prefix = "Project"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Attention_To_Parent_Contact_Name",
                    Source = "Attention To Parent Contact|Name",
                    Description = $"Attention To Parent Contact {Strings.BookmarkContactName}",
                    Prefix = "Attention To Parent Contact"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "AttentionTo_Parent_Contact_Postal_Add",
                    Source = "Attention To Parent Contact|Postal_Address",
                    Description = $"Attention To Parent Contact {Strings.BookmarkContactPostalAddress}",
                    Prefix = "Attention To Parent Contact"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Attention_To_Name",
                    Source = "Attention To|Name",
                    Description = $"Attention To {Strings.BookmarkContactName}",
                    Prefix = "Attention To"
                },
                new WordTemplateBookmark
                {
                    OrganisationId = organisationId,
                    WordTemplate = letterProject,
                    Name = "Attention_To_First_Name",
                    Source = "Attention To|First_Name",
                    Description = $"Attention To {Strings.BookmarkContactFirstName}",
                    Prefix = "Attention To"
                }
            };
            // Appends the 19 letter bookmarks to the same shared list that may already hold the
            // staff bookmarks. Each one stays linked only to letterProject through its reference.
            bookmarks.AddRange(addContractBookmars);
            // Appending the template last means the caller's list order is template-independent
            // for bookmarks. Any consumer must pair bookmarks with templates by reference, not by
            // position.
            templates.Add(letterProject);
        }
    }
}
