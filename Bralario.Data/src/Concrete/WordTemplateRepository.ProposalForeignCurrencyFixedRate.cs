/*
 * Builds one Word template for proposals in a foreign currency at a fixed rate, together with the
 * bookmarks that tie named places in the document to data sources. It hands both back by appending
 * them to lists the caller owns. The template object is built first, then every bookmark is
 * created pointing at that same object and gathered in a local list. Only at the very end are the
 * bookmarks appended to the caller's bookmark list and the template to the caller's template list.
 * Nothing here writes to a database; the only data lookup is the security level read through the
 * class's unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using Bralario.Data.Abstract;
using Bralario.Models;


namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        #region CreateProposalTemplateForeignCurrencyFixedRate
        /// <summary>
        /// Appends exactly one template and its bookmarks to the two lists passed in, and returns
        /// nothing else. Both lists are reference types, and the method only calls Add and AddRange
        /// on them and never assigns new lists, so the caller sees the new entries in the lists it
        /// passed. Nothing already in either list is read, removed or checked, so calling this
        /// twice for the same organisation adds a second, separate template with its own full set
        /// of bookmarks.
        /// </summary>
        private void CreateProposalTemplateForeignCurrencyFixedRate(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // SecurityLevelId comes from the security level returned for the organisation; if that
            // lookup yields null, reading Id throws here, before either caller list has been
            // touched. Versions starts at 0 and LatestVersion takes the local clock time at the
            // moment of the call. FileName is the localized template name followed by ".docx", so
            // a name of "Summary" gives "Summary.docx". DefaultFolder puts a backslash before the
            // localized folder name, so "Proposal" becomes "\Proposal". DefaultName keeps the
            // bracketed tokens [currentdate] and [project.externalname] as literal text.
            var template = new WordTemplate
            {
                Name = L10n.Strings.ProposalSummaryForeignCurrencyFixedRate,
                Description = L10n.Strings.ProposalSummaryDescriptionForeignCurrencyFixedRate,
                DocumentType = "proposal",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                OrganisationId = organisationId,
                Versions = 0,
                IsDefault = false,
                Active = true,
                FileName = string.Format("{0}{1}", L10n.Strings.ProposalSummaryForeignCurrencyFixedRate, ".docx"),
                LatestVersion = DateTime.Now,
                DefaultName = "Proposal with foreign currency fixed rate [currentdate] - [project.externalname]",
                DefaultFolder = @"\" + L10n.Strings.ProjectFolderProposal
            };

            // Add the bookmarks to the template
            var wordTemplateBookmarks = new List<WordTemplateBookmark>();
            // Each bookmark holds the template object itself in WordTemplate rather than a key
            // value, so with Entity Framework the link between bookmark and template is made when
            // both are saved together. Name is the bookmark as it appears in the Word document,
            // and Source is the data it is filled from; the two are often identical but need not
            // be. The table bookmarks such as this one carry no Prefix.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "FEE_DETAILS_TABLE",
                Source = @"FEE_DETAILS_TABLE",
                Description = "Fee Details",
            });
            // The current date and the organisation fields that follow have no Prefix and take
            // their Description straight from the localized common bookmark strings.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Current_Date",
                Source = @"Current_Date",
                Description = L10n.Strings.BookmarkCommonCurrentDate,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_ABN",
                Source = @"Organisation_ABN",
                Description = L10n.Strings.BookmarkCommonABN,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName,
            });
            // Project contacts and proposal stages are table sources, named in capitals like the
            // fee details table, as opposed to the single-value fields around them.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "PROJECT_CONTACTS_TABLE",
                Source = @"PROJECT_CONTACTS_TABLE",
                Description = "Project Contacts",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "PROPOSAL_STAGES_TABLE",
                Source = @"PROPOSAL_STAGES_TABLE",
                Description = "Proposal Stage Details",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Address",
                Source = @"Organisation_Address",
                Description = L10n.Strings.BookmarkCommonAddress,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Email",
                Source = @"Organisation_Email",
                Description = L10n.Strings.BookmarkCommonEmail,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Phone",
                Source = @"Organisation_Phone",
                Description = L10n.Strings.BookmarkCommonPhone,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Website",
                Source = @"Organisation_Website",
                Description = L10n.Strings.BookmarkCommonWebsite,
            });
            // Here Name and Source differ: the bookmark called Project_External_Name is filled
            // from Project_Reference_Name. Project fields carry the Prefix "Project", and their
            // Description starts with the same word followed by the localized label.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_External_Name",
                Source = "Project_Reference_Name",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectReferenceName,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Number",
                Source = @"Project_Number",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectNumber,
            });
            // The Source for this bookmark spells "Of" with a capital letter while the Name uses
            // "of", so the two strings are not equal even though they differ only by case.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Scope_of_Work",
                Source = @"Project_Scope_Of_Work",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectScopeOfWork,
            });
            // Organisation_Name2 to Organisation_Name9 all read the same Organisation_Name source.
            // A Word bookmark name can appear only once in a document, so each further place that
            // shows the same value needs its own numbered Name. The " (n)" added to the
            // Description tells the copies apart in a list, for example " (2)" here.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name2",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name3",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (3)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name4",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (4)",
            });
            // When Source has the form "group|field", the text before the pipe matches the Prefix;
            // here "Current User|Job_Title" goes with the Prefix "Current User". Every pipe-style
            // source in this method follows this pattern.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Current_User_Job_Title",
                Source = @"Current User|Job_Title",
                Prefix = "Current User",
                Description = "Current User " + L10n.Strings.BookmarkStaffJobTitle,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Current_User_Name",
                Source = @"Current User|Name",
                Prefix = "Current User",
                Description = "Current User " + L10n.Strings.BookmarkStaffName,
            });
            // The numbered organisation name copies carry on from (5) to (9) after the two current
            // user bookmarks; where an entry sits in the list does not change its number.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name5",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (5)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name6",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (6)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name7",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (7)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name8",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (8)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Organisation_Name9",
                Source = @"Organisation_Name",
                Description = L10n.Strings.BookmarkCommonName + " (9)",
            });
            // This second copy of the project reference name keeps the Prefix and adds " (2)" to
            // the Description, which is the same pattern used for the numbered organisation
            // copies.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_External_Name2",
                Source = @"Project_Reference_Name",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectReferenceName + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Number2",
                Source = @"Project_Number",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectNumber + " (2)",
            });
            // A second fee details table bookmark reads the same FEE_DETAILS_TABLE source, so the
            // document can show the table in two places.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "FEE_DETAILS_TABLE2",
                Source = @"FEE_DETAILS_TABLE",
                Description = "Fee Details (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Address_1",
                Source = @"Project_Site_Address_1",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteAddress1,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Address_2",
                Source = @"Project_Site_Address_2",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteAddress2,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Country",
                Source = @"Project_Site_Country",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteCountry,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Post_Code",
                Source = @"Project_Site_Post_Code",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSitePostCode,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_State",
                Source = @"Project_Site_State",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteState,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Town",
                Source = @"Project_Site_Town",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteTown,
            });
            // The suffix 2 is appended to the existing Name, so Project_Site_Address_12 is the
            // second copy of Project_Site_Address_1 and not a twelfth address line. In the same
            // way, Project_Site_Address_22 is the second copy of Project_Site_Address_2. The
            // Source field shows which value is read.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Address_12",
                Source = @"Project_Site_Address_1",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteAddress1 + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Address_22",
                Source = @"Project_Site_Address_2",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteAddress2 + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Country2",
                Source = @"Project_Site_Country",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteCountry + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Post_Code2",
                Source = @"Project_Site_Post_Code",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSitePostCode + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_State2",
                Source = @"Project_Site_State",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteState + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Site_Town2",
                Source = @"Project_Site_Town",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectSiteTown + " (2)",
            });
            // Proposal contact fields use the "Proposal Contact|field" source form with the
            // matching Prefix. Further on, Proposal_Contact_Name2 and Proposal_Contact_Name3 read
            // this same source again.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Contact_Name",
                Source = @"Proposal Contact|Name",
                Prefix = "Proposal Contact",
                Description = "Proposal Contact " + L10n.Strings.BookmarkContactName,
            });
            // The project manager fields follow the same group form, with Prefix "Project Manager"
            // and the email, name and phone fields after the pipe.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Manager_Email",
                Source = @"Project Manager|Email",
                Prefix = "Project Manager",
                Description = "Project Manager " + L10n.Strings.BookmarkStaffEmail,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Manager_Name",
                Source = @"Project Manager|Name",
                Prefix = "Project Manager",
                Description = "Project Manager " + L10n.Strings.BookmarkStaffName,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Project_Manager_Phone",
                Source = @"Project Manager|Phone",
                Prefix = "Project Manager",
                Description = "Project Manager " + L10n.Strings.BookmarkStaffPhone,
            });
            // Proposal_Address is a plain source with no pipe even though its Prefix is
            // "Proposal". The attention fields that follow use the "Proposal Attention|field" form
            // instead.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Address",
                Source = @"Proposal_Address",
                Prefix = "Proposal",
                Description = "Proposal " + L10n.Strings.BookmarkProposalAddress,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Attention_First_Name",
                Source = @"Proposal Attention|First_Name",
                Prefix = "Proposal Attention",
                Description = "Proposal Attention " + L10n.Strings.BookmarkContactFirstName,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Attention_Name",
                Source = @"Proposal Attention|Name",
                Prefix = "Proposal Attention",
                Description = "Proposal Attention " + L10n.Strings.BookmarkContactName,
            });
            // This repeat is listed after other proposal bookmarks, not next to the first contact
            // name; the trailing (2) in Name and Description is what marks it as a copy.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Contact_Name2",
                Source = @"Proposal Contact|Name",
                Prefix = "Proposal Contact",
                Description = "Proposal Contact " + L10n.Strings.BookmarkContactName + " (2)",
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Contact_Postal_Town",
                Source = @"Proposal Contact|Postal_Town",
                Prefix = "Proposal Contact",
                Description = "Proposal Contact " + L10n.Strings.BookmarkContactPostalTown,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Proposal_Contact_Name3",
                Source = @"Proposal Contact|Name",
                Prefix = "Proposal Contact",
                Description = "Proposal Contact " + L10n.Strings.BookmarkContactName + " (3)",
            });
            // Unlike most bookmarks, the Description here is a fixed text that does not start with
            // its Prefix "Proposal Currency Code", and the Prefix is set after the Description.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Currency_Code",
                Source = @"Currency_Code",
                Description = "Currency Code",
                Prefix = "Proposal Currency Code"
            });
            // These Names are shortened to "Prj" while their Source keeps the full
            // "Project_Currency_Code_Foreign_Currency", so a lookup by Name and a lookup by Source
            // do not use the same text.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Prj_Currency_Code_Foreign_Currency",
                Source = @"Project_Currency_Code_Foreign_Currency",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectCurrencyCodeForeignCurrency,
            });
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Prj_Currency_Code_Foreign_Currency2",
                Source = @"Project_Currency_Code_Foreign_Currency",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectCurrencyCodeForeignCurrency + " (2)",
            });
            // The foreign currency rate bookmark is the last one built, and only a single copy of
            // it exists, unlike the currency code just above, which has two.
            wordTemplateBookmarks.Add(new WordTemplateBookmark
            {
                OrganisationId = organisationId,
                WordTemplate = template,
                Name = "Prj_Currency_Rate_Foreign_Currency",
                Source = @"Project_Currency_Rate_Foreign_Currency",
                Prefix = "Project",
                Description = "Project " + L10n.Strings.BookmarkProjectCurrencyRateForeignCurrency,
            });
            // The caller's bookmark list is changed only here, after every bookmark has been
            // built. Any exception raised while building leaves that list as it was, and the
            // bookmarks keep the order in which they were added above.
            bookmarks.AddRange(wordTemplateBookmarks);

            // The template is appended last. As a result, after the call the bookmark list already
            // holds entries that point at a template which the template list now also contains.
            templates.Add(template);
        }
        #endregion
    }
}
