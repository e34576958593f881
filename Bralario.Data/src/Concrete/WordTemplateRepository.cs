/*
 * Sets up an organisation's Word document templates. It builds WordTemplate rows with their
 * bookmark rows in memory, saves them through the database context, then uploads table-layout JSON
 * and default document files to the organisation's blob container. Onboard creates the full
 * default set through the Create builders. OnBoardTemplate does the same for one document type.
 * The builders append to the two lists they are given, and the caller adds the lists' contents to
 * the context. SaveChanges has to run before any blob name is built, because the names are made
 * from the templates' and bookmarks' Id values.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Data.Office;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Used by the builders to look up the organisation's user security level, which becomes
        /// each new template's SecurityLevelId.
        /// </summary>
        IDatabaseUnitOfWork unitOfWork;
        /// <summary>
        /// Context that receives the new template and bookmark rows and saves them before any blob
        /// upload.
        /// </summary>
        IPracticeDbContext context;
        /// <summary>
        /// Blob context whose per-organisation WordTemplates container receives the layout JSON and
        /// the template documents.
        /// </summary>
        IPracticeBlobContext blobs;

        /// <summary>
        /// Stores the three collaborators as given, for all onboarding methods to share.
        /// </summary>
        public WordTemplateRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork, IPracticeBlobContext blob)
        {
            this.context = context;
            this.unitOfWork = unitOfWork;
            this.blobs = blob;
        }

        /// <summary>
        /// Adds one template type to an organisation that has already been onboarded. Rows are
        /// saved first and then the layout and document blobs are uploaded. Errors are traced and
        /// passed on to the caller.
        /// </summary>
        public void OnBoardTemplate(long organisationId,string documentType)
        {
            // Shared by every bookmark iteration below, so it is cleared at the start of each one.
            var tableJSON = string.Empty;

            var temBookmarks = new List<WordTemplateBookmark>();
            var templates = new List<WordTemplate>();

            try
            {
                // "transmittal" is the only value handled. Any other value, including null, leaves
                // both lists empty, so nothing is added or saved and no blob is uploaded.
                if (documentType != null && documentType == "transmittal")
                {
                    // Appends the transmittal template and its bookmarks to the two lists.
                    CreateTransmittal(organisationId, ref templates, ref temBookmarks);
                }
                
                // Templates and bookmarks are added and then saved in one SaveChanges call, so the
                // Id values read when naming blobs below come from the saved rows.
                templates.ForEach(c => context.WordTemplates.Add(c));
                temBookmarks.ForEach(b => context.WordTemplateBookmarks.Add(b));
                context.SaveChanges();

                templates.ForEach(t =>
                {                   

                    // Templates whose bookmark collection is null get no layout uploads.
                    if (t.WordTemplateBookmarks != null)
                    {
                        // Setup tables
                        t.WordTemplateBookmarks.ToList().ForEach(b =>
                        {
                            // Clearing the value here stops JSON from an earlier bookmark from
                            // being uploaded under the next bookmark's name.
                            tableJSON = string.Empty;
                            // Source must not be null here, because ToUpper would throw. Inside
                            // this method that exception is traced by the catch below and passed
                            // on, which also stops all remaining uploads.
                            switch (b.Source.ToUpper())
                            {
                                // Matching is done on the upper-cased Source, so
                                // "distribution_list_table" also lands here. The layout is loaded
                                // only when the template name equals the localized transmittal
                                // name.
                                case "DISTRIBUTION_LIST_TABLE":
                                    if (t.Name == Strings.Transmittal)
                                        tableJSON = ResourceLoader.ReadForTemplateTable("TransmittalDistributionListTable");
                                    break;

                                case "TRANSMITTAL_FILES_TABLE":
                                    if (t.Name == Strings.Transmittal)
                                        tableJSON = ResourceLoader.ReadForTemplateTable("TransmittalFilesTable");
                                    break;                           
                            }

                            // A bookmark whose Source matched no case, or whose template name
                            // differed, leaves the value empty and nothing is uploaded.
                            if (!string.IsNullOrWhiteSpace(tableJSON))
                            {
                                // The name is the template Id and the bookmark Id joined by a
                                // dash, for example template 12 and bookmark 40 give "12-40.json".
                                var blobName = $"{b.WordTemplate.Id}-{b.Id}.json";

                                // Uploads the JSON text to the organisation's WordTemplates
                                // container under the name built above.
                                blobs.WordTemplates(organisationId).UploadText(blobName, blobName, tableJSON);
                            }
                        });
                    }
                });            

                // Setup default templates
                templates.ToList().ForEach(t =>
                {
                    // A template with a blank FileName gets no document blob.
                    if (!string.IsNullOrWhiteSpace(t.FileName))
                    {
                        // The name is the template Id, a dash, LatestVersion formatted as fourteen
                        // digits (year to second), then the extension taken from FileName. For
                        // example, Id 12 with FileName "Transmittal.docx" gives "12-" plus the
                        // timestamp plus ".docx". LatestVersion must have a value here, or .Value
                        // throws.
                        var blobName = $"{t.Id}-{t.LatestVersion.Value.ToString("yyyyMMddHHmmss")}{(string.IsNullOrEmpty(t.FileName) ? ".docx" : new FileInfo(t.FileName).Extension)}";
                        // The default document content is looked up by template name, and empty
                        // content is skipped without uploading.
                        var content = ResourceLoader.GetDocumentTemplate(t.Name);

                        if (content.Length > 0)
                            blobs.WordTemplates(organisationId).UploadFromBytes(blobName, blobName, content, null);
                    }
                });
            }
            catch (Exception ex)
            {
                // Only the message is traced. The bare throw passes the original exception on with
                // its stack. Rows saved before the failure stay saved.
                TraceLogger.LogTrace("OnBoarding - WordTemplateRepository.OnBoardTemplate - failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds every default template in the fixed order below, saves them, and then sets up
        /// layouts and documents. None of these steps is wrapped in a try/catch, so any exception
        /// goes straight to the caller.
        /// </summary>
        public void Onboard(long organisationId, long industryId,string country)
        {
            // The step 1 and step 2 traces bracket the whole onboarding, so a missing step 2 trace
            // shows that onboarding did not complete.
            TraceLogger.LogTrace("OnBoarding - WordTemplateRepository.Onboard - step 1");

            var bookmarks = new List<WordTemplateBookmark>();
            var templates = new List<WordTemplate>();

            // Each builder appends one template and its bookmarks to the shared lists. The call
            // order sets the order in which the rows are added to the context.
            CreateTransmittal(organisationId, ref templates, ref bookmarks);
            CreateProjectSummary(organisationId, ref templates, ref bookmarks);
            CreateProjectStatement(organisationId, ref templates, ref bookmarks);
            CreateProjectStatementForeignCurrency(organisationId, ref templates, ref bookmarks);           
            CreateStaffEmergencyContact(organisationId, ref templates, ref bookmarks);
            CreateNewStarter(organisationId, ref templates, ref bookmarks);
            CreateProjectLetter(organisationId, ref templates, ref bookmarks);
            CreateContactLetter(organisationId, ref templates, ref bookmarks);
            CreateInvoiceSummaryTemplate(organisationId, ref templates, ref bookmarks);
            CreateInvoiceSummaryTemplateForeignCurrencyFixed(organisationId, ref templates, ref bookmarks);
            CreateInvoiceSummaryTemplateForeignCurrencyVariable(organisationId, ref templates, ref bookmarks);
            CreateInvoiceWithTransactionTableTemplate(organisationId, ref templates, ref bookmarks);
            CreateProposalTemplate(organisationId, ref templates, ref bookmarks);           
            CreateProposalTemplateForeignCurrencyFixedRate(organisationId, ref templates, ref bookmarks);           
            CreateCreditNoteWithStageBreakdown(organisationId, ref templates, ref bookmarks);
            CreateCreditNoteSummaryTemplate(organisationId, ref templates, ref bookmarks);
            CreateCreditNoteSummaryTemplateForeignCurrency(organisationId, ref templates, ref bookmarks);
            CreateContact6ColumnStatement(organisationId, ref templates, ref bookmarks);
            CreateContact7ColumnStatement(organisationId, ref templates, ref bookmarks);

            // Save records to DB
            templates.ForEach(c => context.WordTemplates.Add(c));
            // Bookmarks reference their template objects, so adding both sets before one
            // SaveChanges lets the context save them together.
            bookmarks.ForEach(b => context.WordTemplateBookmarks.Add(b));
            context.SaveChanges();
            // Runs only after SaveChanges, so the Id values of the saved templates and bookmarks
            // are available here.
            OnboardTableLayouts(organisationId);
            OnboardDocumentTemplates(organisationId);

            TraceLogger.LogTrace("OnBoarding - WordTemplateRepository.Onboard - step 2");
        }

        /// <summary>
        /// Builds the fixed-rate foreign-currency invoice summary template and its bookmarks. The
        /// security level is looked up anew for each call. LatestVersion is set to the current
        /// local time, which later becomes the timestamp part of the document blob name.
        /// </summary>
        private void CreateInvoiceSummaryTemplateForeignCurrencyFixed(long organisationId, ref List<WordTemplate> templates, ref List<WordTemplateBookmark> bookmarks)
        {
            // FileName is the localized template name plus ".docx", so the document blob gets the
            // ".docx" extension.
            var letter = new WordTemplate
            {
                Name = Strings.InvoiceSummaryForeignCurrencyFixed,
                Description = Strings.InvoiceSummaryForeignCurrencyFixedDescription,
                DocumentType = "invoice",
                SecurityLevelId = unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                Versions = 0,
                Active = true,
                OrganisationId = organisationId,
                IsDefault = false,
                FileName = $"{Strings.InvoiceSummaryForeignCurrencyFixed}.docx",
                LatestVersion = DateTime.Now
            };

            // Setup bookmarks
            var temBookmarks = new List<WordTemplateBookmark>()
            {
               new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "FEE_DETAILS_TABLE", Source = "FEE_DETAILS_TABLE", Description = "Fee Details" },
               
               // Organisation
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_ABN", Source = "Organisation_ABN", Description = Strings.BookmarkCommonABN },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Address", Source = "Organisation_Address", Description = Strings.BookmarkCommonAddress },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Email", Source = "Organisation_Email", Description = Strings.BookmarkCommonEmail },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Name", Source = "Organisation_Name", Description = Strings.BookmarkCommonName  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Name2", Source = "Organisation_Name", Description = Strings.BookmarkCommonName  + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Phone", Source = "Organisation_Phone", Description = Strings.BookmarkCommonPhone  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Phone2", Source = "Organisation_Phone", Description = Strings.BookmarkCommonPhone + " (2)" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Organisation_Website", Source = "Organisation_Website", Description = Strings.BookmarkCommonWebsite  },

                // Contact 
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Attention_Name", Source = "Attention|Name", Description = "Attention " + Strings.BookmarkContactName, Prefix="Attention"  },

                // Invoice
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Address", Source = "Invoice_Address", Description = "Invoice " + Strings.BookmarkInvoiceAddress , Prefix="Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Date", Source = "Invoice_Date", Description = "Invoice " + Strings.BookmarkInvoiceDate , Prefix="Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Due_Date", Source = "Invoice_Due_Date", Description = "Invoice " + Strings.BookmarkInvoiceDueDate , Prefix="Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Number", Source = "Invoice_Number", Description = "Invoice " + Strings.BookmarkInvoiceNumber  , Prefix="Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Text", Source = "Invoice_Text", Description = "Invoice " + Strings.BookmarkInvoiceText , Prefix="Invoice" },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Number2", Source = "Invoice_Number", Description = "Invoice " + Strings.BookmarkInvoiceNumber+ " (2)"   , Prefix="Invoice"},

                //Project
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Project_External_Name", Source = "Project_Reference_Name", Description = "Project " + Strings.BookmarkProjectReferenceName , Prefix="Project"},
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Project_Number", Source = "Project_Number", Description = "Project " + Strings.BookmarkProjectNumber , Prefix="Project" },

                // Invoice Contact
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Contact_Name", Source = "Invoice Contact|Name", Description = "Invoice contact " + Strings.BookmarkContactName, Prefix="Invoice Contact"  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Due_Days", Source = "Invoice_Due_Days", Description = "Invoice " + Strings.BookmarkInvoiceDueDays, Prefix="Invoice"  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Exchange_Rate", Source = "Invoice_Exchange_Rate", Description = "Invoice " + Strings.BookmarkInvoiceExchangeRate, Prefix="Invoice"  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Currency_Code_FX", Source = "Currency_Code_Foreign_Currency", Description = "Invoice " + Strings.BookmarkCurrencyCodeForeignCurrency, Prefix="Invoice"  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Currency_Code_FX2", Source = "Currency_Code_Foreign_Currency", Description = "Invoice " + Strings.BookmarkCurrencyCodeForeignCurrency + " (2)", Prefix="Invoice"  },
                new WordTemplateBookmark { OrganisationId = organisationId, WordTemplate = letter, Name = "Invoice_Currency_Code", Source = "Currency_Code", Description = "Invoice " + Strings.BookmarkCurrencyCode, Prefix="Invoice"  }
            };

            // Add to results
            bookmarks.AddRange(temBookmarks);
            // The template is appended after its bookmarks. Each bookmark already holds a
            // reference to it through WordTemplate.
            templates.Add(letter);
        }
    }
}
