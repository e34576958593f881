/*
 * Builds one default proposal Word template for an organisation, plus its 49 bookmark definitions,
 * and appends them to two lists the caller supplies. The template object is created first so that
 * every bookmark can point at it. The bookmarks are gathered in a local list and copied into the
 * shared bookmark list, and only then is the template itself appended. Nothing is saved here:
 * apart from one security-level lookup through unitOfWork, the new objects exist only in the two
 * lists until other code stores them.
 */
namespace Bralario.Data.Concrete {
	public partial class WordTemplateRepository : Bralario.Data.Abstract.IWordTemplateRepository {
		/// <summary>
		/// Only appends to both lists and never clears or replaces them, so calling it twice for
		/// one organisation adds a second default proposal template and a second bookmark set, with
		/// no duplicate check. If the security-level lookup throws, or returns null so that reading
		/// Id throws, neither list has changed yet.
		/// </summary>
		private void CreateProposalTemplate(long organisationId, ref System.Collections.Generic.List<Bralario.Models.WordTemplate> templates, ref System.Collections.Generic.List<Bralario.Models.WordTemplateBookmark> bookmarks) {
			// The initializer sets no Id, so each bookmark links to this instance by object
			// reference. Versions starts at 0, with LatestVersion set to the local time of
			// creation. FileName is the localized summary name with ".docx" appended, so a name of
			// "Summary" gives "Summary.docx". DefaultName keeps [currentdate] and
			// [project.externalname] as literal text, and this method does not fill them in.
			// DefaultFolder is the localized proposal folder name after a single backslash.
			Bralario.Models.WordTemplate wordTemplate = new Bralario.Models.WordTemplate() {
				Name = Bralario.L10n.Strings.ProposalSummary,
				Description = Bralario.L10n.Strings.ProposalSummaryDescription,
				DocumentType = "proposal",
				SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
				Versions = 0,
				Active = true,
				OrganisationId = organisationId,
				IsDefault = true,
				FileName = string.Format("{0}{1}", Bralario.L10n.Strings.ProposalSummary, ".docx"),
				LatestVersion = System.DateTime.Now,
				DefaultName = "Proposal [currentdate] - [project.externalname]",
				DefaultFolder = "\\" + Bralario.L10n.Strings.ProjectFolderProposal
			};
			// Gathers the bookmarks in insertion order, which AddRange keeps when copying them
			// out. Every entry repeats the same OrganisationId and WordTemplate, so all of them
			// belong to this template and organisation.
			System.Collections.Generic.List<Bralario.Models.WordTemplateBookmark> list = new System.Collections.Generic.List<Bralario.Models.WordTemplateBookmark>();
			// The table bookmarks (this one, PROJECT_CONTACTS_TABLE and PROPOSAL_STAGES_TABLE) use
			// upper-case names with Name equal to Source, set no Prefix, and take fixed English
			// descriptions instead of localized strings.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "FEE_DETAILS_TABLE",
				Source = "FEE_DETAILS_TABLE",
				Description = "Fee Details"
			});
			// From here to Organisation_Website, the common bookmarks use the same text for Name
			// and Source, take localized descriptions and set no Prefix.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Current_Date",
				Source = "Current_Date",
				Description = Bralario.L10n.Strings.BookmarkCommonCurrentDate
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_ABN",
				Source = "Organisation_ABN",
				Description = Bralario.L10n.Strings.BookmarkCommonABN
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "PROJECT_CONTACTS_TABLE",
				Source = "PROJECT_CONTACTS_TABLE",
				Description = "Project Contacts"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "PROPOSAL_STAGES_TABLE",
				Source = "PROPOSAL_STAGES_TABLE",
				Description = "Proposal Stage Details"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Address",
				Source = "Organisation_Address",
				Description = Bralario.L10n.Strings.BookmarkCommonAddress
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Email",
				Source = "Organisation_Email",
				Description = Bralario.L10n.Strings.BookmarkCommonEmail
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Phone",
				Source = "Organisation_Phone",
				Description = Bralario.L10n.Strings.BookmarkCommonPhone
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Website",
				Source = "Organisation_Website",
				Description = Bralario.L10n.Strings.BookmarkCommonWebsite
			});
			// Name and Source differ here: the bookmark is named Project_External_Name but reads
			// the Project_Reference_Name source. Prefix "Project" matches the word placed before
			// the localized label, so Description reads "Project " plus that label.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_External_Name",
				Source = "Project_Reference_Name",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectReferenceName,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Number",
				Source = "Project_Number",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectNumber,
				Prefix = "Project"
			});
			// Name spells "of" in lower case while Source spells "Of"; each string is stored
			// exactly as written.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Scope_of_Work",
				Source = "Project_Scope_Of_Work",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectScopeOfWork,
				Prefix = "Project"
			});
			// Copies of Organisation_Name, numbered 2 to 9, all read the one Organisation_Name
			// source. Word requires bookmark names to be unique within a document, so each extra
			// placement of the same value needs its own numbered Name. Description gets a matching
			// " (n)" suffix so the copies can be told apart.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name2",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (2)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name3",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (3)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name4",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (4)"
			});
			// A pipe-separated Source holds a prefix before the "|" and a field name after it,
			// here "Current User" and "Job_Title". Prefix repeats the part before the pipe, as it
			// does for every pipe Source in this method.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Current_User_Job_Title",
				Source = "Current User|Job_Title",
				Description = "Current User " + Bralario.L10n.Strings.BookmarkStaffJobTitle,
				Prefix = "Current User"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Current_User_Name",
				Source = "Current User|Name",
				Description = "Current User " + Bralario.L10n.Strings.BookmarkStaffName,
				Prefix = "Current User"
			});
			// The Organisation_Name copies resume here at 5, after the Current User entries, so
			// list position does not follow the copy number.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name5",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (5)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name6",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (6)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name7",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (7)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name8",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (8)"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Organisation_Name9",
				Source = "Organisation_Name",
				Description = Bralario.L10n.Strings.BookmarkCommonName + " (9)"
			});
			// The second copies of Project_External_Name and Project_Number append 2 to the Name,
			// keep the unnumbered Source and add " (2)" to Description.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_External_Name2",
				Source = "Project_Reference_Name",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectReferenceName + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Number2",
				Source = "Project_Number",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectNumber + " (2)",
				Prefix = "Project"
			});
			// FEE_DETAILS_TABLE2 lets the fee table appear a second time in one document from the
			// same FEE_DETAILS_TABLE source.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "FEE_DETAILS_TABLE2",
				Source = "FEE_DETAILS_TABLE",
				Description = "Fee Details (2)"
			});
			// The six site fields, from Project_Site_Address_1 through Project_Site_Town, each
			// carry the "Project" prefix and a localized label, and each is repeated once below.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Address_1",
				Source = "Project_Site_Address_1",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteAddress1,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Address_2",
				Source = "Project_Site_Address_2",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteAddress2,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Country",
				Source = "Project_Site_Country",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteCountry,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Post_Code",
				Source = "Project_Site_Post_Code",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSitePostCode,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_State",
				Source = "Project_Site_State",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteState,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Town",
				Source = "Project_Site_Town",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteTown,
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Address_12",
				Source = "Project_Site_Address_1",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteAddress1 + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Address_22",
				Source = "Project_Site_Address_2",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteAddress2 + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Country2",
				Source = "Project_Site_Country",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteCountry + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Post_Code2",
				Source = "Project_Site_Post_Code",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSitePostCode + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_State2",
				Source = "Project_Site_State",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteState + " (2)",
				Prefix = "Project"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Site_Town2",
				Source = "Project_Site_Town",
				Description = "Project " + Bralario.L10n.Strings.BookmarkProjectSiteTown + " (2)",
				Prefix = "Project"
			});
			// From here the contact and staff bookmarks read pipe Sources, where Proposal Contact,
			// Project Manager or Proposal Attention comes before a field such as Name, Email,
			// Phone or First_Name.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Contact_Name",
				Source = "Proposal Contact|Name",
				Description = "Proposal Contact " + Bralario.L10n.Strings.BookmarkContactName,
				Prefix = "Proposal Contact"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Manager_Email",
				Source = "Project Manager|Email",
				Description = "Project Manager " + Bralario.L10n.Strings.BookmarkStaffEmail,
				Prefix = "Project Manager"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Manager_Name",
				Source = "Project Manager|Name",
				Description = "Project Manager " + Bralario.L10n.Strings.BookmarkStaffName,
				Prefix = "Project Manager"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Project_Manager_Phone",
				Source = "Project Manager|Phone",
				Description = "Project Manager " + Bralario.L10n.Strings.BookmarkStaffPhone,
				Prefix = "Project Manager"
			});
			// Proposal_Address sets Prefix "Proposal" but has a plain Source with no pipe, like
			// the Project entries.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Address",
				Source = "Proposal_Address",
				Description = "Proposal " + Bralario.L10n.Strings.BookmarkProposalAddress,
				Prefix = "Proposal"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Attention_First_Name",
				Source = "Proposal Attention|First_Name",
				Description = "Proposal Attention " + Bralario.L10n.Strings.BookmarkContactFirstName,
				Prefix = "Proposal Attention"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Attention_Name",
				Source = "Proposal Attention|Name",
				Description = "Proposal Attention " + Bralario.L10n.Strings.BookmarkContactName,
				Prefix = "Proposal Attention"
			});
			// The second and third copies of Proposal Contact|Name are not adjacent, with
			// Postal_Town between them; the Names Proposal_Contact_Name2 and
			// Proposal_Contact_Name3 keep them distinct.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Contact_Name2",
				Source = "Proposal Contact|Name",
				Description = "Proposal Contact " + Bralario.L10n.Strings.BookmarkContactName + " (2)",
				Prefix = "Proposal Contact"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Contact_Postal_Town",
				Source = "Proposal Contact|Postal_Town",
				Description = "Proposal Contact " + Bralario.L10n.Strings.BookmarkContactPostalTown,
				Prefix = "Proposal Contact"
			});
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Proposal_Contact_Name3",
				Source = "Proposal Contact|Name",
				Description = "Proposal Contact " + Bralario.L10n.Strings.BookmarkContactName + " (3)",
				Prefix = "Proposal Contact"
			});
			// The null-coalescing fallback makes Description empty when the localized
			// currency-code string is null, so this Description is never null; no other entry has
			// that guard. Prefix "Proposal" is set although Source has no pipe.
			list.Add(new Bralario.Models.WordTemplateBookmark {
				OrganisationId = organisationId,
				WordTemplate = wordTemplate,
				Name = "Currency_Code",
				Source = "Currency_Code",
				Description = Bralario.L10n.Strings.BookmarkCurrencyCode ?? "",
				Prefix = "Proposal"
			});
			// templateBookmarks refers to the same list object as list; it is not a copy.
			System.Collections.Generic.List<Bralario.Models.WordTemplateBookmark> templateBookmarks = list;
			// Bookmarks are appended before the template. Both lists receive references to the
			// same new objects, so each bookmark's WordTemplate is the very instance added to
			// templates on the next line.
			bookmarks.AddRange(templateBookmarks);
			// The template is appended last; since everything above only builds local objects, the
			// caller's lists change only in these final two calls.
			templates.Add(wordTemplate);
		}
	}
}
