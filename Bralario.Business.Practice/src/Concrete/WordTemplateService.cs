/*
 * Manages document templates for an organisation: the template records held through the unit of
 * work, their Word layouts and table JSON kept in blob storage, and the merged documents, previews
 * and export archives built from them. Records are validated and saved first, then layouts are
 * uploaded under a blob name built from the template id, the LatestVersion timestamp and the file
 * extension, which GetTemplateBlobName rebuilds when a layout is read back. Each table bookmark
 * keeps its layout in a separate "{templateId}-{bookmarkId}.json" blob that overrides the default
 * layout from the repository. Preview images are produced by queuing conversion messages, and
 * export and import move a template between organisations as a zip of JSON, docx and .table
 * entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Word.Abstract;
using Bralario.Data.Word.Entities;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Concrete.Jobs;
using Newtonsoft.Json;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Every operation takes the organisation id explicitly and passes it to the repository and to
    /// the blob container, so one instance can serve several organisations.
    /// </summary>
    public class WordTemplateService : IWordTemplateService
    {
        /// <summary>
        /// Shared unit of work; each public write method calls SaveChanges on it before it returns
        /// or before the next step depends on the saved ids.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Blob containers selected per organisation: WordTemplates holds layouts, table JSON and
        /// preview images, and WordTemplateMigrations holds export archives.
        /// </summary>
        private IPracticeBlobContext _blobs;
        /// <summary>
        /// Reads, checks and rewrites the bookmarks inside a Word layout byte array.
        /// </summary>
        private IWordTemplateProxy _word;
        private ISecurityService _securityService;
        private IFilesService _filesService;
        /// <summary>
        /// Queue that receives preview conversion messages.
        /// </summary>
        private IDocumentConvertQueueService _documentConvertService;
        /// <summary>
        /// Builds merged documents and returns the stored layout bytes of a template.
        /// </summary>
        private ITemplateMergeService _mergeService;
        private IUserIdentityService _userIdentityService;
        private IDocumentConvertProcessorService _documentConvertProcessorService;

        public WordTemplateService(IDatabaseUnitOfWork unitOfWork, IPracticeBlobContext blobs, IWordTemplateProxy word, ISecurityService securityService,
            IFilesService filesService, IDocumentConvertQueueService documentConvertService, ITemplateMergeService mergeService, IUserIdentityService userIdentityService, IDocumentConvertProcessorService documentConvertProcessorService)
        {
            _unitOfWork = unitOfWork;
            _blobs = blobs;
            _word = word;
            _securityService = securityService;
            _filesService = filesService;
            _documentConvertService = documentConvertService;
            _mergeService = mergeService;
            _userIdentityService = userIdentityService;
            _documentConvertProcessorService = documentConvertProcessorService;
        }

        /// <summary>
        /// Loads a page of templates and fills each item's DocumentTypeDisplay with the localised
        /// type name before returning the same paging object.
        /// </summary>
        public IPagingList<WordTemplate> GetPaged(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId)
        {
            var output = _unitOfWork.WordTemplates.GetPaged(organisationId, criteria, productLevelId);

            // ToList copies the item references only, so setting the property inside ForEach
            // changes the items held in output.
            output.Items.ToList().ForEach(template =>
            {
                template.DocumentTypeDisplay = GetDocumentTemplateTypeDisplayName(template.DocumentType);
            });

            return output;
        }

        /// <summary>
        /// Dereferences the repository result directly, so an id with no matching record fails here
        /// instead of returning null.
        /// </summary>
        public WordTemplate Get(long organisationId, long id)
        {
            var output = _unitOfWork.WordTemplates.GetById(organisationId, id);
            output.DocumentTypeDisplay = GetDocumentTemplateTypeDisplayName(output.DocumentType);
            return output;
        }

        public WordTemplate GetReadOnly(long organisationId, long id)
        {
            return _unitOfWork.WordTemplates.GetByIdReadOnly(organisationId, id);
        }

        public WordTemplateBookmark GetBookmark(long organisationId, long id)
        {
            return _unitOfWork.WordTemplates.GetBookmarkById(organisationId, id);
        }

        /// <summary>
        /// Builds the table for a bookmark in two layers: the default layout from the repository
        /// for the template's document type, bookmark name, source and the current user's security
        /// index, then any saved customisation read from the bookmark's JSON blob.
        /// </summary>
        public WordTable GetTable(WordTemplateBookmark bookmark, long organisationId)
        {
            var securityIndex = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

            var tableLayout = _unitOfWork.WordTemplates.WordTableLayout(bookmark.WordTemplate.DocumentType, bookmark.Name, bookmark.Source, securityIndex);

            // This name must match the one SaveTable writes; for template 12 and bookmark 7 it is
            // "12-7.json".
            var blobName = string.Format("{0}-{1}.json", bookmark.WordTemplate.Id, bookmark.Id);
            if (_blobs.WordTemplates(bookmark.OrganisationId).HasFile(blobName))
            {
                try
                {
                    var jsonTable = _blobs.WordTemplates(bookmark.OrganisationId).GetText(blobName);
                    // The saved table's columns, cells, border, grouping option and filters
                    // replace the defaults wholesale.
                    var table = JsonConvert.DeserializeObject<WordTable>(jsonTable);

                    if (jsonTable != null)
                    {
                        tableLayout.Columns = table.Columns;
                        tableLayout.Cells = table.Cells;
                        tableLayout.Border = table.Border;
                        tableLayout.TransactionGroupingOption = table.TransactionGroupingOption;
                        // Sections are matched by SectionType, so only section types present in
                        // the default layout survive; a saved section of a type the layout no
                        // longer has is dropped, and a layout section with no saved match keeps
                        // its defaults.
                        foreach (var section in tableLayout.Sections)
                        {
                            var matchingSection = table.Sections.Where(s => s.SectionType == section.SectionType).FirstOrDefault();
                            if (matchingSection != null)
                            {
                                section.Border = matchingSection.Border;
                                section.Rows = matchingSection.Rows;
                            };
                        }
                        tableLayout.Filters = table.Filters;

                    }
                }
                catch (Exception e)
                {
                }
            }
            return tableLayout;
        }
        
        /// <summary>
        /// Same overlay as the other overload, but the document type and template id come from the
        /// arguments, so a bookmark without a loaded WordTemplate can still be resolved.
        /// </summary>
        public WordTable GetTable(WordTemplateBookmark bookmark, long organisationId, string documentType, long templateId)
        {
            var securityIndex = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

            var tableLayout = _unitOfWork.WordTemplates.WordTableLayout(documentType, bookmark.Name, bookmark.Source, securityIndex);

            var blobName = string.Format("{0}-{1}.json", templateId, bookmark.Id);
            if (_blobs.WordTemplates(bookmark.OrganisationId).HasFile(blobName))
            {
                try
                {
                    var jsonTable = _blobs.WordTemplates(bookmark.OrganisationId).GetText(blobName);
                    var table = JsonConvert.DeserializeObject<WordTable>(jsonTable);

                    if (jsonTable != null)
                    {
                        tableLayout.Columns = table.Columns;
                        tableLayout.Cells = table.Cells;
                        tableLayout.Border = table.Border;
                        tableLayout.TransactionGroupingOption = table.TransactionGroupingOption;
                        foreach (var section in tableLayout.Sections)
                        {
                            var matchingSection = table.Sections.Where(s => s.SectionType == section.SectionType).FirstOrDefault();
                            if (matchingSection != null)
                            {
                                section.Border = matchingSection.Border;
                                section.Rows = matchingSection.Rows;
                            };
                        }
                        tableLayout.Filters = table.Filters;
                    }
                }
                catch (Exception e)
                {
                }
            }
            return tableLayout;
        }

        /// <summary>
        /// Persists a customised table as JSON in the blob that GetTable reads.
        /// </summary>
        public void SaveTable(WordTemplateBookmark bookmark, WordTable table)
        {
            // Clears the Bookmarks list of every section on the caller's object before
            // serialising, so those lists are never stored and the caller sees them emptied
            // afterwards.
            table.Sections.ForEach(s => s.Bookmarks.Clear());
            var tableJson = JsonConvert.SerializeObject(table);
            var blobName = string.Format("{0}-{1}.json", bookmark.WordTemplate.Id, bookmark.Id);

            _blobs.WordTemplates(bookmark.OrganisationId).UploadText(blobName, blobName, tableJson);
        }

        /// <summary>
        /// Validates in a fixed order (name, document type, organisation, uniqueness) and throws a
        /// general Exception with a localised message at the first failure, before anything is
        /// written.
        /// </summary>
        public WordTemplate Update(WordTemplate wordTemplate)
        {
            if (string.IsNullOrEmpty(wordTemplate.Name)) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            if (string.IsNullOrEmpty(wordTemplate.DocumentType)) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.DocumentType));
            if (wordTemplate.OrganisationId == 0) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Passing the template's own id lets the uniqueness check skip the record being
            // edited, so renaming a template to its current name is allowed.
            if (!_unitOfWork.WordTemplates.IsUnique(wordTemplate.OrganisationId, wordTemplate.Id, wordTemplate.Name, wordTemplate.DocumentType))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }

            var output = _unitOfWork.WordTemplates.Update(wordTemplate.OrganisationId, wordTemplate);

            _unitOfWork.SaveChanges();
            return output;
        }

        /// <summary>
        /// Same checks as Update, but uniqueness is tested with id 0 so every existing template of
        /// the organisation counts; the name only has to be unique together with the document type.
        /// </summary>
        public WordTemplate Create(WordTemplate wordTemplate)
        {
            if (string.IsNullOrEmpty(wordTemplate.Name)) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            if (string.IsNullOrEmpty(wordTemplate.DocumentType)) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.DocumentType));
            if (wordTemplate.OrganisationId == 0) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            if (!_unitOfWork.WordTemplates.IsUnique(wordTemplate.OrganisationId, 0, wordTemplate.Name, wordTemplate.DocumentType))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }
            var output = _unitOfWork.WordTemplates.Create(wordTemplate.OrganisationId, wordTemplate);

            _unitOfWork.SaveChanges();
            return output;
        }

        /// <summary>
        /// Deletes the record and saves immediately; blobs for the layout, tables and previews are
        /// not touched here.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            _unitOfWork.WordTemplates.Delete(organisationId, id);
            _unitOfWork.SaveChanges();
            
        }

        /// <summary>
        /// Maps the stored document type keys to localised labels; an unknown key comes back
        /// unchanged, and null also falls through to the default and returns null.
        /// </summary>
        private string GetDocumentTemplateTypeDisplayName(string documentTemplateType)
        {
            switch (documentTemplateType)
            {
                case "contact": return Strings.Contact;
                case "credit": return Strings.Credit;
                case "invoice": return Strings.Invoice;
                case "letter": return Strings.Letter;
                case "project": return Strings.Project;
                case "proposal": return Strings.Proposal;
                case "staff": return Strings.Staff;
                case "contactletter": return Strings.ContactLetter;
                default: return documentTemplateType;
            }
        }

        /// <summary>
        /// Lists the bookmarks the template's document type offers, limited by the current user's
        /// custom field read permission.
        /// </summary>
        public IList<WordTemplateBookmark> AvailableBookmarks(long organisationId, long id)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            var securityIndex = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

            var bookmarks = _unitOfWork.WordTemplates.AvailableBookmarksByType(organisationId, wordTemplate.DocumentType, securityIndex.CustomFieldRead).ToList();
            // Stamps the organisation and template ids on each result so the caller can pass them
            // back to UpdateBookmarks unchanged.
            bookmarks.ForEach(b =>
            {
                b.OrganisationId = organisationId;
                b.WordTemplateId = id;
            });

            return bookmarks;
        }
        /// <summary>
        /// Same as AvailableBookmarks but keyed by document type alone, so only the organisation id
        /// is stamped.
        /// </summary>
        public IList<WordTemplateBookmark> AvailableBookmarksByType(long organisationId, string documentTemplateType)
        {
            var securityIndex = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

            var bookmarks = _unitOfWork.WordTemplates.AvailableBookmarksByType(organisationId, documentTemplateType, securityIndex.CustomFieldRead).ToList();
            bookmarks.ForEach(b =>
            {
                b.OrganisationId = organisationId;
            });
            return bookmarks;
        }

        /// <summary>
        /// Returns the bookmarks already attached to the template record, not those present in the
        /// Word layout.
        /// </summary>
        public IList<WordTemplateBookmark> CurrentBookmarks(long organisationId, long id)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            return wordTemplate.WordTemplateBookmarks.ToList();
        }

        /// <summary>
        /// Saves the bookmark set, then rewrites the stored Word layout so it carries the same
        /// bookmarks and uploads it as a new version.
        /// </summary>
        public void UpdateBookmarks(long organisationId, long id, IList<WordTemplateBookmark> bookmarks)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            var output = _unitOfWork.WordTemplates.UpdateBookmarks(organisationId, wordTemplate, bookmarks);

            // Saved before the layout work so the repository result holds the persisted bookmarks
            // that the loop below walks.
            _unitOfWork.SaveChanges();

            
            var layout = GetLayout(organisationId, id);
            var generalBookmarks = new Dictionary<string, string>();
            var tableBookmarks = new List<TableBookmark>();
            foreach (var bookmark in output.WordTemplateBookmarks)
            {
                // A source ending in "_TABLE", in any letter case, marks a table bookmark; every
                // other bookmark becomes a plain name-to-description entry.
                if (bookmark.Source.ToUpper().EndsWith("_TABLE"))
                {
                    // The table shape comes from the incoming list, so each table bookmark needs a
                    // same-named entry with a TableLayout in bookmarks; Source and column count
                    // are taken from that layout.
                    var table = bookmarks.Where(b => b.Name == bookmark.Name).FirstOrDefault().TableLayout;
                    tableBookmarks.Add(new TableBookmark() { TableName = bookmark.Name, Source = table.Source, Columns = table.Columns.Count });
                }
                else
                {
                    // Dictionary.Add throws on a duplicate name, so two non-table bookmarks with
                    // the same name stop the layout update after the records were already saved.
                    generalBookmarks.Add(bookmark.Name, bookmark.Description);
                }
            }

            byte[] newLayout = _word.UpdateTemplateAsByteArray(layout, generalBookmarks, tableBookmarks);

            // Goes through UploadLayout, which stamps a new LatestVersion, so the rewritten layout
            // gets a new blob name instead of overwriting the old one.
            UploadLayout(organisationId, id, newLayout, wordTemplate.FileName);
        }

        public IDictionary<string, string> GetLayoutBookmarks(long organisationId, long id)
        {
            return new Dictionary<string, string>();
        }
        
        public void UpdateLayoutBookmarks(long organisationId, long id, IDictionary<string, string> bookmarks)
        {
            
        }


        /// <summary>
        /// Returns the stored layout bytes through the merge service, which the other methods here
        /// treat as the current version of the template.
        /// </summary>
        public byte[] GetLayout(long organisationId, long id)
        {
            return _mergeService.GetLayout(organisationId, id);
        }

        /// <summary>
        /// Stores a new layout version: optionally checks it opens as docx, stamps the record with
        /// a new version time, user and file name, saves, and uploads the bytes under the name
        /// derived from that stamp.
        /// </summary>
        public void UploadLayout(long organisationId, long id, byte[] layout, string filename)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id); 
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            // The docx check applies only to templates that can carry bookmarks; other templates
            // accept any bytes.
            if (wordTemplate.CanHaveBookMarks)
            {
                if (!_word.TestCanOpen(layout))
                    throw new ValidationException("The uploaded file does not appear to be a correctly formatted *.docx file");
            }

            var currentFile = GetLayout(organisationId, id);

            // The record is saved before the upload, so a failed upload leaves LatestVersion
            // pointing at a blob name that was never written.
            wordTemplate.LatestVersion = DateTime.UtcNow;
            wordTemplate.LastVersionBy = _unitOfWork.CurrentUser.UserName;
            wordTemplate.FileName = filename;
            _unitOfWork.WordTemplates.Update(organisationId, wordTemplate);
            _unitOfWork.SaveChanges();

            // The name is "{id}-{LatestVersion as yyyyMMddHHmmss}{extension}", with ".docx" when
            // FileName is empty or the extension of FileName otherwise (for example ".dotx" for
            // "Report.dotx"); GetTemplateBlobName builds the same string, so both must change
            // together.
            string blobName = $"{wordTemplate.Id}-{wordTemplate.LatestVersion.Value.ToString("yyyyMMddHHmmss")}{(string.IsNullOrEmpty(wordTemplate.FileName) ? ".docx" : new FileInfo(wordTemplate.FileName).Extension)}";
            _blobs.WordTemplates(organisationId).UploadFromBytes(blobName, blobName, layout, null);

        }

        /// <summary>
        /// Reports whether a new layout still holds every bookmark name attached to the existing
        /// template; missingBookmarks is replaced only when the template is found, otherwise the
        /// caller's list is counted, so it must not be null.
        /// </summary>
        public bool DoBookmarksMatchTemplate(long organisationId, long id, Stream newLayout, ref List<string> missingBookmarks)
        {
            // An id of 0 or less means a new template with nothing to compare, and the result
            // depends only on the list passed in.
            if (id > 0)
            {
                var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
                if (wordTemplate != null)
                {
                    var existingBookmarks = new List<string>();
                    foreach (var bm in wordTemplate.WordTemplateBookmarks)
                    {
                        existingBookmarks.Add(bm.Name);
                    }

                    using (var stream = new MemoryStream())
                    {
                        // The stream is rewound before copying and again afterwards so the caller
                        // can read the same upload again from the start.
                        newLayout.Position = 0;
                        newLayout.CopyTo(stream);
                        missingBookmarks = CompareBookmarks(existingBookmarks, stream.ToArray());
                        newLayout.Position = 0;
                    }
                }
            }

            if (missingBookmarks.Count > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        
        /// <summary>
        /// The wrappers below all delegate to the merge service with a fixed or passed-in type key;
        /// the keys match those in GetDocumentTemplateTypeDisplayName.
        /// </summary>
        public byte[] GetTransmittal(long organisationId, long transmittalId, long templateId, string templateType, bool keepBookmarks)
        {
            return _mergeService.GetMergedTemplate(organisationId, transmittalId, templateId, templateType, keepBookmarks);
        }

        public byte[] GetInvoice(long organisationId, long invoiceId, long templateId, string templateType, bool keepBookmarks)
        {
            return _mergeService.GetMergedTemplate(organisationId, invoiceId, templateId, templateType, keepBookmarks);
        }

        /// <summary>
        /// Re-merges into an existing generated document identified by documentId instead of
        /// producing a fresh one.
        /// </summary>
        public byte[] RegenerateInvoice(long organisationId, long invoiceId, long templateId, long documentId, string templateType, bool keepBookmarks)
        {
            return _mergeService.ReMergeDocument(organisationId, invoiceId, templateId, templateType, keepBookmarks, documentId);
        }

        public byte[] GetProposal(long organisationId, long proposalId, long templateId)
        {
            return _mergeService.GetMergedTemplate(organisationId, proposalId, templateId, "proposal");
        }

        public byte[] GetProjectDocument(long organisationId, long projectId, long templateId)
        {
            return _mergeService.GetMergedTemplate(organisationId, projectId, templateId, "project");
        }

         /// <summary>
         /// The letter variants pass false for keepBookmarks along with the contact ids to merge as
         /// sender and, for project letters, as the addressee.
         /// </summary>
         public byte[] GetProjectLetterDocument(long organisationId, long projectId, long templateId, long senderContactId, long attnToContactId)
        {
            return _mergeService.GetMergedTemplate(organisationId, projectId, templateId, "letter", false, senderContactId, attnToContactId);
        }
        public byte[] GetContactDocument(long organisationId, long projectId, long templateId)
        {
            return _mergeService.GetMergedTemplate(organisationId, projectId, templateId, "contact");
        }
        
        public byte[] GetContactLetterDocument(long organisationId, long contactId, long templateId, long senderContactId)
        {
            return _mergeService.GetMergedTemplate(organisationId, contactId, templateId, "contactletter", false, senderContactId);
        }

        public byte[] GetStaffDocument(long organisationId, long staffId, long templateId)
        {
            return _mergeService.GetMergedTemplate(organisationId, staffId, templateId, "staff");
        }

        public IList<WordTemplate> GetAllActiveByDocumentTemplateType(long organisationId, string type)
        {
            return _unitOfWork.WordTemplates.GetAllActiveByDocumentTemplateType(organisationId, type);
        }

        public int GetCountByDocumentTemplateType(long organisationId, string type)
        {
            return _unitOfWork.WordTemplates.GetCountByDocumentTemplateType(organisationId, type);
        }


        /// <summary>
        /// Creates and saves the record first, then uploads the layout, so if the layout is
        /// rejected the new record still exists.
        /// </summary>
        public WordTemplate CreateWithLayout(WordTemplate wordTemplate, byte[] layout)
        {
            var entity = Create(wordTemplate);
            UploadLayout(entity.OrganisationId, entity.Id, layout, entity.FileName);

            return entity;
        }

        /// <summary>
        /// Makes a new template that starts with the stored layout and file name of another
        /// template in the same organisation; bookmarks and table JSON blobs are not copied here.
        /// </summary>
        public WordTemplate CreateFromTemplate(WordTemplate wordTemplate, long copyFromTemplateId)
        {
            var copyFromTemplate = Get(wordTemplate.OrganisationId, copyFromTemplateId);
            if (copyFromTemplate == null) throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Template));

            wordTemplate.FileName = copyFromTemplate.FileName;
            var output = this.Create(wordTemplate);

            // Read after Create so the source layout is fetched by copyFromTemplateId and stored
            // under the new template's id and version name.
            var currentLayout = GetLayout(output.OrganisationId, copyFromTemplateId);

            UploadLayout(output.OrganisationId, output.Id, currentLayout, copyFromTemplate.FileName);

            return output;
        }

        public IList<string> GetDefaultNamesByDocumentTemplateType(string templateType)
        {
            return _unitOfWork.WordTemplates.GetDefaultNamesByDocumentTemplateType(templateType);
        }

        /// <summary>
        /// Calls RegenerateDocumentPreview for every template of the organisation; templates that
        /// cannot have a preview are skipped by that call returning false.
        /// </summary>
        public void RegenerateAllPreviews(long organisationId)
        {
            var templates = _unitOfWork.WordTemplates.GetAll(organisationId);

            if (templates != null)
            {
                templates.ToList().ForEach(template =>
                {
                    RegenerateDocumentPreview(organisationId, template.Id);
                });
            }

            return;
        }

        /// <summary>
        /// Queues a preview image job for the template's current layout blob, using sample data and
        /// asking for PNG only; returns false without queuing when the file is not a docx.
        /// </summary>
        public bool RegenerateDocumentPreview(long organisationId, long documentId)
        {
            if (!CanGeneratePreview(organisationId, documentId))
            {
                return false;
            }

            // Building DocumentName can itself write to the record, because GetTemplateBlobName
            // stamps and saves a LatestVersion when none is set.
            var message = new DocumentConvertQueueMessage
            {
                DocumentId = documentId,
                DocumentName = GetTemplateBlobName(organisationId, documentId),
                GeneratePNG = true,
                GeneratePDF = false,
                OrganisationId = organisationId,
                Type = WellKnownConstants.JobQueueType.ExtractDocumentPreviewImage,
                UseSampleData = true
            };

            _documentConvertService.AddDocumentConvertMessageToQueue(message);

            // In debug mode the queue is drained in-process straight away so the preview appears
            // without a separate worker.
            if (WellKnownConfig.OnDebugMode)
            {
                _documentConvertService.ProcessQueue(WellKnownConstants.JobQueueType.ExtractDocumentPreviewImage.ToString());
            }

            return true;
        }

        /// <summary>
        /// Returns shared URLs for a template's preview and thumbnail images, falling back to the
        /// placeholder image for whatever is missing, and queues generation when an image is
        /// absent.
        /// </summary>
        public DocumentPreview GetDocumentPreview(long organisationId, long documentId, bool useSampleData = true)
        {
            var placeholderImage = Strings.DocumentPreviewPlaceholder;

            // An id of 0 or less returns the placeholder with HasPreview true and no storage
            // access.
            if (documentId > 0)
            {
                // On these named machines the placeholder is returned without any blob access.
                if (Environment.MachineName == "dev-host-a.example" || Environment.MachineName == "dev-host-b.example" || Environment.MachineName == "dev-host-c.example")
                {

                    return new DocumentPreview
                    {
                        DocumentId = documentId,
                        HasPreview = false,
                        PreviewUrl = placeholderImage,
                        PreviewUrlThumbnail = placeholderImage,
                    };
                }


                try
                {

                    DocumentPreview output = new DocumentPreview();
                    output.DocumentId = documentId;
                    output.Filename = GetTemplateBlobName(organisationId, documentId);
                    output.HasPreview = true;

                    // Preview names come from the layout blob name without its extension; for a
                    // layout "12-{stamp}.docx" the images are "12-{stamp}.png" and
                    // "thumbnail-12-{stamp}.png".
                    var previewName = Path.GetFileNameWithoutExtension(output.Filename);

                    // With no layout blob there is nothing to render, so the placeholders are
                    // returned while HasPreview stays true.
                    if (!_blobs.WordTemplates(organisationId).HasFile(output.Filename))
                    {
                        output.PreviewUrl = placeholderImage;
                        output.PreviewUrlThumbnail = placeholderImage;
                        return output;
                    }

                    var filename = Path.ChangeExtension(previewName, "png");
                    var thumbnailFilename = "thumbnail-" + Path.ChangeExtension(previewName, "png");
                    
                    // The useSampleData flag selects between the plain and the "sample-" prefixed
                    // set of image names, and Filename, which becomes the queued DocumentName,
                    // carries the same prefix.
                    if (!useSampleData)
                    {
                        filename = "sample-" + Path.ChangeExtension(previewName, "png");
                        thumbnailFilename = "thumbnail-sample-" + Path.ChangeExtension(previewName, "png");
                        output.Filename = "sample-" + output.Filename;
                    }

                    // Preview and thumbnail are checked separately; either one missing sets
                    // HasPreview false while the other can still get a real URL.
                    if (!_blobs.WordTemplates(organisationId).HasFile(filename))
                    {
                        output.HasPreview = false;
                        output.PreviewUrl = placeholderImage;
                    }
                    else
                    {
                        output.PreviewUrl = _blobs.WordTemplates(organisationId).GetSharedUrl(filename);
                    }

                    if (!_blobs.WordTemplates(organisationId).HasFile(thumbnailFilename))
                    {
                        output.HasPreview = false;
                        output.PreviewUrlThumbnail = placeholderImage;
                    }
                    else
                    {
                        output.PreviewUrlThumbnail = _blobs.WordTemplates(organisationId).GetSharedUrl(thumbnailFilename);
                    }

                    // Generation is considered only for a missing image on a docx template, and
                    // CanQueuePreviewGeneration then blocks repeats.
                    if (!output.HasPreview && CanGeneratePreview(organisationId, documentId))
                    {
                        var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, documentId);

                        if (CanQueuePreviewGeneration(wordTemplate, output))
                        {
                            var message = new DocumentConvertQueueMessage
                            {
                                DocumentId = documentId,
                                DocumentName = output.Filename,
                                GeneratePNG = true,
                                GeneratePDF = false,
                                OrganisationId = organisationId,
                                Type = WellKnownConstants.JobQueueType.ExtractDocumentPreviewImage,
                                UseSampleData = useSampleData
                            };

                            _documentConvertService.AddDocumentConvertMessageToQueue(message);
                            // Marking the record REQUESTED and saving makes later calls skip
                            // queuing while that status remains.
                            wordTemplate.PreviewGenerationStatus = "REQUESTED";
                            _unitOfWork.SaveChanges();

                            if (WellKnownConfig.OnDebugMode)
                            {
                                _documentConvertService.ProcessQueue(WellKnownConstants.JobQueueType.ExtractDocumentPreviewImage.ToString());
                            }
                        }
                        else if (WellKnownConfig.OnDebugMode)
                        {
                            _documentConvertService.ProcessQueue(WellKnownConstants.JobQueueType.ExtractDocumentPreviewImage.ToString());
                        }
                        
                    }


                    return output;
                }
                catch (Exception e)
                {
                    return new DocumentPreview
                    {
                        DocumentId = documentId,
                        HasPreview = false,
                        PreviewUrl = placeholderImage,
                        PreviewUrlThumbnail = placeholderImage,
                    };
                }

            }
            else
            {
                return new DocumentPreview
                {
                    DocumentId = documentId,
                    HasPreview = true,
                    PreviewUrl = placeholderImage,
                    PreviewUrlThumbnail = placeholderImage,
                };
            }
        }

        /// <summary>
        /// A preview is possible only when the template has a file name ending in "docx" in any
        /// case: "Letter.DOCX" qualifies, "Letter.dotx" does not.
        /// </summary>
        public bool CanGeneratePreview(long organisationId, long documentId)
        {
            var document = Get(organisationId, documentId);

            if (document != null && document.FileName != null && document.FileName.ToLower().EndsWith("docx"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the existing bookmark names that the uploaded layout lacks; bookmarks only in
        /// the upload are not reported. Existing ["A","B"] against upload {"A"} gives ["B"].
        /// </summary>
        public List<string> CompareBookmarks(List<string> existingBookmarks, byte[] upload)
        {
            var missingBookmarks = new List<string>();

            IDictionary<string, string> uploadBookmarks = _word.ReadBookmarks(upload);

            foreach (var bookmarkName in existingBookmarks)
            {
                if (!uploadBookmarks.ContainsKey(bookmarkName))
                {
                    missingBookmarks.Add(bookmarkName);
                }
            }

            return missingBookmarks;
        }

        /// <summary>
        /// Reads the bookmarks of both layouts and lists those in the template but not in the
        /// upload, reporting each by its value when that is not blank and by its key otherwise: key
        /// "ADDR" with value "Address" is reported as "Address".
        /// </summary>
        public List<string> CompareBookmarks(byte[] template, byte[] upload)
        {
            var missingBookmarks = new List<string>();

            IDictionary<string, string> bookmarks = _word.ReadBookmarks(template);
            IDictionary<string, string> uploadBookmarks = _word.ReadBookmarks(upload);
            foreach (var bookmark in bookmarks)
            {
                if (!uploadBookmarks.ContainsKey(bookmark.Key))
                {
                    if (string.IsNullOrWhiteSpace(bookmark.Value))
                    {
                        missingBookmarks.Add(bookmark.Key);
                    }
                    else
                    {
                        missingBookmarks.Add(bookmark.Value);
                    }
                }
            }

            return missingBookmarks;
        }

        /// <summary>
        /// Deletes every template of the organisation and runs onboarding again for the
        /// organisation's industry and address country; the organisation and its Address must be
        /// present.
        /// </summary>
        public void RegenerateTemplates(long organisationId)
        {
            var org = _unitOfWork.Organisations.GetById(organisationId);

            //Delete current templates
            _unitOfWork.WordTemplates.GetAll(organisationId).ToList().ForEach(t => _unitOfWork.WordTemplates.Delete(organisationId, t.Id));
            // The deletes are saved before Onboard runs, so onboarding does not meet the old
            // template records.
            _unitOfWork.SaveChanges();

            //regenerate new templates
            _unitOfWork.WordTemplates.Onboard(organisationId, org.IndustryId, org.Address.Country);
            _unitOfWork.SaveChanges();

        }

        /// <summary>
        /// Stores the current user's dismissed flag for the document template video through the
        /// identity service.
        /// </summary>
        public void UpdateDocumentTemplateVideoDismissed(bool docTemplateVideoDismissed)
        {
            _userIdentityService.UpdateDocumentTemplateVideoDismissed(_unitOfWork.CurrentUser.UserName, docTemplateVideoDismissed);
        }

        /// <summary>
        /// Renders a table layout for preview through the repository, limited by the current user's
        /// security index.
        /// </summary>
        public WordTable PreviewTable(long organisationId, WordTable tableLayout, string templateType, WordTemplateBookmark bookmark)
        {
            var securityIndex = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);
            return _unitOfWork.WordTemplates.PreviewTable(tableLayout, templateType, organisationId, securityIndex, bookmark);
        }
        
        /// <summary>
        /// Merges the template for the given parent record, then converts the merged document bytes
        /// to HTML.
        /// </summary>
        public byte[] ConvertTemplateToHTML(long organisationId, long parentId, long templateId, string templateType)
        {
            var output = _mergeService.GetMergedTemplate(organisationId, parentId, templateId, templateType);
            return _documentConvertProcessorService.CreateHTML(output);
        }

        /// <summary>
        /// Maps the editor table model to the Word table model: the column count becomes a number,
        /// column borders are kept per column, and cells are grouped into sections by section name.
        /// </summary>
        private Table convert(WordTable model)
        {
            return new Table()
            {
                TableName = model.TableName,
                Columns = model.Columns.Count,
                Border = convert(model.Border),
                ColumnBorders = model.Columns.Select(c => convert(c.Border)).ToList(),
                Sections = model.Sections.Select(s => convert(s, model.Cells.Where(c => c.Section == s.SectionName).ToList())).ToList()
            };
        }

        private Border convert(WordTableBorder model)
        {
            return new Border()
            {
                Bottom = model.Bottom,
                Top = model.Top,
                Left = model.Left,
                Right = model.Right,
            };
        }

        private TableSection convert(WordTableSection model, List<WordTableCell> cells)
        {
            return new TableSection()
            {
                Border = convert(model.Border),
                Rows = model.Rows.Select(r => convert(r, cells.Where(c => c.Row == model.Rows.IndexOf(r) + 1).ToList())).ToList()
            };
        }

        private TableRow convert(WordTableRow model, List<WordTableCell> cells)
        {
            return new TableRow()
            {
                Border = convert(model.Border),
                Cells = cells.Where(c => c.Columns > 0).Select(c => convert(c)).ToList()
            };
        }

        private TableCell convert(WordTableCell model)
        {
            return new TableCell()
            {
                BackgroundColour = model.BackgroundColour,
                Border = convert(model.Border),
                Columns = (int)model.Columns,
                FontSize = model.FontSize,
                ForegroundColour = model.ForegroundColour,
                IsBold = model.IsBold,
                IsItalic = model.IsItalic,
                Text = model.Text,
                TextAlignment = convert(model.TextAlignment)
            };

        }

        /// <summary>
        /// Any justification other than Left, Center or Right becomes Left.
        /// </summary>
        private TableCellJustification convert(WordTableCellJustification model)
        {
            switch(model)
            {
                case WordTableCellJustification.Left: return TableCellJustification.Left;
                case WordTableCellJustification.Center: return TableCellJustification.Center;
                case WordTableCellJustification.Right: return TableCellJustification.Right;
                default: return TableCellJustification.Left;
            }
        }
    
        /// <summary>
        /// Builds the current layout blob name with the same pattern as UploadLayout; a template
        /// that never had a version gets LatestVersion set to now and saved, so this read can write
        /// to the database.
        /// </summary>
        private string GetTemplateBlobName(long organisationId, long id)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            if (wordTemplate.LatestVersion == null)
            {
                wordTemplate.LatestVersion = DateTime.UtcNow;
                wordTemplate.LastVersionBy = _unitOfWork.CurrentUser.UserName;
                _unitOfWork.WordTemplates.Update(organisationId, wordTemplate);
                _unitOfWork.SaveChanges();
            }

            return $"{wordTemplate.Id}-{wordTemplate.LatestVersion.Value.ToString("yyyyMMddHHmmss")}{(string.IsNullOrEmpty(wordTemplate.FileName) ? ".docx" : new FileInfo(wordTemplate.FileName).Extension)}";
        }
        
        /// <summary>
        /// Exports the template record and its bookmarks as UTF-8 JSON.
        /// </summary>
        public byte[] SerializeTemplateLayoutJson(long organisationId, long id)
        {
            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            WordTemplateJson wordTemplateDto = wordTemplate.CopyToNew<WordTemplateJson>();
            // The security level is stored by name instead of id, so ImportDocumentTemplate can
            // find the level with the same name in the target organisation.
            wordTemplateDto.SecurityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, wordTemplate.SecurityLevelId).Name;
            wordTemplateDto.WordTemplateBookmarks = wordTemplate.WordTemplateBookmarks.Select(e => e.CopyToNew<WordTemplateBookmarkJson>()).ToList();

            var json = wordTemplateDto.ToJson();
            return System.Text.Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Downloads the current layout blob, named by GetTemplateBlobName, into memory and returns
        /// its bytes.
        /// </summary>
        public byte[] SerializeTemplateDocument(long organisationId, long id)
        {
            var templateFilename = this.GetTemplateBlobName(organisationId, id); 
            using (var stream = new MemoryStream())
            {
                _blobs.WordTemplates(organisationId).DownloadToStream(templateFilename, stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Collects the saved table JSON of each table bookmark as (bookmark name, UTF-8 bytes);
        /// bookmarks without a saved JSON blob are left out.
        /// </summary>
        public List<Tuple<string, byte[]>> SerialiseTableBookmarks(long organisationId, long id)
        {
            List<Tuple<string, byte[]>> tuple = new List<Tuple<string, byte[]>>();

            var wordTemplate = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (wordTemplate == null) throw new ValidationException(Strings.RecordNotFound);

            // This filter is case-sensitive, unlike the "_TABLE" test in UpdateBookmarks.
            var tableBookmarks = wordTemplate.WordTemplateBookmarks.Where(x => x.Source.EndsWith("_TABLE"));

            foreach (var bookmark in tableBookmarks)
            {
                var blobName = string.Format("{0}-{1}.json", id, bookmark.Id);
                if (_blobs.WordTemplates(bookmark.OrganisationId).HasFile(blobName))
                {
                    var jsonTable = _blobs.WordTemplates(bookmark.OrganisationId).GetText(blobName);

                    tuple.Add(new Tuple<string, byte[]>(bookmark.Name, Encoding.UTF8.GetBytes(jsonTable)));
                }
            }

            return tuple;
        }
        
        /// <summary>
        /// Packs an export archive with "{templateName}.json", "{templateName}.docx" and one
        /// "{bookmark name}.table" entry per table, uploads it as "{templateName}.zip" with content
        /// type application/zip, and returns the upload's file details.
        /// </summary>
        public FileDetails GenerateTemplateArchive(long organisationId, byte[] layout, byte[] document, List<Tuple<string, byte[]>> tables, string templateName)
        {
            var output = string.Empty;
            using (var zipStream = new MemoryStream())
            {
                // The archive must be disposed before zipStream.ToArray so the zip directory is
                // written; leaveOpen false closes zipStream too, but MemoryStream.ToArray still
                // works after disposal.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, leaveOpen: false))
                {
                    var jsonEntry = archive.CreateEntry(templateName+ ".json");
                    using (var entryStream = jsonEntry.Open())
                    {
                        var jsonStream = new MemoryStream(layout);
                        jsonStream.CopyTo(entryStream);
                    }
                    
                    var docEntry = archive.CreateEntry(templateName+ ".docx");
                    using (var entryStream = docEntry.Open())
                    {
                        var docStream = new MemoryStream(document);
                        docStream.CopyTo(entryStream);
                    }

                    foreach (var table in tables)
                    {
                        // The entry name is the bookmark name plus ".table", which is how
                        // ImportDocumentTemplate matches an entry back to a bookmark.
                        var tableEntry = archive.CreateEntry(table.Item1 + ".table");
                        using (var entryStream = tableEntry.Open())
                        {
                            var tableStream = new MemoryStream(table.Item2);
                            tableStream.CopyTo(entryStream);
                        }
                    }
                }

                output = templateName + ".zip";
                return _blobs.WordTemplateMigrations(organisationId).UploadFromBytes(output, output, zipStream.ToArray(), "application/zip");
            }
        }

        public IList<TemplateInfo> GetTemplateNamesAndIds(long organisationId, bool activeOnly = false)
        {
            return _unitOfWork.WordTemplates.GetTemplateInfo(organisationId, activeOnly);
        }
        
        /// <summary>
        /// Imports an archive made by GenerateTemplateArchive into the organisation: rebuilds the
        /// record from the JSON entry, creates it with the docx layout, then restores each table's
        /// JSON blob; returns the name the template was saved under.
        /// </summary>
        public string ImportDocumentTemplate(long organisationId, byte[] importFileData)
        {
            using (var zipStream = new MemoryStream(importFileData))
            {
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read, leaveOpen: false))
                {
                    ZipArchiveEntry json, doctemplate;
                    List<ZipArchiveEntry> tables;
                    ExtractArchive(archive, out json, out doctemplate, out tables);

                    WordTemplate wordTemplate = null;

                    using (var jsonOpenStream = json.Open())
                    {
                        using (var readStream = new MemoryStream())
                        {
                            jsonOpenStream.CopyTo(readStream);
                            var fileContents = readStream.ToArray();
                            var fileStr = Encoding.UTF8.GetString(fileContents);

                            var dto = fileStr.FromJson<WordTemplateJson>();

                            wordTemplate = dto.CopyToNew<WordTemplate>();
                            // The level is matched by name in the target organisation; no match
                            // throws, and SingleOrDefault also throws if two levels share that
                            // name.
                            var securityLevelId = _unitOfWork.SecurityLevels.All(organisationId).Where(x => x.Name == dto.SecurityLevel).SingleOrDefault();
                            if (securityLevelId == null)
                            {
                                throw new Exception("Failed to import document template. Could not find security level \"" + dto.SecurityLevel + "\"");

                            }
                            wordTemplate.SecurityLevelId = securityLevelId.Id;

                            wordTemplate.WordTemplateBookmarks = dto.WordTemplateBookmarks.Select(e => e.CopyToNew<WordTemplateBookmark>()).ToList();

                            // The imported bookmarks and template are moved to the target
                            // organisation before any save.
                            AssignOrganisationId(wordTemplate, organisationId);
                            
                        }
                    }

                    byte[] doctemplateFile = null;
                    using (var docTemplateStream = doctemplate.Open())
                    {
                        using (var readStream = new MemoryStream())
                        {
                            docTemplateStream.CopyTo(readStream);
                            doctemplateFile = readStream.ToArray();                            
                        }
                    }

                    // The name may be changed to avoid a clash, and IsDefault is cleared so the
                    // import never becomes a default template.
                    AssignUniqueName(wordTemplate);
                    wordTemplate.IsDefault = false;
                    var createdTemplate = CreateWithLayout(wordTemplate, doctemplateFile);
                    var success = true;
                    //now we can import the table layouts
                    foreach (var tableBookmark in createdTemplate.WordTemplateBookmarks.Where(x => x.Name.EndsWith("_TABLE") || x.Name.EndsWith("_TABLE2")))
                    {
                        var tableBlobName = string.Format("{0}-{1}.json", tableBookmark.WordTemplate.Id, tableBookmark.Id);
                        var tableEntry = tables.SingleOrDefault(x => x.Name == tableBookmark.Name + ".table");
                        if (tableEntry != null)
                        {
                            using (var tableStream = tableEntry.Open())
                            {
                                using (var readStream = new MemoryStream())
                                {
                                    tableStream.CopyTo(readStream);
                                    var fileContents = readStream.ToArray();
                                    var fileStr = Encoding.UTF8.GetString(fileContents);
                                    // The corrected JSON is uploaded even when validation changed
                                    // it, and the outcome of every table is combined into success.
                                    var valTuple = ValidateTableJson(fileStr);
                                    success &= valTuple.success;
                                    _blobs.WordTemplates(organisationId).UploadText(tableBlobName, tableBlobName, valTuple.tableJson);
                                }
                            }
                        }
                    }
                    // The template and its table blobs are already stored when this exception is
                    // thrown, so a caller catching it must not assume nothing was imported.
                    if (!success)
                    {
                        throw new ValidationException("The import was a success, but there was an issue with one or more tables. Check table layout is setup correctly.");
                    }
                    return createdTemplate.Name;

                }
            }
        }
        
        /// <summary>
        /// Repairs a table JSON against column spans and returns the re-serialised JSON with a flag
        /// that is false if anything was changed.
        /// </summary>
        private (string tableJson, bool success) ValidateTableJson(string tableJson)
        {
            bool success = true;

            //check spans are valid
            var tableValidate = JsonConvert.DeserializeObject<WordTable>(tableJson);

            //cells may not span more columns than the table has
            success = tableValidate.Cells.RemoveAll(cell => cell.Columns > tableValidate.Columns.Count) == 0;

            foreach (var sec in tableValidate.Sections)
            {

                var select = tableValidate.Cells.Where(cell => cell.Section == sec.SectionType).ToList();
                // If the cells matched to a section span more columns in total than there are
                // cells, every such cell is reset to span 1: spans 2, 1 and 1 sum to 4, which is
                // more than 3, so all three become 1.
                if (select.Sum(cell => cell.Columns) > select.Count)
                {
                    select.ForEach(cell =>
                    {
                        cell.Columns = 1;
                        success = false;
                    });
                }
            }
            tableJson = JsonConvert.SerializeObject(tableValidate);
            return (tableJson, success);
        }

        /// <summary>
        /// Picks the first ".json" and first ".docx" entries and every ".table" entry; a zip
        /// without both a JSON and a docx entry is rejected.
        /// </summary>
        private void ExtractArchive(ZipArchive zipArchive, out ZipArchiveEntry json, out ZipArchiveEntry doctemplate, out List<ZipArchiveEntry> tables)
        {
            json = zipArchive.Entries.Where(x => x.Name.EndsWith(".json")).FirstOrDefault();
            doctemplate = zipArchive.Entries.Where(x => x.Name.EndsWith(".docx")).FirstOrDefault();
            tables = zipArchive.Entries.Where(x => x.Name.EndsWith(".table")).ToList();

            if (json == null || doctemplate == null) throw new Exception(Strings.InvalidSynergyTemplateZipFile);
        }

        private void AssignOrganisationId(WordTemplate wordTemplate, long organisationId)
        {
            wordTemplate.OrganisationId = organisationId;
            foreach (var wordTemplateBookmark in wordTemplate.WordTemplateBookmarks)
            {
                wordTemplateBookmark.OrganisationId = organisationId;
            }
        }

        /// <summary>
        /// When the name clashes for this document type, appends "(n)" where n is one more than the
        /// number of organisation templates whose name starts with it: with "Invoice" and
        /// "Invoice(2)" present, the import becomes "Invoice(3)".
        /// </summary>
        private void AssignUniqueName(WordTemplate wordTemplate)
        {
            if (!_unitOfWork.WordTemplates.IsUnique(wordTemplate.OrganisationId, 0, wordTemplate.Name, wordTemplate.DocumentType))
            {
                var names = GetTemplateNamesAndIds(wordTemplate.OrganisationId).Where(x => x.Name.StartsWith(wordTemplate.Name)).Select(x=>x.Name).ToList();
                wordTemplate.Name = string.Format("{0}({1})", wordTemplate.Name, names.Count + 1);
            }
        }
        
        /// <summary>
        /// Refuses a new request when the latest generated preview already belongs to this file
        /// name or when a request is still marked REQUESTED.
        /// </summary>
        private bool CanQueuePreviewGeneration(WordTemplate wordTemplate, DocumentPreview preview)
        {
            if (wordTemplate.PreviewGeneratedVersion == preview.Filename)
            {
                return false;
            }

            if (wordTemplate.PreviewGenerationStatus == "REQUESTED")
            {
                return false;
            }

            return true;
        }
    }

}
