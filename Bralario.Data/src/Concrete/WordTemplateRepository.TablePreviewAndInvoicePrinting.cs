/*
 * Prepares records and table layouts for Word template output. PreviewTable renders one table
 * bookmark against a sample record of the chosen template type. The Initialise…ForPrinting methods
 * write formatted addresses, display names and recalculated tax figures onto the loaded entities
 * in place, and must run before bookmark values are read from those entities. prepareBookmark
 * turns a label into a bookmark name of at most 37 characters. BuildTableLayout merges a default
 * table layout with a copy saved as JSON in blob storage, and writes that copy the first time a
 * bookmark has none. Data access goes through the class's unitOfWork and blobs members.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Models;
using Newtonsoft.Json;
using Bralario.Data.Abstract;
using Unity;
using Bralario.Infrastructure;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Data;
using System.Dynamic;
using Bralario.Data.Office;
using System.Text;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Renders tableLayout as it would print, using sample data for templateType ("invoice",
        /// "credit", "proposal", "project", "contact" or "staff"). If the type matches none of
        /// these, or the sample record or organisation is missing, the unrendered layout passed in
        /// is returned.
        /// </summary>
        public WordTable PreviewTable(WordTable tableLayout, string templateType, long organisationId, SecurityMatrix securityMatrix, WordTemplateBookmark wordTemplateBookmark)
        {
            // Fallback result: the layout as supplied, returned when no branch below produces a
            // rendered table.
            var renderedTable = tableLayout;

            var organisation = unitOfWork.Organisations.GetById(organisationId);
            var currency = unitOfWork.Currency.Default(organisationId);
            var contactData = new bookmarksForContact();
            var invoiceData = new bookmarksForInvoice();
            var proposalData = new bookmarksForProposal();
            var projectData = new bookmarksForProject();
            var staffData = new bookmarksForStaff();
            var creditData = new bookmarksForCredit();
            // The sample is rendered from the point of view of the signed-in user, looked up as a
            // contact of this organisation by user name.
            var contactUser = unitOfWork.Contacts.GetContactByUserName(organisationId, unitOfWork.CurrentUser.UserName);
            // Copies the user's time zone onto the contact, so values that depend on time zone
            // render for the current user.
            contactUser.TimezoneId = unitOfWork.CurrentUser.TimezoneId;

            // Maps this bookmark's Id to the layout under edit, so the bookmark classes render
            // with this unsaved layout rather than one they would load themselves.
            var securityOverride = new Dictionary<long, WordTable>();
            securityOverride.Add(wordTemplateBookmark.Id, tableLayout);
            // The six type checks are separate ifs, but the type strings differ, so at most one
            // branch runs.
            if (templateType == "invoice")
            {
                var invoice = unitOfWork.SampleData.GetSampleInvoice(organisationId);
                if (invoice != null && organisation != null)
                {
                    // The sample invoice must be initialised first: formatted addresses, stage
                    // transactions and tax totals are filled in here and then read by
                    // GetBookmarkValue.
                    InitialiseInvoiceForPrinting(ref invoice, ref organisation);

                    renderedTable = invoiceData.GetBookmarkValue(organisation, invoice, wordTemplateBookmark, contactUser, securityMatrix, securityOverride, currency).Table;
                }
            }
            if (templateType == "credit")
            {
                var credit = unitOfWork.SampleData.GetSampleCredit(organisationId);
                if (credit != null && organisation != null)
                {
                    // Credits are prepared with the invoice routine, so the sample credit is
                    // handled as an Invoice.
                    InitialiseInvoiceForPrinting(ref credit, ref organisation);

                    renderedTable = creditData.GetBookmarkValue(organisation, credit, wordTemplateBookmark, contactUser, securityMatrix, securityOverride, currency).Table;
                }
            }
            if (templateType == "proposal")
            {
                Proposal exampleProposal = unitOfWork.SampleData.GetSampleProposal(organisationId);
                if(exampleProposal != null && organisation != null)
                {
                    InitialiseProposalForPrinting(ref exampleProposal, ref organisation, securityMatrix);

                    renderedTable = proposalData.GetBookmarkValue(organisation, exampleProposal, wordTemplateBookmark, contactUser, securityMatrix, securityOverride, currency).Table;
                }
            }
            if (templateType == "project")
            {
                var project = unitOfWork.SampleData.GetSampleProject(organisationId);
                if (project != null && organisation != null)
                {
                    InitialiseProjectForPrinting(ref project, ref organisation);

                    // The project call takes an extra argument, passed as null here, between
                    // securityOverride and currency.
                    renderedTable = projectData.GetBookmarkValue(organisation, project, wordTemplateBookmark, contactUser, securityMatrix, securityOverride, null, currency).Table;
                }
            }
            if (templateType == "contact")
            {
                var contact = unitOfWork.SampleData.GetSampleContact(organisationId);
                if (contact != null && organisation != null)
                {
                    InitialiseContactForPrinting(ref contact, ref organisation, false);

                    // Contact and staff calls take securityMatrix before contactUser, the reverse
                    // of the order used by the invoice, credit, proposal and project calls above.
                    renderedTable = contactData.GetBookmarkValue(organisation, contact, wordTemplateBookmark, securityMatrix, contactUser, securityOverride, null).Table;
                }
            }
            if (templateType == "staff")
            {
                var staff = unitOfWork.SampleData.GetSampleStaff(organisationId);
                if (staff != null && organisation != null)
                {
                    InitialiseContactForPrinting(ref staff, ref organisation, false);

                    renderedTable = staffData.GetBookmarkValue(organisation, staff, wordTemplateBookmark, securityMatrix, contactUser, securityOverride).Table;
                }
            }
            // Either the table from the branch that matched or the original tableLayout.
            return renderedTable;
        }

        /// <summary>
        /// Strips special characters first, then shortens. The order matters: spaces become
        /// underscores during stripping, and the shortening step matches underscore prefixes such
        /// as "Project_Attribute_". For example, "Project Attribute (Budget)" becomes
        /// "Project_Attribute_Budget".
        /// </summary>
        private string prepareBookmark(string bookmark)
        {
            var validBookmark = removeBookmarkSpecialCharacters(bookmark);
            validBookmark = shortenBookmarkNameForMSWord(validBookmark);
            return validBookmark;
        }

        /// <summary>
        /// Removes brackets and punctuation and turns spaces into underscores, leaving a name made
        /// of letters, digits, underscores and any characters not listed.
        /// </summary>
        private string removeBookmarkSpecialCharacters(string bookmark)
        {
            bookmark = bookmark.Replace("[", "");
            bookmark = bookmark.Replace("]", "");
            bookmark = bookmark.Replace("(", "");
            bookmark = bookmark.Replace(")", "");
            // Spaces are turned into underscores before "_$" is removed, so "Cost $" becomes
            // "Cost_$" and then "Cost", with no trailing underscore left behind.
            bookmark = bookmark.Replace(" ", "_");
            bookmark = bookmark.Replace("_$", "");
            bookmark = bookmark.Replace("`", "");
            bookmark = bookmark.Replace("~", "");
            bookmark = bookmark.Replace("!", "");
            bookmark = bookmark.Replace("@", "");
            bookmark = bookmark.Replace("#", "");
            // Any lone "$" that was not preceded by a space is removed here.
            bookmark = bookmark.Replace("$", "");
            bookmark = bookmark.Replace("%", "");
            bookmark = bookmark.Replace("^", "");
            bookmark = bookmark.Replace("&", "");
            bookmark = bookmark.Replace("*", "");
            bookmark = bookmark.Replace("-", "");
            bookmark = bookmark.Replace("+", "");
            bookmark = bookmark.Replace("=", "");
            bookmark = bookmark.Replace("{", "");
            bookmark = bookmark.Replace("}", "");
            bookmark = bookmark.Replace("|", "");
            bookmark = bookmark.Replace("\\", "");
            bookmark = bookmark.Replace(":", "");
            bookmark = bookmark.Replace(";", "");
            bookmark = bookmark.Replace("\"", "");
            bookmark = bookmark.Replace("'", "");
            bookmark = bookmark.Replace("<", "");
            bookmark = bookmark.Replace(",", "");
            bookmark = bookmark.Replace(">", "");
            bookmark = bookmark.Replace(".", "");
            bookmark = bookmark.Replace("?", "");
            bookmark = bookmark.Replace("/", "");
            return bookmark;
        }

        /// <summary>
        /// Shortens names longer than 37 characters. Each pass abbreviates one known prefix, or a
        /// trailing "Foreign Currency" form, until the name fits. If nothing matches, every
        /// underscore is removed and the loop ends; any remaining excess is cut off.
        /// </summary>
        private string shortenBookmarkNameForMSWord(string bookmarkName)
        {
            // The loop always ends. Every abbreviation is shorter than the text it replaces, so
            // each pass shortens the name, and the fallback branch breaks out.
            while (bookmarkName.Length > 37)
            {
                // Only the first matching test applies in each pass. Longer prefixes are tested
                // before shorter ones that begin the same way ("Original_Practical_" before
                // "Original_", "Primary_Contact_Attribute_" before "Primary_"). For example,
                // "Project_Attribute_Very_Long_Custom_Field_Name" (45 characters) becomes
                // "Prj_Atr_Very_Long_Custom_Field_Name" (35) and the loop stops.
                if(bookmarkName.StartsWith("Project_Attribute_"))
                {
                    // String.Replace acts on every occurrence of the text in the name, not only
                    // the leading one.
                    bookmarkName = bookmarkName.Replace("Project_Attribute_", "Prj_Atr_");
                }
                else if (bookmarkName.StartsWith("Contact_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Contact_Attribute_", "Ctt_Atr_");
                }
                else if (bookmarkName.StartsWith("Contract_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Contract_Attribute_", "Ctrt_Atr_");
                }
                else if (bookmarkName.StartsWith("Personnel_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Personnel_Attribute_", "Per_Atr_");
                }
                else if (bookmarkName.StartsWith("Staff_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Staff_Attribute_", "Stf_Atr_");
                }
                else if (bookmarkName.StartsWith("Sub_Project_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Sub_Project_Attribute_", "Sb_Prj_Atr_");
                }
                else if (bookmarkName.StartsWith("Primary_Contact_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Primary_Contact_Attribute_", "Pri_Ctt_Atr_");
                }
                else if (bookmarkName.StartsWith("Amount_Due_to_Contractor_"))
                {
                    bookmarkName = bookmarkName.Replace("Amount_Due_to_Contractor_", "Am_Du_T_Ctrtr_");
                }
                else if (bookmarkName.StartsWith("Project_Manager_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Project_Manager_Attribute_", "Prj_Mngr_Atr_");
                }
                else if (bookmarkName.StartsWith("Note_E_Bank_"))
                {
                    bookmarkName = bookmarkName.Replace("Note_E_Bank_", "Nt_E_Bk_");
                }
                else if (bookmarkName.StartsWith("Contract_Manager_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Contract_Manager_Attribute_", "Ctrt_Mngr_Atr_");
                }
                else if (bookmarkName.StartsWith("Original_Practical_"))
                {
                    bookmarkName = bookmarkName.Replace("Original_Practical_", "Orig_Prac_");
                }
                else if (bookmarkName.StartsWith("Original_"))
                {
                    bookmarkName = bookmarkName.Replace("Original_", "Orig_");
                }
                else if (bookmarkName.StartsWith("Total_"))
                {
                    bookmarkName = bookmarkName.Replace("Total_", "Tl_");
                }
                else if (bookmarkName.StartsWith("Current_"))
                {
                    bookmarkName = bookmarkName.Replace("Current_", "Crt_");
                }
                else if (bookmarkName.StartsWith("Primary_Personnel_Attribute_"))
                {
                    // This test comes after the earlier tests but before the bare "Primary_" test,
                    // so "Primary_Personnel_Attribute_" is abbreviated as a whole.
                    bookmarkName = bookmarkName.Replace("Primary_Personnel_Attribute_", "Pri_Prs_Atr_");
                }
                else if (bookmarkName.StartsWith("Primary_"))
                {
                    bookmarkName = bookmarkName.Replace("Primary_", "Pri_");
                }
                else if (bookmarkName.StartsWith("Project_"))
                {
                    bookmarkName = bookmarkName.Replace("Project_", "Prj_");
                }
                else if (bookmarkName.StartsWith("Contract_"))
                {
                    bookmarkName = bookmarkName.Replace("Contract_", "Ctrt_");
                }
                else if (bookmarkName.StartsWith("Sender_Attribute_"))
                {
                    bookmarkName = bookmarkName.Replace("Sender_Attribute_", "Sndr_Atr_");
                }
                else if (bookmarkName.EndsWith("Foreign_Currency"))
                {
                    // The three suffix tests cover underscore, space and joined spellings. Each
                    // one reduces the phrase to "FX".
                    bookmarkName = bookmarkName.Replace("Foreign_Currency", "FX");
                }
                else if (bookmarkName.EndsWith("Foreign Currency"))
                {
                    bookmarkName = bookmarkName.Replace("Foreign Currency", "FX");
                }
                else if (bookmarkName.EndsWith("ForeignCurrency"))
                {
                    bookmarkName = bookmarkName.Replace("ForeignCurrency", "FX");
                }
                else
                {
                    // Fallback when no known prefix or suffix matches. For example, a 40-character
                    // name with four underscores drops to 36 characters and is returned unchanged
                    // by the cut below.
                    bookmarkName = bookmarkName.Replace("_", "");
                    break;
                }
            }

            // Hard limit after the loop: whatever is still over 37 characters keeps only its first
            // 37.
            if (bookmarkName.Length > 37)
            {
                bookmarkName = bookmarkName.Substring(0, 37);
            }

            return bookmarkName;
        }

        /// <summary>
        /// Starts from the default layout for the template's document type and the bookmark's name
        /// and source. If a saved JSON copy exists, its settings are laid over the default. If not,
        /// the default is saved as that copy.
        /// </summary>
        private WordTable BuildTableLayout(WordTemplateBookmark bookmark, SecurityMatrix securityMatrix)
        {
            var tableLayout = unitOfWork.WordTemplates.WordTableLayout(bookmark.WordTemplate.DocumentType, bookmark.Name, bookmark.Source, securityMatrix);
            // Blob name is "{templateId}-{bookmarkId}.json". For example, template 12 and bookmark
            // 340 give "12-340.json" in the organisation's WordTemplates container.
            var uploadBlobName = string.Format("{0}-{1}.json", bookmark.WordTemplate.Id, bookmark.Id);
            if (blobs.WordTemplates(bookmark.OrganisationId).HasFile(uploadBlobName))
            {
                // Any exception while reading, deserialising or applying the saved layout is
                // caught. The layout is then returned with whatever properties were copied before
                // the failure.
                try
                {
                    var bookmarkJson = blobs.WordTemplates(bookmark.OrganisationId).GetText(uploadBlobName);

                    var tableLayoutTemplate = JsonConvert.DeserializeObject<WordTable>(bookmarkJson);

                    if (bookmarkJson != null)
                    {
                        tableLayout.Columns = tableLayoutTemplate.Columns;
                        tableLayout.Cells = tableLayoutTemplate.Cells;
                        tableLayout.Border = tableLayoutTemplate.Border;
                        tableLayout.TransactionGroupingOption = tableLayoutTemplate.TransactionGroupingOption;

                        // Sections come from the default layout, so they keep their own bookmarks.
                        // Only each section's Border and Rows are taken from the saved section
                        // with the same SectionType. Default sections with no saved match keep
                        // their defaults, and saved sections with no default counterpart are
                        // ignored.
                        foreach (var section in tableLayout.Sections)
                        {
                            var savedSection = tableLayoutTemplate.Sections.Where(s => s.SectionType == section.SectionType).FirstOrDefault();
                            if(savedSection != null)
                            {
                                section.Border = savedSection.Border;
                                section.Rows = savedSection.Rows; 
                            }
                        }
                        tableLayout.Filters = tableLayoutTemplate.Filters;
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Clears the bookmark lists before saving, so the stored JSON holds layout
                // settings only. The layout returned on this path also has empty section bookmark
                // lists.
                tableLayout.Sections.ForEach(s => s.Bookmarks.Clear());
                var bookmarkJson = JsonConvert.SerializeObject(tableLayout);

                var blobBookmarkJson = string.Format("{0}-{1}.json", bookmark.WordTemplate.Id, bookmark.Id);
                // After this upload, later calls for the same bookmark find the blob and take the
                // merge path above.
                blobs.WordTemplates(bookmark.OrganisationId).UploadText(blobBookmarkJson, blobBookmarkJson, bookmarkJson);
            }
            return tableLayout;
        }

        /// <summary>
        /// Prepares an invoice (or credit) in place. It formats addresses, marks a care-of
        /// recipient, sets the manager title, prepares the linked project and the parent chain, and
        /// attaches each stage's transactions with tax totals recalculated.
        /// </summary>
        private void InitialiseInvoiceForPrinting(ref Invoice invoice, ref Organisation organisation)
        {
            long organisationId = organisation.Id;
            long invoiceId = invoice.Id;
            if (organisation.Address != null)
            {
                // Formatted is the text bookmarks print. Each address below gets it from
                // FormatAddress, using this organisation's layout settings.
                organisation.Address.Formatted = FormatAddress(organisation, organisation.Address);
            }
            if (invoice.Address != null)
            {
                invoice.Address.Formatted = FormatAddress(organisation, invoice.Address);

                // Only the first contact linked to the invoice address is checked, to decide
                // whether the address belongs to someone other than the invoice contact.
                if (invoice.Address.ContactAddresses != null && invoice.Address.ContactAddresses.Count > 0)
                {
                    // For Personnel contacts the parent contact is compared, so a personnel member
                    // of the invoiced organisation does not count as someone else.
                    var personOrPosition = invoice.Address.ContactAddresses.FirstOrDefault().Contact;
                    var isPosition = false;
                    switch (personOrPosition.ContactTypeId)
                    {
                        case 20: //Organisation
                            if (personOrPosition.Id != invoice.ContactId)
                            {
                                isPosition = true;
                            }
                            break;
                        case 21: //Individual
                            if (personOrPosition.Id != invoice.ContactId)
                            {
                                isPosition = true;
                            }
                            break;
                        case 31: //Personnel
                            if (personOrPosition.ParentContactId != invoice.ContactId)
                            {
                                isPosition = true;
                            }
                            break;
                    }

                    // Contact types other than the three listed leave isPosition false, so no
                    // care-of line is added.
                    if (isPosition)
                    {
                        // Prefixes a care-of line. For example, an address owned by contact "Jane
                        // Roe" on an invoice for a different contact prints as "C/- Jane Roe", a
                        // newline, then the formatted address.
                        invoice.Address.Formatted = "C/- " + invoice.Address.ContactAddresses.FirstOrDefault().Contact.Name + Environment.NewLine + invoice.Address.Formatted;
                    }
                }
            }
            if (invoice.Contact != null)
            {
                if (invoice.Contact.AddressPostal != null)
                {
                    invoice.Contact.AddressPostal.Formatted = FormatAddress(organisation, invoice.Contact.AddressPostal);
                }
                if (invoice.Contact.AddressHome != null)
                {
                    invoice.Contact.AddressHome.Formatted = FormatAddress(organisation, invoice.Contact.AddressHome);
                }
                if (invoice.Contact.AccountManager != null && invoice.Contact.AccountManager.AddressHome != null)
                {
                    invoice.Contact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, invoice.Contact.AccountManager.AddressHome);
                }
            }
            if (invoice.Attention != null)
            {
                // When the attention contact is the invoiced company itself, it is shown by the
                // localised manager title instead of by name. invoice.Contact must be non-null
                // here, as its Id is read.
                if (invoice.Attention.Id == invoice.Contact.Id && invoice.Contact.IsCompany) //Is the Manager
                {
                    invoice.Attention.Name = L10n.Strings.TheManager;
                    invoice.Attention.FirstName = "";
                    invoice.Attention.LastName = L10n.Strings.TheManager;
                }
                if (invoice.Attention.AddressPostal != null)
                {
                    invoice.Attention.AddressPostal.Formatted = FormatAddress(organisation, invoice.Attention.AddressPostal);
                }
                if (invoice.Attention.AddressHome != null)
                {
                    invoice.Attention.AddressHome.Formatted = FormatAddress(organisation, invoice.Attention.AddressHome);
                }
                if (invoice.Attention.AccountManager != null && invoice.Attention.AccountManager.AddressHome != null)
                {
                    invoice.Attention.AccountManager.AddressHome.Formatted = FormatAddress(organisation, invoice.Attention.AccountManager.AddressHome);
                }
            }
            if (invoice.Project != null)
            {
                var invoiceProject = invoice.Project;
                // The project is prepared with its own routine, using the same organisation
                // settings.
                InitialiseProjectForPrinting(ref invoiceProject, ref organisation);
            }

            if (invoice.ParentInvoice != null)
            {
                var parentInvoice = invoice.ParentInvoice;
                // Recursive: each parent invoice up the chain is prepared the same way, including
                // its own transaction query.
                InitialiseInvoiceForPrinting(ref parentInvoice, ref organisation);
            }

            // Transactions are loaded once per invoice and grouped by stage, so each stage below
            // looks up its own list instead of querying again.
            IList<Transaction> invoiceTransactions = unitOfWork.Transactions.GetInvoiceTransactions(organisationId, invoiceId);
            var dictInvioceStage = new Dictionary<long, List<Transaction>>();
            foreach (var transaction in invoiceTransactions)
            {
                // Transactions with no stage go under key -1, which no stage lookup below uses in
                // practice.
                var invoiceStageId = transaction.InvoiceStageId.GetValueOrDefault(-1);
                if (!dictInvioceStage.ContainsKey(invoiceStageId))
                {
                    dictInvioceStage[invoiceStageId] = new List<Transaction>();
                }
                dictInvioceStage[invoiceStageId].Add(transaction);
            }
            if (invoice.InvoiceStages != null)
            {
                // Stages are put in Sort order so they print in their configured sequence.
                invoice.InvoiceStages = invoice.InvoiceStages.OrderBy(s => s.Sort).ToList();
                invoice.InvoiceStages.ToList().ForEach(stage =>
                {
                    // Stage details
                    stage.PhaseId = stage.Stage.PhaseId ?? stage.Stage.Phase.Id;
                    // Copies the fee and cap from the underlying stage onto the invoice stage, for
                    // bookmarks to read.
                    stage.AgreedFeeAndCap = stage.Stage.AgreedFeeAndCap;

                    // The fee type name replaces the stage's FeeType only when the id resolves.
                    // Otherwise the existing value is kept.
                    var feeTypeWithBonus = unitOfWork.FeeTypes.GetById(stage.FeeTypeId);
                    if (feeTypeWithBonus != null)
                    {
                        stage.FeeType = feeTypeWithBonus.Name;
                    }

                    // Transaction Details
                    if (invoiceId != 0)
                    {
                        List<Transaction> transactions = new List<Transaction>();
                        // A stage with no grouped transactions gets an empty list.
                        if (dictInvioceStage.ContainsKey(stage.Id))
                        {
                            transactions = dictInvioceStage[stage.Id];
                        }
                        if (transactions != null)
                        {
                            foreach (var transaction in transactions)
                            {
                                // Calulate static tax for the transaction
                                var taxCalc = unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, transaction.TaxRuleId, transaction.Date, transaction.InvoiceTotalExTax);
                                // Recalculates tax and inclusive totals from each ex-tax figure
                                // (current, original and draft), using the transaction's own tax
                                // rule and date. These values are printed, not saved.
                                transaction.InvoiceTotalTax = taxCalc.ValueTax;
                                transaction.InvoiceTotalIncTax = taxCalc.ValueIncTax;
                                var calcOriginalTaxCalc = unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, transaction.TaxRuleId, transaction.Date, transaction.InvoiceOriginalValueTotal);
                                transaction.InvoiceOriginalValueTotalTax = calcOriginalTaxCalc.ValueTax;
                                transaction.InvoiceOriginalValueTotalIncTax = calcOriginalTaxCalc.ValueIncTax;
                                var calcDraftTaxCalc = unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, transaction.TaxRuleId, transaction.Date, transaction.DraftInvoiceTotalExTax);
                                transaction.DraftInvoiceTotalTax = calcDraftTaxCalc.ValueTax;
                                transaction.DraftInvoiceTotalIncTax = calcDraftTaxCalc.ValueIncTax;
                            }
                            // The stage gets the same list instance that is held in the grouping
                            // dictionary.
                            stage.Transactions = transactions;
                        }

                        // Runs after Transactions is set, because the previous percentage invoiced
                        // is worked out per stage from these values.
                        stage.CalculatePreviousPercentInvoiced();
                    }
                    else
                    {
                        // An invoice with id 0 has no stored transactions to load. The stage's
                        // list is only made non-null so that printing code can iterate it.
                        if (stage.Transactions == null)
                        {
                            stage.Transactions = new List<Transaction>();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Builds a multi-line address. Address1 and Address2 each go on their own line. Town is
        /// followed by an optional comma and a separator of one or two spaces, with an optional
        /// line break. State and zip share a line. Country is added last. A null address gives an
        /// empty string.
        /// </summary>
        private string FormatAddress(Organisation organisation, Address address)
        {
            string lb = Environment.NewLine;
            var sb = new StringBuilder();
            string formatSeparator = " ";
            // UseDoubleSpacing sets whether two spaces or one follow the town and separate state
            // from zip.
            if (organisation.UseDoubleSpacing)
            {
                formatSeparator = @"  "; // two spaces
            }
            else
            {
                formatSeparator = @" "; // one space
            }

            if (address != null)
            {
                if (!string.IsNullOrWhiteSpace(address.Address1))
                {
                    sb.AppendFormat("{0}{1}", (address.Address1), lb);
                }
                if (!string.IsNullOrWhiteSpace(address.Address2))
                {
                    sb.AppendFormat("{0}{1}", (address.Address2), lb);
                }
                if (!string.IsNullOrWhiteSpace(address.Town))
                {
                    // Example with the comma on, single spacing and no separate town line:
                    // Address1 "1 Main St", Town "Springfield", State "NSW", Zip "2000" gives "1
                    // Main St", a newline, then "Springfield, NSW 2000" and a newline.
                    if (organisation.AddCommaAfterSuburbTown)
                    {
                        sb.AppendFormat("{0},{1}", (address.Town), formatSeparator);
                    }
                    else
                    {
                        sb.AppendFormat("{0}{1}", (address.Town), formatSeparator);
                    }

                    // With the separate-line option, the separator after the town stays in place
                    // before the line break, so the town line ends in one or two spaces.
                    if (organisation.ShowTownOnSepearteLine)
                    {
                        sb.AppendFormat("{0}", lb);
                    }
                }
                var stateAndZip = string.Empty;
                // State and zip are joined by the separator when both exist. If only one exists,
                // it is printed alone. If neither exists, no line is written.
                if (!string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    stateAndZip = string.Format("{0}{1}{2}", (address.State), formatSeparator, (address.ZipCode));
                }
                else if (string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    stateAndZip = string.Format("{0}", (address.ZipCode));
                }
                else if (!string.IsNullOrWhiteSpace(address.State) && string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    stateAndZip = string.Format("{0}", (address.State));
                }
                if (!string.IsNullOrWhiteSpace(stateAndZip))
                {
                    sb.AppendFormat(stateAndZip);
                    sb.AppendFormat("{0}", lb);
                }
                // Country is added only when some other address text has already been written, so
                // a country on its own yields an empty string. No newline follows it.
                if (!string.IsNullOrEmpty(address.Country) && !string.IsNullOrWhiteSpace(sb.ToString()))
                {
                    sb = sb.Append(address.Country);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Prepares a transmittal for printing. Line breaks in the message are converted to text,
        /// the organisation address is formatted, and display names, roles and positions are set
        /// for each contact it was sent to.
        /// </summary>
        private void InitialiseTransmittalForPrinting(ref Transmittal transmittal, ref Organisation organisation)
        {
            // Converts the message's "<br />" tags into newlines, so the text prints as separate
            // lines in the document.
            transmittal.FeedItem.Message = transmittal.FeedItem.Message.Replace("<br />", Environment.NewLine);
            if (organisation.Address != null)
            {
                organisation.Address.Formatted = FormatAddress(organisation, organisation.Address);
            }
            if (transmittal.FeedItem.FeedContacts.Count > 0)
            {
                foreach (var feedContact in transmittal.FeedItem.FeedContacts)
                {
                    feedContact.ProjectContact.ContactNameDisplay = feedContact.ProjectContact.Contact.Name;
                    // A manager shows the localised project manager title. Otherwise the role name
                    // is shown, or an empty string when there is no role.
                    feedContact.ProjectContact.RoleNameDisplay = feedContact.ProjectContact.IsManager ? L10n.Strings.ProjectManager : feedContact.ProjectContact.ContactRole == null ? "" : feedContact.ProjectContact.ContactRole.Name;

                    // Type 20, labelled Organisation in the invoice routine: with no personnel, or
                    // with personnel that is the organisation itself, the manager title and the
                    // organisation's position are shown; otherwise the personnel contact's name
                    // and position are shown.
                    if (feedContact.ProjectContact.Contact.ContactTypeId == 20)
                    {
                        if ((feedContact.ProjectContact.PersonnelContactId == null)
                           || (feedContact.ProjectContact.PersonnelContactId == feedContact.ProjectContact.ContactId))
                        {
                            feedContact.ProjectContact.PersonnelNameDisplay = L10n.Strings.TheManager;
                            feedContact.ProjectContact.Position = feedContact.ProjectContact.Contact.Position;
                        }
                        else if (feedContact.ProjectContact.PersonnelContact != null)
                        {
                            feedContact.ProjectContact.PersonnelNameDisplay = feedContact.ProjectContact.PersonnelContact.Name;
                            feedContact.ProjectContact.Position = feedContact.ProjectContact.PersonnelContact.Position;
                        }
                    }
                    // Individual (21) and Personnel (31) contacts show their own name and position
                    // as the personnel line.
                    if ((feedContact.ProjectContact.Contact.ContactTypeId == 31)
                        || (feedContact.ProjectContact.Contact.ContactTypeId == 21))
                    {
                        feedContact.ProjectContact.PersonnelNameDisplay = feedContact.ProjectContact.Contact.Name;
                        feedContact.ProjectContact.Position = feedContact.ProjectContact.Contact.Position;
                    }

                    // Runs last, so for staff it overrides the names set above: the organisation
                    // name becomes the contact name, and the person's own name goes on the
                    // personnel line.
                    if (feedContact.ProjectContact.Contact.IsStaff)
                    {
                        feedContact.ProjectContact.ContactNameDisplay = feedContact.ProjectContact.Contact.Organisation.Name;
                        feedContact.ProjectContact.PersonnelNameDisplay = feedContact.ProjectContact.Contact.Name;
                    }
                }
            }
        }
    }
}
