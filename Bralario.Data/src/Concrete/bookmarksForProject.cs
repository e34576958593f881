/*
 * Supplies the project-level bookmarks for Word templates. Available lists the bookmarks a project
 * template may use, GetBookmarkValue turns one bookmark into text or a filled table, and
 * GetTableLayout gives the default layouts of the four project tables. A lookup tries the
 * base-class bookmarks first, then the project's own fields, then staff, office, contact and
 * custom-field helpers in a fixed order, setting each helper's Prefix just before it is called. A
 * table bookmark takes its layout from the tables dictionary by bookmark Id, and BuildTable fills
 * it with a header, one details section per contact, note, stage or invoice, and a footer. Every
 * placeholder cell in those sections is expanded by GetTableBookmarkValue, which reads the row
 * object passed for that section and formats amounts with N2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Project bookmark provider built on bookmarksBase, from which it inherits AddBookmark,
    /// AddBookmarkNoPrefix, Merge, the organisation-level GetBookmarkValue and the section and cell
    /// helpers used by the table builders. It declares no fields of its own. The helper instances
    /// it needs are created inside each call and configured through their Prefix, so separate calls
    /// share no helper state.
    /// </summary>
    public class bookmarksForProject : bookmarksBase
    {
        /// <summary>
        /// Sets the inherited Prefix to "Project". Every other bookmarks instance in this file is
        /// also given its own Prefix right after it is built, so Prefix is the per-instance setting
        /// that tells one role from another.
        /// </summary>
        public bookmarksForProject()
        {
            this.Prefix = "Project";
        }

        /// <summary>
        /// Builds the whole list of bookmarks a project template can offer: the base list, the
        /// project fields, the bookmarks of helper classes under role prefixes, then custom fields
        /// and tables when allowed. Entries are added in that order, so the list order follows the
        /// steps below. customFieldsRead is passed on to every helper, and it also decides whether
        /// the project custom-field group is merged at all.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            // The base list is requested without tables. Table bookmarks are added once, at the
            // end, only when includeTables is set.
            var result = base.Available(organisationId, customFieldsRead, false);

            // Each call pairs a Source key with a localised label from Strings. Every key listed
            // here has a matching case in GetBookmarkValue's switch. A key added here without such
            // a case would fall through to the role helpers there instead.
            AddBookmark(result, "Project_Title", Strings.BookmarkProjectTitle);
            AddBookmark(result, "Project_Number", Strings.BookmarkProjectNumber);
            AddBookmark(result, "Project_Reference_Name", Strings.BookmarkProjectReferenceName);
            AddBookmark(result, "Project_Client_Reference_Number", Strings.BookmarkProjectClientReferenceNumber);
            AddBookmark(result, "Project_Scope_Of_Work", Strings.BookmarkProjectScopeOfWork);
            AddBookmark(result, "Project_Status", Strings.BookmarkProjectStatus);
            AddBookmark(result, "Project_Site_Address", Strings.BookmarkProjectSiteAddress);
            AddBookmark(result, "Project_Site_Address_1", Strings.BookmarkProjectSiteAddress1);
            AddBookmark(result, "Project_Site_Address_2", Strings.BookmarkProjectSiteAddress2);
            AddBookmark(result, "Project_Site_Town", Strings.BookmarkProjectSiteTown);
            AddBookmark(result, "Project_Site_State", Strings.BookmarkProjectSiteState);
            AddBookmark(result, "Project_Site_Post_Code", Strings.BookmarkProjectSitePostCode);
            AddBookmark(result, "Project_Site_Country", Strings.BookmarkProjectSiteCountry);
            AddBookmark(result, "Project_Site_Latitude", Strings.BookmarkProjectSiteLatitude);
            AddBookmark(result, "Project_Site_Longitude", Strings.BookmarkProjectSiteLongitude);
            // The Project_Currency_* entries and the *_Foreign_Currency entries further down both
            // read project.Currency and project.ExchangeRate in GetBookmarkValue. The
            // Project_Base_Currency_* entries read the defaultCurrency argument instead.
            AddBookmark(result, "Project_Currency_Code", Strings.BookmarkProjectCurrencyCode);
            AddBookmark(result, "Project_Currency_Description", Strings.BookmarkProjectCurrencyDescription);
            AddBookmark(result, "Project_Currency_Rate", Strings.BookmarkProjectCurrencyRate);
            AddBookmark(result, "Project_Currency_Symbol", Strings.BookmarkProjectCurrencySymbol);
            // The three forms of each date differ only in formatting: short date, "d MMM yyyy" and
            // long date. All three use the current culture, after conversion to the current user's
            // timezone where that succeeds.
            AddBookmark(result, "Project_Start_Date", Strings.BookmarkProjectStartDate);
            AddBookmark(result, "Project_Start_Date_DMMMYYYY", Strings.BookmarkProjectStartDateDMMMYYYY);
            AddBookmark(result, "Project_Start_Date_Long", Strings.BookmarkProjectStartDateLong);
            AddBookmark(result, "Project_End_Date", Strings.BookmarkProjectEndDate);
            AddBookmark(result, "Project_End_Date_DMMMYYYY", Strings.BookmarkProjectEndDateDMMMYYYY);
            AddBookmark(result, "Project_End_Date_Long", Strings.BookmarkProjectEndDateLong);
            AddBookmark(result, "Project_Project_Type", Strings.BookmarkProjectProjectType);
            AddBookmark(result, "Project_Currency_Code_Foreign_Currency", Strings.BookmarkProjectCurrencyCodeForeignCurrency);
            AddBookmark(result, "Project_Currency_Description_Foreign_Currency", Strings.BookmarkProjectCurrencyDescriptionForeignCurrency);
            AddBookmark(result, "Project_Currency_Rate_Foreign_Currency", Strings.BookmarkProjectCurrencyRateForeignCurrency);
            AddBookmark(result, "Project_Currency_Symbol_Foreign_Currency", Strings.BookmarkProjectCurrencySymbolForeignCurrency);
            AddBookmark(result, "Project_Base_Currency_Code", Strings.BookmarkProjectBaseCurrencyCode);
            AddBookmark(result, "Project_Base_Currency_Description", Strings.BookmarkProjectBaseCurrencyDescription);
            AddBookmark(result, "Project_Base_Currency_Symbol", Strings.BookmarkProjectBaseCurrencySymbol);


            // Each staff role gets its own helper instance. Its Prefix and ShowRemuneration are
            // assigned before its Available call, so that call runs with those settings.
            bookmarksForStaff staffBookmarks1 = new bookmarksForStaff();
            staffBookmarks1.Prefix = "Current User";
            staffBookmarks1.ShowRemuneration = false;
            // Merge adds the helper's list into result. The helper is called with includeTables
            // false, so only this class's own table bookmarks can appear in the final list.
            Merge(result, staffBookmarks1.Available(organisationId, customFieldsRead, false));

            bookmarksForStaff staffBookmarks2 = new bookmarksForStaff();
            staffBookmarks2.Prefix = "Project Manager";
            staffBookmarks2.ShowRemuneration = false;
            Merge(result, staffBookmarks2.Available(organisationId, customFieldsRead, false));

            // The office role is listed under "Project Office". GetBookmarkValue fills these
            // bookmarks from project.Office.
            bookmarksForOffice officeBookmarks = new bookmarksForOffice();
            officeBookmarks.Prefix = "Project Office";
            Merge(result, officeBookmarks.Available(organisationId, customFieldsRead,false));


            // One contact helper serves four roles. Each Merge adds the list produced under the
            // Prefix in force at that moment, so Prefix has to be set before each Available call.
            // GetBookmarkValue fills Primary Contact and Primary Personnel from the first primary
            // project contact, and the two invoice roles from the chosen invoice contact.
            bookmarksForContact contactBookmarks = new bookmarksForContact();
            contactBookmarks.Prefix = "Primary Contact";
            Merge(result, contactBookmarks.Available(organisationId, customFieldsRead, false));

            // The same contactBookmarks instance is reused, and IncludeParentContactDetails stays
            // false after this line. It therefore also applies to the "Invoice Contact" prefix
            // below, because it is never set back to true.
            contactBookmarks.Prefix = "Primary Personnel";
            contactBookmarks.IncludeParentContactDetails = false;
            Merge(result, contactBookmarks.Available(organisationId, customFieldsRead, false));

            contactBookmarks.Prefix = "Invoice Contact";
            Merge(result, contactBookmarks.Available(organisationId, customFieldsRead, false));

            contactBookmarks.Prefix = "Invoice Personnel";
            contactBookmarks.IncludeParentContactDetails = false;
            Merge(result, contactBookmarks.Available(organisationId, customFieldsRead, false));

            // Without read access to custom fields, no custom-field bookmarks are listed.
            // GetBookmarkValue has no such flag and still tests every source for the "Project
            // Custom Fields" prefix.
            if (customFieldsRead)
            {
                bookmarksForCustomFields customBookmarks = new bookmarksForCustomFields();
                customBookmarks.Prefix = "Project Custom Fields";
                // The argument 1 picks the custom-field group for this entity. Its meaning is
                // defined by bookmarksForCustomFields.
                Merge(result, customBookmarks.Available(organisationId, 1));
            }

            // The table bookmarks carry no prefix. Their Source values are the same upper-case
            // keys that GetBookmarkValue and GetTableLayout switch on, for example
            // "PROJECT_NOTES_TABLE".
            if (includeTables)
            {
                AddBookmarkNoPrefix(result, "PROJECT_NOTES_TABLE", "Project Notes");
                AddBookmarkNoPrefix(result, "WORK_BREAKDOWN_OVERVIEW_TABLE", "Work breakdown overview");
                AddBookmarkNoPrefix(result, "PROJECT_STATEMENT_TABLE", "Project statement");
                AddBookmarkNoPrefix(result, "PROJECT_CONTACTS_TABLE", "Project Contacts");
            }

            return result;
        }

        /// <summary>
        /// Resolves one template bookmark to a WordTemplateBookmarkResult. It sets WasFound and
        /// either Value or, for tables, IsTable and Table. tables maps a bookmark Id to the layout
        /// saved for it, attentionTo is read only for sources that start with "Attention To", and
        /// defaultCurrency feeds every base-currency bookmark. The search stops at the first lookup
        /// that reports a match.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Project project, WordTemplateBookmark wordTemplateBookmark, Contact currentUser,
            SecurityMatrix securityMatrix,Dictionary<long, WordTable> tables, Contact attentionTo, Currency defaultCurrency)
        {
            // Base-class bookmarks (organisation level) are tried first. A project bookmark with
            // the same Source could never override them.
            var result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix, null);
            if (result.WasFound) return result;

            // With no project, only base-class bookmarks can resolve, and the not-found result is
            // returned as is.
            if (project == null) return result;
            // Sources are matched by exact, case-sensitive string comparison. Unlike the table
            // cells, nothing is upper-cased here, so "project_title" would reach none of these
            // cases.
            switch(wordTemplateBookmark.Source)
            {
                case "Project_Title":
                    result.WasFound = true;
                    // Each case sets WasFound before reading the project. A text field stored as
                    // null therefore still counts as found, with a null Value.
                    result.Value = project.Name;
                    break;
                case "Project_Number":
                    result.WasFound = true;
                    result.Value = project.Number;
                    break;
                case "Project_Reference_Name":
                    result.WasFound = true;
                    result.Value = project.ReferenceName;
                    break;
                case "Project_Client_Reference_Number":
                    result.WasFound = true;
                    result.Value = project.ClientRefNumber;
                    break;
                case "Project_Scope_Of_Work":
                    result.WasFound = true;
                    result.Value = project.Scope;
                    break;
                case "Project_Status":
                    result.WasFound = true;
                    result.Value = project.Status.Name;
                    break;
                case "Project_Site_Address":
                    result.WasFound = true;
                    // Project_Site_Address uses the address's Formatted text. The numbered-line,
                    // town, state, post code and country bookmarks each read one field of the same
                    // project.Address.
                    result.Value = project.Address.Formatted;
                    break;
                case "Project_Site_Address_1":
                    result.WasFound = true;
                    result.Value = project.Address.Address1;
                    break;
                case "Project_Site_Address_2":
                    result.WasFound = true;
                    result.Value = project.Address.Address2;
                    break;
                case "Project_Site_Town":
                    result.WasFound = true;
                    result.Value = project.Address.Town;
                    break;
                case "Project_Site_State":
                    result.WasFound = true;
                    result.Value = project.Address.State;
                    break;
                case "Project_Site_Post_Code":
                    result.WasFound = true;
                    result.Value = project.Address.ZipCode;
                    break;
                case "Project_Site_Country":
                    result.WasFound = true;
                    result.Value = project.Address.Country;
                    break;
                case "Project_Site_Latitude":
                    result.WasFound = true;
                    // Latitude and Longitude are converted with ToString() and no format string,
                    // so the digits and the decimal separator follow the type's default formatting
                    // under the current culture.
                    result.Value = project.Address.Latitude.ToString();
                    break;
                case "Project_Site_Longitude":
                    result.WasFound = true;
                    result.Value = project.Address.Longitude.ToString();
                    break;

                // Currency_* sources are resolved here but are not listed by Available. The plain
                // forms use the base currency, and the _Foreign_Currency forms use the project
                // currency.
                case "Currency_Code":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Code;
                    break;
                case "Currency_Code_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.Currency.Code;
                    break;
                // Project_Currency_Code and Project_Currency_Code_Foreign_Currency give the same
                // text, because both read project.Currency.Code. The Description, Rate and Symbol
                // pairs below behave the same way.
                case "Project_Currency_Code":
                    result.WasFound = true;
                    result.Value = project.Currency.Code;
                    break;
                case "Project_Currency_Description":
                    result.WasFound = true;
                    result.Value = project.Currency.Description;
                    break;
                case "Project_Currency_Rate":
                    result.WasFound = true;
                    // "N2" formats the rate with group separators and two decimals under the
                    // current culture. A rate of 1.23456 becomes "1.23".
                    result.Value = project.ExchangeRate.ToString("N2");
                    break;
                case "Project_Currency_Symbol":
                    result.WasFound = true;
                    result.Value = project.Currency.Symbol;
                    break;
                case "Project_Currency_Code_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.Currency.Code;
                    break;
                case "Project_Currency_Description_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.Currency.Description;
                    break;
                case "Project_Currency_Rate_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.ExchangeRate.ToString("N2");
                    break;
                case "Project_Currency_Symbol_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.Currency.Symbol;
                    break;
                // The Project_Base_Currency_* cases read defaultCurrency. Their output therefore
                // differs from the Project_Currency_* values whenever project.Currency is not the
                // default currency.
                case "Project_Base_Currency_Code":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Code;
                    break;
                case "Project_Base_Currency_Description":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Description;
                    break;
                case "Project_Base_Currency_Symbol":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Symbol;
                    break;
                case "Currency_Symbol":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Symbol;
                    break;
                case "Currency_Symbol_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = project.Currency.Symbol;
                    break;
                // A null StartDate gives an empty string, and the bookmark still counts as found.
                case "Project_Start_Date":
                    result.WasFound = true;
                    if(project.StartDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        // The dates are shown in the current user's timezone. If currentUser is
                        // null or the conversion throws, the raw stored date is used instead.
                        result.Value = project.StartDate.Value.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                    }
                    catch (Exception)
                    {
                        result.Value = project.StartDate.Value.ToShortDateString();
                    }
                    break;
                // The "d MMM yyyy" pattern writes the day without a leading zero, the culture's
                // abbreviated month name and a four-digit year, separated by spaces.
                case "Project_Start_Date_DMMMYYYY":
                    result.WasFound = true;
                    if (project.StartDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        result.Value = project.StartDate.Value.AsLocalTime(currentUser.TimezoneId).ToString("d MMM yyyy");
                    }
                    catch (Exception)
                    {
                        result.Value = project.StartDate.Value.ToString("d MMM yyyy");
                    }
                    break;
                // ToLongDateString uses the current culture's long date pattern, both for the
                // converted date and for the fallback.
                case "Project_Start_Date_Long":
                    result.WasFound = true;
                    if (project.StartDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        result.Value = project.StartDate.Value.AsLocalTime(currentUser.TimezoneId).ToLongDateString();
                    }
                    catch (Exception)
                    {
                        result.Value = project.StartDate.Value.ToLongDateString();
                    }
                    break;
                // The three end-date cases mirror the start-date ones, reading EndDate instead of
                // StartDate. The two groups stay alike only as long as both are edited together.
                case "Project_End_Date":
                    result.WasFound = true;
                    if (project.EndDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        result.Value = project.EndDate.Value.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                    }
                    catch (Exception)
                    {
                        result.Value = project.EndDate.Value.ToShortDateString();
                    }
                    break;
                case "Project_End_Date_DMMMYYYY":
                    result.WasFound = true;
                    if (project.EndDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        result.Value = project.EndDate.Value.AsLocalTime(currentUser.TimezoneId).ToString("d MMM yyyy");
                    }
                    catch (Exception)
                    {
                        result.Value = project.EndDate.Value.ToString("d MMM yyyy");
                    }
                    break;
                case "Project_End_Date_Long":
                    result.WasFound = true;
                    if (project.EndDate == null)
                    {
                        result.Value = "";
                        break;
                    }
                    try
                    {
                        result.Value = project.EndDate.Value.AsLocalTime(currentUser.TimezoneId).ToLongDateString();
                    }
                    catch (Exception)
                    {
                        result.Value = project.EndDate.Value.ToLongDateString();
                    }
                    break;
                case "Project_Project_Type":
                    result.WasFound = true;
                    // A project with no type yields a null Value, unlike the date cases, which
                    // yield an empty string. WasFound is true either way.
                    result.Value = project.ProjectType == null ? null : project.ProjectType.Name;
                    break;
                // The construction-value bookmarks always print "0" when the user may see them and
                // "Restricted" otherwise. No project figure is read here.
                case "Project_Total_Construction_Value":
                    result.WasFound = true;
                    if(securityMatrix.ProjectConstructionValues)
                    {
                        result.Value = "0";
                    }
                    else
                    {
                        result.Value = "Restricted";
                    }
                    break;
                case "Project_Construction_Variations":
                    result.WasFound = true;
                    if (securityMatrix.ProjectConstructionValues)
                    {
                        result.Value = "0";
                    }
                    else
                    {
                        result.Value = "Restricted";
                    }
                    break;
                case "Project_Construction_Total_Value_Plus_Variations":
                    result.WasFound = true;
                    if (securityMatrix.ProjectConstructionValues)
                    {
                        result.Value = "0";
                    }
                    else
                    {
                        result.Value = "Restricted";
                    }
                    break;
                case "Project_Construction_Percent":
                    result.WasFound = true;
                    if (securityMatrix.ProjectConstructionValues)
                    {
                        result.Value = "0";
                    }
                    else
                    {
                        result.Value = "Restricted";
                    }
                    break;
                case "Project_Construction_Fee":
                    result.WasFound = true;
                    if (securityMatrix.ProjectConstructionValues)
                    {
                        result.Value = "0";
                    }
                    else
                    {
                        result.Value = "Restricted";
                    }
                    break;


                // The four table cases share one shape. Each marks the result as a table, takes
                // the layout stored under this bookmark's Id, and hands it with the project to
                // BuildTable. BuildTable dispatches on the layout's own Source, not on this case
                // label. For example, a layout with Source "PROJECT_STATEMENT_TABLE" stored under
                // a notes bookmark's Id would be built as a statement.
                case "PROJECT_CONTACTS_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    // The table layout is looked up by the bookmark's Id. If the id is missing, a
                    // null layout reaches BuildTable, which reads table.Source.
                    var contactsTableLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(contactsTableLayout, project, currentUser, securityMatrix, defaultCurrency);
                    break;
                case "PROJECT_NOTES_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    var notesTableLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(notesTableLayout, project, currentUser, securityMatrix, defaultCurrency);
                    break;
                case "WORK_BREAKDOWN_OVERVIEW_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    var wbdOverviewTableLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(wbdOverviewTableLayout, project, currentUser, securityMatrix, defaultCurrency);
                    break;
                case "PROJECT_STATEMENT_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    var statementTableLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(statementTableLayout, project, currentUser, securityMatrix, defaultCurrency);
                    break;
            }

            // The fallbacks run in this order: current user, project manager, office, primary
            // contact, primary personnel, invoice contact, invoice personnel, attention-to, custom
            // fields. Each returns on the first match, so the order decides which one wins if
            // prefixes ever overlap.
            if (result.WasFound) { return result; }

            // These three helpers are shared by the role checks below, and only their Prefix
            // changes between calls. Each call replaces result, so a not-found result from one
            // role is dropped when the next role runs.
            bookmarksForStaff staffBookmarks1 = new bookmarksForStaff();
            bookmarksForContact contactBookmarks = new bookmarksForContact();
            bookmarksForOffice officeBookmarks = new bookmarksForOffice();

            // The current user is passed twice: once as the staff record to read, and once in the
            // currentUser position, as every later role call also does.
            staffBookmarks1.Prefix = "Current User";
            if (currentUser != null)
            {
                result = staffBookmarks1.GetBookmarkValue(organisation, currentUser, wordTemplateBookmark, securityMatrix, currentUser, tables);
                if (result.WasFound) { return result; }
            }

            staffBookmarks1.Prefix = "Project Manager";
            // Only the first contact flagged as manager is used. If several are flagged, the pick
            // depends on the collection's order.
            var mgrContact = project.ProjectContacts.Where(p => p.IsManager == true).FirstOrDefault();
            if(mgrContact != null && mgrContact.Contact != null)
            {
                result = staffBookmarks1.GetBookmarkValue(organisation, mgrContact.Contact, wordTemplateBookmark, securityMatrix, currentUser, tables);
                if (result.WasFound) { return result; }
            }

            // The office role runs only when the project has an office. Otherwise the search moves
            // on, and the last result is still not found.
            officeBookmarks.Prefix = "Project Office";
            if (project.Office != null)
            {
                result = officeBookmarks.GetBookmarkValue(organisation, project.Office, wordTemplateBookmark, securityMatrix, currentUser, tables);
                if (result.WasFound) { return result; }
            }

            contactBookmarks.Prefix = "Primary Contact";
            // primaryContact is kept for the next step as well. The same project contact supplies
            // both the Primary Contact values and, through PersonnelContact, the Primary Personnel
            // values.
            var primaryContact = project.ProjectContacts.Where(p => p.IsPrimary == true).FirstOrDefault();
            if(primaryContact != null && primaryContact.Contact != null)
            {
                result = contactBookmarks.GetBookmarkValue(organisation, primaryContact.Contact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                if (result.WasFound) { return result; }
            }

            contactBookmarks.Prefix = "Primary Personnel";
            // Primary Personnel is tried only after Primary Contact found nothing, and only when
            // that project contact has a PersonnelContact.
            if(primaryContact != null && primaryContact.PersonnelContact != null)
            {
                result = contactBookmarks.GetBookmarkValue(organisation, primaryContact.PersonnelContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                if (result.WasFound) { return result; }
            }
            
            contactBookmarks.Prefix = "Invoice Contact";
            // When there are several invoice contacts, the one whose name sorts first is used, so
            // the choice is stable. Entries with no Contact sort last.
            var invoiceContact = project.ProjectContacts.Where(p=> p.IsInvoice == true).OrderBy(p => p.Contact == null).ThenBy(p => p.Contact == null ? null : p.Contact.Name).FirstOrDefault();
            if(invoiceContact != null && invoiceContact.Contact != null)
            {
                result = contactBookmarks.GetBookmarkValue(organisation, invoiceContact.Contact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                if (result.WasFound) { return result; }
            }    
            
            // Invoice Personnel reads PersonnelContact from the same entry chosen above, so the
            // two invoice roles describe one project contact.
            contactBookmarks.Prefix = "Invoice Personnel";
            if(invoiceContact != null && invoiceContact.PersonnelContact != null)
            {
                result = contactBookmarks.GetBookmarkValue(organisation, invoiceContact.PersonnelContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                if (result.WasFound) { return result; }
            }

            // Both conditions must hold. With no attentionTo, an "Attention To" source skips this
            // block and then fails the custom-field prefix test, so the not-found result of the
            // last lookup is returned.
            if (wordTemplateBookmark.Source.StartsWith("Attention To") && attentionTo != null)
            {
                // A separate contact helper is created for this block. The shared contactBookmarks
                // keeps the "Invoice Personnel" Prefix it was last given.
                bookmarksForContact contactBookmarks2 = new bookmarksForContact();

                // "Attention To Parent Contact" also begins with "Attention To", so it must be
                // tested first or it would be caught by the shorter prefix.
                if (wordTemplateBookmark.Source.StartsWith("Attention To Parent Contact"))
                {
                    contactBookmarks2.Prefix = "Attention To Parent Contact";
                    // Unlike the role checks above, these calls return their result whether or not
                    // it was found. Nothing after this block runs for an "Attention To" source
                    // once attentionTo is set.
                    result = contactBookmarks2.GetBookmarkValue(organisation, attentionTo.ParentContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                    return result;
                }
                else if (wordTemplateBookmark.Source.StartsWith("Attention To"))
                {
                    contactBookmarks2.Prefix = "Attention To";
                    result = contactBookmarks2.GetBookmarkValue(organisation, attentionTo, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
                    return result;
                }
            }

            // Custom fields are looked up by project.Id. Whatever this returns is final, found or
            // not.
            if (wordTemplateBookmark.Source.StartsWith("Project Custom Fields"))
            {
                bookmarksForCustomFields customBookmarks = new bookmarksForCustomFields();
                result = customBookmarks.GetBookmarkValue(organisation, wordTemplateBookmark, currentUser, project.Id);
            }

            // The result here is either the custom-field result or, for any other unmatched
            // source, the not-found result of the last lookup that ran.
            return result;
        }

        /// <summary>
        /// Returns the layout definition for a table source: its column count, sections, sample
        /// cells and the bookmark list offered for each section. tableName is stored on the new
        /// layout. securityMatrix is passed to the builders, and only the work breakdown builder
        /// reads it.
        /// </summary>
        public override WordTable GetTableLayout(String tableName, String source, SecurityMatrix securityMatrix)
        {
            WordTable result = null;

            result = base.GetTableLayout(tableName, source, securityMatrix);

            // The project layouts are used only when the base class has no layout for this source.
            // An unknown source gives an empty WordTable.
            if (result == null)
            {
                switch (source)
                {
                    case "PROJECT_NOTES_TABLE":
                        result = projectNotesTable(tableName, securityMatrix);
                        break;
                    case "WORK_BREAKDOWN_OVERVIEW_TABLE":
                        result = workBreakdownOverviewTable(tableName, securityMatrix);
                        break;
                    case "PROJECT_STATEMENT_TABLE":
                        result = projectStatementTable(tableName, securityMatrix);
                        break;
                    case "PROJECT_CONTACTS_TABLE":
                        result = projectContactsTable(tableName, securityMatrix);
                        break;
                    default:
                        // Every branch of this switch and every builder returns an object, so this
                        // override never returns null when the base class returns null.
                        result = new WordTable();
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the default contacts layout: a one-row header with three labels, a three-row
        /// details section, and a single-row footer with no cells. When the table is filled, the
        /// details section is repeated for every project contact that is not a stage manager.
        /// </summary>
        private WordTable projectContactsTable(String tableName, SecurityMatrix securityMatrix)
        {
            // The third argument is the column count. Every cell Column below must stay within
            // 1..3.
            WordTable table = new WordTable(tableName, "PROJECT_CONTACTS_TABLE", 3);
            // Only the table's top border is set here. The details section adds its own top and
            // bottom borders below.
            table.Border.Top = true;
            WordTableSection section = new WordTableSection();

            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            // In every layout in this file, a section adds one WordTableRow for each Row number
            // its cells use. The header cells all sit on Row 1.
            section.Rows.Add(new WordTableRow());
            // Cells are stored on the table, not on the section. Each is tied to its section by
            // the Section string, which matches the code given to the WordTableSection
            // constructor, such as "HEADER". Every header cell here uses the same BackgroundColour
            // and bold text.
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 1, Row = 1, Text = "Staff name", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 2, Row = 1, Text = "Phone", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 3, Row = 1, Text = "Email", BackgroundColour = 0xDDDDDD, IsBold = true });

            table.Sections.Add(section);

            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Border.Top = true;
            section.Border.Bottom = true;
            section.Rows.Add(new WordTableRow());
            section.Rows.Add(new WordTableRow());
            section.Rows.Add(new WordTableRow());
            // The angle-bracket texts are the placeholders that GetTableBookmarkValue replaces
            // later. They are written in spaced mixed case and upper-cased for matching, so
            // "<Personnel Name>" reaches the case "PERSONNEL NAME".
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 1, Row = 1, Text = "<Personnel Name>", IsBold = true });
            // "<Contact Phone>" starts with CONTACT once upper-cased. For a project contact who is
            // neither a company nor staff, this cell is therefore left blank when filled.
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 2, Row = 1, Text = "<Contact Phone>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 3, Row = 1, Text = "<Personnel Email>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 1, Row = 2, Text = "<Contact Name>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 2, Row = 2, Text = "<Personnel Mobile>" });
            // Two bookmarks share one cell. Since CONTACT* values are blanked for people, only one
            // of the two job titles normally appears.
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 1, Row = 3, Text = "<Personnel Job Title><Contact Job Title>" });
            // Bookmarks lists the placeholders offered for the details section, each with a
            // localised label. Their Ids use underscores and upper case, unlike the spaced names
            // in the cell texts.
            section.Bookmarks = new List<WordTableBookmark>()
            {
                new WordTableBookmark() { Id = "<CONTACT_NAME>"                    , Text = Strings.BookmarkProjectContactsContactName                   },
                new WordTableBookmark() { Id = "<CONTACT_TITLE>"                   , Text = Strings.BookmarkProjectContactsContactTitle                  },
                new WordTableBookmark() { Id = "<CONTACT_FIRST_NAME>"              , Text = Strings.BookmarkProjectContactsContactFirstName              },
                new WordTableBookmark() { Id = "<CONTACT_LAST_NAME>"               , Text = Strings.BookmarkProjectContactsContactLastName               },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_ADDRESS>"          , Text = Strings.BookmarkProjectContactsContactPostalAddress          },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_ADDRESS_1>"        , Text = Strings.BookmarkProjectContactsContactPostalAddress1         },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_ADDRESS_2>"        , Text = Strings.BookmarkProjectContactsContactPostalAddress2         },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_TOWN>"             , Text = Strings.BookmarkProjectContactsContactPostalTown             },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_STATE>"            , Text = Strings.BookmarkProjectContactsContactPostalState            },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_POST_CODE>"        , Text = Strings.BookmarkProjectContactsContactPostalPostCode         },
                new WordTableBookmark() { Id = "<CONTACT_POSTAL_COUNTRY>"          , Text = Strings.BookmarkProjectContactsContactPostalCountry          },
                new WordTableBookmark() { Id = "<CONTACT_STREET_ADDRESS>"          , Text = Strings.BookmarkProjectContactsContactStreetAddress          },
                new WordTableBookmark() { Id = "<CONTACT_STREET_ADDRESS_1>"        , Text = Strings.BookmarkProjectContactsContactStreetAddress1         },
                new WordTableBookmark() { Id = "<CONTACT_STREET_ADDRESS_2>"        , Text = Strings.BookmarkProjectContactsContactStreetAddress2         },
                new WordTableBookmark() { Id = "<CONTACT_STREET_TOWN>"             , Text = Strings.BookmarkProjectContactsContactStreetTown             },
                new WordTableBookmark() { Id = "<CONTACT_STREET_STATE>"            , Text = Strings.BookmarkProjectContactsContactStreetState            },
                new WordTableBookmark() { Id = "<CONTACT_STREET_POST_CODE>"        , Text = Strings.BookmarkProjectContactsContactStreetPostCode         },
                new WordTableBookmark() { Id = "<CONTACT_STREET_COUNTRY>"          , Text = Strings.BookmarkProjectContactsContactStreetCountry          },
                new WordTableBookmark() { Id = "<CONTACT_OTHER>"                   , Text = Strings.BookmarkProjectContactsContactOther                  },
                new WordTableBookmark() { Id = "<CONTACT_MOBILE>"                  , Text = Strings.BookmarkProjectContactsContactMobile                 },
                new WordTableBookmark() { Id = "<CONTACT_PHONE>"                   , Text = Strings.BookmarkProjectContactsContactPhone                  },
                new WordTableBookmark() { Id = "<CONTACT_WORK>"                    , Text = Strings.BookmarkProjectContactsContactWork                   },
                new WordTableBookmark() { Id = "<CONTACT_EMAIL>"                   , Text = Strings.BookmarkProjectContactsContactEmail                  },
                new WordTableBookmark() { Id = "<CONTACT_WEBSITE>"                 , Text = Strings.BookmarkProjectContactsContactWebsite                },
                new WordTableBookmark() { Id = "<CONTACT_UNIQUE_ID>"               , Text = Strings.BookmarkProjectContactsContactUniqueId               },
                new WordTableBookmark() { Id = "<CONTACT_JOB_TITLE>"               , Text = Strings.BookmarkProjectContactsContactJobTitle               },
                new WordTableBookmark() { Id = "<CONTACT_TWITTER>"                 , Text = Strings.BookmarkProjectContactsContactTwitter                },
                new WordTableBookmark() { Id = "<CONTACT_LINKEDIN>"                , Text = Strings.BookmarkProjectContactsContactLinkedIn               },
                new WordTableBookmark() { Id = "<CONTACT_SKYPE_NAME>"              , Text = Strings.BookmarkProjectContactsContactSkypeName              },
                new WordTableBookmark() { Id = "<CONTACT_ACCOUNT_CODE>"            , Text = Strings.BookmarkProjectContactsContactAccountCode            },
                new WordTableBookmark() { Id = "<PERSONNEL_NAME>"                  , Text = Strings.BookmarkProjectContactsPersonnelName                 },
                new WordTableBookmark() { Id = "<PERSONNEL_TITLE>"                 , Text = Strings.BookmarkProjectContactsPersonnelTitle                },
                new WordTableBookmark() { Id = "<PERSONNEL_FIRST_NAME>"            , Text = Strings.BookmarkProjectContactsPersonnelFirstName            },
                new WordTableBookmark() { Id = "<PERSONNEL_LAST_NAME>"             , Text = Strings.BookmarkProjectContactsPersonnelLastName             },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_ADDRESS>"        , Text = Strings.BookmarkProjectContactsPersonnelPostalAddress        },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_ADDRESS_1>"      , Text = Strings.BookmarkProjectContactsPersonnelPostalAddress1       },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_ADDRESS_2>"      , Text = Strings.BookmarkProjectContactsPersonnelPostalAddress2       },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_TOWN>"           , Text = Strings.BookmarkProjectContactsPersonnelPostalTown           },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_STATE>"          , Text = Strings.BookmarkProjectContactsPersonnelPostalState          },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_POST_CODE>"      , Text = Strings.BookmarkProjectContactsPersonnelPostalPostCode       },
                new WordTableBookmark() { Id = "<PERSONNEL_POSTAL_COUNTRY>"        , Text = Strings.BookmarkProjectContactsPersonnelPostalCountry        },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_ADDRESS>"        , Text = Strings.BookmarkProjectContactsPersonnelStreetAddress        },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_ADDRESS_1>"      , Text = Strings.BookmarkProjectContactsPersonnelStreetAddress1       },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_ADDRESS_2>"      , Text = Strings.BookmarkProjectContactsPersonnelStreetAddress2       },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_TOWN>"           , Text = Strings.BookmarkProjectContactsPersonnelStreetTown           },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_STATE>"          , Text = Strings.BookmarkProjectContactsPersonnelStreetState          },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_POST_CODE>"      , Text = Strings.BookmarkProjectContactsPersonnelStreetPostCode       },
                new WordTableBookmark() { Id = "<PERSONNEL_STREET_COUNTRY>"        , Text = Strings.BookmarkProjectContactsPersonnelStreetCountry        },
                new WordTableBookmark() { Id = "<PERSONNEL_OTHER>"                 , Text = Strings.BookmarkProjectContactsPersonnelOther                },
                new WordTableBookmark() { Id = "<PERSONNEL_MOBILE>"                , Text = Strings.BookmarkProjectContactsPersonnelMobile               },
                new WordTableBookmark() { Id = "<PERSONNEL_PHONE>"                 , Text = Strings.BookmarkProjectContactsPersonnelPhone                },
                new WordTableBookmark() { Id = "<PERSONNEL_WORK>"                  , Text = Strings.BookmarkProjectContactsPersonnelWork                 },
                new WordTableBookmark() { Id = "<PERSONNEL_EMAIL>"                 , Text = Strings.BookmarkProjectContactsPersonnelEmail                },
                new WordTableBookmark() { Id = "<PERSONNEL_WEBSITE>"               , Text = Strings.BookmarkProjectContactsPersonnelWebsite              },
                new WordTableBookmark() { Id = "<PERSONNEL_UNIQUE_ID>"             , Text = Strings.BookmarkProjectContactsPersonnelUniqueId             },
                new WordTableBookmark() { Id = "<PERSONNEL_JOB_TITLE>"             , Text = Strings.BookmarkProjectContactsPersonnelJobTitle             },
                new WordTableBookmark() { Id = "<PERSONNEL_TWITTER>"               , Text = Strings.BookmarkProjectContactsPersonnelTwitter              },
                new WordTableBookmark() { Id = "<PERSONNEL_LINKEDIN>"              , Text = Strings.BookmarkProjectContactsPersonnelLinkedIn             },
                new WordTableBookmark() { Id = "<PERSONNEL_SKYPE_NAME>"            , Text = Strings.BookmarkProjectContactsPersonnelSkypeName            },
                new WordTableBookmark() { Id = "<PERSONNEL_ACCOUNT_CODE>"          , Text = Strings.BookmarkProjectContactsPersonnelAccountCode          }
            };

            // The footer gets one row with no cells and no bookmarks.
            table.Sections.Add(section);
            section = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");
            section.Rows.Add(new WordTableRow());
            table.Sections.Add(section);

            return table;
        }


        /// <summary>
        /// Default notes layout: a header with three labels, one details row per note when filled,
        /// and a footer. NOTE_COUNT is offered in the header and the footer because its value reads
        /// only the project, so it resolves even though those sections pass no note.
        /// </summary>
        private WordTable projectNotesTable(String tableName, SecurityMatrix securityMatrix)
        {
            WordTable table = new WordTable(tableName, "PROJECT_NOTES_TABLE", 3);
            table.Border.Top = true;
            WordTableSection section = new WordTableSection();

            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 1, Row = 1, Text = "Date", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 2, Row = 1, Text = "Created by", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 3, Row = 1, Text = "Note", BackgroundColour = 0xDDDDDD, IsBold = true });
            section.Bookmarks = new List<WordTableBookmark>() {
                new WordTableBookmark() { Id = "<NOTE_COUNT>"    , Text = Strings.BookmarkProjectNotesNoteCount       },
            };
            table.Sections.Add(section);

            // The details row shows created date, author and note text. NOTE_SUBJECT is offered
            // but is placed in no default cell.
            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 1, Row = 1, Text = "<Created Date>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 2, Row = 1, Text = "<Created By>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 3, Row = 1, Text = "<Note Text>" });
            section.Bookmarks = new List<WordTableBookmark>() {
                new WordTableBookmark() { Id = "<CREATED_BY>"    , Text = Strings.BookmarkProjectNotesCreatedBy       },
                new WordTableBookmark() { Id = "<CREATED_DATE>"  , Text = Strings.BookmarkProjectNotesCreatedDate     },
                new WordTableBookmark() { Id = "<NOTE_SUBJECT>"  , Text = Strings.BookmarkProjectNotesNoteSubject     },
                new WordTableBookmark() { Id = "<NOTE_TEXT>"     , Text = Strings.BookmarkProjectNotesNoteText        },
            };

            table.Sections.Add(section);
            // Unlike the contacts and statement footers, this footer adds no row, only the
            // NOTE_COUNT bookmark.
            section = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");
            section.Bookmarks = new List<WordTableBookmark>() {
                new WordTableBookmark() { Id = "<NOTE_COUNT>"    , Text = Strings.BookmarkProjectNotesNoteCount       },
            };

            table.Sections.Add(section);

            return table;
        }

        /// <summary>
        /// Default five-column work breakdown layout, with one details row per project stage when
        /// filled. securityMatrix decides only whether the phase bookmarks are offered, and none of
        /// the default cells uses them.
        /// </summary>
        private WordTable workBreakdownOverviewTable(String tableName, SecurityMatrix securityMatrix)
        {
            WordTable table = new WordTable(tableName, "WORK_BREAKDOWN_OVERVIEW_TABLE", 5);
            table.Border.Top = true;
            WordTableSection section = new WordTableSection();

            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 1, Row = 1, Text = "Stage", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 2, Row = 1, Text = "Stage manager", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 3, Row = 1, Text = "Fee type", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 4, Row = 1, Text = "Discipline", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 5, Row = 1, Text = "Status", BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Sections.Add(section);

            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());
            // "<Status>" upper-cases to "STATUS", which reads stage.Status.Name. The invoice
            // status uses the separate name "INVOICE STATUS".
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column  = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column  = 2, Row = 1, Text = "<Stage Manager>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column  = 3, Row = 1, Text = "<Fee Type>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column  = 4, Row = 1, Text = "<Discipline>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column  = 5, Row = 1, Text = "<Status>" });

            List<WordTableBookmark> bookmarks = new List<WordTableBookmark>();
            // Phase bookmarks are offered only when phases are enabled in the security matrix.
            // This is needed because a stage's Phase is read directly, with no null check.
            if(securityMatrix.ProjectPhases) // Phases can be disabled...
            {
                bookmarks.Add(new WordTableBookmark() { Id = "<PHASE_NAME>"            , Text = Strings.BookmarkProjectWBDOverviewPhaseName });
                bookmarks.Add(new WordTableBookmark() { Id = "<PHASE_DESCRIPTION>"     , Text = Strings.BookmarkProjectWBDOverviewPhaseDescription });
            }
            // The stage bookmarks are appended after any phase entries, so the phase pair, when
            // present, comes first in the list.
            bookmarks.AddRange(new List<WordTableBookmark>()
            {
                new WordTableBookmark() { Id = "<STAGE_NAME>"                 , Text = Strings.BookmarkProjectWBDOverviewStageName },
                new WordTableBookmark() { Id = "<STAGE_DESCRIPTION>"          , Text = Strings.BookmarkProjectWBDOverviewStageDescription },
                new WordTableBookmark() { Id = "<STAGE_CLIENT_REFERENCE_NUMBER>", Text = Strings.BookmarkProjectWBDOverviewStageClientReference },
                new WordTableBookmark() { Id = "<FEE_TYPE>"                   , Text = Strings.BookmarkProjectWBDOverviewFeeType },
                new WordTableBookmark() { Id = "<STAGE_STATUS>"               , Text = Strings.BookmarkProjectWBDOverviewStageStatus },
                new WordTableBookmark() { Id = "<STAGE_MANAGER>"              , Text = Strings.BookmarkProjectWBDOverviewStageManager },
                new WordTableBookmark() { Id = "<STAGE_MANAGER_TITLE>"        , Text = Strings.BookmarkProjectWBDOverviewStageManagerTitle },
                new WordTableBookmark() { Id = "<DISCIPLINE>"                 , Text = Strings.BookmarkProjectWBDOverviewDiscipline },
                new WordTableBookmark() { Id = "<COST_CENTER>"                , Text = Strings.BookmarkProjectWBDOverviewCostCenter },
            });

            section.Bookmarks = bookmarks;

            table.Sections.Add(section);
            section = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");
            // The footer has neither rows nor bookmarks.
            table.Sections.Add(section);

            return table;
        }

        /// <summary>
        /// Default seven-column statement layout: header labels, one details row per invoice when
        /// filled, and a footer with the outstanding total. Amount headers and amount cells are
        /// right-aligned. The four amount cells and the footer total each start with the
        /// base-currency symbol placeholder.
        /// </summary>
        private WordTable projectStatementTable(String tableName, SecurityMatrix securityMatrix)
        {
            WordTable table = new WordTable(tableName, "PROJECT_STATEMENT_TABLE", 7);
            table.Border.Top = true;
            WordTableSection section = new WordTableSection();

            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 1, Row = 1, Text = "Invoice Date"             , BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 2, Row = 1, Text = "Invoice Number"           , BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 3, Row = 1, Text = "Status"                   , BackgroundColour = 0xDDDDDD, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 4, Row = 1, Text = "Total (inc tax)"          , BackgroundColour = 0xDDDDDD, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 5, Row = 1, Text = "Credit (inc tax)"         , BackgroundColour = 0xDDDDDD, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 6, Row = 1, Text = "Payments (inc tax)"       , BackgroundColour = 0xDDDDDD, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 7, Row = 1, Text = "Owing (inc tax)"          , BackgroundColour = 0xDDDDDD, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Sections.Add(section);

            // The symbol prefix is the <Currency Symbol> bookmark, filled with the base-currency
            // symbol, so amounts print as, say, "$1,234.50".
            const string Currency_Symbol = "<Currency Symbol>";

            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 1, Row = 1, Text = "<Invoice Date>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 2, Row = 1, Text = "<Invoice Number>" });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 3, Row = 1, Text = "<Invoice Status>" });
            // Each amount cell holds two placeholders, symbol then amount. Its format text
            // therefore gets two slots, filled in that order.
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 4, Row = 1, Text = Currency_Symbol + "<Invoice Total (inc tax)>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 5, Row = 1, Text = Currency_Symbol + "<Invoice Credit (inc tax)>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 6, Row = 1, Text = Currency_Symbol + "<Invoice Payments (inc tax)>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell() { Section = "DETAILS", Column = 7, Row = 1, Text = Currency_Symbol + "<Invoice Owing (inc tax)>", TextAlignment = WordTableCellJustification.Right });
            // The details bookmarks come in a base set and a foreign-currency set. The default
            // cells use only base placeholders, and the foreign set is listed but placed in no
            // cell.
            section.Bookmarks = new List<WordTableBookmark>() {
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>"              , Text = Strings.BookmarkProjectStatementCurrencySymbol              },
                new WordTableBookmark() { Id = "<INVOICE_NUMBER>"               , Text = Strings.BookmarkProjectStatementInvoiceNumber               },
                new WordTableBookmark() { Id = "<INVOICE_DATE>"                 , Text = Strings.BookmarkProjectStatementInvoiceDate                 },
                new WordTableBookmark() { Id = "<INVOICE_STATUS>"               , Text = Strings.BookmarkProjectStatementInvoiceStatus               },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_EXTAX>"          , Text = Strings.BookmarkProjectStatementInvoiceTotalExTax           },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_INCTAX>"         , Text = Strings.BookmarkProjectStatementInvoiceTotalIncTax          },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_TAX>"            , Text = Strings.BookmarkProjectStatementInvoiceTotalTax             },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_EXTAX>"         , Text = Strings.BookmarkProjectStatementInvoiceCreditExTax          },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_INCTAX>"        , Text = Strings.BookmarkProjectStatementInvoiceCreditIncTax         },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_TAX>"           , Text = Strings.BookmarkProjectStatementInvoiceCreditTax            },
                new WordTableBookmark() { Id = "<INVOICE_PAYMENTS_INCTAX>"      , Text = Strings.BookmarkProjectStatementInvoicePaymentsIncTax       },
                new WordTableBookmark() { Id = "<INVOICE_OWING_INCTAX>"         , Text = Strings.BookmarkProjectStatementInvoiceOwingIncTax          },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>"              , Text = Strings.BookmarkProjectStatementCurrencySymbolForeignCurrency              },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_EXTAX_FOREIGN_CURRENCY>"          , Text = Strings.BookmarkProjectStatementInvoiceTotalExTaxForeignCurrency           },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_INCTAX_FOREIGN_CURRENCY>"         , Text = Strings.BookmarkProjectStatementInvoiceTotalIncTaxForeignCurrency          },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_TAX_FOREIGN_CURRENCY>"            , Text = Strings.BookmarkProjectStatementInvoiceTotalTaxForeignCurrency             },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_EXTAX_FOREIGN_CURRENCY>"         , Text = Strings.BookmarkProjectStatementInvoiceCreditExTaxForeignCurrency          },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_INCTAX_FOREIGN_CURRENCY>"        , Text = Strings.BookmarkProjectStatementInvoiceCreditIncTaxForeignCurrency         },
                new WordTableBookmark() { Id = "<INVOICE_CREDIT_TAX_FOREIGN_CURRENCY>"           , Text = Strings.BookmarkProjectStatementInvoiceCreditTaxForeignCurrency            },
                new WordTableBookmark() { Id = "<INVOICE_PAYMENTS_INCTAX_FOREIGN_CURRENCY>"      , Text = Strings.BookmarkProjectStatementInvoicePaymentsIncTaxForeignCurrency       },
                new WordTableBookmark() { Id = "<INVOICE_OWING_INCTAX_FOREIGN_CURRENCY>"         , Text = Strings.BookmarkProjectStatementInvoiceOwingIncTaxForeignCurrency          },
            };

            table.Sections.Add(section);

            section = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");
            section.Rows.Add(new WordTableRow());
            // The label spans columns 1–2. The Columns = 0 cell at column 2 fills the slot that
            // the span covers.
            table.Cells.Add(new WordTableCell() { Section = "FOOTER", Column = 1, Columns = 2, Row = 1, Text = "TOTAL OUTSTANDING", TextAlignment = WordTableCellJustification.Left, IsBold = true });
            table.Cells.Add(new WordTableCell() { Section = "FOOTER", Column = 2, Columns = 0, Row = 1, Text = string.Empty });
            // The footer total sits in column 7, under the Owing column, and prints the sum of
            // OwingIncTax over all invoices. Columns 3 to 6 of the footer have no cells.
            table.Cells.Add(new WordTableCell() { Section = "FOOTER", Column = 7, Row = 1, Text = Currency_Symbol + "<Statement Owing (inc tax)>", TextAlignment = WordTableCellJustification.Right, IsBold = true });
            section.Bookmarks = new List<WordTableBookmark>() {
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>"              , Text = Strings.BookmarkProjectStatementCurrencySymbol              },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_EXTAX>"        , Text = Strings.BookmarkProjectStatementTotalExTax                  },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_INCTAX>"       , Text = Strings.BookmarkProjectStatementTotalIncTax                 },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_TAX>"          , Text = Strings.BookmarkProjectStatementTotalTax                    },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_EXTAX>"       , Text = Strings.BookmarkProjectStatementCreditExTax                 },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_INCTAX>"      , Text = Strings.BookmarkProjectStatementCreditIncTax                },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_TAX>"         , Text = Strings.BookmarkProjectStatementCreditTax                   },
                new WordTableBookmark() { Id = "<STATEMENT_PAYMENTS_INCTAX>"    , Text = Strings.BookmarkProjectStatementPaymentsIncTax              },
                new WordTableBookmark() { Id = "<STATEMENT_OWING_INCTAX>"       , Text = Strings.BookmarkProjectStatementOwingIncTax                 },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>"             , Text = Strings.BookmarkProjectStatementCurrencySymbolForeignCurrency              },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_EXTAX_FOREIGN_CURRENCY>"       , Text = Strings.BookmarkProjectStatementTotalExTaxForeignCurrency                  },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_INCTAX_FOREIGN_CURRENCY>"      , Text = Strings.BookmarkProjectStatementTotalIncTaxForeignCurrency                 },
                new WordTableBookmark() { Id = "<STATEMENT_TOTAL_TAX_FOREIGN_CURRENCY>"         , Text = Strings.BookmarkProjectStatementTotalTaxForeignCurrency                    },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_EXTAX_FOREIGN_CURRENCY>"      , Text = Strings.BookmarkProjectStatementCreditExTaxForeignCurrency                 },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_INCTAX_FOREIGN_CURRENCY>"     , Text = Strings.BookmarkProjectStatementCreditIncTaxForeignCurrency                },
                new WordTableBookmark() { Id = "<STATEMENT_CREDIT_TAX_FOREIGN_CURRENCY>"        , Text = Strings.BookmarkProjectStatementCreditTaxForeignCurrency                   },
                new WordTableBookmark() { Id = "<STATEMENT_PAYMENTS_INCTAX_FOREIGN_CURRENCY>"   , Text = Strings.BookmarkProjectStatementPaymentsIncTaxForeignCurrency              },
                new WordTableBookmark() { Id = "<STATEMENT_OWING_INCTAX_FOREIGN_CURRENCY>"      , Text = Strings.BookmarkProjectStatementOwingIncTaxForeignCurrency                 },
            };
            table.Sections.Add(section);


            return table;
        }


        /// <summary>
        /// This dispatches on the layout's Source and returns null for sources it does not know.
        /// </summary>
        WordTable BuildTable(WordTable table, Project project, Contact currentUser, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {

            // The layout's Source, not the bookmark's Source, decides which builder runs. Each
            // builder starts a new WordTable for its result.
            switch (table.Source)
            {
                case "PROJECT_CONTACTS_TABLE":
                    return BuildProjectContactsTable(table, project, currentUser, securityMatrix, defaultCurrency);
                case "PROJECT_NOTES_TABLE":
                    return BuildProjectNotesTable(table, project, currentUser, securityMatrix, defaultCurrency);
                case "WORK_BREAKDOWN_OVERVIEW_TABLE":
                    return BuildWorkBreakdownOverviewTable(table, project, currentUser, securityMatrix, defaultCurrency);
                case "PROJECT_STATEMENT_TABLE":
                    return BuildProjectStatementTable(table, project, currentUser, securityMatrix, defaultCurrency);
                default:
                    break;
            }

            // For a layout whose Source is none of the four, this leaves result.Table null in
            // GetBookmarkValue.
            return null;
        }

        /// <summary>
        /// Fills the contacts layout for one project. The layout's border, columns, source and name
        /// are copied onto a new table. Then a header, one details section per contact that is not
        /// a stage manager, and a footer are added, in that order.
        /// </summary>
        private WordTable BuildProjectContactsTable(WordTable table, Project project, Contact currentUser, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()));
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            // Any failure while building a section is swallowed, and the table is returned with
            // whatever sections were added before the failure. A single bad contact can therefore
            // cut the table short without raising an error.
            try
            {
                // Header
                var sectionName = "HEADER";
                // The header is read from the layout under its fixed name, and every row object is
                // passed as null. Only placeholders that read the project, the current user or
                // defaultCurrency can fill here.
                var tableSectionHeader = GetWordTableSection(sectionName, sectionName, table);
                var cellsHeader = GetSectionCells(sectionName, sectionName, table);
                UpdateTableBookmarks(cellsHeader, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionHeader, cellsHeader, tableResult);

                // Details
                project.ProjectContacts.Where(c => c.IsStageManager == false).ToList().ForEach(contact =>
                {
                    // The section name carries the item's position in the full ProjectContacts
                    // list, stage managers included, so the numbers can skip. For contacts A,
                    // B(stage manager) and C, the sections are DETAILS0 and DETAILS2.
                    sectionName = "DETAILS" + project.ProjectContacts.ToList().IndexOf(contact).ToString();
                    // Both helpers get the layout code "DETAILS" and the per-row name. Every
                    // contact is therefore built from the one DETAILS layout under its own section
                    // name.
                    var tableSectionDetails = GetWordTableSection("DETAILS", sectionName, table);
                    var cellsDetails = GetSectionCells("DETAILS", sectionName, table);
                    // The contact goes in the ProjectContact slot, while note, stage and invoice
                    // stay null. Note, stage or invoice placeholders in a contacts layout
                    // therefore have no row object to read.
                    UpdateTableBookmarks(cellsDetails, project, currentUser, contact, null, null, null, securityMatrix, defaultCurrency);
                    // AddSectionToTable runs after the placeholders are filled, so a section whose
                    // expansion throws is never added.
                    AddSectionToTable(tableSectionDetails, cellsDetails, tableResult);
                });

                // Footer
                sectionName = "FOOTER";
                var tableSectionFooter = GetWordTableSection("FOOTER", sectionName, table);
                var cellsFooter = GetSectionCells("FOOTER", sectionName, table);
                UpdateTableBookmarks(cellsFooter, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionFooter, cellsFooter, tableResult);

            }
            catch (Exception)
            {

            }
            return tableResult;

        }

        /// <summary>
        /// Builds the notes table the same way, with one details section per entry of ProjectNotes
        /// in stored order and the note in the Note slot. In the header and footer, only
        /// placeholders that read the project alone, such as NOTE COUNT, fill.
        /// </summary>
        private WordTable BuildProjectNotesTable(WordTable table, Project project, Contact currentUser, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()));
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            try
            {
                // Header
                var sectionName = "HEADER";
                var tableSectionHeader = GetWordTableSection("HEADER", sectionName, table);
                var cellsHeader = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cellsHeader, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionHeader, cellsHeader, tableResult);

                // Details
                project.ProjectNotes.ToList().ForEach(note =>
                {
                    // IndexOf rebuilds the list for every note, so the suffix is the note's
                    // position in ProjectNotes. It also keeps each section name unique, as long as
                    // no note appears twice.
                    sectionName = "DETAILS" + project.ProjectNotes.ToList().IndexOf(note).ToString();
                    var tableSectionDetails = GetWordTableSection("DETAILS", sectionName, table);
                    var cellsDetails = GetSectionCells("DETAILS", sectionName, table);
                    // Example: with three notes, HEADER, DETAILS0, DETAILS1, DETAILS2 and FOOTER
                    // are added in that order.
                    UpdateTableBookmarks(cellsDetails, project, currentUser, null, note, null, null, securityMatrix, defaultCurrency);
                    AddSectionToTable(tableSectionDetails, cellsDetails, tableResult);
                });

                // Footer
                sectionName = "FOOTER";
                var tableSectionFooter = GetWordTableSection("FOOTER", sectionName, table);
                var cellsFooter = GetSectionCells("FOOTER", sectionName, table);
                UpdateTableBookmarks(cellsFooter, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionFooter, cellsFooter, tableResult);

            }
            catch (Exception)
            {

            }
            return tableResult;
        }

        /// <summary>
        /// Builds the work breakdown table from project.Stages, one details section per stage, with
        /// the stage in the Stage slot. The header, details, footer order and the catch-all are the
        /// same as in the other builders.
        /// </summary>
        private WordTable BuildWorkBreakdownOverviewTable(WordTable table, Project project, Contact currentUser, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()));
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            try
            {
                // Header
                var sectionName = "HEADER";
                var tableSectionHeader = GetWordTableSection("HEADER", sectionName, table);
                var cellsHeader = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cellsHeader, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionHeader, cellsHeader, tableResult);

                // Details
                project.Stages.ToList().ForEach(stage =>
                {
                    // Section names follow each stage's position in project.Stages, so the first
                    // stage gives DETAILS0 and the second DETAILS1.
                    sectionName = "DETAILS" + project.Stages.ToList().IndexOf(stage).ToString();
                    var tableSectionDetails = GetWordTableSection("DETAILS", sectionName, table);
                    var cellsDetails = GetSectionCells("DETAILS", sectionName, table);
                    // Example: if expanding the third stage's cells throws, the result keeps the
                    // header and the first two stage sections. The failing stage and the footer
                    // are not added.
                    UpdateTableBookmarks(cellsDetails, project, currentUser, null, null, stage, null, securityMatrix, defaultCurrency);
                    AddSectionToTable(tableSectionDetails, cellsDetails, tableResult);
                });

                // Footer
                sectionName = "FOOTER";
                var tableSectionFooter = GetWordTableSection("FOOTER", sectionName, table);
                var cellsFooter = GetSectionCells("FOOTER", sectionName, table);
                UpdateTableBookmarks(cellsFooter, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionFooter, cellsFooter, tableResult);
            }
            catch (Exception)
            {

            }
            return tableResult;
        }


        /// <summary>
        /// Builds the statement from project.InvoiceList, one details section per invoice in list
        /// order, with the invoice in the Invoice slot. The footer totals are computed from the
        /// whole InvoiceList inside GetTableBookmarkValue, not from the rows added here, so they
        /// cover every invoice even when the rows stop early.
        /// </summary>
        private WordTable BuildProjectStatementTable(WordTable table, Project project, Contact currentUser, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()));
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            try
            {
                // Header
                var sectionName = "HEADER";
                var tableSectionHeader = GetWordTableSection("HEADER", sectionName, table);
                var cellsHeader = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cellsHeader, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionHeader, cellsHeader, tableResult);

                // Details
                project.InvoiceList.ToList().ForEach(invoice =>
                {
                    sectionName = "DETAILS" + project.InvoiceList.ToList().IndexOf(invoice).ToString();
                    var tableSectionDetails = GetWordTableSection("DETAILS", sectionName, table);
                    var cellsDetails = GetSectionCells("DETAILS", sectionName, table);
                    // Each invoice row gets only the invoice. The currency-symbol placeholders in
                    // its cells read defaultCurrency and project, which every row receives.
                    UpdateTableBookmarks(cellsDetails, project, currentUser, null, null, null, invoice, securityMatrix, defaultCurrency);
                    AddSectionToTable(tableSectionDetails, cellsDetails, tableResult);
                });

                // Footer
                sectionName = "FOOTER";
                var tableSectionFooter = GetWordTableSection("FOOTER", sectionName, table);
                var cellsFooter = GetSectionCells("FOOTER", sectionName, table);
                UpdateTableBookmarks(cellsFooter, project, currentUser, null, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(tableSectionFooter, cellsFooter, tableResult);
            }
            catch (Exception)
            {

            }
            return tableResult;
        }


        /// <summary>
        /// Rewrites Text in place on each cell in the list it is given. The same cell objects that
        /// AddSectionToTable receives afterwards therefore carry the expanded text. A null contact,
        /// note, stage or invoice is passed straight through.
        /// </summary>
        private void UpdateTableBookmarks(List<WordTableCell> cells, Project project, Contact currentUser, ProjectContact contact, Note note, Stage stage, Invoice invoice, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            cells.ForEach(c =>
            {
                // Only cells that contain "<" are treated as holding bookmarks. Plain header
                // labels pass through unchanged.
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValue(c.Text, project, currentUser, contact, note, stage, invoice, securityMatrix, defaultCurrency);
                }
            });
        }

        /// <summary>
        /// This expands every &lt;Bookmark&gt; in one cell's text. It assumes the row object needed
        /// by each bookmark (contact, note, stage or invoice) is set, because header and footer
        /// rows pass null for all of them.
        /// </summary>
        private string GetTableBookmarkValue(string cellString, Project project, Contact currentUser, ProjectContact contact, Note note,
            Stage stage, Invoice invoice, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            BookmarkTableCell bookmarkTableCell = new BookmarkTableCell();

            // GetBookmarkTableCell, not declared in this class, yields the BookmarkNames read from
            // the raw text and the CellText that later receives their values.
            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<string> bookmarkValues = new List<string>();

            // With no names, nothing is collected, and the final Format call runs with an empty
            // argument array.
            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                // Every name adds exactly one entry to bookmarkValues, either through the blanking
                // branch or after the switch. The value count therefore equals the name count, and
                // the format slots line up.
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    String value = String.Empty;

                    // When the linked contact is neither a company nor staff, every CONTACT*
                    // bookmark is blanked. The person shows only through the PERSONNEL* bookmarks,
                    // so the same name is not printed twice.
                    if (contact != null && contact.Contact.IsCompany == false && contact.Contact.IsStaff == false && b.ToUpper().StartsWith("CONTACT"))
                    {
                        // A company or staff contact fails this test, so its CONTACT* placeholders
                        // are filled by the switch as usual. The test never touches PERSONNEL*
                        // names.
                        value = "";
                        bookmarkValues.Add(value);
                        return;
                    }

                    // The names are upper-cased before matching, so template bookmarks match
                    // whatever their case. Names with no case here fall through to default and
                    // come back as the bare name without angle brackets.
                    switch (b.ToUpper())
                    {
                        // CONTACT NAME reads the ProjectContact's own ContactNameDisplay. The
                        // other CONTACT cases read fields of contact.Contact.
                        case "CONTACT NAME":
                            value = contact.ContactNameDisplay;
                            break;
                        case "CONTACT TITLE":
                            // A missing Salutation gives an empty string. Other fields are
                            // returned as stored, null included.
                            value = contact.Contact.Salutation == null ? "" : contact.Contact.Salutation.Name;
                            break;
                        case "CONTACT FIRST NAME":
                            value = contact.Contact.FirstName;
                            break;
                        case "CONTACT LAST NAME":
                            value = contact.Contact.LastName;
                            break;
                        case "CONTACT POSTAL ADDRESS":
                            // POSTAL cases read AddressPostal and STREET cases read AddressHome.
                            // Both use Formatted for the full address and single fields for the
                            // numbered lines, town, state, post code and country.
                            value = contact.Contact.AddressPostal.Formatted;
                            break;
                        case "CONTACT POSTAL ADDRESS 1":
                            value = contact.Contact.AddressPostal.Address1;
                            break;
                        case "CONTACT POSTAL ADDRESS 2":
                            value = contact.Contact.AddressPostal.Address2;
                            break;
                        case "CONTACT POSTAL TOWN":
                            value = contact.Contact.AddressPostal.Town;
                            break;
                        case "CONTACT POSTAL STATE":
                            value = contact.Contact.AddressPostal.State;
                            break;
                        case "CONTACT POSTAL POST CODE":
                            value = contact.Contact.AddressPostal.ZipCode;
                            break;
                        case "CONTACT POSTAL COUNTRY":
                            value = contact.Contact.AddressPostal.Country;
                            break;
                        case "CONTACT STREET ADDRESS":
                            value = contact.Contact.AddressHome.Formatted;
                            break;
                        case "CONTACT STREET ADDRESS 1":
                            value = contact.Contact.AddressHome.Address1;
                            break;
                        case "CONTACT STREET ADDRESS 2":
                            value = contact.Contact.AddressHome.Address2;
                            break;
                        case "CONTACT STREET TOWN":
                            value = contact.Contact.AddressHome.Town;
                            break;
                        case "CONTACT STREET STATE":
                            value = contact.Contact.AddressHome.State;
                            break;
                        case "CONTACT STREET POST CODE":
                            value = contact.Contact.AddressHome.ZipCode;
                            break;
                        case "CONTACT STREET COUNTRY":
                            value = contact.Contact.AddressHome.Country;
                            break;
                        case "CONTACT OTHER":
                            // In the Phones group, OTHER reads Phone3, WORK reads Phone2 and PHONE
                            // reads Phone. The Twitter, LinkedIn and Skype values are also stored
                            // on Phones.
                            value = contact.Contact.Phones.Phone3;
                            break;
                        case "CONTACT MOBILE":
                            value = contact.Contact.Phones.Mobile;
                            break;
                        case "CONTACT PHONE":
                            value = contact.Contact.Phones.Phone;
                            break;
                        case "CONTACT WORK":
                            value = contact.Contact.Phones.Phone2;
                            break;
                        case "CONTACT EMAIL":
                            value = contact.Contact.Email;
                            break;
                        case "CONTACT WEBSITE":
                            value = contact.Contact.Website;
                            break;
                        case "CONTACT UNIQUE ID":
                            // UNIQUE ID maps to CardId, and JOB TITLE maps to Position.
                            value = contact.Contact.CardId;
                            break;
                        case "CONTACT JOB TITLE":
                            value = contact.Contact.Position;
                            break;
                        case "CONTACT TWITTER":
                            value = contact.Contact.Phones.Twitter;
                            break;
                        case "CONTACT LINKEDIN":
                            value = contact.Contact.Phones.LinkedIn;
                            break;
                        case "CONTACT SKYPE NAME":
                            value = contact.Contact.Phones.SkypeName;
                            break;
                        case "CONTACT ACCOUNT CODE":
                            value = contact.Contact.AccountCode;
                            break;

                        // The PERSONNEL cases read contact.PersonnelContact, with two exceptions.
                        // PERSONNEL NAME uses the ProjectContact's PersonnelNameDisplay, and
                        // PERSONNEL JOB TITLE checks contact.Contact.IsStaff to choose its field.
                        case "PERSONNEL NAME":
                            value = contact.PersonnelNameDisplay;
                            break;
                        case "PERSONNEL TITLE":
                            value = contact.PersonnelContact.Salutation == null ? "" : contact.PersonnelContact.Salutation.Name;
                            break;
                        case "PERSONNEL FIRST NAME":
                            value = contact.PersonnelContact.FirstName;
                            break;
                        case "PERSONNEL LAST NAME":
                            value = contact.PersonnelContact.LastName;
                            break;
                        case "PERSONNEL POSTAL ADDRESS":
                            // Same field mapping as the CONTACT group: POSTAL to AddressPostal,
                            // STREET to AddressHome, OTHER to Phone3 and WORK to Phone2.
                            value = contact.PersonnelContact.AddressPostal.Formatted;
                            break;
                        case "PERSONNEL POSTAL ADDRESS 1":
                            value = contact.PersonnelContact.AddressPostal.Address1;
                            break;
                        case "PERSONNEL POSTAL ADDRESS 2":
                            value = contact.PersonnelContact.AddressPostal.Address2;
                            break;
                        case "PERSONNEL POSTAL TOWN":
                            value = contact.PersonnelContact.AddressPostal.Town;
                            break;
                        case "PERSONNEL POSTAL STATE":
                            value = contact.PersonnelContact.AddressPostal.State;
                            break;
                        case "PERSONNEL POSTAL POST CODE":
                            value = contact.PersonnelContact.AddressPostal.ZipCode;
                            break;
                        case "PERSONNEL POSTAL COUNTRY":
                            value = contact.PersonnelContact.AddressPostal.Country;
                            break;
                        case "PERSONNEL STREET ADDRESS":
                            value = contact.PersonnelContact.AddressHome.Formatted;
                            break;
                        case "PERSONNEL STREET ADDRESS 1":
                            value = contact.PersonnelContact.AddressHome.Address1;
                            break;
                        case "PERSONNEL STREET ADDRESS 2":
                            value = contact.PersonnelContact.AddressHome.Address2;
                            break;
                        case "PERSONNEL STREET TOWN":
                            value = contact.PersonnelContact.AddressHome.Town;
                            break;
                        case "PERSONNEL STREET STATE":
                            value = contact.PersonnelContact.AddressHome.State;
                            break;
                        case "PERSONNEL STREET POST CODE":
                            value = contact.PersonnelContact.AddressHome.ZipCode;
                            break;
                        case "PERSONNEL STREET COUNTRY":
                            value = contact.PersonnelContact.AddressHome.Country;
                            break;
                        case "PERSONNEL OTHER":
                            value = contact.PersonnelContact.Phones.Phone3;
                            break;
                        case "PERSONNEL MOBILE":
                            value = contact.PersonnelContact.Phones.Mobile;
                            break;
                        case "PERSONNEL PHONE":
                            value = contact.PersonnelContact.Phones.Phone;
                            break;
                        case "PERSONNEL WORK":
                            value = contact.PersonnelContact.Phones.Phone2;
                            break;
                        case "PERSONNEL EMAIL":
                            value = contact.PersonnelContact.Email;
                            break;
                        case "PERSONNEL WEBSITE":
                            value = contact.PersonnelContact.Website;
                            break;
                        case "PERSONNEL UNIQUE ID":
                            value = contact.PersonnelContact.CardId;
                            break;
                        case "PERSONNEL JOB TITLE":
                            // For staff contacts the job title comes from FormalTitle. For anyone
                            // else it comes from Position.
                            value = contact.Contact.IsStaff == true ? contact.PersonnelContact.FormalTitle : contact.PersonnelContact.Position;
                            break;
                        case "PERSONNEL TWITTER":
                            value = contact.PersonnelContact.Phones.Twitter;
                            break;
                        case "PERSONNEL LINKEDIN":
                            value = contact.PersonnelContact.Phones.LinkedIn;
                            break;
                        case "PERSONNEL SKYPE NAME":
                            value = contact.PersonnelContact.Phones.SkypeName;
                            break;
                        case "PERSONNEL ACCOUNT CODE":
                            value = contact.PersonnelContact.AccountCode;
                            break;




                        // Notes
                        case "NOTE COUNT":
                            // The note count reads the whole project, so it gives the same value
                            // in the header, in every detail row and in the footer.
                            value = project.ProjectNotes.Count.ToString();
                            break;
                        case "CREATED BY":
                            // CREATED BY, NOTE SUBJECT and NOTE TEXT read the note passed for the
                            // current details row.
                            value = note.CreatedBy;
                            break;
                        case "CREATED DATE":
                            // AsLocalTime may throw, for example when there is no current user or
                            // the timezone id is unknown. In that case the stored date is shown
                            // unconverted.
                            try
                            {
                                value = note.CreatedDate.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                            }
                            catch (Exception)
                            {
                                value = note.CreatedDate.ToShortDateString();
                            }
                            break;
                        case "NOTE SUBJECT":
                            value = note.Subject;
                            break;
                        case "NOTE TEXT":
                            value = note.Text;
                            break;

                        // Work breakdown overview
                        case "PHASE NAME":
                            // PHASE NAME and PHASE DESCRIPTION read stage.Phase. The phase
                            // description comes from Phase.Note, just as STAGE DESCRIPTION comes
                            // from stage.Note.
                            value = stage.Phase.Name;
                            break;
                        case "PHASE DESCRIPTION":
                            value = stage.Phase.Note;
                            break;
                        case "STAGE NAME":
                            value = stage.Name;
                            break;
                        case "STAGE DESCRIPTION":
                            value = stage.Note;
                            break;
                        case "CLIENT REFERENCE NUMBER":
                            // This case name has no STAGE in front, so the upper-cased cell
                            // placeholder must read exactly "CLIENT REFERENCE NUMBER". It prints
                            // stage.ClientNumber.
                            value = stage.ClientNumber;
                            break;
                        case "FEE TYPE":
                            value = stage.FeeType;
                            break;
                        case "STATUS":
                            // Status, Manager, Discipline and CostCentre are objects on the stage.
                            // The cell prints their Name, or the manager's FormalTitle for STAGE
                            // MANAGER TITLE.
                            value = stage.Status.Name;
                            break;
                        case "STAGE MANAGER":
                            value = stage.Manager.Name;
                            break;
                        case "STAGE MANAGER TITLE":
                            value = stage.Manager.FormalTitle;
                            break;
                        case "DISCIPLINE":
                            value = stage.Discipline.Name;
                            break;
                        case "COST CENTER":
                            value = stage.CostCentre.Name;
                            break;

                        // Statements
                        case "CURRENCY SYMBOL":
                            // CURRENCY SYMBOL is the symbol of the base currency passed as
                            // defaultCurrency. CURRENCY SYMBOL FOREIGN CURRENCY is the symbol of
                            // the project's own currency.
                            value = defaultCurrency.Symbol;
                            break;
                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            value = project.Currency.Symbol;
                            break;
                        case "INVOICE NUMBER":
                            value = invoice.InvoiceNumberDisplay;
                            break;
                        case "INVOICE DATE":
                            try
                            {
                                // Invoice dates follow the same timezone rule as note dates,
                                // falling back to the stored date when the conversion throws.
                                value = invoice.Date.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                            }
                            catch (Exception)
                            {
                                value = invoice.Date.ToShortDateString();
                            }
                            break;
                        case "INVOICE STATUS":
                            value = invoice.StatusDisplay;
                            break;
                        case "INVOICE TOTAL (EX TAX)":
                            // Invoice amounts are formatted with N2, so 1234.5 becomes "1,234.50"
                            // in a culture with comma grouping and a dot decimal point. The case
                            // names keep the bracketed tax wording, so "<Invoice Total (inc tax)>"
                            // upper-cases to "INVOICE TOTAL (INC TAX)".
                            value = invoice.TotalExTax.ToString("N2");
                            break;
                        case "INVOICE TOTAL (INC TAX)":
                            value = invoice.TotalIncTax.ToString("N2");
                            break;
                        case "INVOICE TOTAL TAX":
                            value = invoice.TotalTax.ToString("N2");
                            break;
                        case "INVOICE CREDIT (EX TAX)":
                            value = invoice.CreditsExTax.ToString("N2");
                            break;
                        case "INVOICE CREDIT (INC TAX)":
                            value = invoice.CreditsIncTax.ToString("N2");
                            break;
                        case "INVOICE CREDIT TAX":
                            value = invoice.CreditsTax.ToString("N2");
                            break;
                        case "INVOICE OWING (INC TAX)":
                            // OWING and PAYMENTS come straight from the invoice. Nothing here
                            // derives the owing amount from total, credit and payments.
                            value = invoice.OwingIncTax.ToString("N2");
                            break;
                        case "INVOICE PAYMENTS (INC TAX)":
                            value = invoice.PaymentsIncTax.ToString("N2");
                            break;
                        case "STATEMENT TOTAL (EX TAX)":
                            // Statement totals are summed over every invoice on the project,
                            // whichever section asks for them. With no invoices, Sum returns 0,
                            // which is printed as "0.00".
                            value = project.InvoiceList.Sum(i => i.TotalExTax).ToString("N2");
                            break;
                        case "STATEMENT TOTAL (INC TAX)":
                            // Example: two invoices with TotalIncTax of 100 and 250.5 give
                            // "350.50".
                            value = project.InvoiceList.Sum(i => i.TotalIncTax).ToString("N2");
                            break;
                        case "STATEMENT TOTAL TAX":
                            value = project.InvoiceList.Sum(i => i.TotalTax).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (EX TAX)":
                            value = project.InvoiceList.Sum(i => i.CreditsExTax).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (INC TAX)":
                            value = project.InvoiceList.Sum(i => i.CreditsIncTax).ToString("N2");
                            break;
                        case "STATEMENT CREDIT TAX":
                            value = project.InvoiceList.Sum(i => i.CreditsTax).ToString("N2");
                            break;
                        case "STATEMENT OWING (INC TAX)":
                            // STATEMENT OWING (INC TAX) is the value that the default statement
                            // footer shows.
                            value = project.InvoiceList.Sum(i => i.OwingIncTax).ToString("N2");
                            break;
                        case "STATEMENT PAYMENTS (INC TAX)":
                            value = project.InvoiceList.Sum(i => i.PaymentsIncTax).ToString("N2");
                            break;
                        case "INVOICE TOTAL (EX TAX) FOREIGN CURRENCY":
                            // Each invoice is converted at its own exchange rate, not at the
                            // project rate.
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TOTAL (INC TAX) FOREIGN CURRENCY":
                            // Each foreign-currency invoice case passes the matching base amount
                            // and invoice.ExchangeRate to BaseToForeign, then formats the
                            // converted figure with N2.
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TOTAL TAX FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT (EX TAX) FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT (INC TAX) FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT TAX FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE OWING (INC TAX) FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.OwingIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE PAYMENTS (INC TAX) FOREIGN CURRENCY":
                            value = ForeignCurrencyConverter.BaseToForeign(invoice.PaymentsIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "STATEMENT TOTAL (EX TAX) FOREIGN CURRENCY":
                            // The foreign statement totals convert each invoice at its own rate
                            // and then add the results. Because of this they can differ from the
                            // base total converted once at a single rate.
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalExTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT TOTAL (INC TAX) FOREIGN CURRENCY":
                            // Example: if BaseToForeign turns 100 at one invoice's rate into 80,
                            // and 200 at another invoice's rate into 150, the foreign total is
                            // "230.00".
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT TOTAL TAX FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (EX TAX) FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsExTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (INC TAX) FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT TAX FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT OWING (INC TAX) FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.OwingIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT PAYMENTS (INC TAX) FOREIGN CURRENCY":
                            value = project.InvoiceList.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.PaymentsIncTax, i.ExchangeRate)).ToString("N2");
                            break;

                        // An unknown name is echoed back as its own text. A misspelt bookmark
                        // therefore shows in the document instead of vanishing.
                        default:
                            value = b;
                            break;
                    }
                    // A null value is still added. string.Format prints a null argument as an
                    // empty string, so missing fields come out blank.
                    bookmarkValues.Add(value);
                });
            }
            // The cell text is used as a composite format string, so it must hold one {n} slot per
            // bookmark name in order. A cell with "<A> and <B>" yields two slots, and the values
            // are filled in the order the names were found.
            return string.Format(bookmarkTableCell.CellText, bookmarkValues.ToArray());
        }

    }
}
