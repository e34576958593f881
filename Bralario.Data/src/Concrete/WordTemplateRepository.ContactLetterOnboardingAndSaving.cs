/*
 * Seeds and saves Word document templates for one organisation, working through the repository's
 * shared unit of work, EF context and blob store. CreateContactLetter only builds entities into
 * caller-owned lists, so they must be saved before the two Onboard methods run, because both read
 * persisted templates and name their uploads by database Id. Create, Update and UpdateBookmarks
 * keep at most one default template per organisation and document type. Only UpdateBookmarks calls
 * SaveChanges itself; Create and Update leave tracked changes for the caller to save.
 */
using EntityFramework.DynamicFilters;
using Newtonsoft.Json;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using Strings = Bralario.L10n.Strings;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Builds the default contact letter template and its bookmarks in memory and appends them
        /// to the caller's lists; nothing is added to the context here. The lists are passed by
        /// ref, but only AddRange and Add are used on them, so the caller's list objects are never
        /// swapped for new ones.
        /// </summary>
        private void CreateContactLetter(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // Declared apart from the initializer below; the later property assignments fill the
            // fields the initializer leaves out.
            WordTemplate wordTemplate;

            wordTemplate = new WordTemplate()
            {
                Name = Strings.LetterContact,
                Description = Strings.LetterContactDescription,
                DocumentType = "contactletter",
                SecurityLevelId = this.unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
            };
            wordTemplate.OrganisationId = organisationId;
            wordTemplate.IsDefault = true;
            // The file name comes from the localised letter name, so it differs by language, for
            // example a name "Contact Letter" gives "Contact Letter.docx".
            wordTemplate.FileName = $"{Strings.LetterContact}{".docx"}";
            wordTemplate.LatestVersion = DateTime.Now;
            // Square-bracket tokens in the default document name are kept as literal text here;
            // they are only stored on the template.
            wordTemplate.DefaultName = "[currentdate] - [contact.name] letter";
            wordTemplate.DefaultFolder = @"\" + Strings.ContactFolderCommunications;

            // Each bookmark points to the template through the navigation property rather than an
            // Id, because the template has no Id until saved and EF fills in the foreign key from
            // the relationship.
            bookmarks.AddRange(new List<WordTemplateBookmark>
                    {
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = Strings.BookmarkCommonABN ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Address", Source = "Organisation_Address", Description = Strings.BookmarkCommonAddress ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Current_Date", Source = "Current_Date", Description = Strings.BookmarkCommonCurrentDate ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Email", Source = "Organisation_Email", Description = Strings.BookmarkCommonEmail ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Name", Source = "Organisation_Name", Description = Strings.BookmarkCommonName ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Name2", Source = "Organisation_Name", Description = Strings.BookmarkCommonName + " (2)"},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Name3", Source = "Organisation_Name", Description = Strings.BookmarkCommonName + " (3)"},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = Strings.BookmarkCommonPhone ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Organisation_Website", Source = "Organisation_Website", Description = Strings.BookmarkCommonWebsite ?? ""},
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Current_User_Name", Source = "Current User|Name", Description = "Current User " + Strings.BookmarkStaffName, Prefix = "Current User" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Current_User_Job_Title", Source = "Current User|Job_Title", Description = "Current User " + Strings.BookmarkStaffJobTitle, Prefix = "Current User" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Current_User_Phone", Source = "Current User|Phone", Description = "Current User " + Strings.BookmarkStaffPhone, Prefix = "Current User" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Current_User_Email", Source = "Current User|Email", Description = "Current User " + Strings.BookmarkStaffEmail, Prefix = "Current User" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Contact_Name", Source = "Contact|Name", Description = "Contact " + Strings.BookmarkContactName, Prefix = "Contact" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Contact_Name2", Source = "Contact|Name", Description = "Contact " + Strings.BookmarkContactName + " (2)", Prefix = "Contact" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Contact_Postal_Address", Source = "Contact|Postal_Address", Description = "Contact " + Strings.BookmarkContactPostalAddress, Prefix = "Contact" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Attention_To_First_Name", Source = "Attention To|First_Name", Description = "Attention To " + Strings.BookmarkContactFirstName, Prefix = "Attention To" },
                        new WordTemplateBookmark{ OrganisationId  = organisationId, WordTemplate= wordTemplate, Name = "Attention_To_Name", Source = "Attention To|Name", Description = "Attention To " + Strings.BookmarkContactName, Prefix = "Attention To" },
                    });
            templates.Add(wordTemplate);
        }

        /// <summary>
        /// Uploads a JSON table layout for each stored bookmark whose Source and owning template
        /// Name match a known pair. It must run after templates and bookmarks are saved, since the
        /// blob name uses both Ids.
        /// </summary>
        private void OnboardTableLayouts(long organisationId)
        {
            // Reads every template of the organisation from the store, so it covers templates
            // saved before this call, not only ones created in the same onboarding.
            IList<WordTemplate> templates = unitOfWork.WordTemplates.GetAll(organisationId);

            string tableJSON = string.Empty;

            if (templates != null)
            {
                templates.ToList().ForEach(t =>
                {
                    if (t.WordTemplateBookmarks != null)
                    {
                        t.WordTemplateBookmarks.ToList().ForEach(b =>
                        {
                            // Reset for every bookmark so a layout chosen for an earlier bookmark
                            // is never uploaded again under this bookmark's name.
                            tableJSON = string.Empty;

                            // Source is upper-cased so case differences in stored Source values
                            // still reach the same case label.
                            switch (b.Source.ToUpper())
                            {
                                case "DISTRIBUTION_LIST_TABLE":
                                    // Template names are matched exactly against localised
                                    // resource strings, so a template whose name differs from
                                    // those strings gets no layout and nothing is uploaded for its
                                    // bookmarks.
                                    if (t.Name == Strings.Transmittal)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("TransmittalDistributionListTable");
                                    }
                                    break;
                                case "TRANSMITTAL_FILES_TABLE":
                                    if (t.Name == Strings.Transmittal)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("TransmittalFilesTable");
                                    }
                                    break;
                                // One Source value maps to different layouts depending on which
                                // template owns the bookmark; a template outside this chain leaves
                                // tableJSON empty.
                                case "FEE_DETAILS_TABLE":
                                    if (t.Name == Strings.InvoiceSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("InvoiceSummaryFeeDetailTable");
                                    }
                                    else
                                    if (t.Name == Strings.InvoiceWithTransactionsTable)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("InvoiceWithTransaction-FeeDetailTable");
                                    }
                                    else
                                    if (t.Name == Strings.InvoiceSummaryForeignCurrencyFixed)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("InvoiceSummaryFeeDetailTableForeignCurrencyFixed");
                                    }
                                    else
                                    if (t.Name == Strings.InvoiceSummaryForeignCurrencyVariable)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("InvoiceSummaryFeeDetailTableForeignCurrencyVariable");
                                    }
                                    else
                                    if (t.Name == Strings.ProposalSummary)
                                    {
                                        // Proposal templates have two fee tables sharing this
                                        // Source, so the bookmark Name picks the layout. For
                                        // example a bookmark named "Fee_Details_Table2" becomes
                                        // "FEE_DETAILS_TABLE2" and loads
                                        // "ProposalSummaryFeeDetailTable2".
                                        switch (b.Name.ToUpper())
                                        {
                                            case "FEE_DETAILS_TABLE":
                                                tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryFeeDetailTable");
                                                break;
                                            case "FEE_DETAILS_TABLE2":
                                                tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryFeeDetailTable2");
                                                break;
                                        }
                                    }
                                    else
                                    if (t.Name == Strings.ProposalSummaryForeignCurrencyFixedRate)
                                    {
                                        // Same split by bookmark Name as above, but loading the
                                        // fixed foreign-currency layouts.
                                        switch (b.Name.ToUpper())
                                        {
                                            case "FEE_DETAILS_TABLE":
                                                tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryFeeDetailTableForeignCurrencyFixed");
                                                break;
                                            case "FEE_DETAILS_TABLE2":
                                                tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryFeeDetailTable2ForeignCurrencyFixed");
                                                break;
                                        }
                                    }
                                    else
                                    if (t.Name == Strings.CreditNoteWithStageBreakdown)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("CreditNoteFeeDetailTable");
                                    }
                                    break;
                                case "PROJECT_CONTACTS_TABLE":
                                    if (t.Name == Strings.ProposalSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryProjectContactsTable");
                                    }
                                    else
                                    if (t.Name == Strings.ProjectSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProjectSummary-ProjectContactsTable");
                                    }
                                    break;
                                case "PROPOSAL_STAGES_TABLE":
                                    if (t.Name == Strings.ProposalSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProposalSummaryProposalStagesTable");
                                    }
                                    break;
                                case "CONTACT_STATEMENT_TABLE":
                                    if (t.Name == Strings.ContactStatement6Column)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("6ColumnContactStatementTable");
                                    }
                                    else
                                    if (t.Name == Strings.ContactStatement7Column)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("7ColumnContactStatementTable");
                                    }
                                    break;
                                case "TRANSACTION_TABLE":
                                    if (t.Name == Strings.InvoiceWithTransactionsTable)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("InvoiceWithTransaction-TransactionTable");
                                    }
                                    break;
                                case "PROJECT_STATEMENT_TABLE":
                                    if (t.Name == Strings.ProjectStatement)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProjectStatement-StatementTable");
                                    }
                                    else if (t.Name == Strings.ProjectStatementForeignCurrency)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProjectStatement-StatementTable-ForeignCurrency");
                                    }
                                    break;
                                case "WORK_BREAKDOWN_OVERVIEW_TABLE":
                                    if (t.Name == Strings.ProjectSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProjectSummary-WorkBreakdownTable");
                                    }
                                    break;
                                case "PROJECT_NOTES_TABLE":
                                    if (t.Name == Strings.ProjectSummary)
                                    {
                                        tableJSON = ResourceLoader.ReadForTemplateTable("ProjectSummary-ProjectNotesTable");
                                    }
                                    break;
                            }

                            // Whitespace-only or empty content means no match, so no blob is
                            // written for that bookmark.
                            if (!string.IsNullOrWhiteSpace(tableJSON))
                            {
                                // Names the blob "{templateId}-{bookmarkId}.json", for example
                                // template 12 with bookmark 40 gives "12-40.json"; both Ids come
                                // from the saved rows.
                                string fileName = $"{b.WordTemplate.Id}-{b.Id}.json";
                                blobs.WordTemplates(organisationId).UploadText(fileName, fileName, tableJSON);
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Uploads the document body for each stored template, taking the bytes from embedded
        /// resources looked up by template Name.
        /// </summary>
        private void OnboardDocumentTemplates(long organisationId)
        {
            IList<WordTemplate> templates = unitOfWork.WordTemplates.GetAll(organisationId);

            if (templates != null)

            {
                templates.ToList().ForEach(t =>
                {
                    // Templates without a file name are skipped, and no blob is written for them.
                    if (!string.IsNullOrWhiteSpace(t.FileName))
                    {
                        // The blob name joins Id, LatestVersion as a 14-digit yyyyMMddHHmmss
                        // stamp, and the file's extension including its dot, for example template
                        // 7 with FileName "Letter.docx" gives "7-" plus the stamp plus ".docx".
                        string fileName = $"{t.Id}-{t.LatestVersion.Value.ToString("yyyyMMddHHmmss")}{(string.IsNullOrEmpty(t.FileName) ? ".docx" : new System.IO.FileInfo(t.FileName).Extension)}";

                        byte[] template = ResourceLoader.GetDocumentTemplate(t.Name);

                        // An empty byte array means no resource matched the name, and then nothing
                        // is uploaded.
                        if (template.Length > 0)
                        {
                            blobs.WordTemplates(organisationId).UploadFromBytes(fileName, fileName, template, null);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Adds a new template to the context for the organisation and returns the tracked entity;
        /// saving is left to the caller.
        /// </summary>
        public WordTemplate Create(long organisationId, WordTemplate wordTemplate)
        {
            // When the new template is the default, every current default of the same document
            // type in this organisation loses that flag first, so only one default remains once
            // changes are saved.
            if (wordTemplate.IsDefault)
            {
                // Filters on the organisationId argument, which is assigned to the template only
                // further down.
                context.WordTemplates.Where(t => t.OrganisationId == organisationId && t.IsDefault == true && wordTemplate.DocumentType == t.DocumentType).ToList().ForEach(t =>
                {
                    t.IsDefault = false;
                });
            }

            wordTemplate.OrganisationId = organisationId;
            // New templates always start active, whatever the caller passed.
            wordTemplate.Active = true;

            // A blank file name falls back to the template Name plus ".docx", for example
            // "Invoice" becomes "Invoice.docx".
            if (String.IsNullOrWhiteSpace(wordTemplate.FileName))
            {
                wordTemplate.FileName = $"{wordTemplate.Name}{".docx"}";
            }

            return context.WordTemplates.Add(wordTemplate);
        }

        /// <summary>
        /// Copies editable fields onto the stored template and moves the default flag, throwing
        /// KeyNotFoundException if no template with that Id exists in the organisation.
        /// DocumentType and OrganisationId are never copied from the input.
        /// </summary>
        public WordTemplate Update(long organisationId, WordTemplate wordTemplate)
        {
            // Filtering on organisationId as well as Id means a template from another organisation
            // is reported as not found.
            WordTemplate existing = context.WordTemplates.Where(c => c.OrganisationId == organisationId && c.Id == wordTemplate.Id).FirstOrDefault();

            if (existing == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            existing.Name = wordTemplate.Name;
            existing.Description = wordTemplate.Description;
            existing.Active = wordTemplate.Active;
            existing.SecurityLevelId = wordTemplate.SecurityLevelId;

            // Same file name fallback as in Create: a blank input name gives the template Name
            // plus ".docx".
            if (String.IsNullOrWhiteSpace(wordTemplate.FileName))
            {
                existing.FileName = $"{wordTemplate.Name}{".docx"}";
            }
            else
            {
                existing.FileName = wordTemplate.FileName;
            }

            existing.DefaultFolder = wordTemplate.DefaultFolder;
            existing.DefaultName = wordTemplate.DefaultName;
            existing.IsDraft = wordTemplate.IsDraft;
            existing.CopyOnNew = wordTemplate.CopyOnNew;

            // Clearing the default hands it to another template of the same type, because one must
            // always be the default. All other templates of that type are cleared, then the first
            // active one by Name is promoted. For example, with "Alpha" inactive and "Beta" and
            // "Gamma" active, "Beta" becomes the default.
            if (wordTemplate.IsDefault == false && existing.IsDefault == true)
            {
                existing.IsDefault = false;

                List<WordTemplate> templates = context.WordTemplates.Where(t => t.OrganisationId == organisationId && t.Id != wordTemplate.Id && t.DocumentType == wordTemplate.DocumentType).ToList();
                templates.ForEach(t =>
                {
                    t.IsDefault = false;
                });

                // Active is checked after sorting, so inactive templates are never promoted even
                // when they sort first.
                WordTemplate itemtermTemplate = templates.OrderBy(t => t.Name).Where(t => t.Active == true).FirstOrDefault();

                if (itemtermTemplate != null)
                {
                    itemtermTemplate.IsDefault = true;
                }
                else
                {
                    // When no other active template of the type exists, the change is refused with
                    // a ValidationException naming the localised document type. The earlier
                    // in-memory flag changes are not saved here.
                    string documentType = GetLocalisedDocumentType(existing.DocumentType);

                    throw new ValidationException(string.Format(Bralario.L10n.Strings.ThereMustBeOneXYZTypeDocumentAsDefault, documentType));
                }
            }
            else if (wordTemplate.IsDefault == true && existing.IsDefault == false)
            {
                existing.IsDefault = true;

                context.WordTemplates.Where(t => t.OrganisationId == organisationId && t.Id != wordTemplate.Id && t.IsDefault == true && t.DocumentType == wordTemplate.DocumentType).ToList().ForEach(t =>
                {
                    t.IsDefault = false;
                });
            }

            return existing;
        }

        /// <summary>
        /// Syncs a template's bookmarks with the given list: stored bookmarks missing from the list
        /// are deleted and new ones are added. Bookmarks already stored keep their fields; nothing
        /// is copied onto them from the list. Changes are saved, then the template is read again
        /// and returned.
        /// </summary>
        public WordTemplate UpdateBookmarks(long organisationId, WordTemplate wordTemplate, IList<WordTemplateBookmark> bookmarks)
        {
            WordTemplate currentWordtemplate = GetById(organisationId, wordTemplate.Id);

            // Iterates over a copy so removing from the context does not change the collection
            // being walked.
            currentWordtemplate.WordTemplateBookmarks.ToList().ForEach(b =>
            {
                // Matching is by Id only, so a listed bookmark with Id 0 never keeps a stored one
                // alive.
                if (bookmarks.Where(n => n.Id == b.Id).FirstOrDefault() == null)
                {
                    context.WordTemplateBookmarks.Remove(b);
                }
            });

            bookmarks.ToList().ForEach(b =>
            {
                // The bookmark Name is passed through prepareBookmark before any name comparison
                // below, so duplicate checks use the prepared form.
                var formattedName = prepareBookmark(b.Name);

                // A bookmark counts as new when it has no Id or its Id is not among this
                // template's bookmarks, so an Id from another template also produces a fresh row.
                if (b.Id == 0 || currentWordtemplate.WordTemplateBookmarks.Where(n => n.Id == b.Id).FirstOrDefault() == null)
                {
                    var description = b.Description;
                    // A name clash gets the lowest free numeric suffix starting at 2. For example,
                    // with "Contact_Name" and "Contact_Name2" present, the loop tries 2, finds it
                    // taken, and settles on "Contact_Name3", adding " 3" to the description.
                    if (currentWordtemplate.WordTemplateBookmarks.Where(n => n.Name == formattedName).FirstOrDefault() != null)
                    {
                        int duplicateNumber = 2;
                        // Bookmarks added earlier in this same loop are already in the collection,
                        // so two new bookmarks with one name also get different suffixes.
                        while (currentWordtemplate.WordTemplateBookmarks.Where(n => n.Name == (formattedName + duplicateNumber.ToString())).FirstOrDefault() != null)
                        {
                            duplicateNumber++;
                        }
                        formattedName += duplicateNumber.ToString();
                        description = description + " " + duplicateNumber.ToString();
                    }
                    // A new entity is added rather than the passed object, so the incoming Id is
                    // dropped and OrganisationId is set from the argument.
                    currentWordtemplate.WordTemplateBookmarks.Add(new WordTemplateBookmark { Name = formattedName, OrganisationId = organisationId, Source = b.Source, Description = description, Prefix = b.Prefix });
                }
            });

            // Saves the removals and additions together in one SaveChanges call.
            context.SaveChanges();

            // Reads the template again after saving so the returned bookmarks carry their new
            // database Ids.
            return GetById(organisationId, wordTemplate.Id);
        }
    }
}
