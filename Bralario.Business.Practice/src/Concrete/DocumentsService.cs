using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Data.Excel.Abstract;
using Bralario.Data.Office;
using Bralario.Data.Office.Abstract;
using Bralario.Data.Office.Entities;
using Bralario.Data.Word.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Apart from the collaborator references set by the constructor, the class has no fields of
    /// its own, so each public method works only from the ids and entities it is given plus the
    /// state held by those collaborators. The base class is constructed with the same security
    /// service, and SecurityMatrix, used by SearchAllForCurrentUser, is reached through it.
    /// </summary>
    public class DocumentsService : BaseSecurityService, IDocumentsService
    {
        #region Fields
        /// <summary>
        /// Entity repositories are reached through this unit of work. Methods stage changes through
        /// its repositories and then call SaveChanges on it. Its CurrentUser supplies the user name
        /// used in audit rows and the time zone used for every display string in this class.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Sends the sharing, resend, bulk sharing, check-in request and attachment emails.
        /// </summary>
        private IEmailNotificationService _email;
        private INotificationService _notification;
        /// <summary>
        /// Blob storage access. It handles uploads of new documents, new versions and thumbnails,
        /// blob downloads, existence checks, timed download URLs and the clearing of cached URLs.
        /// Every call is scoped by the organisation slug, which is used as the container name.
        /// </summary>
        private IFilesService _filesService;
        /// <summary>
        /// Resolves the current user's own security level. That level is the fallback whenever a
        /// new document gets no explicit or folder level.
        /// </summary>
        private ISecurityLevelService _securityLevelService;
        /// <summary>
        /// Supplies the organisation security record for the current user. That record holds the
        /// per-document security switch used when adding files and the base access level used to
        /// restrict staff listings.
        /// </summary>
        private ISecurityService _securityService;
        /// <summary>
        /// Holds the contact, project, staff and document audit stores. Audit rows go through it,
        /// separately from the entity changes saved through _db.
        /// </summary>
        private ITableUnitOfWork _table;
        /// <summary>
        /// Stores tags per parent type and id. Document tags are written after the document has its
        /// Id and are read back for display.
        /// </summary>
        private readonly ITagService _tagService;
        /// <summary>
        /// Receives the thumbnail-generation and rotation jobs for image documents. In debug mode
        /// rotation jobs are processed inline instead.
        /// </summary>
        private IImageQueueService _imageQueueService;
        /// <summary>
        /// Turns user names into full names and user records for audit rows, comments, check-out
        /// display and share lists.
        /// </summary>
        private IUserIdentityService _userIdentityService;
        private IJobExceptionService _jobExceptionService;
        /// <summary>
        /// Reads raw .msg bytes into message details and into the list of attachments.
        /// </summary>
        private IOutlookMessageProxy _outlookMessageProxy;
        /// <summary>
        /// Rotates the lightbox thumbnail stream in RotateLightBoxImage.
        /// </summary>
        private IImageProcessorService _imageProcessorService;
        /// <summary>
        /// Supplies root folder names for a project, contact or staff scope, folder lookups, and
        /// folder creation from a path when templates are copied.
        /// </summary>
        private IDocumentsAndFoldersService _documentsAndFoldersService;
        /// <summary>
        /// Returns the stored layout bytes of a Word template for copying into new folders. It is
        /// also passed to the ContactsService built in BulkDocumentShare.
        /// </summary>
        private IWordTemplateService _wordTemplateService;
        /// <summary>
        /// Queue that receives the template-copy jobs created by CopyDocumentsFromTemplates outside
        /// debug mode.
        /// </summary>
        private IDocumentTemplateQueueRepository _documentTemplateQueueRepository;
        /// <summary>
        /// Used only as an argument when BulkDocumentShare builds a ProjectContactService.
        /// </summary>
        private IEmailNotificationService _emailNotificationService;

        /// <summary>
        /// Queues conversion jobs that produce previews and thumbnails for non-image documents, or
        /// processes them inline in debug mode.
        /// </summary>
        private IDocumentConvertQueueService _documentConvertQueueService;
        /// <summary>
        /// Performs the PDF and HTML conversions exposed by CreatePDF and the two CreateHTML
        /// overloads.
        /// </summary>
        private IDocumentConvertProcessorService _documentConvertProcessorService;

        /// <summary>
        /// Compares Word document contents for AreDocumentContentsEqual.
        /// </summary>
        private IWordTemplateProxy _wordProxy;

        /// <summary>
        /// Posts internal API calls. In debug mode it drives the Outlook attachment queue, and it
        /// is passed into the ContactsService built for project linking.
        /// </summary>
        private IApiTaskRepository apiTasksRepository;

        /// <summary>
        /// Used only as an argument to the ContactsService built in BulkDocumentShare.
        /// </summary>
        private ICurrentUser _currentUser;

        /// <summary>
        /// Fetches attachment bytes from the Exchange server in SaveAttachmentsAsDocuments.
        /// </summary>
        private IExchangeDataProxy _exchangeData;

        /// <summary>
        /// Queue that receives one message per Outlook attachment. Each message carries what is
        /// needed to fetch that attachment later.
        /// </summary>
        private IOutlookAttachmentQueueRepository _outlookQueueRepository;

        /// <summary>
        /// Used only as an argument to the ContactsService built in BulkDocumentShare.
        /// </summary>
        private IExcelWorkbookProxy _excelProxy;

        /// <summary>
        /// Used only as an argument to the ContactsService built in BulkDocumentShare.
        /// </summary>
        private OrganisationContactsExportDataBuilderService _organisationContactsExportDataBuilderService;
        #endregion

        /// <summary>
        /// Does nothing when thumbnails are ready, already requested, or the type has no preview.
        /// This keeps repeated calls from queueing duplicate jobs.
        /// </summary>
        public void QueueThumbnailGeneration(long organisationId, long documentVersionId)
        {
            // The version is looked up together with the organisation id, and a null result is
            // reported to the caller as a not-found validation error instead of a null reference
            // further on.
            var documentVersion = _db.DocumentVersions.GetById(organisationId, documentVersionId);
            if (documentVersion == null)
                throw new ValidationException(Strings.RecordNotFound);
            // "REQUESTED" is the status GenerateThumbnail writes. Any other status value still
            // allows a new request.
            if (documentVersion.ImageReady ||
                documentVersion.ThumbnailGenerationStatus == "REQUESTED")
                return;
            // Types without preview support return quietly instead of throwing, so callers can
            // pass any document version without checking its type first.
            if (!documentVersion.SupportsPreview)
                return;

            // GenerateThumbnail chooses the image path or the conversion path from the stored
            // file's extension. Both paths mark the version as not ready and requested before any
            // job can finish.
            GenerateThumbnail(documentVersion);
        }

        /// <summary>
        /// Non-image previews are named after the stored file with a .png extension, and
        /// placeholders are uploaded under that name before conversion starts.
        /// </summary>
        private void QueueGenerateThumbnailsForNonImageDocuments(Organisation organisation,DocumentVersion version)
        {
            // Example: unique name "abc.docx" gives "abc.png", so the placeholders become
            // "thumbnail_small_abc.png" and so on.
            string tnUniqueName = Path.GetFileNameWithoutExtension(version.UniqueName) + ".png";
            // The placeholder blobs are written before the job is queued, so any thumbnail request
            // made while the conversion runs finds an image under each of the four names.
            SetDefaultThumbnailsForNonImageDocuments(version, tnUniqueName);
            // The message asks for PNG output and thumbnails only, with no PDF and no sample data,
            // on the preview queue. ContainerName is the organisation slug, the same container the
            // placeholders were uploaded to. The input format is the version's extension.
            var message = new DocumentConvertQueueMessage
            {
                OrganisationId = organisation.Id,
                ContainerName = organisation.Slug,
                DocumentId = version.DocumentId,
                DocumentVersionId = version.Id,
                GeneratePDF = false,
                GeneratePNG = true,
                UseSampleData = false,
                DocumentName = version.UniqueName,
                GenerateThumbnails = true,
                Type = WellKnownConstants.JobQueueType.PREVIEW_QUEUE,
                InputFormat = version.Extension
            };
            // In debug mode the conversion runs inline instead of being queued.
            if (WellKnownConfig.OnDebugMode)
            {
                // Inline processing means the conversion runs inside the current request, so the
                // call returns only after the work is attempted.
                _documentConvertQueueService.ProcessQueueForDebug(message);
            }
            else
            {
                // Outside debug mode the job is left for a queue worker, so this method returns
                // while only the placeholders exist.
                _documentConvertQueueService.AddDocumentConvertMessageToQueue(message);
            }
        }

        /// <summary>
        /// Uploads one placeholder image for each of the four thumbnail sizes. Each size needs its
        /// own stream, because an upload consumes the stream it is given.
        /// </summary>
        private void SetDefaultThumbnailsForNonImageDocuments(DocumentVersion documentVersion, string thumbnailUniqueName)
        {
            // All four placeholders use the same embedded image and differ only in name prefix:
            // small, medium, large and lightbox, each put in front of the .png name.
            BlobDownloadModel thumbnailResource = new BlobDownloadModel
            {
                BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png")
            };

            // The position is reset before each upload so the whole embedded image is sent from
            // its first byte.
            thumbnailResource.BlobStream.Position = 0;
            string actualThumbnailName = string.Format("thumbnail_small_{0}", thumbnailUniqueName);
            // The container is the organisation slug, reached through the version's Document and
            // its Organisation, so both navigation properties must be loaded on the version passed
            // in.
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug, actualThumbnailName,
                thumbnailResource.BlobStream, thumbnailResource.BlobContentType);

            // Second placeholder, stored under the medium prefix.
            BlobDownloadModel largeThumbnailResource = new BlobDownloadModel
            {
                BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png")
            };
            actualThumbnailName = string.Format("thumbnail_medium_{0}", thumbnailUniqueName);
            largeThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug,
                actualThumbnailName,
                largeThumbnailResource.BlobStream, largeThumbnailResource.BlobContentType);

            // Third placeholder, stored under the large prefix.
            BlobDownloadModel extraLargeThumbnailResource = new BlobDownloadModel
            {
                BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png")
            };
            actualThumbnailName = string.Format("thumbnail_large_{0}", thumbnailUniqueName);
            extraLargeThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug,
                actualThumbnailName,
                extraLargeThumbnailResource.BlobStream, extraLargeThumbnailResource.BlobContentType);

            // Fourth placeholder, stored under the lightbox prefix that RotateLightBoxImage later
            // reads for images.
            BlobDownloadModel lightBowThumbnailResource = new BlobDownloadModel
            {
                BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png")
            };
            actualThumbnailName = string.Format("thumbnail_lightbox_{0}", thumbnailUniqueName);
            lightBowThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug,
                actualThumbnailName,
                lightBowThumbnailResource.BlobStream, lightBowThumbnailResource.BlobContentType);

            // Cached download URLs are cleared under the original unique name, not the .png name
            // used for the uploads above.
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_small_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_medium_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_large_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_lightbox_{0}", documentVersion.UniqueName));
        }

        #region Constructor
        /// <summary>
        /// Only stores its collaborators, and the base class receives the security service. Nothing
        /// is validated, so a null dependency shows up only when a method first uses it.
        /// </summary>
        public DocumentsService(IDatabaseUnitOfWork db, IEmailNotificationService email, INotificationService notification,
            IFilesService filesService, ISecurityLevelService securityLevelService, ISecurityService securityService, ITableUnitOfWork table,
            ITagService tagService, IImageQueueService imageQueueService, IUserIdentityService userIdentityService, IJobExceptionService jobExceptionService,
            IOutlookMessageProxy outlookMessageProxy, IImageProcessorService imageProcessorService, IDocumentsAndFoldersService documentsAndFoldersService,
            IWordTemplateService wordTemplateService, IDocumentTemplateQueueRepository documentTemplateQueueRepository, IEmailNotificationService emailNotificationService,IDocumentConvertQueueService documentConvertQueueService, IDocumentConvertProcessorService documentConvertProcessorService, IWordTemplateProxy wordProxy,IApiTaskRepository apiTasksRepository, ICurrentUser currentUser,IExchangeDataProxy exchangeData, IOutlookAttachmentQueueRepository outlookQueueRepository,IExcelWorkbookProxy excelProxy, OrganisationContactsExportDataBuilderService organisationContactsExportDataBuilderService) : base(securityService)
        {
            _db = db;
            _email = email;
            _notification = notification;
            _filesService = filesService;
            _securityLevelService = securityLevelService;
            _securityService = securityService;
            _table = table;
            _tagService = tagService;
            _imageQueueService = imageQueueService;
            _userIdentityService = userIdentityService;
            _jobExceptionService = jobExceptionService;
            _outlookMessageProxy = outlookMessageProxy;
            _imageProcessorService = imageProcessorService;
            _documentsAndFoldersService = documentsAndFoldersService;
            _wordTemplateService = wordTemplateService;
            _documentTemplateQueueRepository = documentTemplateQueueRepository;
            _emailNotificationService = emailNotificationService;
            _documentConvertQueueService = documentConvertQueueService;
            _documentConvertProcessorService = documentConvertProcessorService;
            _currentUser = currentUser;
            _wordProxy = wordProxy;
            _exchangeData = exchangeData;
            _outlookQueueRepository = outlookQueueRepository;
            _excelProxy = excelProxy;
            _organisationContactsExportDataBuilderService = organisationContactsExportDataBuilderService;
            // The repository field has no underscore and shares the parameter's name, so 'this.'
            // is what assigns the field rather than the parameter.
            this.apiTasksRepository = apiTasksRepository;
        }
        #endregion

        #region IDocumentsService Methods

        /// <summary>
        /// Copies the whole stream into memory, since the proxy needs bytes. An empty stream
        /// returns null details.
        /// </summary>
        private OutlookMessageDetailsModel ExtractOutlookMessageDetails(Stream stream)
        {
            // Stays null when the stream yields no bytes. Callers then pass that null on as the
            // message details of the new document or version.
            OutlookMessageDetailsModel messageDetails = null;
            // Copies in 16 KB chunks from the stream's current position to its end. The method
            // does not rewind the stream itself, so each caller decides where reading starts.
            byte[] buffer = new byte[16384];
            using (MemoryStream msgStream = new MemoryStream())
            {
                int bytesRead;
                // Read returns 0 only at the end of the stream, which ends the loop, and partial
                // reads are handled by writing just bytesRead bytes.
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    msgStream.Write(buffer, 0, bytesRead);
                }

                if (msgStream.Length > 0)
                {
                    // The buffered bytes are copied out once for the details and again for the
                    // attachment list, so each proxy call reads the whole message.
                    messageDetails = _outlookMessageProxy.ExtractEmailDetailsFromBytes(msgStream.ToArray());
                    // The attachments are extracted only to record how many there are.
                    var attachments = _outlookMessageProxy.ExtractEmailAttachments(msgStream.ToArray());
                    messageDetails.AttachmentCount = attachments.Count();
                }
            }

            return messageDetails;
        }

        /// <summary>
        /// Uploads the file, resolves the security level, creates the document, and then writes
        /// tags, audits, a thumbnail request and cache clears. If storage returns no unique name,
        /// nothing is recorded and null is returned.
        /// </summary>
        public Document AddDocument(long organisationId, long? projectId, long? contactId, long? staffId, string fileName, string path,
            long? folderId, long? securityLevelId, Stream stream, string contentType = null, string tags = null, string revision = null)
        {
            Document document = null;
            // The organisation's slug is the storage container for the upload, so the id must name
            // an existing organisation.
            Organisation organisation = _db.Organisations.GetById(organisationId);

            Data.Office.Entities.OutlookMessageDetailsModel messageDetails = null;
            // The extension test is case-sensitive, so a file named in upper case, such as
            // "NOTE.MSG", is stored without message details.
            if (fileName.EndsWith(".msg"))
            {
                stream.Position = 0;
                messageDetails = ExtractOutlookMessageDetails(stream);
            }
            // Documents in a transmittals folder skip the contact, project and staff audits below.
            bool isInTransmittalFolder = folderId.HasValue == true
                ? _documentsAndFoldersService.GetFolder(organisationId, folderId.Value).IsTransmittalsFolder
                : false;
            // The stream must be rewound because .msg parsing may have read it to the end.
            stream.Position = 0;
            // The content type and the transmittal flag go to the storage service as given. The
            // returned file details, including the unique storage name, are what AddNewDocument
            // records.
            var fileDetails = _filesService.UploadDocumentStream(organisation.Slug, fileName, path, stream, contentType, 1, isInTransmittalFolder);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                var security = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);
                if (security != null)
                {
                    // With per-document security turned on, an explicit level wins, and otherwise
                    // the folder's level is used. With it turned off, or with no security record,
                    // the user's own level always applies and any passed level is replaced.
                    if (security.DocumentSecurityLevel)
                    {
                        // Example: with per-document security on, no explicit level and folder 12
                        // whose level is 3, the document gets 3. If folder 12 has no level, or the
                        // id is a root folder id, it gets the user's own level.
                        if (!securityLevelId.HasValue)
                        {
                            // Inherit from folder
                            securityLevelId = GetSecurityLevelId(organisationId, folderId);
                        }
                    }
                    else
                    {
                        //Give permission to each project member
                        securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                    }
                }
                else
                {
                    securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                }
                // The resolved level, the parsed .msg details (or null) and the optional revision
                // go to the repository, which builds the document entity that is returned.
                document = _db.Documents.AddNewDocument(organisationId, projectId, contactId, staffId, fileDetails, folderId, securityLevelId, messageDetails, revision);
                // The same tag string is stored on the entity and, after the save, handed to the
                // tag service.
                document.Tags = tags;
                // Saving first gives the document its Id, which the tag, audit and thumbnail steps
                // all need.
                _db.SaveChanges();
                _tagService.UpdatetagsforParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id, document.Tags, true);
                // Each linked scope gets its own audit line with the same text, and a document can
                // have several of contact, project and staff set at once. Transmittal uploads skip
                // all three.
                if (document.ContactId.HasValue && isInTransmittalFolder == false)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenAdded, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue && isInTransmittalFolder == false)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenAdded, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue && isInTransmittalFolder == false)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenAdded, document.FileNameWithExtension));
                }

                // The version created by AddNewDocument is read back so the audit row and the
                // thumbnail request refer to its saved Id and unique name.
                var documentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, document.Id);
                ObjectAuditer audit = new ObjectAuditer();
                // The audit text is built from three parts ending in " -".
                audit.AddText(string.Format("added new file '{0}' -", documentVersion.FileWithExtension));
                // Example: file "plan.pdf", level named "Internal" and folder "Drawings" give the
                // parts added new file 'plan.pdf' -, security set to 'Internal' - and stored in
                // folder 'Drawings' -. A null level shows as Default.
                string sslname = document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(document.OrganisationId, document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(document.OrganisationId, document.ProjectId, document.ContactId, document.StaffId);
                // A document with no folder sits in the root folder of its project, contact or
                // staff scope.
                var folderConstant = document.FolderId == null ? rootFolderName : _db.Folders.GetById(document.OrganisationId, document.FolderId.Value).Name;
                audit.AddText(string.Format("stored in folder '{0}' -", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(document.OrganisationId, document.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }
                // Runs after SaveChanges because GenerateThumbnail reloads the version by its Id
                // and saves status fields on it.
                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(document);
            }
            return document;
        }
        #region Document Emails
        /// <summary>
        /// Adds a new email document to the database
        /// </summary>
        public Document AddEmail(long organisationId, OutlookEmail email)
        {
            // An email is matched to an existing document by message id, conversation, subject and
            // mailbox. A match adds a version instead of a new document.
            var doc = _db.Documents.FindEmailDocument(
                organisationId,
                email.ProjectId,
                email.InternetMessageId,
                email.ConversationId,
                email.Subject,
                email.UserAddress.EmailAddress);

            // Loaded before the branch because both the update path and the create path need it
            // for attachment queueing, and the create path also needs its slug for the upload.
            var organisation = _db.Organisations.GetById(organisationId);

            if (doc != null) //This is an update
            {
                // When the same message was already stored as a version, the call changes nothing
                // and only returns the document.
                var currentversion = doc.DocumentVersions.Where(ver => ver.EmailMessageId == email.InternetMessageId)
                    .FirstOrDefault();
                if (currentversion == null)
                {
                    // Stores the new body as the next version and writes its own audits, thumbnail
                    // request and cache clears.
                    UploadNewEmailVersion(organisationId, doc, email);

                    // Both must be positive: the count the email reports, and the Attachments list
                    // actually supplied with it. An email that claims attachments but brings none
                    // queues nothing.
                    if (email.AttachmentCount > 0 && email.Attachments.Count > 0)
                    {
                        QueueEmailAttachments(organisation, email, doc);
                    }
                }

                // Returning here keeps the shared attachment step at the end of the method from
                // queueing the same attachments a second time.
                return doc;
            }

            // The email body is stored as an .html file named after the subject.
            var fileName = email.Subject + ".html";
            // The body is encoded as UTF-8 bytes for the upload, and the new MemoryStream starts
            // at position 0, so no rewind is needed.
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(email.Body));
            // Always null here, so whenever per-document security is on, the level comes from the
            // email folder through GetSecurityLevelId.
            long? securityLevelId = null;
            // The email's folder name is the storage path. The null content type and the false
            // transmittal flag are passed as given, so all scope audits below are written.
            var fileDetails = _filesService.UploadDocumentStream(organisation.Slug, fileName, email.FolderName, stream, null, 1, false);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                var security = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);
                if (security != null)
                {
                    if (security.DocumentSecurityLevel)
                    {
                        if (!securityLevelId.HasValue)
                        {
                            // Inherit from folder
                            securityLevelId = GetSecurityLevelId(organisationId, email.FolderId);
                        }
                    }
                    else
                    {
                        //Give permission to each project member
                        securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                    }
                }
                else
                {
                    securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                }
                // The whole email is handed to the repository together with the file details, the
                // folder and the resolved level.
                doc = _db.Documents.AddNewEmail(organisationId, email.ProjectId, fileDetails, email.FolderId, securityLevelId, email);
                // Emails carry no tags. Null is set on the entity and then passed to the tag
                // service after the save.
                doc.Tags = null;
                _db.SaveChanges();
                _tagService.UpdatetagsforParent(doc.OrganisationId, (int)WellKnownConstants.TagType.Document, doc.Id, doc.Tags, true);
                // Email documents use the email wording in the scope audits instead of the
                // document wording used by AddDocument.
                if (doc.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, doc.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, doc.FileNameWithExtension));
                }

                if (doc.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, doc.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, doc.FileNameWithExtension));
                }

                if (doc.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, doc.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, doc.FileNameWithExtension));
                }

                // Latest version of the new email document, used as the target of the audit row
                // and the thumbnail request.
                var documentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, doc.Id);
                ObjectAuditer audit = new ObjectAuditer();
                audit.AddText(string.Format("added new file '{0}' -", documentVersion.FileWithExtension));
                string sslname = doc.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(doc.OrganisationId, doc.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(doc.OrganisationId, doc.ProjectId, doc.ContactId, doc.StaffId);
                var folderConstant = doc.FolderId == null ? rootFolderName : _db.Folders.GetById(doc.OrganisationId, doc.FolderId.Value).Name;
                audit.AddText(string.Format("stored in folder '{0}' -", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(doc.OrganisationId, doc.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }

                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(doc);
            }

            // Attachments are queued for new emails, and for updated emails inside the branch
            // above. An existing email with a known message id queues nothing.
            if (email.AttachmentCount > 0 && email.Attachments.Count > 0)
            {
                QueueEmailAttachments(organisation, email, doc);
            }
            return doc;
        }

        /// <summary>
        /// Each attachment becomes its own queue message carrying the token and address needed to
        /// fetch it later from Exchange.
        /// </summary>
        private void QueueEmailAttachments(Organisation organisation, OutlookEmail email, Document document)
        {
            // Built once and shared by every message, with the sender's address and display name
            // under the keys Email and Name.
            IDictionary<string, object> fromAddress = new Dictionary<string, object> {
                { "Email", email.FromAddress.EmailAddress },
                { "Name", email.FromAddress.DisplayName } };

            email.Attachments.ForEach(attachment =>
            {
                // Each message carries the request token and service URL from the email together
                // with the attachment's id and name. ProjectId is read with .Value, so the email
                // document must belong to a project, or this attachment throws before it is
                // queued.
                OutlookAttachmentQueueMessage message = new OutlookAttachmentQueueMessage
                {
                    RequestToken = email.AttachmentToken,
                    EwsUrl = email.EwsUrl,
                    Id = attachment.Id,
                    Name = attachment.Name,
                    EmailDocumentId = document.Id,
                    Subject = email.Subject,
                    AttachmentCount = email.AttachmentCount,
                    ConversationId = email.ConversationId,
                    InternetMessageId = email.InternetMessageId,
                    FromAddress = fromAddress,
                    ProjectId = document.ProjectId.Value,
                    OrganisationId = organisation.Id
                };
                _outlookQueueRepository.AddMessageToQueue(message);
                // In debug mode the processing endpoint is called once per attachment, right after
                // that attachment is queued.
                if (WellKnownConfig.OnDebugMode)
                {
                    this.apiTasksRepository.Post($"/Api/v2/Organisation/{organisation.Slug}/Documents/ProcessOutlookAttachmentQueue", null);
                }
            });
        }

        /// <summary>
        /// Stores the new body as the next version of the existing email document.
        /// </summary>
        private void UploadNewEmailVersion(long organisationId, Document document, OutlookEmail email)
        {
            // need to save to storage account new version
            var latestVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, document.Id);
            // The new body is uploaded as a fresh blob, encoded as UTF-8 and wrapped in a stream
            // at position 0.
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(email.Body));
            // The next version number is the latest plus one, so latest version 3 is uploaded as
            // 4. The name is the subject with .html, and the latest version's unique name is
            // passed alongside.
            var fileDetails = _filesService.UploadNewDocumentVersion(latestVersion.Document.Organisation.Slug, email.Subject + ".html",
                latestVersion.UniqueName, stream, latestVersion.Version + 1);
            // When storage returns no unique name, nothing is recorded, and AddEmail still returns
            // the existing document.
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                // The description is copied from the document. Unlike UploadNewDocumentVersion, no
                // revision is computed for email versions.
                var documentVersion = _db.DocumentVersions.AddNewEmailVersion(organisationId, document.Id, fileDetails, document.Description, email);
                // Link flags are staged before the save, so they are written by the same
                // SaveChanges as the new version.
                MarkExternalLinksAsOldVersion(organisationId, documentVersion.Document);
                _db.SaveChanges();

                // The scope audits name the document and the new version number, for example
                // version 4.
                if (documentVersion.Document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, documentVersion.Document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, documentVersion.Document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, documentVersion.Document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                ObjectAuditer audit = new ObjectAuditer();
                audit.AddText(string.Format("uploaded new version file '{0}' -", documentVersion.FileWithExtension));
                string sslname = documentVersion.Document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(documentVersion.Document.OrganisationId, documentVersion.Document.ProjectId, documentVersion.Document.ContactId, documentVersion.Document.StaffId);
                var folderConstant = documentVersion.Document.FolderId == null ? rootFolderName : _db.Folders.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.FolderId.Value).Name;
                // The last part ends with a full stop instead of " -", as in the other version
                // uploads in this class.
                audit.AddText(string.Format("stored in folder '{0}'.", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(documentVersion.Document.OrganisationId, documentVersion.Document.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }

                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(documentVersion.Document);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Saves a fetched attachment as a document in the email's folder. It follows the same
        /// steps as AddDocument but takes no tags or explicit security level.
        /// </summary>
        private Document AddEmailAttachment(long organisationId, OutlookEmail email, Document emailDocument, ExchangeAttachment attachment)
        {
            Document document = null;
            Organisation organisation = _db.Organisations.GetById(organisationId);

            // The attachment's own name is the file name, and the bytes come straight from the
            // Exchange fetch.
            var fileName = attachment.Name;
            // A new MemoryStream over the bytes starts at position 0, so no rewind is needed
            // before the upload.
            var stream = new MemoryStream(attachment.Attachment);
            // Starts null, so when per-document security is on, the level always comes from the
            // email document's folder.
            long? securityLevelId = null;
            // Stored under the email document's folder name, so the attachment sits beside its
            // email in storage. The transmittal flag is false, so all audits are written.
            var fileDetails = _filesService.UploadDocumentStream(organisation.Slug, fileName, emailDocument.FolderName, stream, null, 1, false);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                var security = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);
                if (security != null)
                {
                    if (security.DocumentSecurityLevel)
                    {
                        if (!securityLevelId.HasValue)
                        {
                            // Inherit from folder
                            securityLevelId = GetSecurityLevelId(organisationId, emailDocument.FolderId);
                        }
                    }
                    else
                    {
                        //Give permission to each project member
                        securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                    }
                }
                else
                {
                    securityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
                }
                // Both the email and its email document go to the repository together with the
                // resolved level and folder.
                document = _db.Documents.AddNewEmailAttachment(organisationId, email.ProjectId, fileDetails, emailDocument.FolderId, securityLevelId, email, emailDocument);
                document.Tags = null;
                _db.SaveChanges();
                _tagService.UpdatetagsforParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id, document.Tags, true);
                // Attachments use the email wording in the scope audits, the same text AddEmail
                // uses for the email itself.
                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.EmailXHasBeenAdded, document.FileNameWithExtension));
                }

                var documentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, document.Id);
                ObjectAuditer audit = new ObjectAuditer();
                audit.AddText(string.Format("added new file '{0}' -", documentVersion.FileWithExtension));
                string sslname = document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(document.OrganisationId, document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(document.OrganisationId, document.ProjectId, document.ContactId, document.StaffId);
                var folderConstant = document.FolderId == null ? rootFolderName : _db.Folders.GetById(document.OrganisationId, document.FolderId.Value).Name;
                audit.AddText(string.Format("stored in folder '{0}' -", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(document.OrganisationId, document.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }
                // Image attachments get placeholder thumbnails and an image job like any other
                // upload, and previewable files get a conversion job.
                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(document);
            }
            return document;
        }

        /// <summary>
        /// Adds the next version to an attachment document that already exists for the email when
        /// an attachment of the same name arrives again. Audits, thumbnail request and cache
        /// clearing follow the same order as in the other version uploads.
        /// </summary>
        private void UploadNewEmailAttachmentVersion(long organisationId, Document attachmentDocument, ExchangeAttachment attachment, OutlookEmail email)
        {
            // need to save to storage account new version
            var latestVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, attachmentDocument.Id);
            // The bytes from Exchange are wrapped in a stream at position 0.
            var stream = new MemoryStream(attachment.Attachment);

            // Uploaded as latest version plus one, so latest 2 becomes 3, under the attachment's
            // name and alongside the latest unique name.
            var fileDetails = _filesService.UploadNewDocumentVersion(latestVersion.Document.Organisation.Slug, attachment.Name,
                latestVersion.UniqueName, stream, latestVersion.Version + 1);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                // The repository records the attachment and the email with the new version. No
                // revision number is assigned here.
                var documentVersion = _db.DocumentVersions.AddNewEmailAttachmentVersion(organisationId, attachmentDocument.Id, fileDetails, attachmentDocument.Description, attachment, email);
                MarkExternalLinksAsOldVersion(organisationId, documentVersion.Document);
                _db.SaveChanges();

                if (documentVersion.Document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, documentVersion.Document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, documentVersion.Document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, documentVersion.Document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                ObjectAuditer audit = new ObjectAuditer();
                audit.AddText(string.Format("uploaded new version file '{0}' -", documentVersion.FileWithExtension));
                string sslname = documentVersion.Document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(documentVersion.Document.OrganisationId, documentVersion.Document.ProjectId, documentVersion.Document.ContactId, documentVersion.Document.StaffId);
                var folderConstant = documentVersion.Document.FolderId == null ? rootFolderName : _db.Folders.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.FolderId.Value).Name;
                audit.AddText(string.Format("stored in folder '{0}'.", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(documentVersion.Document.OrganisationId, documentVersion.Document.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }

                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(documentVersion.Document);
            }
        }
        /// <summary>
        /// Adds a version to an existing document from an uploaded stream. It can rename the
        /// document first, then assigns a revision, flags external links and saves, and finally
        /// audits, requests thumbnails and clears caches. UprevDocument uses it both for a direct
        /// file id and for a match by name.
        /// </summary>
        public void UploadNewDocumentVersion(long organisationId, Document document, string fileName, Stream stream,
            string contentType = null, bool updateDocumentName = false, string revision = null)
        {
            // A checked-out document can only gain a version through CheckInDocumentVersion.
            // Uploading here would bypass the check-out holder.
            if (document.IsCheckedOut)
            {
                throw new ValidationException(Strings.CannotUprevCheckedoutFile);
            }

            // Stays null for anything other than .msg files, and AddNewVerion accepts that null,
            // as RevertToVersion also shows by passing null.
            Data.Office.Entities.OutlookMessageDetailsModel messageDetails = null;

            // The stream is rewound before parsing the .msg, and again before upload, because
            // parsing reads it to the end.
            if (fileName.EndsWith(".msg"))
            {
                stream.Position = 0;
                messageDetails = ExtractOutlookMessageDetails(stream);
            }
            // Renaming goes through UpdateDocument, so a locked document keeps its name and the
            // rename is audited separately from the new version.
            if (updateDocumentName)
            {
                // Example: uploading "Report v2.pdf" sets the name to "Report v2", because Name
                // never includes the extension.
                document.Name = Path.GetFileNameWithoutExtension(fileName);
                // UpdateDocument saves straight away, before the version upload, so a rename is
                // kept even if storage rejects the file afterwards.
                UpdateDocument(document);
            }
            // need to save to storage account new version
            var latestVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, document.Id);
            stream.Position = 0;
            // The version number sent to storage is the latest plus one, and the caller's content
            // type is passed through.
            var fileDetails = _filesService.UploadNewDocumentVersion(
                latestVersion.Document.Organisation.Slug,
                fileName,
                latestVersion.UniqueName,
                stream,
                latestVersion.Version + 1,
                contentType);
            // A blank unique name means storage did not accept the file. Nothing is added and no
            // error is raised.
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                // A revision passed in by the caller is used as given, with no conflict check.
                // Only a generated revision goes through EnsureNoConflict.
                var documentVersion = _db.DocumentVersions.AddNewVerion(organisationId, document.Id, fileDetails, document.Description, messageDetails);
                if (string.IsNullOrWhiteSpace(revision))
                {
                    // The next revision is derived from the previous version's revision and the
                    // new version number, then made unique within the document.
                    string newRev = DocumentRevisionNumberHelper.GetNextRevisionNumber(latestVersion.Revision, documentVersion.Version);
                    newRev = EnsureNoConflict(newRev, organisationId, latestVersion.DocumentId);
                    documentVersion.Revision = newRev;
                }
                else
                {
                    documentVersion.Revision = revision;
                }
                // Existing external links are flagged so their holders can see that a newer
                // version exists. They are saved together with the version in the SaveChanges call
                // that follows.
                MarkExternalLinksAsOldVersion(organisationId, documentVersion.Document);
                // One save writes the new version, its revision and the link flags together.
                _db.SaveChanges();

                if (documentVersion.Document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, documentVersion.Document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, documentVersion.Document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                if (documentVersion.Document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, documentVersion.Document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenUpdatedWithVersionABC, documentVersion.Document.FileNameWithExtension, documentVersion.Version));
                }

                ObjectAuditer audit = new ObjectAuditer();
                audit.AddText(string.Format("uploaded new version file '{0}' -", documentVersion.FileWithExtension));
                string sslname = documentVersion.Document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("security set to '{0}' -", sslname));
                var rootFolderName = _documentsAndFoldersService.GetRootFolder(documentVersion.Document.OrganisationId, documentVersion.Document.ProjectId, documentVersion.Document.ContactId, documentVersion.Document.StaffId);
                var folderConstant = documentVersion.Document.FolderId == null ? rootFolderName : _db.Folders.GetById(documentVersion.Document.OrganisationId, documentVersion.Document.FolderId.Value).Name;
                audit.AddText(string.Format("stored in folder '{0}'.", folderConstant));
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.DocumentAudits.Add(documentVersion.Document.OrganisationId, documentVersion.Document.Id, documentVersion.Id, _db.CurrentUser.UserName,
                                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
                }

                GenerateThumbnail(documentVersion);

                //Clear the cache
                ClearCache(documentVersion.Document);
            }
        }

        /// <summary>
        /// Creates the new version from the version currently checked out. Unlike
        /// UploadNewDocumentVersion, it never takes a caller-supplied revision.
        /// </summary>
        public void CheckInDocumentVersion(long organisationId, string checkInComment, Document document, string fileName, Stream stream, string contentType = null)
        {
            Data.Office.Entities.OutlookMessageDetailsModel messageDetails = null;

            // The stream is not rewound before parsing the .msg, so the caller must pass it at
            // position 0. It is rewound afterwards for the upload.
            if (fileName.EndsWith(".msg"))
            {
                messageDetails = ExtractOutlookMessageDetails(stream);
            }
            // need to save to storage account new version
            var latestVersion = _db.DocumentVersions.GetCheckedOutVersionByDocumentId(organisationId, document.Id);
            stream.Position = 0;
            var fileDetails = _filesService.UploadNewDocumentVersion(
                latestVersion.Document.Organisation.Slug,
                fileName, latestVersion.UniqueName,
                stream,
                latestVersion.Version + 1,
                contentType);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                // Creates the version from the uploaded file details and stores the check-in
                // comment and any .msg details with it.
                var documentVersion = _db.DocumentVersions.CheckInNewVersion(organisationId, document.Id,
                    fileDetails, checkInComment, messageDetails);
                // The revision follows from the checked-out version's revision and the new version
                // number, and EnsureNoConflict then makes it unique within the document.
                string newRev = DocumentRevisionNumberHelper.GetNextRevisionNumber(latestVersion.Revision, documentVersion.Version);
                newRev = EnsureNoConflict(newRev, organisationId, latestVersion.DocumentId);
                documentVersion.Revision = newRev;
                // Saved before the reload, so the reload below reads the state that now includes
                // the new version.
                _db.SaveChanges();

                //Get Reloaded document
                var reloadedDocumentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, document.Id);
                // Scope audits use the check-in wording here, rather than the version-update
                // wording of UploadNewDocumentVersion.
                if (reloadedDocumentVersion.Document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, reloadedDocumentVersion.Document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, reloadedDocumentVersion.Document.FileNameWithExtension));
                }

                if (reloadedDocumentVersion.Document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, reloadedDocumentVersion.Document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, reloadedDocumentVersion.Document.FileNameWithExtension));
                }

                if (reloadedDocumentVersion.Document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, reloadedDocumentVersion.Document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, reloadedDocumentVersion.Document.FileNameWithExtension));
                }

                // The document audit is filed against the checked-out version's id, not the new
                // version's id.
                _table.DocumentAudits.Add(organisationId, reloadedDocumentVersion.Document.Id, latestVersion.Id, _db.CurrentUser.UserName,
                                            _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.DocumentXYZHasBeenCheckedIn, reloadedDocumentVersion.Document.FileNameWithExtension));

                // Thumbnails are requested for the reloaded latest version, which is the version
                // just checked in.
                GenerateThumbnail(reloadedDocumentVersion);

                //Clear the cache
                ClearCache(reloadedDocumentVersion.Document);
            }
        }

        /// <summary>
        /// Images get placeholder thumbnails at once and a job on the image queue. Other
        /// previewable files get placeholders and a conversion job. Files of any other type are
        /// left untouched.
        /// </summary>
        private void GenerateThumbnail(DocumentVersion documentVersion)
        {
            // Loaded for the slug in the debug API path and for the conversion message in the
            // non-image branch.
            var organisation = _db.Organisations.GetById(documentVersion.OrganisationId);
            // Images are detected by the extension of the stored unique name, not by the
            // document's Extension field.
            if (ImageExtensions.IsImage(System.IO.Path.GetExtension(documentVersion.UniqueName)))
            {
                // The four placeholders are uploaded before the job is queued, so every thumbnail
                // name already resolves while the worker runs.
                SetDefaultThumbnails(documentVersion);
                // The message carries the version and document ids, the scopes, the requesting
                // user, and the slug and unique name the worker needs to find the blob.
                ImageQueueMessage message = new ImageQueueMessage
                {
                    DocumentId = documentVersion.DocumentId,
                    DocumentVersionId = documentVersion.Id,
                    OrganisationId = documentVersion.OrganisationId,
                    ProjectId = documentVersion.Document.ProjectId,
                    ContactId = documentVersion.Document.ContactId,
                    StaffId = documentVersion.Document.StaffId,
                    Type = WellKnownConstants.JobImageQueueType.GENERATE_THUMBNAILS,
                    CreatedUser = _db.CurrentUser.UserName,
                    UniqueName = documentVersion.UniqueName,
                    OrganisationSlug = documentVersion.Document.Organisation.Slug
                };
                // The flags are set on a freshly loaded entity and saved before queueing, so a
                // worker that finishes quickly cannot have its ImageReady=true overwritten by this
                // request.
                var _docVersion = _db.DocumentVersions.GetById(message.OrganisationId, message.DocumentVersionId);
                _docVersion.ImageReady = false;
                _docVersion.ThumbnailGenerationStatus = "REQUESTED";
                _db.SaveChanges();
                // The cache is cleared so listings stop showing the old ImageReady state.
                ClearCache(documentVersion.Document);

                _imageQueueService.AddImageMessageToQueue(message);
                if (WellKnownConfig.OnDebugMode && organisation!=null)
                {
                    // In debug mode the worker endpoint is posted as an API task after saving, so
                    // the queue is drained without a background worker.
                    _db.PostApiTaskAfterSave($"/Api/v2/Organisation/{organisation.Slug}/Documents/ProcessRegenerationQueue",new{projectId=documentVersion.Document.ProjectId },WellKnownConstants.JobQueueType.REGENERATE_DOCUMENT_IMAGES_QUEUE);
                    // The API task is registered with the unit of work and then saved by this
                    // second SaveChanges.
                    _db.SaveChanges();
                }
            }
            else if (documentVersion.SupportsPreview)
            {
                // Here the flags are saved after the message is queued, the reverse of the image
                // branch.
                var _docVersion = _db.DocumentVersions.GetById(documentVersion.OrganisationId, documentVersion.Id);
                _docVersion.ImageReady = false;
                _docVersion.ThumbnailGenerationStatus = "REQUESTED";
                // The freshly loaded version is what gets sent, so its unique name and ids name
                // the conversion input.
                QueueGenerateThumbnailsForNonImageDocuments(organisation,_docVersion);
                // If queueing throws, this save does not run, and the REQUESTED status and cleared
                // ImageReady flag are not stored.
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// Same placeholder upload as for non-image files, but keyed by the version's own unique
        /// name. Always returns true.
        /// </summary>
        private bool SetDefaultThumbnails(DocumentVersion documentVersion)
        {
            BlobDownloadModel thumbnailResource = new BlobDownloadModel();
            thumbnailResource.BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png");
            thumbnailResource.BlobStream.Position = 0;
            // Image thumbnails keep the full unique name with its original extension, for example
            // "thumbnail_small_abc.jpg". Converted documents use the .png name instead.
            string actualThumbnailName = string.Format("thumbnail_small_{0}", documentVersion.UniqueName);
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug, actualThumbnailName,
                thumbnailResource.BlobStream, thumbnailResource.BlobContentType);

            BlobDownloadModel largeThumbnailResource = new BlobDownloadModel();
            largeThumbnailResource.BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png");
            // Medium placeholder, with the same rewind and upload steps as the small one.
            actualThumbnailName = string.Format("thumbnail_medium_{0}", documentVersion.UniqueName);
            largeThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug, actualThumbnailName,
                largeThumbnailResource.BlobStream, largeThumbnailResource.BlobContentType);

            BlobDownloadModel extraLargeThumbnailResource = new BlobDownloadModel();
            extraLargeThumbnailResource.BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png");
            // Large placeholder under the same naming scheme.
            actualThumbnailName = string.Format("thumbnail_large_{0}", documentVersion.UniqueName);
            extraLargeThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug, actualThumbnailName,
                extraLargeThumbnailResource.BlobStream, extraLargeThumbnailResource.BlobContentType);

            BlobDownloadModel lightBoxThumbnailResource = new BlobDownloadModel();
            lightBoxThumbnailResource.BlobStream = ResourceLoader.FromResourceImage("thumbnail-placeholder.png");
            // Lightbox placeholder, the name RotateLightBoxImage reads back later.
            actualThumbnailName = string.Format("thumbnail_lightbox_{0}", documentVersion.UniqueName);
            lightBoxThumbnailResource.BlobStream.Position = 0;
            _filesService.UploadThumbnailStream(documentVersion.Document.Organisation.Slug, actualThumbnailName,
                lightBoxThumbnailResource.BlobStream, lightBoxThumbnailResource.BlobContentType);

            // Clearing the cached URLs makes clients fetch the placeholder or the regenerated
            // image instead of a stale link.
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_small_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_medium_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_large_{0}", documentVersion.UniqueName));
            _filesService.ClearDownloadUrl(documentVersion.Document.Organisation.Slug, string.Format("thumbnail_lightbox_{0}", documentVersion.UniqueName));
            return true;
        }
        /// <summary>
        /// Fills display fields for each page item. The current version is the newest one that is
        /// not a check-out record.
        /// </summary>
        public IPagingList<Document> GetPagedInvoiceDocuments(DocumentsCriteria criteria, List<string> userEmails)
        {
            // Paging is done by the repository, and this method only fills display fields on the
            // items of the returned page.
            var pagedDocuments = _db.Documents.GetPagedInvoiceDocuments(criteria);
            // Computed once for the criteria scope and used as the folder name and path root for
            // documents without a folder.
            string rootFolderName = _documentsAndFoldersService.GetRootFolder(criteria.OrganisationId, criteria.ProjectId, criteria.ContactId, criteria.StaffId);
            foreach (Document document in pagedDocuments.Items)
            {
                if (document.IsCheckedOut)
                {
                    // Newest check-out record by Id. Take(1) guarantees SingleOrDefault sees at
                    // most one row, so it cannot throw for several records.
                    var latestCheckedOutRecord = document.DocumentVersions.Where(o => o.CheckOutDate != null).OrderByDescending(a => a.Id).Take(1).SingleOrDefault();
                    if (latestCheckedOutRecord != null)
                    {
                        document.CheckOutDate = latestCheckedOutRecord.CheckOutDate;
                        // The check-out time is converted to the current user's time zone and
                        // formatted with "G", the general date and long time pattern of the
                        // current culture.
                        document.CheckOutDateString = latestCheckedOutRecord.CheckOutDate.Value.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                    }
                    // A checked-out document whose user cannot be found fails the whole page.
                    var user = _userIdentityService.GetUser(document.CheckedOutUserName);
                    if (user == null)
                        throw new Exception("User was not found");
                    document.CheckedOutUserFullName = user.FullName;
                }
                DocumentVersion latestVersion = null;
                latestVersion = document.DocumentVersions.Where(o => o.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                document.CurrentVersionId = latestVersion.Id;
                document.CurrentVersion = latestVersion.UniqueName;
                document.BlobContainerName = document.Organisation.Slug;
                document.FolderName = document.Folder == null ? rootFolderName : document.Folder.Name;
                document.FolderPath = GetPath(document.OrganisationId, document.FolderId, rootFolderName);
                document.LastUpdated = document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                document.EmailFromAddress = latestVersion.EmailFromAddress;
                document.EmailToAddress = latestVersion.EmailToAddress;
                document.EmailSubject = latestVersion.EmailSubject;
                document.EmailAttachmentsCount = latestVersion.EmailAttachmentsCount;
                try
                {
                    // Contains is used instead of equality so that older records holding several
                    // addresses still match. Any error leaves the flag unset.
                    document.HasBeenViewedByUser = userEmails.Any(email => document.DocumentShares.Any(a => a.Contact.Email.Contains(email))); //Contains is used here because some old emails in the system may have multiple email addresses
                }
                catch { }
                // Any downloaded share counts here, including one belonging to the current user.
                document.HasBeenViewedByOtherUsers = document.DocumentShares.Where(o => o.IsDownloaded).Count() > 0;
                // Tags are fetched with one call per document, whereas GetPagedImages fetches them
                // for the whole page at once.
                document.Tags = _tagService.GetTagsForParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id);
                // ProposalId is set only when a proposal references this document, and otherwise
                // keeps its loaded value.
                var proposal = _db.Proposals.GetByDocumentId(document.OrganisationId, document.Id);
                if (proposal != null)
                {
                    document.ProposalId = proposal.Id;
                }
            }

            return pagedDocuments;
        }

        public IPagingList<Document> GetPagedDocuments(DocumentsCriteria criteria)
        {
            // Non-admin users viewing staff documents only see items in folders tied to that staff
            // member; the repository leaves out the others before paging, so the total counts
            // only these.
            if (criteria.StaffId.HasValue && _securityService.FindForOrganisationByIdForCurrentUser(criteria.OrganisationId).BaseAccessLevel < (int)WellKnownConstants.SecurityLevel.ADMIN_USER)
            {
                // The caller's criteria object is changed in place before paging. Admin users, and
                // listings without a staff id, are not restricted.
                criteria.SecurityStaffId = criteria.StaffId;
            }

            var pagedDocuments = _db.Documents.GetPaged(criteria);

            // Contact record of the logged-in user. Its Id is compared with download records
            // below, so it must exist whenever a listed document has downloads.
            Contact loggedInUserContact = _db.Contacts.GetContactByUserName(criteria.OrganisationId, _db.CurrentUser.UserName);
            string rootFolderName = _documentsAndFoldersService.GetRootFolder(criteria.OrganisationId, criteria.ProjectId, criteria.ContactId, criteria.StaffId);
            foreach (Document document in pagedDocuments.Items)
            {
                if (document.IsCheckedOut)
                {
                    // Same check-out decoration as in GetPagedInvoiceDocuments, with the same
                    // failure when the checked-out user cannot be found.
                    var latestCheckedOutRecord = document.DocumentVersions.Where(o => o.CheckOutDate != null).OrderByDescending(a => a.Id).Take(1).SingleOrDefault();
                    if (latestCheckedOutRecord != null)
                    {
                        document.CheckOutDate = latestCheckedOutRecord.CheckOutDate;
                        document.CheckOutDateString = latestCheckedOutRecord.CheckOutDate.Value.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                    }
                    var user = _userIdentityService.GetUser(document.CheckedOutUserName);
                    if (user == null)
                        throw new Exception("User was not found");
                    document.CheckedOutUserFullName = user.FullName;
                }
                DocumentVersion latestVersion = null;
                latestVersion = document.DocumentVersions.Where(o => o.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                document.CurrentVersionId = latestVersion.Id;
                document.CurrentVersion = latestVersion.UniqueName;
                document.BlobContainerName = document.Organisation.Slug;
                document.FolderName = document.Folder == null ? rootFolderName : document.Folder.Name;
                document.FolderPath = GetPath(document.OrganisationId, document.FolderId, rootFolderName);
                document.LastUpdated = document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                document.EmailFromAddress = latestVersion.EmailFromAddress;
                document.EmailToAddress = latestVersion.EmailToAddress;
                // The sender's display name comes from the email data stored on the current
                // version.
                document.EmailFromDisplayName = latestVersion.EmailDisplayName;
                // Recipient display names are joined with ", ". A missing address list gives an
                // empty string.
                var codums = latestVersion.DocumentEmailAddresses != null ? latestVersion.DocumentEmailAddresses.Where(address => address.ToAddress).ToList() : new List<DocumentEmailAddress>();
                document.EmailToDisplayNames = string.Join(", ", codums.Select(item => item.DisplayName).ToList());
                // CC names are collected the same way from addresses flagged CCAddress, so an
                // address flagged both ways appears in both lists.
                var ccStuffs = latestVersion.DocumentEmailAddresses != null ? latestVersion.DocumentEmailAddresses.Where(address => address.CCAddress).ToList() : new List<DocumentEmailAddress>();
                document.EmailCcDisplayNames = string.Join(", ", ccStuffs.Select(item => item.DisplayName).ToList());
                document.EmailSubject = latestVersion.EmailSubject;
                document.EmailAttachmentsCount = latestVersion.EmailAttachmentsCount;
                // The count of stored attachments replaces the count recorded on the version.
                var attachments = GetAttachmentsByEmailId(document.OrganisationId, document.EmailId);
                // Example: three stored attachments give 3 even when the version recorded 5, and a
                // null list gives 0.
                document.EmailAttachmentsCount = attachments != null ? attachments.Count() : 0;
                if (document.DocumentDownloads != null)
                {
                    // The viewed flags come from download records. Any download at all marks the
                    // item as viewed by others.
                    document.HasBeenViewedByUser = document.DocumentDownloads
                        .Where(eachDownload =>
                        eachDownload.ContactId == loggedInUserContact.Id)
                        .Any();
                    document.HasBeenViewedByOtherUsers = document.DocumentDownloads.Any();
                }
                else
                {
                    document.HasBeenViewedByUser = false;
                    document.HasBeenViewedByOtherUsers = false;
                }
                document.Tags = _tagService.GetTagsForParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id);
                var proposal = _db.Proposals.GetByDocumentId(document.OrganisationId, document.Id);
                if (proposal != null)
                {
                    document.ProposalId = proposal.Id;
                }
            }

            return pagedDocuments;
        }

        /// <summary>
        /// Loads the share sets viewed for a staff member and marks each shared document as viewed
        /// when that member downloaded exactly the shared version.
        /// </summary>
        public IList<ShareSet> GetAllRecentlyViewed(long organisationId, long staffId)
        {
            var setsList = _db.Documents.GetAllRecentlyViewed(organisationId, staffId);
            foreach (var set in setsList)
            {
                foreach (var document in set.ShareSetDocuments)
                {
                    // Downloads are fetched with one query per shared document.
                    var allDocumentDownloads = _db.DocumentDownloads.GetByDocumentId(organisationId, document.DocumentId);
                    // The staff id is matched against the download's ContactId, and the version
                    // must equal the version that was shared.
                    var currentDocumentDownload = allDocumentDownloads.Where(download => download.DocumentVersionId == document.DocumentVersionId && download.ContactId == staffId).FirstOrDefault();
                    if (currentDocumentDownload != null)
                    {
                        document.Document.HasBeenViewedByUser = true;
                    }
                    else
                    {
                        document.Document.HasBeenViewedByUser = false;
                    }
                }
            }

            return setsList;
        }

        /// <summary>
        /// Maps a page of document shares to flat RecentlyViewedDocument rows and keeps the
        /// repository's paging totals.
        /// </summary>
        public IPagingList<RecentlyViewedDocument> GetRecentyViewedPagedDocuments(DocumentsCriteria criteria, List<string> userEmails)
        {
            var pagedRecentyViews = _db.Documents.GetPagedRecentyViewed(criteria, userEmails);
            string rootFolderName = _documentsAndFoldersService.GetRootFolder(criteria.OrganisationId, criteria.ProjectId, criteria.ContactId, criteria.StaffId);

            List<RecentlyViewedDocument> documents = new List<RecentlyViewedDocument>();
            // The user looked up is always the current user, so SharedByName shows the viewer, not
            // the person who shared.
            foreach (DocumentShare share in pagedRecentyViews.Items)
            {
                DocumentVersion latestVersion = null;
                // Newest version by Id with no check-out or active filter, unlike the document
                // listings, so a check-out record can be shown as current.
                latestVersion = share.Document.DocumentVersions.OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                var user = _userIdentityService.GetUser(_db.CurrentUser.UserName);
                if (user == null)
                    throw new Exception("User was not found");
                // Both viewed flags take the share's IsDownloaded, so they always agree in these
                // rows.
                documents.Add(new RecentlyViewedDocument()
                {
                    Id = share.Document.Id,
                    SharedWith = share.Contact.Name,
                    Name = share.Document.Name,
                    FileNameWithExtension = share.Document.FileNameWithExtension,
                    FileType = share.Document.Extension,
                    FileSize = share.Document.FileSize,
                    LastVersionDownloaded = share.LastDownloadedVersion == null ? "N/A" : share.LastDownloadedVersion.Value.ToString(),
                    SharedByName = user.DisplayName,
                    ContactId = share.ContactId,
                    OrganisationId = share.OrganisationId,
                    SharedBy = share.SharedBy,
                    SharedOn = share.CreatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    ViewedOn = share.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    ProjectId = share.Document.ProjectId,
                    StaffId = share.Document.StaffId,
                    IsLocked = share.Document.IsLocked,
                    IsCarouselImage = share.Document.IsCarouselImage,
                    IsCheckedOut = share.Document.IsCheckedOut,
                    IsActive = share.Document.IsActive,
                    IsImage = share.Document.IsImage,
                    IsDrawing = share.Document.IsDrawing,
                    CurrentVersionId = latestVersion.Id,
                    CurrentVersion = latestVersion.UniqueName,
                    BlobContainerName = share.Organisation.Slug,
                    FolderId = share.Document.FolderId,
                    FolderName = share.Document.Folder == null ? rootFolderName : share.Document.Folder.Name,
                    FolderPath = GetPath(share.Document.OrganisationId, share.Document.FolderId, rootFolderName),
                    DocumentLastUpdated = share.Document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    HasBeenViewedByUser = share.IsDownloaded,
                    HasBeenViewedByOtherUsers = share.IsDownloaded
                });
            }

            // A new paging list is built because the item type changes from share to row. Total,
            // current page and page size are copied unchanged.
            return new PagingList<RecentlyViewedDocument>(pagedRecentyViews.TotalItems, pagedRecentyViews.CurrentPage, pagedRecentyViews.PageSize, documents);
        }

        /// <summary>
        /// Performs the same mapping as GetRecentyViewedPagedDocuments on the page of shares
        /// returned by GetNotViewedPagedDocuments.
        /// </summary>
        public IPagingList<RecentlyViewedDocument> GetNotViewedPagedDocuments(DocumentsCriteria criteria, List<string> userEmails)
        {
            var pagedRecentyViews = _db.Documents.GetNotViewedPagedDocuments(criteria, userEmails);
            string rootFolderName = _documentsAndFoldersService.GetRootFolder(criteria.OrganisationId, criteria.ProjectId, criteria.ContactId, criteria.StaffId);

            List<RecentlyViewedDocument> documents = new List<RecentlyViewedDocument>();
            foreach (DocumentShare share in pagedRecentyViews.Items)
            {
                DocumentVersion latestVersion = null;
                latestVersion = share.Document.DocumentVersions.OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                // As in the recently viewed list, SharedByName shows the current user.
                var user = _userIdentityService.GetUser(_db.CurrentUser.UserName);
                if (user == null)
                    throw new Exception("User was not found");
                documents.Add(new RecentlyViewedDocument()
                {
                    Id = share.Document.Id,
                    SharedWith = share.Contact.Name,
                    Name = share.Document.Name,
                    FileNameWithExtension = share.Document.FileNameWithExtension,
                    FileType = share.Document.Extension,
                    FileSize = share.Document.FileSize,
                    LastVersionDownloaded = share.LastDownloadedVersion == null ? "N/A" : share.LastDownloadedVersion.Value.ToString(),
                    SharedByName = user.DisplayName,
                    ContactId = share.ContactId,
                    OrganisationId = share.OrganisationId,
                    SharedBy = share.SharedBy,
                    SharedOn = share.CreatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    ViewedOn = share.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    ProjectId = share.Document.ProjectId,
                    StaffId = share.Document.StaffId,
                    IsLocked = share.Document.IsLocked,
                    IsCarouselImage = share.Document.IsCarouselImage,
                    IsCheckedOut = share.Document.IsCheckedOut,
                    IsActive = share.Document.IsActive,
                    IsImage = share.Document.IsImage,
                    IsDrawing = share.Document.IsDrawing,
                    CurrentVersionId = latestVersion.Id,
                    CurrentVersion = latestVersion.UniqueName,
                    BlobContainerName = share.Organisation.Slug,
                    FolderId = share.Document.FolderId,
                    FolderName = share.Document.Folder == null ? rootFolderName : share.Document.Folder.Name,
                    FolderPath = GetPath(share.Document.OrganisationId, share.Document.FolderId, rootFolderName),
                    DocumentLastUpdated = share.Document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G"),
                    HasBeenViewedByUser = share.IsDownloaded,
                    HasBeenViewedByOtherUsers = share.IsDownloaded
                });
            }

            return new PagingList<RecentlyViewedDocument>(pagedRecentyViews.TotalItems, pagedRecentyViews.CurrentPage, pagedRecentyViews.PageSize, documents);

        }

        /// <summary>
        /// Builds a path such as "Root\Parent\Child" by walking parent folders, with each folder
        /// cached briefly. Doubled separators are collapsed. Any failure returns the exception
        /// message as the path.
        /// </summary>
        private string GetPath(long organisationId, long? parentFolderId, string rootFolderName)
        {
            // A document without a folder sits at the root, so its path is just the root name.
            if (!parentFolderId.HasValue)
                return string.Format("{0}", rootFolderName);

            try
            {
                // The folder lookup is cached per organisation and folder id under the same key
                // ClearCache removes for a document's own folder.
                var folder = ApplicationDataCache.InMemoryGetOrAddShort<Folder>(folderCacheKey(organisationId, parentFolderId.Value), () => _db.Folders.GetById(organisationId, parentFolderId.Value));
                // The recursion climbs to the top folder first and then appends each name on the
                // way back, using the folder's own organisation id field. Example: a root name
                // "Docs\" and folder "A" give "Docs\\A", which the Replace turns into "Docs\A".
                return (GetPath(folder.OrganisationsId, folder.ParentFolderId, rootFolderName) + "\\" + folder.Name).Replace("\\\\", "\\");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The carousel lookups in this group pass straight through to the repository with no
        /// decoration or caching.
        /// </summary>
        public IList<CarouselImage> GetProjectCarouselDocuments(long organisationId, long projectId)
        {
            return _db.Documents.GetProjectCarouselDocuments(organisationId, projectId);
        }

        public IList<CarouselImage> GetOrgnisationCarouselDocuments(long organisationId)
        {
            return _db.Documents.GetOrganisationCarouselDocuments(organisationId);
        }

        public IList<CarouselImage> GetContactCarouselDocuments(long organisationId, long contactId)
        {
            return _db.Documents.GetContactCarouselDocuments(organisationId, contactId);
        }

        public IList<CarouselImage> GetStaffCarouselDocuments(long organisationId, long staffId)
        {
            return _db.Documents.GetStaffCarouselDocuments(organisationId, staffId);
        }

        /// <summary>
        /// Captions are filled with the project number and name. On any error the images gathered
        /// so far are returned and the error is only traced.
        /// </summary>
        public IList<CarouselImage> GetRandomProjectCarouselDocuments(long organisationId)
        {
            List<CarouselImage> allImages = new List<CarouselImage>();

            try
            {
                // The result is turned into a list so each item can get its caption before it is
                // returned.
                allImages = _db.Documents.GetRandomProjectCarouselDocuments(organisationId).ToList();
                foreach (CarouselImage eachImage in allImages)
                {
                    // A missing ProjectId becomes 0. When no project is found, the caption and
                    // description stay as loaded.
                    Project _projectName = _db.Projects.GetById(organisationId, eachImage.ProjectId.GetValueOrDefault(0), false, false, false);
                    if (_projectName != null)
                    {
                        eachImage.Caption = _projectName.Number;
                        eachImage.Description = _projectName.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            return allImages;
        }

        public IList<SharedDocument> GetMySharedProjectDocuments(long projectId, IList<string> emails, string currentUserName)
        {
            // Only the project id and email list drive the repository query.
            return _db.Documents.GetProjectDocuments(projectId, emails);
        }

        /// <summary>
        /// VersionsToKeep null is shown as 0. The current version skips check-out records and
        /// inactive versions.
        /// </summary>
        public Document GetDocument(long organisationId, long id)
        {
            var document = _db.Documents.GetById(organisationId, id);
            if (document != null)
            {
                document.VersionsToKeep = document.VersionsToKeep == null ? 0 : document.VersionsToKeep;
                DocumentVersion latestVersion = null;
                if (document.IsCheckedOut)
                {
                    // While the document is checked out, the newest active version without a
                    // check-out date is current, so the check-out record is never shown as
                    // current.
                    latestVersion = document.DocumentVersions.Where(v => v.Active && v.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                    document.CheckedOutUserFullName = _userIdentityService.GetUserFullName(document.CheckedOutUserName);
                }
                else
                {
                    // Without a check-out, every active version qualifies and the highest Id wins.
                    latestVersion = document.DocumentVersions.Where(v => v.Active).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                }
                // latestVersion is used without a null check, so the document needs at least one
                // version that passes the filter above.
                document.CurrentVersion = latestVersion.UniqueName;
                document.CurrentVersionId = latestVersion.Id;
                document.BlobContainerName = document.Organisation.Slug;
                document.Tags = _tagService.GetTagsForParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id);
                // ImageReady is copied from the chosen version, so the document reports the
                // thumbnail state of the version it shows.
                document.ImageReady = latestVersion.ImageReady;

                //Contains the complete document history
                if (document.DocumentComments != null)
                {
                    // Comments are listed newest first, with local time formatted as date, the
                    // word "at", then time.
                    document.DocumentComments = document.DocumentComments.OrderByDescending(d => d.CreatedDate).ToList();

                    foreach (var dc in document.DocumentComments)
                    {
                        // One user lookup per comment. The result is used directly, so each
                        // CreatedBy must resolve to a user.
                        var user = _userIdentityService.GetUser(dc.CreatedBy);
                        dc.Name = user.FullName;
                        dc.Email = user.Email;
                        // Example: a comment made at 14:05 local time shows the short date, the
                        // lower-cased word from Strings.At and "02:05 PM". The exact form depends
                        // on the culture.
                        dc.FormattedDate = string.Format("{0} {1} {2}", dc.CreatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToShortDateString()
                                                                                            , Strings.At.ToLower()
                                                                                            , dc.CreatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("hh:mm tt"));
                    }
                }

                var proposal = _db.Proposals.GetByDocumentId(document.OrganisationId, document.Id);
                if (proposal != null)
                {
                    document.ProposalId = proposal.Id;
                }
            }
            return document;
        }

        /// <summary>
        /// A locked document keeps its stored name. Only Name, Description, VersionsToKeep, the
        /// security level and the folder are compared for the audit.
        /// </summary>
        public void UpdateDocument(Document document)
        {
            // The stored copy is the baseline for both the lock rule and the audit comparison.
            var dbDocument = _db.Documents.GetById(document.OrganisationId, document.Id);
            if (dbDocument.IsLocked)
            {
                // A rename of a locked document is dropped without an error, and the other fields
                // still update.
                document.Name = dbDocument.Name;
            }

            var audit = new ObjectAuditer();
            audit.Audit(document, dbDocument, new List<string> { "Name", "Description", "VersionsToKeep" });

            // A null level or folder is treated as 0, so a change between none and a value is
            // still detected.
            if (dbDocument.SecurityLevelId.GetValueOrDefault(0) != document.SecurityLevelId.GetValueOrDefault(0))
            {
                // Example: moving from a level to none audits "Security changed from <old level
                // name> to Default".
                string sslname = dbDocument.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(dbDocument.OrganisationId, dbDocument.SecurityLevelId.Value).Name;
                string nsslname = document.SecurityLevelId == null ? "Default" : _db.SecurityLevels.GetById(document.OrganisationId, document.SecurityLevelId.Value).Name;
                audit.AddText(string.Format("Security changed from {0} to {1}", sslname, nsslname));
            }
            if (dbDocument.FolderId.GetValueOrDefault(0) != document.FolderId.GetValueOrDefault(0))
            {
                // The root name comes from the stored scopes, so a move audit names the root of
                // the document's own project, contact or staff area.
                var rootFolder = _documentsAndFoldersService.GetRootFolder(document.OrganisationId, dbDocument.ProjectId, dbDocument.ContactId, dbDocument.StaffId);
                var thisFolder = dbDocument.FolderId == null ? rootFolder : _db.Folders.GetById(dbDocument.OrganisationId, dbDocument.FolderId.Value).Name;
                var otherFolder = document.FolderId == null ? rootFolder : _db.Folders.GetById(document.OrganisationId, document.FolderId.Value).Name;
                audit.AddText(string.Format("Moved file from folder {0} to {1}", thisFolder, otherFolder));
            }

            // Staged here and written by the SaveChanges below.
            _db.Documents.Update(document);
            // API tasks are suppressed for this save only. The previous setting is restored even
            // if the save throws.
            bool bSuppress = _db.SuppressAPITasks;
            _db.SuppressAPITasks = true;
            try
            {
                _db.SaveChanges();
            }
            finally
            {
                _db.SuppressAPITasks = bSuppress;
            }
            // Tags are rewritten from the incoming document even when they did not change.
            _tagService.UpdatetagsforParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id, document.Tags, true);
            // The audit row is filed against the latest version read after the save.
            var currentVersion = this.GetLatestByDocumentId(document.OrganisationId, document.Id);
            // An empty audit text means none of the compared fields changed, and no row is
            // written.
            if (!string.IsNullOrEmpty(audit.ToString()))
            {
                _table.DocumentAudits.Add(document.OrganisationId, document.Id, currentVersion.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
            }
            ClearCache(document);
        }

        /// <summary>
        /// Sends the sharing email again to every contact the document is currently shared with,
        /// without changing any share.
        /// </summary>
        public Document ResendEmail(SynergyIdentity creator, long organisationId, long documentId, string message)
        {
            Document document = _db.Documents.GetById(organisationId, documentId);
            var toNotify = new List<ContactHeader>();
            // Each share's contact is copied into a header, and FullName joins first and last name
            // with a space, so "Ann" and "Lee" give "Ann Lee".
            document.DocumentShares.ToList().ForEach(share =>
                toNotify.Add(new ContactHeader
                {
                    Name = share.Contact.Name,
                    FirstName = share.Contact.FirstName,
                    LastName = share.Contact.LastName,
                    FullName = string.Format("{0} {1}", share.Contact.FirstName, share.Contact.LastName),
                    Email = share.Contact.Email
                }));
            // Project documents use the external sharing email with the project id. All others use
            // the internal email with the organisation slug and document id.
            if (document.ProjectId.HasValue)
            {
                // The document Name, without its extension, is sent here, whereas the internal
                // branch sends FileNameWithExtension.
                _email.SendEmailForExternalDocumentSharing(creator, document.Name, document.ProjectId.Value, toNotify, message);
            }
            else
            {
                _email.SendEmailForInternalDocumentSharing(creator, document.FileNameWithExtension, document.OrganisationId, document.Organisation.Slug, document.Id, toNotify, message);
            }
            return document;
        }

        public Document ToggleCarousel(long organisationId, long id)
        {
            // Read before the toggle, so the audit refers to the version that was current when the
            // flag changed.
            var currentVersion = this.GetLatestByDocumentId(organisationId, id);
            // The returned document carries the new flag, which chooses between the "added on" and
            // "removed from" wording.
            Document document = _db.Documents.ToggleCarousel(organisationId, id);
            _table.DocumentAudits.Add(organisationId, document.Id, currentVersion.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                            string.Format("{0} has been {1} Carousel", document.FileNameWithExtension, document.IsCarouselImage ? "added on" : "removed from"));
            _db.SaveChanges();
            return document;
        }

        /// <summary>
        /// Makes the share list equal to the selected contacts. Shares that already exist are kept
        /// and not notified again, and new contacts without an email get no share.
        /// </summary>
        public void ShareUnshareDocument(SynergyIdentity creator, long organisationId, long documentId, IList<ContactHeader> selectedContacts, string message)
        {
            Document document = _db.Documents.GetById(organisationId, documentId);

            List<ContactHeader> contactsToNotify = new List<ContactHeader>();
            foreach (var selectedContact in selectedContacts)
            {
                // Looked up for every selected contact, including those already shared, and used
                // without a null check.
                var originalContact = _db.Contacts.GetById(selectedContact.Id);
                if (!document.DocumentShares.Any(o => o.ContactId == selectedContact.Id)) //Only add the share if it doens't already exist
                {
                    // Header fields are filled from the stored contact, so the email uses the
                    // current stored details, not the values the caller sent.
                    selectedContact.Email = originalContact.Email;
                    selectedContact.Name = originalContact.Name;
                    selectedContact.FirstName = originalContact.FirstName;
                    selectedContact.LastName = originalContact.LastName;
                    selectedContact.IsActive = originalContact.IsActive;
                    selectedContact.IsStaff = originalContact.IsStaff;
                    selectedContact.ContactTypeId = originalContact.ContactTypeId;
                    selectedContact.UserName = originalContact.UserName;
                    if (!string.IsNullOrEmpty(selectedContact.Email))
                        contactsToNotify.Add(selectedContact);
                }
            }

            //Remove the Sharings that Don't Exist Anymore
            foreach (var documentShare in document.DocumentShares.Where(x => !selectedContacts.Any(s => s.Id == x.Contact.Id)).ToList())
            {
                // ToList takes a snapshot of the shares to remove, so deleting does not change the
                // collection being enumerated.
                _db.DocumentShares.DeleteContact(organisationId, documentId, documentShare.ContactId);
            }

            //Save the document
            foreach (var contactWithAccess in contactsToNotify)
            {
                // Each new share starts active and not downloaded, is stamped with the sharer and
                // the UTC time, and carries the message as its comment.
                DocumentShare documentShare = new DocumentShare
                {
                    OrganisationId = organisationId,
                    DocumentId = documentId,
                    ContactId = contactWithAccess.Id,
                    IsDownloaded = false,
                    Active = true,
                    SharedBy = creator.UserName,
                    SharedOn = DateTime.UtcNow,
                    Comment = message
                };
                _db.DocumentShares.AddShare(documentShare);
            }
            // Deletions and additions are saved together before any email goes out.
            _db.SaveChanges();
            if (document.ProjectId.HasValue)
            {
                // Only newly shared contacts are notified. The call is made even when that list is
                // empty.
                _email.SendEmailForExternalDocumentSharing(creator, document.FileNameWithExtension, document.ProjectId.Value, contactsToNotify, message);
            }
            else
            {
                _email.SendEmailForInternalDocumentSharing(creator, document.FileNameWithExtension, document.OrganisationId, document.Organisation.Slug, document.Id, contactsToNotify, message);
            }
        }

        /// <summary>
        /// Shares the documents with one contact under a single set key, skipping documents already
        /// shared with them. When a project is involved, the contact is linked to it with the
        /// Client role and portal access.
        /// </summary>
        public void BulkDocumentShare(SynergyIdentity creator, long organisationId, long contactId, List<long> documentIdArray, string message, string title, WellKnownConstants.DocumentType documentType, long? projectId)
        {
            Project projectReference = null;
            try
            {
                // Staff contact of the current user, handed to the email service with the shared
                // documents.
                Contact currentStaff = _db.Staff.Current(organisationId);
                List<Document> docsToShare = new List<Document>();
                Contact selectedContact = _db.Contacts.GetById(contactId);
                if (selectedContact == null)
                    throw new Exception("Contact not found");

                // Built once from the stored contact and reused for the email.
                ContactHeader headerContact = new ContactHeader
                {
                    Id = selectedContact.Id,
                    Email = selectedContact.Email,
                    Name = selectedContact.Name,
                    FirstName = selectedContact.FirstName,
                    LastName = selectedContact.LastName,
                    IsActive = selectedContact.IsActive,
                    IsStaff = selectedContact.IsStaff,
                    ContactTypeId = selectedContact.ContactTypeId,
                    UserName = selectedContact.UserName
                };

                // Loaded once before the loop, so an id repeated within documentIdArray passes the
                // check each time and gets a share each time.
                var contactsShares = _db.DocumentShares.GetAllSharesForContact(organisationId, contactId);
                // One key groups every share created by this call, so they can be read back
                // together as a set, as GetSharedDocumentSet does.
                Guid setKey = Guid.NewGuid();
                foreach (var documentId in documentIdArray)
                {
                    if (!contactsShares.Any(x => x.DocumentId == documentId && x.OrganisationId == organisationId))
                    {
                        // The document is used without a null check, so every id must exist in the
                        // organisation.
                        var doc = _db.Documents.GetById(organisationId, documentId);
                        DocumentShare documentShare = new DocumentShare
                        {
                            OrganisationId = organisationId,
                            DocumentId = documentId,
                            ContactId = selectedContact.Id,
                            IsDownloaded = false,
                            Active = true,
                            SharedBy = creator.UserName,
                            SharedOn = DateTime.UtcNow,
                            Comment = message,
                            Title = title,
                            SetKey = setKey
                        };
                        docsToShare.Add(doc);
                        _db.DocumentShares.AddShare(documentShare);
                        if (doc.ProjectId != null)
                        {
                            // The project of the last shared document replaces any project id
                            // passed in.
                            projectId = doc.ProjectId;
                            // The audit names the contact, followed by " from " and its parent
                            // contact when a parent name is shown.
                            _table.ProjectAudits.Add(doc.OrganisationId, doc.ProjectId.Value, _db.CurrentUser.UserName,
                                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                string.Format("Document {0} has been shared with {1}", doc.FileNameWithExtension,
                                    (string.IsNullOrEmpty(selectedContact.ParentContactNameDisplay)
                                        ? selectedContact.Name
                                        : selectedContact.Name + " from " +
                                          selectedContact.ParentContactNameDisplay)));
                        }
                    }
                }

                // ensure the contact is associated with project
                if (projectId != null)
                {
                    // The Client role is looked up by its localised name. If there is no such
                    // role, the link is made without one.
                    var clientRole = _db.Roles.GetByName(organisationId, Strings.Client);
                    long? roleId = null;
                    if (clientRole != null)
                    {
                        roleId = clientRole.Id;
                    }
                    // A contacts service is built by hand because this class does not receive one
                    // through the constructor. The null arguments are dependencies that project
                    // linking is assumed not to use.
                    ProjectContactService projSvc = new ProjectContactService(_db, _emailNotificationService, _userIdentityService,
                        new ContactsService(_db, _table, _tagService, null, null, null, null, apiTasksRepository, _wordTemplateService, _currentUser, _securityService,_excelProxy,
                            _organisationContactsExportDataBuilderService), _tagService, _table);
                    // The link grants portal access to the contact for the project, with the
                    // Client role or no role.
                    var link = new ProjectContact
                    {
                        OrganisationId = organisationId,
                        ContactId = contactId,
                        ContactRoleId = roleId,
                        HasPortalAccess = true,
                        ProjectId = projectId.Value
                    };
                    // Runs whenever a project id is known, even when every document was already
                    // shared and nothing new was added.
                    projSvc.Create(link);
                }

                // Saves the shares added above together with whatever the project link staged.
                _db.SaveChanges();
                // No email is sent when every requested document was already shared with the
                // contact.
                if (docsToShare.Count > 0)
                {
                    if (projectId != null)
                    {
                        projectReference = _db.Projects.GetById(projectId.Value);
                    }
                    switch (documentType)
                    {
                        // External sharing reads projectId.Value, so an external bulk share needs
                        // a project. The reference name falls back to an empty string.
                        case WellKnownConstants.DocumentType.External:
                            //Is business
                            _email.SendEmailForExternalBulkDocumentSharing(creator, projectId.Value, new List<ContactHeader>() { headerContact }, docsToShare, message, title, projectReference != null ? projectReference.ReferenceName : "", currentStaff);
                            break;
                        case WellKnownConstants.DocumentType.Internal:
                        case WellKnownConstants.DocumentType.InternalCarousel:
                        case WellKnownConstants.DocumentType.InternalCarouselDevice:
                            _email.SendEmailForInternalBulkDocumentSharing(creator, organisationId,
                            selectedContact.Organisation.Slug, headerContact, docsToShare, message, title, projectReference != null ? projectReference.ReferenceName : "", currentStaff);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept. The original exception type and stack are replaced by
                // a plain Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Checked-out, locked and feed-shared documents cannot be deleted. A missing document is
        /// ignored.
        /// </summary>
        public void DeleteDocument(long organisationId, long id)
        {
            Document document = _db.Documents.GetById(organisationId, id);
            // The shared check runs before the null check, guarded inline, so a missing document
            // does not throw here.
            bool IsDocumentShared = document != null && _db.FeedDocuments.IsDocumentShared(organisationId, document.Id, document.CurrentVersionId); //FeedItem
            if (document != null)
            {
                // The checks run in order: checked out, locked, then shared in a feed. The first
                // one that fails is reported.
                if (document.IsCheckedOut)
                    throw new ValidationException(string.Format(Strings.DocumentXYZIsCheckedOutByUserFullName, document.FileNameWithExtension, _userIdentityService.GetUserFullName(document.CheckedOutUserName)));
                if (document.IsLocked)
                    throw new ValidationException(string.Format(Strings.DocumentXYZIsCurrentlyLockedAndCannotBeDeleted, document.FileNameWithExtension));
                if (IsDocumentShared)
                    throw new ValidationException(string.Format(Strings.DocumentXYZIsCurrentlySharedAndCannotBeDeleted, document.FileNameWithExtension));
                // The repository returns the deleted document, which is then used for the cache
                // keys and the audit rows after the save.
                document = _db.Documents.DeleteById(organisationId, id);
                _db.SaveChanges();
                ClearCache(document);

                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenDeleted, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenDeleted, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXHasBeenDeleted, document.FileNameWithExtension));
                }

                // The latest version is read after the delete, and the final audit row is filed
                // against it.
                var currentVersion = this.GetLatestByDocumentId(document.OrganisationId, document.Id);
                _table.DocumentAudits.Add(document.OrganisationId, document.Id, currentVersion.Id, _db.CurrentUser.UserName,
                                            _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.DocumentXHasBeenDeleted, document.FileNameWithExtension));
            }
        }

        public List<DocumentShare> GetSharedContactsByDocumentId(long id)
        {
            return _db.Documents.GetSharedContactsByDocumentId(id);
        }

        public DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId, string uniqueName)
        {
            return _db.DocumentVersions.GetDocumentVersion(organisationId, documentId, documentVersionId, uniqueName);
        }

        public DocumentVersion FindDocumentVersionByUniqueName(long organisationId, string uniqueName)
        {
            return _db.DocumentVersions.FindDocumentVersionByUniqueName(organisationId, uniqueName);
        }

        /// <summary>
        /// The move is applied before the duplicate check. The duplicate check throws without
        /// undoing the move, so that pending change is not saved by this call.
        /// </summary>
        public void MoveFileToFolder(long organisationId, long fileId, long? folderId)
        {
            // The document must exist, because its scopes choose the root folder name.
            var doc = _db.Documents.GetById(organisationId, fileId);
            var rootFolder = _documentsAndFoldersService.GetRootFolder(organisationId, doc.ProjectId, doc.ContactId, doc.StaffId);
            // Both folder names are captured before the move, so the audit shows the source and
            // the target.
            var thisFolder = doc.FolderId == null ? rootFolder : _db.Folders.GetById(organisationId, doc.FolderId.Value).Name;
            var otherFolder = folderId == null ? rootFolder : _db.Folders.GetById(organisationId, folderId.Value).Name;
            // The repository applies the new folder and returns the document it moved.
            var document = _db.Documents.MoveFileToFolder(organisationId, fileId, folderId);

            // The criteria describe the target folder within the document's own scope, and the
            // name is compared without its extension.
            var dupFileNames = _db.Documents.GetDocumentsWithMatchingName(new DocumentsCriteria()
            {
                OrganisationId = organisationId,
                FolderId = folderId,
                ProjectId = document.ProjectId,
                ContactId = document.ContactId,
                StaffId = document.StaffId
            }, document.Name);

            if (dupFileNames != null && dupFileNames.Count > 0)
            {
                // Names match when the extension is the same, so only exact name and extension
                // pairs in the target folder count as duplicates.
                var matchingFileName = dupFileNames.Where(eachMatch => Path.GetExtension(eachMatch) == document.Extension).FirstOrDefault();
                // Example: moving "plan.pdf" into a folder that holds "plan.dwg" is allowed, while
                // a folder holding "plan.pdf" makes the move throw.
                if (matchingFileName != null)
                {
                    throw new Exception(string.Format(Strings.DocumentWithSameNameAlreadyExists, document.Name + document.Extension, otherFolder));
                }
            }
            // The audit uses the version id from the document as loaded before the move.
            _table.DocumentAudits.Add(document.OrganisationId, document.Id, doc.CurrentVersionId, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                Strings.MovedFileXYZFromABCToDEF.FormatString(document.FileNameWithExtension, thisFolder, otherFolder));

            // The cache is cleared before the save, and the move is written only by the
            // SaveChanges that follows.
            ClearCache(document);
            _db.SaveChanges();
        }

        /// <summary>
        /// Used when per-document security is on. A folder's level wins, and the user's own level
        /// is the fallback. Root folder ids are not in the folder table, so they fall back too.
        /// </summary>
        private long GetSecurityLevelId(long organisationId, long? folderId)
        {
            // The user's level is always looked up first, even when a folder level will win.
            var securityLevel = _securityLevelService.GetUserSecurityLevel(organisationId).Id;
            if (folderId.HasValue)
            {
                // Inherit from folder
                var folder = _db.Folders.GetById(organisationId, folderId.Value);
                if (folder != null) //folder may be project, contact or staff root folder id which is not stored in folder table, default to user's home in that case
                {
                    // Example: folder level 5 gives 5, and a folder with no level gives the user's
                    // level.
                    return folder.SecurityLevelId ?? securityLevel;
                }
                return securityLevel;
            }
            return securityLevel;
        }

        public IList<DocumentVersion> GetAllDocumentVersions(long organisationId, long documentId, bool includingAudit)
        {
            var versions = _db.DocumentVersions.GetAllDocumentVersions(organisationId, documentId);
            foreach (var v in versions)
            {
                // Display string in the current user's time zone, formatted with "G".
                v.LastUpdated = v.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                if (includingAudit)
                {
                    v.DocumentVersionAudits = new List<DocumentAudit>();
                    // Audit rows are read from the audit store for each version and sorted newest
                    // first, so each version costs one query.
                    v.DocumentVersionAudits = _table.DocumentAudits.All(organisationId, documentId, v.Id).OrderByDescending(a => a.AuditDateTime).ToList();
                    foreach (var audit in v.DocumentVersionAudits)
                    {
                        audit.UserAuditDateTime = audit.AuditDateTime.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                    }
                }
            }
            return versions;
        }

        /// <summary>
        /// Reverting never rewrites history. It copies the old blob as a new latest version with a
        /// freshly generated revision.
        /// </summary>
        public void RevertToVersion(long organisationId, long documentId, long documentVersionId)
        {
            // Both the chosen version and the current latest are loaded. The new revision follows
            // the latest revision, not the reverted one.
            var documentVersion = _db.DocumentVersions.GetDocumentVersion(organisationId, documentId, documentVersionId);
            var latestDocumentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);

            var document = documentVersion.Document;
            var fileDownloadResource = _filesService.GetBlob(documentVersion.Document.Organisation.Slug, documentVersion.UniqueName);
            // GetBlob leaves the stream positioned at its end after download. Without this rewind
            // the upload would write zero bytes.
            if (fileDownloadResource.BlobStream.Length > 0)
                fileDownloadResource.BlobStream.Position = 0; // once downloaded blobstream position function as the stream pointer to current position, so we need to set to beginning stream again.
            // The version number is the count of existing versions plus one, so 4 versions give 5.
            // The old version's file name and stored name are the upload inputs.
            var fileDetails = _filesService.UploadNewDocumentVersion(
                document.Organisation.Slug,
                documentVersion.FileWithExtension,
                documentVersion.UniqueName, fileDownloadResource.BlobStream,
                document.DocumentVersions.Count + 1,
                fileDownloadResource.BlobContentType);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                // The copy gets an empty description and no .msg details.
                var newDocumentVersion = _db.DocumentVersions.AddNewVerion(organisationId, documentId, fileDetails, string.Empty, null);
                string newRev = DocumentRevisionNumberHelper.GetNextRevisionNumber(latestDocumentVersion.Revision, newDocumentVersion.Version);
                newRev = EnsureNoConflict(newRev, organisationId, documentId);
                newDocumentVersion.Revision = newRev;
                MarkExternalLinksAsOldVersion(organisationId, newDocumentVersion.Document);
                _db.SaveChanges();
                GenerateThumbnail(newDocumentVersion);

                ClearCache(newDocumentVersion.Document);
            }
        }

        /// <summary>
        /// The audit row is added before saving the lock change.
        /// </summary>
        public Document ToggleLock(long organisationId, long id)
        {
            // Read before the toggle, so the audit refers to the version that was current when the
            // lock changed.
            var currentVersion = this.GetLatestByDocumentId(organisationId, id);
            Document document = _db.Documents.ToggleLock(organisationId, id);
            _table.DocumentAudits.Add(organisationId, document.Id, currentVersion.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                            string.Format("{0} has been {1}", document.FileNameWithExtension, document.IsLocked ? "locked" : "unlocked"));
            _db.SaveChanges(); // Needs to be called after table.documents.add

            return document;
        }

        public void SetLastDownloadedForFeed(long organisationId, long documentId, long documentVersion, long? feedItemId, long? feedItemReplyId)
        {
        }

        /// <summary>
        /// The download record is only written when both the version and a staff record exist.
        /// </summary>
        public void SetLastDownloaded(long organisationId, long documentId, long documentVersionId, List<string> emails)
        {
            var docVersion = _db.DocumentVersions.GetById(organisationId, documentVersionId);
            // Staff record of the current user. Its Id becomes the download's ContactId.
            var currentUser = _db.Staff.Current(organisationId);
            if (docVersion != null && currentUser != null)
            {
                // Create takes a callback that fills in the new download record.
                _db.DocumentDownloads.Create(organisationId, download =>
                {
                    download.DocumentId = documentId;
                    download.DocumentVersionId = documentVersionId;
                    download.ContactId = currentUser.Id;
                });
                _db.SaveChanges();
            }
            // The audit row is written whether or not a download record was created, and it takes
            // the file name from docVersion.
            _table.DocumentAudits.Add(organisationId, documentId, documentVersionId, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                        string.Format("{0} has been downloaded by {1}", docVersion.FileWithExtension, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName)));
        }

        public void SetLastDownloadedForFeedItem(long organisationId, long documentId, long documentVersionId, long? feedItemId, long? feedItemReplyId)
        {
            var docVersion = _db.DocumentVersions.GetById(organisationId, documentVersionId);
            // currentUser.Id is read without a null check, so the caller must have a staff record
            // in the organisation.
            var currentUser = _db.Staff.Current(organisationId);

            // A download is identified by version, contact, feed item and reply. A repeat download
            // refreshes the existing record instead of adding another.
            var existingDownload = _db.DocumentDownloads.GetExistingDownload(
                organisationId, documentId, documentVersionId, currentUser.Id, feedItemId, feedItemReplyId);
            if (existingDownload != null)
            {
                // Timestamp auto-update is turned off so the explicit UpdatedDate set here is kept
                // for the repeat download.
                _db.SuppressTimestampUpdate = true;
                existingDownload.UpdatedDate = DateTime.UtcNow;
            }
            else
            {
                _db.DocumentDownloads.Create(organisationId, downloadLogRecord =>
                {
                    downloadLogRecord.DocumentId = documentId;
                    downloadLogRecord.DocumentVersionId = documentVersionId;
                    downloadLogRecord.ContactId = currentUser.Id;
                    downloadLogRecord.FeedItemId = feedItemId;
                    downloadLogRecord.FeedItemReplyId = feedItemReplyId;
                });
            }
            // One save covers either the refreshed timestamp or the new record.
            _db.SaveChanges();

            _table.DocumentAudits.Add(organisationId, documentId, documentVersionId, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                        string.Format("{0} has been downloaded by {1}", docVersion.FileWithExtension, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName)));
        }

        public DocumentDownload GetDocumentDownload(long organisationId, long contactId, long documentId, long documentVersionId, long? feedItemId, long? feedItemReplyId)
        {
            return _db.DocumentDownloads.GetExistingDownload(
                organisationId, documentId, documentVersionId, contactId, feedItemId, feedItemReplyId);
        }

        #region Private Methods

        /// <summary>
        /// Shared by GetPath and ClearCache, so a folder's cached lookup is dropped whenever a
        /// document in that folder changes. Example: organisation 7 and folder 42 give
        /// "organisation7_folder_42".
        /// </summary>
        private string folderCacheKey(long organisationId, long folderId)
        {
            return string.Format("organisation{0}_folder_{1}", organisationId, folderId);
        }

        /// <summary>
        /// Example: organisation 7 and project 3 give "organisation7_projectFolder_3".
        /// </summary>
        private string projectFolderCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation{0}_projectFolder_{1}", organisationId, projectId);
        }

        private string contactFolderCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation{0}_contactFolder_{1}", organisationId, contactId);
        }

        private string staffFolderCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation{0}_staffFolder_{1}", organisationId, staffId);
        }

        /// <summary>
        /// The bare organisation key, which ClearCache clears first for every document.
        /// </summary>
        private string organisationFolderCacheKey(long organisationId)
        {
            return string.Format("organisation{0}", organisationId);
        }

        /// <summary>
        /// The organisation id fills both placeholders. Example: 7 gives
        /// "organisation7_extensions_7".
        /// </summary>
        private string organisationExtensionCacheKey(long organisationId)
        {
            return string.Format("organisation{0}_extensions_{0}", organisationId);
        }

        /// <summary>
        /// Example: organisation 7 and contact 9 give "organisation7_ContactExtensions_9", which
        /// GetContactFileExtensions reads.
        /// </summary>
        private string contactExtensionCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation{0}_ContactExtensions_{1}", organisationId, contactId);
        }

        private string staffExtensionCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation{0}_StaffExtensions_{1}", organisationId, staffId);
        }

        private string projectExtensionCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation{0}_ProjectExtensions_{1}", organisationId, projectId);
        }

        /// <summary>
        /// The totals keys are read by the Get...Total methods below and cleared by ClearCache.
        /// </summary>
        private string organisationDocumentsTotalCacheKey(long organisationId)
        {
            return string.Format("organisation{0}_TotalDocuments", organisationId);
        }

        private string contactDocumentsTotalCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation{0}_contact_{1}_TotalDocuments", organisationId, contactId);
        }

        private string staffDocumentsTotalCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation{0}_staff_{1}_TotalDocuments", organisationId, staffId);
        }

        private string projectDocumentsTotalCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation{0}_project_{1}_TotalDocuments", organisationId, projectId);
        }

        /// <summary>
        /// The image totals have their own keys, separate from the document totals, and ClearCache
        /// clears both.
        /// </summary>
        private string organisationImagesTotalCacheKey(long organisationId)
        {
            return string.Format("organisation{0}_TotalImages", organisationId);
        }

        private string contactImagesTotalCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation{0}_contact_{1}_TotalImages", organisationId, contactId);
        }

        private string staffImagesTotalCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation{0}_staff_{1}_TotalImages", organisationId, staffId);
        }

        private string projectImagesTotalCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation{0}_project_{1}_TotalImages", organisationId, projectId);
        }

        /// <summary>
        /// The root-folder totals count only documents at the scope root and are kept under their
        /// own keys.
        /// </summary>
        private string organisationRootFolderDocumentTotalCacheKey(long organisationId)
        {
            return string.Format("organisation{0}_RootTotalDocuments", organisationId);
        }

        private string contactRootFolderDocumentTotalCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation{0}_contact_{1}_RootTotalDocuments", organisationId, contactId);
        }

        private string staffRootFolderDocumentTotalCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation{0}_staff_{1}_RootTotalDocuments", organisationId, staffId);
        }

        private string projectRootFolderDocumentTotalCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation{0}_project_{1}_RootTotalDocuments", organisationId, projectId);
        }

        /// <summary>
        /// Clears every cached total, folder and extension list for the organisation and for each
        /// scope the document belongs to. Without this, counts and lists stay stale until expiry.
        /// </summary>
        private void ClearCache(Document document)
        {
            // Organisation-level keys are always cleared, since every document belongs to its
            // organisation.
            ApplicationDataCache.Clear(organisationFolderCacheKey(document.OrganisationId));
            ApplicationDataCache.Clear(organisationDocumentsTotalCacheKey(document.OrganisationId));
            ApplicationDataCache.Clear(organisationImagesTotalCacheKey(document.OrganisationId));
            ApplicationDataCache.Clear(organisationRootFolderDocumentTotalCacheKey(document.OrganisationId));
            ApplicationDataCache.Clear(organisationExtensionCacheKey(document.OrganisationId));

            // Only the document's own folder is cleared, so parent folders cached by GetPath stay
            // cached.
            if (document.FolderId.HasValue)
            {
                ApplicationDataCache.Clear(folderCacheKey(document.OrganisationId, document.FolderId.Value));
            }
            // A document linked to several scopes clears all five keys of each scope.
            if (document.ProjectId.HasValue)
            {
                ApplicationDataCache.Clear(projectFolderCacheKey(document.OrganisationId, document.ProjectId.Value));
                ApplicationDataCache.Clear(projectDocumentsTotalCacheKey(document.OrganisationId, document.ProjectId.Value));
                ApplicationDataCache.Clear(projectImagesTotalCacheKey(document.OrganisationId, document.ProjectId.Value));
                ApplicationDataCache.Clear(projectRootFolderDocumentTotalCacheKey(document.OrganisationId, document.ProjectId.Value));
                ApplicationDataCache.Clear(projectExtensionCacheKey(document.OrganisationId, document.ProjectId.Value));
            }
            if (document.ContactId.HasValue)
            {
                ApplicationDataCache.Clear(contactFolderCacheKey(document.OrganisationId, document.ContactId.Value));
                ApplicationDataCache.Clear(contactDocumentsTotalCacheKey(document.OrganisationId, document.ContactId.Value));
                ApplicationDataCache.Clear(contactImagesTotalCacheKey(document.OrganisationId, document.ContactId.Value));
                ApplicationDataCache.Clear(contactRootFolderDocumentTotalCacheKey(document.OrganisationId, document.ContactId.Value));
                ApplicationDataCache.Clear(contactExtensionCacheKey(document.OrganisationId, document.ContactId.Value));
            }
            if (document.StaffId.HasValue)
            {
                ApplicationDataCache.Clear(staffFolderCacheKey(document.OrganisationId, document.StaffId.Value));
                ApplicationDataCache.Clear(staffDocumentsTotalCacheKey(document.OrganisationId, document.StaffId.Value));
                ApplicationDataCache.Clear(staffImagesTotalCacheKey(document.OrganisationId, document.StaffId.Value));
                ApplicationDataCache.Clear(staffRootFolderDocumentTotalCacheKey(document.OrganisationId, document.StaffId.Value));
                ApplicationDataCache.Clear(staffExtensionCacheKey(document.OrganisationId, document.StaffId.Value));
            }
        }

        public bool IsDocumentShared(long organisationId, long documentId)
        {
            // Checks document shares, whereas DeleteDocument checks feed sharing.
            return _db.DocumentShares.IsDocumentShared(organisationId, documentId);
        }

        public List<string> GetOrganisationFileExtensions(long organisationId)
        {
            // Computed only on a cache miss. ClearCache removes the key after document changes, so
            // the next call recomputes the list.
            return ApplicationDataCache.GetOrAdd(organisationExtensionCacheKey(organisationId), () => _db.Documents.GetOrganisationFileExtensions(organisationId));
        }

        public List<string> GetContactFileExtensions(long organisationId, long contactId)
        {
            return ApplicationDataCache.GetOrAdd(contactExtensionCacheKey(organisationId, contactId), () => _db.Documents.GetContactFileExtensions(organisationId, contactId));
        }

        public List<string> GetStaffFileExtensions(long organisationId, long staffId)
        {
            return ApplicationDataCache.GetOrAdd(staffExtensionCacheKey(organisationId, staffId), () => _db.Documents.GetStaffFileExtensions(organisationId, staffId));
        }

        public List<string> GetProjectFileExtensions(long organisationId, long projectId)
        {
            return ApplicationDataCache.GetOrAdd(projectExtensionCacheKey(organisationId, projectId), () => _db.Documents.GetProjectFileExtensions(organisationId, projectId));
        }

        public long GetOrganisationTotalDocuments(long organisationId)
        {
            // The long is wrapped in CacheLong because the cache stores reference types.
            return ApplicationDataCache.GetOrAdd(organisationDocumentsTotalCacheKey(organisationId), () => { var cl = new CacheLong(); long v = _db.Documents.GetOrganisationTotalDocuments(organisationId); cl.Value = v; return cl; }).Value;
        }

        public long GetContactTotalDocuments(long organisationId, long contactId)
        {
            return ApplicationDataCache.GetOrAdd(contactDocumentsTotalCacheKey(organisationId, contactId), () => { var cl = new CacheLong(); long v = _db.Documents.GetContactTotalDocuments(organisationId, contactId); cl.Value = v; return cl; }).Value;
        }

        public long GetStaffTotalDocuments(long organisationId, long staffId)
        {
            return ApplicationDataCache.GetOrAdd(staffDocumentsTotalCacheKey(organisationId, staffId), () => { var cl = new CacheLong(); long v = _db.Documents.GetStaffTotalDocuments(organisationId, staffId); cl.Value = v; return cl; }).Value;
        }

        public long GetProjectTotalDocuments(long organisationId, long projectId)
        {
            return ApplicationDataCache.GetOrAdd(projectDocumentsTotalCacheKey(organisationId, projectId), () => { var cl = new CacheLong(); long v = _db.Documents.GetProjectTotalDocuments(organisationId, projectId); cl.Value = v; return cl; }).Value;
        }

        public long GetOrganisationRootFolderDocumentTotal(long organisationId)
        {
            return ApplicationDataCache.GetOrAdd(organisationRootFolderDocumentTotalCacheKey(organisationId), () => { var cl = new CacheLong(); long v = _db.Documents.GetOrganisationRootFolderDocumentTotal(organisationId); cl.Value = v; return cl; }).Value;
        }

        public long GetContactRootFolderDocumentTotal(long organisationId, long contactId)
        {
            return ApplicationDataCache.GetOrAdd(contactRootFolderDocumentTotalCacheKey(organisationId, contactId), () => { var cl = new CacheLong(); long v = _db.Documents.GetContactRootFolderDocumentTotal(organisationId, contactId); cl.Value = v; return cl; }).Value;
        }

        public long GetStaffRootFolderDocumentTotal(long organisationId, long staffId)
        {
            return ApplicationDataCache.GetOrAdd(staffRootFolderDocumentTotalCacheKey(organisationId, staffId), () => { var cl = new CacheLong(); long v = _db.Documents.GetStaffRootFolderDocumentTotal(organisationId, staffId); cl.Value = v; return cl; }).Value;
        }

        public long GetProjectRootFolderDocumentTotal(long organisationId, long projectId)
        {
            return ApplicationDataCache.GetOrAdd(projectRootFolderDocumentTotalCacheKey(organisationId, projectId), () => { var cl = new CacheLong(); long v = _db.Documents.GetProjectRootFolderDocumentTotal(organisationId, projectId); cl.Value = v; return cl; }).Value;
        }

        /// <summary>
        /// Image totals follow the same cache pattern as the document totals, under their own keys.
        /// </summary>
        public long GetOrganisationTotalImages(long organisationId)
        {
            return ApplicationDataCache.GetOrAdd(organisationImagesTotalCacheKey(organisationId), () => { var cl = new CacheLong(); long v = _db.Documents.GetOrganisationTotalImages(organisationId); cl.Value = v; return cl; }).Value;
        }

        public long GetContactTotalImages(long organisationId, long contactId)
        {
            return ApplicationDataCache.GetOrAdd(contactImagesTotalCacheKey(organisationId, contactId), () => { var cl = new CacheLong(); long v = _db.Documents.GetContactTotalImages(organisationId, contactId); cl.Value = v; return cl; }).Value;
        }

        public long GetStaffTotalImages(long organisationId, long staffId)
        {
            return ApplicationDataCache.GetOrAdd(staffImagesTotalCacheKey(organisationId, staffId), () => { var cl = new CacheLong(); long v = _db.Documents.GetStaffTotalImages(organisationId, staffId); cl.Value = v; return cl; }).Value;
        }

        public long GetProjectTotalImages(long organisationId, long projectId)
        {
            return ApplicationDataCache.GetOrAdd(projectImagesTotalCacheKey(organisationId, projectId), () => { var cl = new CacheLong(); long v = _db.Documents.GetProjectTotalImages(organisationId, projectId); cl.Value = v; return cl; }).Value;
        }

        #endregion

        public IPagingList<Document> GetPagedImages(DocumentsCriteria criteria, List<string> userEmails)
        {
            var pagedImages = _db.Documents.GetPagedImages(criteria, userEmails);
            // The ids of the page feed one batched tag lookup instead of one call per image.
            List<long> ids = pagedImages.Items.Select(d => d.Id).ToList();
            Dictionary<long, string> tags = _tagService.GetTagsForParents(criteria.OrganisationId, (int)WellKnownConstants.TagType.Document, ids);

            string rootFolderName = _documentsAndFoldersService.GetRootFolder(criteria.OrganisationId, criteria.ProjectId, criteria.ContactId, criteria.StaffId);
            foreach (Document document in pagedImages.Items)
            {
                DocumentVersion latestVersion = null;
                latestVersion = document.DocumentVersions.Where(o => o.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                document.CurrentVersionId = latestVersion.Id;
                document.CurrentVersion = latestVersion.UniqueName;
                document.BlobContainerName = document.Organisation.Slug;
                document.FolderName = document.Folder == null ? rootFolderName : document.Folder.Name;
                document.FolderPath = GetPath(document.OrganisationId, document.FolderId, rootFolderName);
                document.LastUpdated = document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                document.EmailFromAddress = latestVersion.EmailFromAddress;
                document.EmailToAddress = latestVersion.EmailToAddress;
                document.EmailSubject = latestVersion.EmailSubject;
                document.EmailAttachmentsCount = latestVersion.EmailAttachmentsCount;
                try
                {
                    document.HasBeenViewedByUser = userEmails.Any(email => document.DocumentShares.Any(a => a.Contact.Email.Contains(email))); //Contains is used here because some old emails in the system may have multiple email addresses
                }
                catch { }
                document.HasBeenViewedByOtherUsers = document.DocumentShares.Where(o => o.IsDownloaded).Count() > 0;
                // Documents without tags keep whatever Tags value the repository loaded.
                if (tags.ContainsKey(document.Id))
                {
                    document.Tags = tags[document.Id];
                }
                document.ImageReady = latestVersion.ImageReady;
            }

            return pagedImages;
        }

        public bool ReGenerateAllOrganisationImages(long organisationId)
        {
            // Organisation-wide: the criteria carry only the organisation id. The other three
            // variants add one scope id each.
            return RegerateImages(new DocumentsCriteria
            {
                OrganisationId = organisationId
            });
        }

        public bool ReGenerateAllContactImages(long organisationId, long contactId)
        {
            return RegerateImages(new DocumentsCriteria
            {
                OrganisationId = organisationId,
                ContactId = contactId
            });
        }

        public bool ReGenerateAllProjectImages(long organisationId, long projectId)
        {
            return RegerateImages(new DocumentsCriteria
            {
                OrganisationId = organisationId,
                ProjectId = projectId
            });
        }

        public bool ReGenerateAllStaffImages(long organisationId, long staffId)
        {
            return RegerateImages(new DocumentsCriteria
            {
                OrganisationId = organisationId,
                StaffId = staffId
            });
        }

        /// <summary>
        /// Any failure stops the loop and returns false. Versions already queued stay queued.
        /// </summary>
        private bool RegerateImages(DocumentsCriteria criteria)
        {
            try
            {
                // ToList loads every version before the loop, which then saves at least once per
                // version through GenerateThumbnail.
                var imageVersions = _db.DocumentVersions.GetAllImagesVersions(criteria).ToList();
                foreach (var documentVersion in imageVersions)
                {
                    // Each call uploads placeholders again and marks the version as not ready, so
                    // thumbnails already generated are replaced until the job runs.
                    GenerateThumbnail(documentVersion);

                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool RegenerateAllImagesForDocument(long organisationId, long documentId)
        {
            try
            {
                // Every version of the document is regenerated, not only the latest.
                var versions = _db.DocumentVersions.GetAllDocumentVersions(organisationId, documentId);
                foreach (var documentVersion in versions.ToList())
                {
                    // Versions that are neither images nor previewable are passed over inside
                    // GenerateThumbnail.
                    GenerateThumbnail(documentVersion);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rotates only the lightbox thumbnail in memory. Nothing is saved.
        /// </summary>
        public BlobDownloadModel RotateLightBoxImage(long organisationId, long documentId, int angle)
        {
            DocumentVersion latestVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);
            // Reads the stored lightbox thumbnail of the latest version by its name prefix.
            var BlobDownloadResourse = _filesService.GetBlob(latestVersion.Document.Organisation.Slug,
                                                string.Format("thumbnail_lightbox_{0}", latestVersion.UniqueName));

            // A null or empty result is returned as it came, without rotation.
            if (BlobDownloadResourse != null && BlobDownloadResourse.BlobStream.Length > 0)
            {
                BlobDownloadResourse.BlobStream = _imageProcessorService.RotateThumbnailImage(BlobDownloadResourse.BlobStream, angle);
                // Rewound so the caller can read the rotated image from its start.
                BlobDownloadResourse.BlobStream.Position = 0;
            }

            return BlobDownloadResourse;
        }

        /// <summary>
        /// Rotation keeps history: the current file is copied to a new version, and the queued job
        /// rotates that copy. Non-image documents get the copy but no rotation.
        /// </summary>
        public DocumentVersion RotateImage(long organisationId, long documentId, int angle)
        {
            DocumentVersion documentVersion = new DocumentVersion();
            documentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);
            var organisation = _db.Organisations.GetById(organisationId);
            var fileSteam = _filesService.GetBlob(organisation.Slug, documentVersion.UniqueName);
            // The current file is uploaded as the latest version plus one, under the document's
            // full file name and content type.
            var fileDetails = _filesService.UploadNewDocumentVersion(organisation.Slug, documentVersion.Document.FileNameWithExtension, documentVersion.UniqueName,
                fileSteam.BlobStream, documentVersion.Version + 1, fileSteam.BlobContentType);
            if (!string.IsNullOrWhiteSpace(fileDetails.UniqueName))
            {
                //This is a copy of super latest Version. It is required because when we rotate we need to create a new version as copy of current one.
                DocumentVersion documentVersionCopy = _db.DocumentVersions.CopyVersion(organisationId, documentVersion.Id);
                _db.SaveChanges();
                // Only image documents get placeholders and a ROTATE_IMAGE job carrying the angle.
                if (documentVersionCopy.Document.IsImage == true)
                {
                    SetDefaultThumbnails(documentVersionCopy);
                    ImageQueueMessage message = new ImageQueueMessage
                    {
                        DocumentId = documentVersionCopy.DocumentId,
                        DocumentVersionId = documentVersionCopy.Id,
                        OrganisationId = documentVersionCopy.OrganisationId,
                        ProjectId = documentVersionCopy.Document.ProjectId,
                        ContactId = documentVersionCopy.Document.ContactId,
                        StaffId = documentVersionCopy.Document.StaffId,
                        Type = WellKnownConstants.JobImageQueueType.ROTATE_IMAGE,
                        Angle = angle,
                        CreatedUser = _db.CurrentUser.UserName,
                        UniqueName = documentVersionCopy.UniqueName,
                        OrganisationSlug = documentVersionCopy.Document.Organisation.Slug
                    };
                    // Outside debug mode the job goes to the queue. In debug mode it is processed
                    // inline.
                    if (!WellKnownConfig.OnDebugMode)
                    {
                        _imageQueueService.AddImageMessageToQueue(message);
                    }
                    else
                    {
                        _imageQueueService.ProcessQueueForDebug(message);
                    }
                }
                ClearCache(documentVersionCopy.Document);
            }
            //Get the latest version
            documentVersion = _db.DocumentVersions.GetLatestByDocumentId(documentVersion.OrganisationId, documentVersion.DocumentId);
            // The returned version's document is decorated like a listing item, with current
            // version, folder, path, time and tags.
            documentVersion.Document.CurrentVersion = documentVersion.UniqueName;

            string rootFolderName = _documentsAndFoldersService.GetRootFolder(documentVersion.Document.OrganisationId, documentVersion.Document.ProjectId, documentVersion.Document.ContactId, documentVersion.Document.StaffId);

            documentVersion.Document.FolderName = documentVersion.Document.Folder == null ? rootFolderName : documentVersion.Document.Folder.Name;
            documentVersion.Document.BlobContainerName = documentVersion.Document.Organisation.Slug;
            documentVersion.Document.FolderPath = GetPath(documentVersion.OrganisationId, documentVersion.Document.FolderId, rootFolderName);
            documentVersion.Document.LastUpdated = documentVersion.Document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
            documentVersion.Document.Tags = _tagService.GetTagsForParent(documentVersion.OrganisationId, (int)WellKnownConstants.TagType.Document, documentVersion.DocumentId);

            return documentVersion;
        }

        public DocumentVersion GetLatestByDocumentId(long organisationId, long documentId)
        {
            return _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);
        }

        /// <summary>
        /// Errors are rethrown with "throw e", which resets the stack trace to this method.
        /// </summary>
        public Document CheckOut(long organisationId, long id)
        {
            try
            {
                // The repository's result is used only for its CurrentVersionId in the document
                // audit.
                var doc = _db.Documents.CheckOut(organisationId, id);
                _db.SaveChanges();
                // Read again through GetDocument, so the returned object carries the display
                // fields and the checked-out user's full name.
                Document document = this.GetDocument(organisationId, id);
                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedOut, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedOut, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedOut, document.FileNameWithExtension));
                }

                _table.DocumentAudits.Add(document.OrganisationId, document.Id, doc.CurrentVersionId, _db.CurrentUser.UserName,
                                            _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                            string.Format(Strings.DocumentXYZHasBeenCheckedOut, document.FileNameWithExtension));
                return document;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Document CheckIn(long organisationId, long id)
        {
            try
            {
                // No file is uploaded here. The repository call changes the check-out state and
                // returns the document used for the audit ids.
                var doc = _db.Documents.CheckIn(organisationId, id);
                _db.SaveChanges();
                Document document = this.GetDocument(organisationId, id);

                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value, _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value, _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value, _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenCheckedIn, document.FileNameWithExtension));
                }

                _table.DocumentAudits.Add(organisationId, doc.Id, doc.CurrentVersionId, _db.CurrentUser.UserName,
                                            _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                            string.Format(Strings.DocumentXYZHasBeenCheckedIn, document.FileNameWithExtension));
                return document;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Document CancelCheckOut(long organisationId, long id)
        {
            try
            {
                // Follows the same steps as CheckIn, with the cancelled wording in all audits.
                var doc = _db.Documents.CancelCheckOut(organisationId, id);
                _db.SaveChanges();
                Document document = this.GetDocument(organisationId, id);
                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZCheckOutHasBeenCancelled, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZCheckOutHasBeenCancelled, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZCheckOutHasBeenCancelled, document.FileNameWithExtension));
                }

                _table.DocumentAudits.Add(organisationId, doc.Id, doc.CurrentVersionId, _db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                    string.Format(Strings.DocumentXYZCheckOutHasBeenCancelled, document.FileNameWithExtension));
                return document;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Document RequestCheckIn(SynergyIdentity creator, long organisationId, long id)
        {
            Document document = _db.Documents.GetById(organisationId, id);
            // A missing document returns null without any email or audit.
            if (document != null)
            {
                // The contact holding the check-out receives the request email, with an empty
                // message text.
                var checkedOutContact = _db.Contacts.GetContactByUserName(organisationId, document.CheckedOutUserName);
                _email.RequestCheckInDocument(creator, checkedOutContact, document, "");

                if (document.ContactId.HasValue)
                {
                    //Business
                    _table.ContactAudits.Add(organisationId, document.ContactId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenRequestedToBeCheckedIn, document.FileNameWithExtension));
                }

                if (document.ProjectId.HasValue)
                {
                    //Business
                    _table.ProjectAudits.Add(organisationId, document.ProjectId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenRequestedToBeCheckedIn, document.FileNameWithExtension));
                }

                if (document.StaffId.HasValue)
                {
                    //Business
                    _table.StaffAudits.Add(organisationId, document.StaffId.Value,
                        _db.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        string.Format(Strings.DocumentXYZHasBeenRequestedToBeCheckedIn, document.FileNameWithExtension));
                }

                _table.DocumentAudits.Add(organisationId, document.Id, document.CurrentVersionId, _db.CurrentUser.UserName,
                                        _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                        string.Format(Strings.DocumentXYZHasBeenRequestedToBeCheckedIn, document.FileNameWithExtension));
            }
            return document;
        }

        public Document IsDocumentCheckedOut(long organisationId, long id)
        {
            return _db.Documents.IsDocumentCheckedOut(organisationId, id);
        }

        public Document SendEmailWithAttachment(SynergyIdentity creator, long organisationId, long documentId, List<long> contactIds, string message)
        {
            Document document = _db.Documents.GetById(organisationId, documentId);
            var toNotify = new List<ContactHeader>();
            // Unknown contact ids are skipped, because return inside the lambda only ends that one
            // iteration.
            contactIds.ForEach(eachContactId =>
            {
                var contact = _db.Contacts.GetById(organisationId, eachContactId);
                if (contact == null)
                {
                    return;
                }
                var contactBasic = new ContactHeader
                {
                    Name = contact.Name,
                    FirstName = contact.FirstName,
                    LastName = contact.LastName,
                    FullName = string.Format("{0} {1}", contact.FirstName, contact.LastName),
                    Email = contact.Email
                };
                toNotify.Add(contactBasic);
            });

            if (document.ProjectId.HasValue)
            {
                var projectReference = _db.Projects.GetById(organisationId, document.ProjectId.Value, false, false, false);
            }

            List<Document> documentList = new List<Document>();
            documentList.Add(document);

            // Sends the single document as an attachment to the collected contacts, with the
            // creator's email passed in its own list.
            _email.SendEmailWithAttachment(creator, documentList, document.Organisation.Slug, toNotify, message, organisationId, new List<string> { creator.Email }, null);

            return document;

        }
        /// <summary>
        /// Returns the first non-blank email. It returns an empty string when none are given and
        /// null when all are blank.
        /// </summary>
        string Coalesce(params string[] emails)
        {
            if (emails == null || emails.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return emails.Where(eachEmail => !string.IsNullOrWhiteSpace(eachEmail)).FirstOrDefault();
            }
        }

        public void DeleteDocumentShare(long organisationId, long contactId, long documentId)
        {
            _db.Documents.GetById(organisationId, documentId);

            try
            {
                _db.DocumentShares.DeleteContact(organisationId, documentId, contactId);
                _db.SaveChanges();
            }
            catch
            {
                // Any failure is replaced by a generic message.
                throw new Exception("Failed to delete contact share");
            }
        }

        public IList<DocumentShareSet> GetMySharedPortalDocuments(Project project, IList<string> emails)
        {
            var documents = _db.Documents.GetMySharedPortalDocuments(project.Id, emails);
            foreach (var document in documents)
            {
                // The full name is resolved from the sharer's user name for each set.
                document.SharedByName = _userIdentityService.GetUserFullName(document.SharedBy);
            }
            return documents;
        }

        public DocumentShareSet GetSharedDocumentSet(long organisationId, long projectId, IList<string> emails, Guid setKey)
        {
            DocumentShareSet documentshareSet = _db.Documents.GetSharedDocumentSet(organisationId, projectId, emails, setKey);
            if (documentshareSet != null)
            {
                documentshareSet.SharedByName = _userIdentityService.GetUserFullName(documentshareSet.SharedBy);
                // Every returned set is marked with the status "Submitted".
                documentshareSet.Status = "Submitted";
                // SharedOn is converted in place to the viewer's time zone, so the returned value
                // is local time, not UTC.
                documentshareSet.SharedOn = documentshareSet.SharedOn.AsLocalTime(_db.CurrentUser.TimezoneId);
            }

            return documentshareSet;
        }


        public IPagingList<DocumentShareSet> GetMySharedPortalPagedDocuments(Bralario.Models.Portals.Documents.DocumentsCriteria criteria, IList<string> emails)
        {
            var documents = _db.Documents.GetMySharedPortalPagedDocuments(criteria, emails);
            foreach (var document in documents.Items)
            {
                document.SharedByName = _userIdentityService.GetUserFullName(document.SharedBy);
                // Example: three documents give the count 3 with the plural word, and one document
                // uses the singular word. The elapsed time since sharing fills the last slot.
                document.DisplayText = Strings.AAASharedXXXYYYZZZ.FormatString(document.SharedByName, document.DocumentCount, document.DocumentCount > 1 ? Strings.Documents : Strings.Document, document.SharedOn.ElapsedTime());
            }
            return documents;
        }

        public Document UpdateSubmittalDocument(Document document)
        {
            _db.Documents.UpdateSubmittalDocument(document);
            _db.SaveChanges();
            _tagService.UpdatetagsforParent(document.OrganisationId, (int)WellKnownConstants.TagType.Document, document.Id, document.Tags, true);
            var currentVersion = this.GetLatestByDocumentId(document.OrganisationId, document.Id);
            ClearCache(document);
            // Returns the Document of the latest version read back through the repository, not the
            // instance passed in.
            return currentVersion.Document;
        }

        public void BulkSubmittalDocumentShare(SynergyIdentity creator, long organisationId, long contactId, List<long> documentIdArray, string message, string title,long projectId)
        {
            try
            {
                List<Document> docsToShare = new List<Document>();
                Contact selectedContact = _db.Contacts.GetById(contactId);
                if (selectedContact == null)
                    throw new Exception("Contact not found");

                var contactsShares = _db.DocumentShares.GetAllSharesForContact(organisationId, contactId);
                Guid setKey = Guid.NewGuid();
                foreach (var documentId in documentIdArray)
                {
                    // Unlike BulkDocumentShare, no audits, project link or email follow. Only the
                    // new shares are saved.
                    if (!contactsShares.Any(x => x.DocumentId == documentId))
                    {
                        var doc = _db.Documents.GetById(organisationId, documentId);
                        DocumentShare documentShare = new DocumentShare()
                        {
                            OrganisationId = organisationId,
                            DocumentId = documentId,
                            ContactId = selectedContact.Id,
                            IsDownloaded = false,
                            Active = true,
                            SharedBy = creator.UserName,
                            SharedOn = DateTime.UtcNow,
                            Comment = message,
                            Title = title,
                            SetKey = setKey
                        };
                        docsToShare.Add(doc);
                        _db.DocumentShares.AddShare(documentShare);
                    }
                }
                _db.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// When more than one scope id is set, staff templates win over contact templates, and
        /// contact templates win over project templates.
        /// </summary>
        public void CopyDocumentTemplatesToFolders(long organisationId, long? projectId, long? contactId, long? staffId)
        {
            IList<WordTemplate> wordTemplates = new List<WordTemplate>();
            if (projectId != null)
            {
                // The template type is a fixed lower-case string for each scope.
                wordTemplates = _db.WordTemplates.GetAllActiveByDocumentTemplateType(organisationId, "project");
            }

            if (contactId != null)
            {
                wordTemplates = _db.WordTemplates.GetAllActiveByDocumentTemplateType(organisationId, "contact");
            }

            if (staffId != null)
            {
                wordTemplates = _db.WordTemplates.GetAllActiveByDocumentTemplateType(organisationId, "staff");
            }

            var rootFolderName = _documentsAndFoldersService.GetRootFolder(organisationId, projectId, contactId, staffId);
            foreach (var eachWordTemplate in wordTemplates)
            {
                if (eachWordTemplate.CopyOnNew)
                {
                    //Determine folder to copy to.
                    var constructedFolderPath = string.IsNullOrEmpty(eachWordTemplate.DefaultFolder) ? "" : eachWordTemplate.DefaultFolder.Replace('/', '\\').TrimStart('\\', '/').TrimEnd('\\', '/').Trim();
                    long? defaultFolderId = null;
                    // Example: DefaultFolder "/Admin/Contracts/" becomes "Admin\Contracts". An
                    // empty value keeps defaultFolderId null, so the copy goes to the root.
                    if (!string.IsNullOrEmpty(constructedFolderPath))
                    {
                        // Creates any missing folders along the path with the template's security
                        // level. The final false is passed as given.
                        var defaultFolder = _documentsAndFoldersService.CreateFolderFromPath(organisationId, projectId, contactId, staffId, eachWordTemplate.SecurityLevelId,
                            constructedFolderPath, false);
                        // A null result also leaves the copy at the root.
                        if (defaultFolder != null)
                        {
                            defaultFolderId = defaultFolder.Id;
                        }
                    }

                    var fileName = eachWordTemplate.Name;
                    var extension = string.Empty;
                    // Templates with bookmarks are always copied as .docx. Other templates keep
                    // the extension of their stored file.
                    if (eachWordTemplate.CanHaveBookMarks)
                    {
                        extension = ".docx";
                    }
                    else
                    {
                        var fileInfo = new FileInfo(eachWordTemplate.FileName);
                        extension = fileInfo.Extension;
                    }
                    // The template is added when FileAlreadyExist returns true.
                    if (FileAlreadyExist(organisationId, projectId, contactId, staffId, defaultFolderId, eachWordTemplate.Name, extension))
                    {
                        // The template bytes come from the word template service and are wrapped
                        // in a stream.
                        var fileStream = new MemoryStream(_wordTemplateService.GetLayout(organisationId, eachWordTemplate.Id));
                        fileStream.Position = 0;
                        // Example: the template "Contract" with bookmarks becomes "Contract.docx".
                        fileName = fileName + extension;
                        // Goes through AddDocument, so the copy gets the normal upload, security,
                        // audit, thumbnail and cache handling, with the template's security level
                        // as the explicit level.
                        AddDocument(
                            organisationId, projectId, contactId, staffId,
                            fileName, "", defaultFolderId, eachWordTemplate.SecurityLevelId, fileStream);
                    }
                }
            }
        }

        public void CopyDocumentsFromTemplates(long organisationId, long? projectId, long? contactId, long? staffId)
        {
            // The message carries the scopes and the requesting user, so the copy can run later on
            // the template queue.
            DocumentTemplateCopyQueueMessage queueMessage = new DocumentTemplateCopyQueueMessage
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                ContactId = contactId,
                StaffId = staffId,
                CreatedUser = _db.CurrentUser.UserName,
                Type = WellKnownConstants.JobQueueType.COPY_DOCUMENT_TEMPLATES
            };
            // Outside debug mode the copy runs on a queue. In debug mode it runs inline.
            if (!WellKnownConfig.OnDebugMode)
            {
                _documentTemplateQueueRepository.AddMessageToQueue(queueMessage);
            }
            else
            {
                CopyDocumentTemplatesToFolders(organisationId, projectId, contactId, staffId);
            }
        }

        private bool FileAlreadyExist(long organisationId, long? projectId, long? contactId, long? staffId, long? folderId, string fileName, string extention)
        {
            return _db.Documents.FileAlreadyExist(organisationId, projectId, contactId, staffId, folderId, fileName, extention);
        }
        public CarouselImage GetPortalHeaderImage(long organisationId, long projectId)
        {
            return _db.Documents.GetPortalHeaderImage(organisationId, projectId);
        }
        public CarouselImage SetPortalHeaderImage(long organisationId, long projectId, long? documentId)
        {
            // A null documentId is passed through to the repository, which returns the affected
            // document or null.
            var document = _db.Documents.SetPortalHeaderImage(organisationId, projectId, documentId);
            _db.SaveChanges();
            // The cache is cleared only when the repository returned a document.
            if (document != null)
                ClearCache(document);

            // Read again after the save, so the header image is returned as stored.
            return _db.Documents.GetPortalHeaderImage(organisationId, projectId);
        }

        /// <summary>
        /// A result is kept only when the user can read every scope it belongs to. An error
        /// checking permissions hides the result.
        /// </summary>
        public List<DocumentSearchResult> SearchAllForCurrentUser(string search)
        {
            var result = _db.Documents.SearchAllForCurrentUser(search);
            var filteredResult = new List<DocumentSearchResult>();
            result.ForEach(r =>
            {
                // Starts as allowed, so results with no project or contact id are kept.
                var hasPermission = true;
                try
                {
                    if (r.ProjectId > 0)
                    {
                        // SecurityMatrix is called once for each check on each result.
                        hasPermission = hasPermission && SecurityMatrix(r.OrganisationId).ProjectDocumentRead;
                    }
                    if (r.ContactId > 0 && !r.IsStaff)
                    {
                        hasPermission = hasPermission && SecurityMatrix(r.OrganisationId).ContactDocumentRead;
                    }
                    if (r.ContactId > 0 && r.IsStaff)
                    {
                        // Staff contacts need the staff read permission, and other contacts need
                        // the contact read permission.
                        hasPermission = hasPermission && SecurityMatrix(r.OrganisationId).StaffDocumentRead;
                    }
                }
                catch (Exception)
                {
                    hasPermission = false;
                }
                if (hasPermission)
                {
                    filteredResult.Add(r);
                }
            });

            return filteredResult;
        }

        public IPagingList<Document> GetPagedDocumentsAndImagesSharedWithContact(DocumentsCriteria criteria, List<string> userEmails)
        {
            var pagedImages = _db.Documents.GetPagedDocumentsAndImagesSharedWithContact(criteria, userEmails);

            // The ids of the page feed one batched tag lookup.
            List<long> ids = pagedImages.Items.Select(d => d.Id).ToList();
            Dictionary<long, string> tags = _tagService.GetTagsForParents(criteria.OrganisationId, (int)WellKnownConstants.TagType.Document, ids);

            foreach (Document document in pagedImages.Items)
            {
                DocumentVersion latestVersion = null;
                latestVersion = document.DocumentVersions.Where(o => o.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
                document.CurrentVersionId = latestVersion.Id;
                document.CurrentVersion = latestVersion.UniqueName;
                document.BlobContainerName = document.Organisation.Slug;
                document.LastUpdated = document.UpdatedDate.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                if (tags.ContainsKey(document.Id))
                {
                    document.Tags = tags[document.Id];
                }
                document.ImageReady = latestVersion.ImageReady;
                try
                {
                    // Single throws unless exactly one share exists, in which case the flag is
                    // left unset.
                    document.HasBeenViewedByUser = document.DocumentShares.Where(o => o.DocumentId == document.Id && o.OrganisationId == document.OrganisationId).Single().IsDownloaded;
                }
                catch { }
                document.HasBeenViewedByOtherUsers = document.DocumentShares.Where(o => o.IsDownloaded).Count() > 0;
                // Shares are matched when the contact's email contains one of the user's emails as
                // a substring.
                var matchingDocumentShares = document.DocumentShares.Where(a => userEmails.Any(email => a.Contact.Email.Contains(email))).ToList();
                foreach (var share in matchingDocumentShares)
                {
                    // With several matching shares, the last one sets SharedOn and SharedBy.
                    document.SharedOn = share.SharedOn.AsLocalTime(_db.CurrentUser.TimezoneId);
                    document.SharedBy = _userIdentityService.GetUserFullName(share.SharedBy);
                }
            }

            return pagedImages;
        }

        /// <summary>
        /// Replaces each [name] token with a value from getPropValue, [currentdate] with today's
        /// short date, and [currentdate[format]] with a formatted date. Slashes become "-" so the
        /// result stays usable as a file name.
        /// </summary>
        public string FormatDocumentName(string defaultName, Func<string, string> getPropValue)
        {
            if (string.IsNullOrEmpty(defaultName))
                return string.Empty;
            var newName = defaultName;
            // Non-greedy, so "[a] and [b]" yields the two matches "[a]" and "[b]".
            var regx = new Regex("\\[(.*?)\\]");
            foreach (Match match in regx.Matches(defaultName))
            {
                // For "[currentdate[yyyy]]" the non-greedy match is "[currentdate[yyyy]", which is
                // why a prefix test is used instead of an exact token.
                if (match.Value.StartsWith("[currentdate["))
                {
                    // A date token with a format replaces every such token at once, on whichever
                    // match reaches this branch first.
                    newName = newName.ReplaceDatePlaceHolders("[currentdate[", "]]", DateTime.Now);
                }
                else
                {
                    // The brackets are stripped, so "[ProjectName]" asks getPropValue for
                    // "ProjectName".
                    string propName = match.Value.Replace("[", string.Empty).Replace("]", string.Empty);
                    // Case-insensitive, so "[CurrentDate]" also gives today's date.
                    if (string.Compare(propName, "currentdate", true) == 0)
                    {
                        // Short date in the current culture. Its slashes become "-" at the end of
                        // the method.
                        newName = newName.Replace(match.Value, DateTime.Now.Date.ToShortDateString());
                    }
                    else
                    {
                        // Whatever the callback returns is inserted. A null return removes the
                        // token, because string.Replace treats a null replacement as empty.
                        var value = getPropValue.Invoke(propName);
                        // Replace hits every occurrence, so a repeated token is resolved by its
                        // first match, and later matches of it find nothing left to replace.
                        newName = newName.Replace(match.Value, value);
                    }
                }
            }
            // Slashes from dates or property values become dashes, and backslashes are changed the
            // same way.
            newName = newName.Replace("/", "-");
            newName = newName.Replace(@"\", "-");
            return newName;
        }

        public string GetInvoiceDocumentPDFUrl(long organisationId, Invoice invoice)
        {
            var url = string.Empty;
            try
            {
                // The invoice's PDF document id is looked up, and a null latest version leaves the
                // URL empty.
                var pdfDocVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, invoice.PDFDocumentId);
                if (pdfDocVersion != null)
                {
                    string filename = pdfDocVersion.UniqueName;
                    string containerName = pdfDocVersion.Document.Organisation.Slug;
                    // The URL is built only when the blob exists, so a missing file also gives an
                    // empty string.
                    if (_filesService.HasFile(containerName, filename))
                    {
                        // Relative URL to the project download action, carrying container,
                        // document, version, file name and folder as query values.
                        url = $"/Project/{ invoice.Project.Organisation.Slug}/{ invoice.ProjectId}/Documents/Download?containerName={invoice.Project.Organisation.Slug}&"
                            + $"documentId={pdfDocVersion.Document.Id}&currentVersionId={pdfDocVersion.Id}&fileName={pdfDocVersion.UniqueName}&"
                           + $"FolderId={pdfDocVersion.Document.FolderId}";
                    }
                }
                return url;
            }
            catch (Exception)
            {
                // Any error gives an empty string, the same result as a missing file.
                return "";
            }
        }

        /// <summary>
        /// A preview needs both a PNG and a "thumbnail-" PNG named after the stored file. If either
        /// is missing, conversion is queued and the placeholder text is returned. URLs are valid
        /// for 24 hours.
        /// </summary>
        public DocumentPreview GetDocumentPreview(long organisationId, long documentId, bool generatePng = true)
        {
            // Used as the text of both URLs when a file is missing, and in the error result.
            var notAvailableMsg = Strings.DocumentPreviewPlaceholder;
            try
            {
                DocumentPreview preview = new DocumentPreview();
                preview.DocumentId = documentId;
                // The latest version's UniqueName names the preview files.
                var document = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);

                if (document != null)
                {
                    preview.Filename = document.UniqueName;
                    // Starts true and is cleared when either file is missing.
                    preview.HasPreview = true;
                    string filename = Path.GetFileNameWithoutExtension(preview.Filename);
                    // The extension is removed first, so "a.docx" becomes "a" and then "a.png".
                    // The thumbnail becomes "thumbnail-a.png".
                    string filenameAsPng = Path.ChangeExtension(filename, "png");
                    string filenameThumb = "thumbnail-" + Path.ChangeExtension(filename, "png");
                    string containerName = document.Document.Organisation.Slug;
                    if (!_filesService.HasFile(containerName, filenameAsPng))
                    {
                        preview.HasPreview = false;
                        preview.PreviewUrl = notAvailableMsg;
                    }
                    else
                    {
                        preview.PreviewUrl = _filesService.GetDownloadUrl(containerName, filenameAsPng, null, 24);
                    }
                    if (!_filesService.HasFile(containerName, filenameThumb))
                    {
                        preview.HasPreview = false;
                        preview.PreviewUrlThumbnail = notAvailableMsg;
                    }
                    else
                    {
                        preview.PreviewUrlThumbnail = _filesService.GetDownloadUrl(containerName, filenameThumb, null, 24);
                    }
                    if (!preview.HasPreview)
                    {
                        // Conversion is requested for the latest version's stored name, without
                        // PDF. The output arrives later, so this call still returns the
                        // placeholder text.
                        ConvertDocument(organisationId, documentId, preview.Filename, generatePng, false, containerName,
                            WellKnownConstants.JobQueueType.PREVIEW_QUEUE);
                    }
                }
                return preview;
            }
            catch (Exception)
            {
                // Errors never reach the caller, which gets a no-preview result with the
                // placeholder text in both URL fields.
                return new DocumentPreview
                {
                    DocumentId = documentId,
                    HasPreview = false,
                    PreviewUrl = notAvailableMsg,
                    PreviewUrlThumbnail = notAvailableMsg
                };
            }
        }

        public byte[] CreatePDF(string containerName, string documentName)
        {
            // On this one machine name, conversion is skipped and null is returned, so callers
            // must accept a null result.
            if (Environment.MachineName == "workstation-a.example")
            {
                return null;
            }
            return _documentConvertProcessorService.CreatePDF(containerName, documentName);
        }
        public byte[] CreateHTML(string containerName, string documentName)
        {
            return _documentConvertProcessorService.CreateHTML(containerName, documentName);
        }
        public byte[] CreateHTML(byte[] sourceDocument)
        {
            return _documentConvertProcessorService.CreateHTML(sourceDocument);
        }

        public void ConvertDocument(long organisationId, long documentId, string documentName, bool generatePNG, bool generatePDF,
            string containerName, WellKnownConstants.JobQueueType type, bool generateNow = false)
        {
            // Only .docx documents are converted. An empty document name is ignored.
            if (!CanGeneratePreview(organisationId, documentId))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(documentName))
            {
                return;
            }
            // Unlike the thumbnail message, this one carries no version id and no thumbnail flag.
            DocumentConvertQueueMessage message = new DocumentConvertQueueMessage
            {
                DocumentId = documentId,
                DocumentName = documentName,
                GeneratePNG = generatePNG,
                GeneratePDF = generatePDF,
                OrganisationId = organisationId,
                ContainerName = containerName,
                Type = type
            };
            // On these machine names the message is built but never queued.
            if (Environment.MachineName == "workstation-a.example" || Environment.MachineName == "workstation-b.example")
            {
                return;
            }
            _documentConvertQueueService.AddDocumentConvertMessageToQueue(message);
            // In debug mode, or when generateNow is set, the queue is processed right away in this
            // request.
            if (WellKnownConfig.OnDebugMode || generateNow)
            {
                // Processing is requested by queue type, passed as the enum's name.
                _documentConvertQueueService.ProcessQueue(type.ToString());
            }
        }

        public bool CanGeneratePreview(long organisationId, long documentId)
        {
            // Goes through GetDocument, which also loads tags, comments and the proposal, only to
            // read the extension.
            var doc = GetDocument(organisationId, documentId);
            // The check is on the ending, so any extension ending in "docx" passes, in any case.
            if (doc != null && doc.Extension.ToLower().EndsWith("docx"))
            {
                return true;
            }
            return false;
        }

        public bool AreDocumentContentsEqual(byte[] document1, byte[] document2)
        {
            return _wordProxy.AreDocumentContentsEqual(document1, document2);
        }

        /// <summary>
        /// A failed Exchange fetch is only logged. An attachment name that already exists for the
        /// email becomes a new version instead of a duplicate document.
        /// </summary>
        public void SaveAttachmentsAsDocuments(long organisationId, OutlookEmail email, Document emailDocument, AttachmentRequest attachmentRequest)
        {
            // A blank Error means the fetch succeeded.
            var attachment = _exchangeData.GetAtttachmentFromExchangeServer(attachmentRequest);
            if (string.IsNullOrWhiteSpace(attachment.Error))
            {
                // The match is by email id and attachment name within the email's project.
                var doc = _db.Documents.FindEmailAttachmentDocument(organisationId, email.ProjectId, emailDocument.EmailId, attachment.Name);
                if (doc == null)
                {
                    AddEmailAttachment(organisationId, email, emailDocument, attachment);
                }
                else
                {
                    UploadNewEmailAttachmentVersion(organisationId, doc, attachment, email);
                }
            }
            else
            {
                // Nothing is thrown, so a failed attachment does not stop the caller's processing.
                TraceLogger.LogError("Error saving Outlook attachment '" + attachment.Name + "'. Error reported was: " + attachment.Error);
            }
        }

        public List<DocumentVersion> GetAttachmentsByEmailId(long organisationId, string emailid)
        {
            return _db.DocumentVersions.FindEmailAttachmentDocumentsByEmailId(organisationId, emailid);
        }

        /// <summary>
        /// Returns true when the user switches revision style or changes the fixed part. In that
        /// case any value is accepted, because no sequence can be predicted. Otherwise the proposal
        /// must equal the helper's next revision after the earlier version's revision.
        /// </summary>
        public bool IsNextRevisionNumber(long organisationId, long documentId, string proposedRevisionNumber)
        {
            // Blank input is rejected before any lookup.
            if (string.IsNullOrWhiteSpace(proposedRevisionNumber))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("Revision number cannot be empty");
            }
            //get inputs
            proposedRevisionNumber = proposedRevisionNumber.Trim().ToUpperInvariant();
            // The proposal is compared trimmed and upper-cased, so " b " becomes "B".
            var latestDocumentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);
            if (latestDocumentVersion == null)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException($"Invalid document Id - {documentId}");
            }
            //version 1 is also the original version, each new uprev simply updates version and revision of the document,
            //document versions are not created. So if we've document 1, it represents both latest version and first revision.
            //otherwise first version will be latest version - 1 (otherwise all versions will get in single revision)
            DocumentVersion orignalRevisionDocVersion = latestDocumentVersion.Version == 1
                ? latestDocumentVersion
                : _db.DocumentVersions.GetByVersion(organisationId, documentId, (latestDocumentVersion.Version - 1));
            //check revision number type
            var originalType = DocumentRevisionNumberHelper.DetectRevisionNumberType(orignalRevisionDocVersion.Revision);
            // Both revisions are classified by style (digits only, letters only, or letters and
            // digits in either order) before they are compared.
            var proposedType = DocumentRevisionNumberHelper.DetectRevisionNumberType(proposedRevisionNumber);

            if (proposedType != originalType)
            {
                //revision type has changed, so user can manually put next appropiate revision number
                return true;
            }
            else
            {
                //check numeric part has changed
                if (proposedType == DocumentRevisionNumberHelper.RevisionNumberType.DigitsAfterCharacters)
                {
                    var originalAlpha = DocumentRevisionNumberHelper.GetStringPart(orignalRevisionDocVersion.Revision);
                    var proposedAlpha = DocumentRevisionNumberHelper.GetStringPart(proposedRevisionNumber);
                    // Example: in the letters-then-digits style, a proposal whose letter part
                    // differs from the previous revision's is accepted without checking the
                    // digits.
                    if (originalAlpha.Trim() != proposedAlpha.Trim())
                    {
                        //The characters differ
                        return true;
                    }
                }
                else if (proposedType == DocumentRevisionNumberHelper.RevisionNumberType.CharactersAfterDigits)
                {
                    var originalNumber = DocumentRevisionNumberHelper.GetNumericPart(orignalRevisionDocVersion.Revision);
                    var proposedNumber = DocumentRevisionNumberHelper.GetNumericPart(proposedRevisionNumber);
                    // In the digits-then-letters style, a change of the number part likewise
                    // accepts any proposal.
                    if (originalNumber != proposedNumber)
                    {
                        //The numbers differ
                        return true;
                    }
                }
                // The expected value comes from the earlier version's revision and the latest
                // version number, through the same helper UploadNewDocumentVersion uses.
                var expectedRevisionNumber = DocumentRevisionNumberHelper.GetNextRevisionNumber(orignalRevisionDocVersion.Revision, latestDocumentVersion.Version);
                return proposedRevisionNumber == expectedRevisionNumber;
            }
        }

        /// <summary>
        /// Only the latest version can be renumbered, and not once it has gone out as a
        /// transmittal. The new value must be unique within the document and greater than the
        /// highest existing value of the same style. It is stored trimmed and upper-cased.
        /// </summary>
        public DocumentVersion UpdateRevisionNumber(long organisationId, long documentId, long documentVersionId, string revisionNumber)
        {
            string formattedRevisionNumber = revisionNumber.Trim().ToUpperInvariant();
            //revision part cannot be more than 10 characters long
            if (revisionNumber.Length > 10)
            {
                // The limit applies to the raw input, so surrounding spaces count toward the 10
                // characters.
                throw new System.ComponentModel.DataAnnotations.ValidationException("Revision cannot be more than 10 characters long.");
            }
            var proposedType = DocumentRevisionNumberHelper.DetectRevisionNumberType(formattedRevisionNumber);
            // Unsupported styles are refused before any database read.
            if (proposedType == DocumentRevisionNumberHelper.RevisionNumberType.NotSupported)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.RevisionNumberCannotContainLetterAndAphabets);
            }
            var documentVersion = _db.DocumentVersions.GetLatestByDocumentId(organisationId, documentId);
            if (documentVersion.Id != documentVersionId)
            {
                //only latest version revision can be changed
                throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.RevisionOfOnlyLatestVersionOfDocumentCanBeChanged);
            }

            // The transmittal check uses this version id, so a version already sent out keeps its
            // revision.
            if (_db.FeedDocuments.IsDocumentPartOfAnyTransmittal(organisationId, documentId, documentVersionId))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("Revision of the document already shared as transmittal cannot be changed.");
            }
            // Maps each version id to its revision for the whole document, so the version being
            // edited can be excluded by its key.
            var allDocumentVersions = _db.DocumentVersions.GetUsedRevisionNumbersForDocument(organisationId, documentId);

            //we've convention that once numeric only revisiion is used for a document then the user can't use
            //alphabet or alpha-numeric revision numbers in future.
            if (proposedType == DocumentRevisionNumberHelper.RevisionNumberType.DigitsOnly)
            {
                // Example: if another version holds "A", a digits-only value such as "3" is
                // refused.
                if (allDocumentVersions.Where(eachVersion => eachVersion.Key != documentVersionId)
                    .Any(eachVersion => DocumentRevisionNumberHelper.DetectRevisionNumberType(eachVersion.Value) != DocumentRevisionNumberHelper.RevisionNumberType.DigitsOnly))
                {
                    throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.RevisonNumberCannotBeNumericOnceAplhabetsAreUsed);
                }
            }

            //make sure the revision is unique and not used by any other revision of the document
            if (allDocumentVersions.Where(eachVersion => eachVersion.Key != documentVersionId)
                .Any(eachVersion => eachVersion.Value == formattedRevisionNumber))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.RevisionNumberAlreadyAssigned);
            }

            switch (proposedType)
            {
                case DocumentRevisionNumberHelper.RevisionNumberType.DigitsOnly:
                    // The proposal must exceed the highest digits-only revision among the other
                    // versions, so a maximum of 4 refuses "4" and accepts "5".
                    var maxNumberForNumericOnly = DocumentRevisionNumberHelper.GetMaxRevisionNumberForDigit(documentVersionId, allDocumentVersions);
                    // The raw input is parsed here, not the trimmed form, so digits-only input
                    // with surrounding spaces depends on long.Parse tolerating the whitespace.
                    if (maxNumberForNumericOnly >= long.Parse(revisionNumber))
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException(String.Format(Strings.RevisionNumberMustBeGreaterThanX,maxNumberForNumericOnly));
                    }
                    break;
                case DocumentRevisionNumberHelper.RevisionNumberType.CharactersOnly:
                    var maxRevNumberValForAlpha = DocumentRevisionNumberHelper.GetMaxRevisionNumberForCharsOnly(documentVersionId, allDocumentVersions);
                    // Letter revisions are compared as numbers through the helper's
                    // letter-to-number mapping. The error message converts the maximum back to
                    // letters.
                    var proposedRevNumberValforAlpha = DocumentRevisionNumberHelper.GetNumberFromString(formattedRevisionNumber);
                    // Equal values are refused too, so the new letters must map to a strictly
                    // higher number.
                    if (maxRevNumberValForAlpha >= proposedRevNumberValforAlpha)
                    {
                        var alphaEqui = DocumentRevisionNumberHelper.GetStringFromNumber(maxRevNumberValForAlpha);
                        throw new System.ComponentModel.DataAnnotations.ValidationException(String.Format(Strings.RevisionNumberMustBeGreaterThanX,alphaEqui));
                    }
                    break;
                case DocumentRevisionNumberHelper.RevisionNumberType.CharactersAfterDigits:
                    //These combination revisions are saved in "A001<DummySpace><DummySpace> format"
                    var maxRevNumberValForAlphaDigit = DocumentRevisionNumberHelper.GetMaxRevisionNumberForCharsAfterNumber(documentVersionId, allDocumentVersions, formattedRevisionNumber);
                    var tempProposedFormatted = DocumentRevisionNumberHelper.GetStringPart(formattedRevisionNumber).Trim();
                    // The letter part of the proposal is converted to a number and compared with
                    // the helper's maximum for this style.
                    var proposedRevNumberValforAlphaDigit = DocumentRevisionNumberHelper.GetNumberFromString(tempProposedFormatted);
                    if (maxRevNumberValForAlphaDigit >= proposedRevNumberValforAlphaDigit)
                    {
                        var alphaEqui = DocumentRevisionNumberHelper.GetStringFromNumber(maxRevNumberValForAlphaDigit);
                        // The message shows the proposed value with its letter part replaced by
                        // the current maximum, so the user sees a value in the same format.
                        throw new System.ComponentModel.DataAnnotations.ValidationException(String.Format(Strings.RevisionNumberMustBeGreaterThanX, formattedRevisionNumber.Replace(tempProposedFormatted, alphaEqui)));
                    }
                    break;
                case DocumentRevisionNumberHelper.RevisionNumberType.DigitsAfterCharacters:
                    // For the letters-then-digits style, only the numeric part is compared with
                    // the helper's maximum.
                    var digitsMaxRevNum = DocumentRevisionNumberHelper.GetMaxRevisionNumberForNumberAfterChars(documentVersionId, allDocumentVersions, formattedRevisionNumber);
                    var digitsProposedRevNum = DocumentRevisionNumberHelper.GetNumericPart(formattedRevisionNumber);
                    if (digitsMaxRevNum >= digitsProposedRevNum)
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException(String.Format(Strings.RevisionNumberMustBeGreaterThanX, digitsMaxRevNum));
                    }
                    break;

            }
            //looks like user has typed a valid revision number, so save the changes
            //we are NOT saving the revision with the way it was typed instead revision with been uppercased
            //and if presented with combination style revision numbers the white spaces are dropped as we don't
            //expect such revision number in documents.
            var oldValue = string.IsNullOrWhiteSpace(documentVersion.Revision) ? "-" : documentVersion.Revision;
            // Example: a version with no previous revision is audited as "Revision changed from -
            // to B".
            documentVersion.Revision = formattedRevisionNumber;
            // The revision is saved before the audit row is written. If the audit table write
            // fails, the revision change still stands.
            _db.SaveChanges();
            //log the revision changed action in the document audit
            _table.DocumentAudits.Add(organisationId, documentId, documentVersionId, _db.CurrentUser.UserName,
                                            _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                            "Revision changed from " + oldValue + " to " + formattedRevisionNumber);
            return documentVersion;
        }

        /// <summary>
        /// Flags every external link of the document as pointing at an older version. The changes
        /// are only staged, and each caller saves afterwards.
        /// </summary>
        void MarkExternalLinksAsOldVersion(long organisationId, Document document)
        {
            if (document.DocumentExternalLinks != null && document.DocumentExternalLinks.Count > 0)
            {
                foreach (var eachLink in document.DocumentExternalLinks)
                {
                    // Update with a callback sets only the alert flag on each link.
                    _db.DocumentExternalLinks.Update(organisationId, eachLink.Id, updatedLink =>
                    {
                        updatedLink.IsOldVersionAlert = true;
                    });
                }
            }
        }

        /// <summary>
        /// Revision numbers must be unique within a document, so the candidate is checked against
        /// the database before use. Each retry asks the helper for the next revision after the
        /// previous candidate, passing -1 as the version.
        /// </summary>
        public string EnsureNoConflict(string newRevisionNumber, long organisationId, long documentId)
        {
            string revisionNumberToBeUsed = newRevisionNumber;
            // Loops until the database reports the candidate as unused, with one query per pass.
            while (!_db.Documents.IsRevisionNumberUnique(organisationId, documentId, revisionNumberToBeUsed))
            {
                revisionNumberToBeUsed = DocumentRevisionNumberHelper.GetNextRevisionNumber(revisionNumberToBeUsed, -1);
            }
            return revisionNumberToBeUsed;
        }

        /// <summary>
        /// Accepts a list of filenames and returns similar named filenames that exists in the given folder or project / staff member
        /// </summary>
        public List<string> GetDuplicateFileNames(DocumentsCriteria criteria, List<string> fileNamesToCheck)
        {
            List<string> fileNamesWithoutExtensions = new List<string>();
            List<string> loweredFileNames = new List<string>();
            // Both lists keep the input order. The database query receives the lowered names
            // without extensions.
            fileNamesToCheck.ForEach(eachFileName =>
            {
                var loweredFileName = eachFileName.TrimAndLower();
                fileNamesWithoutExtensions.Add(Path.GetFileNameWithoutExtension(loweredFileName));
                loweredFileNames.Add(loweredFileName);
            });
            // Candidates match on the base name only, and the join below keeps those whose full
            // name with extension also matches.
            var duplicateDocsFromDb = _db.Documents.GetDuplicateFileNames(criteria, fileNamesWithoutExtensions);

            // Example: input "Plan.PDF" becomes "plan.pdf" after TrimAndLower. A stored "plan.dwg"
            // shares the base name but is dropped by the join, while a stored "Plan.pdf" is kept.
            var joinQueryBasedOnName = from eachDocument in duplicateDocsFromDb
                                       select new { formattedDocumentName = eachDocument.FileNameWithExtension.TrimAndLower(), document = eachDocument };

            // The join yields one result per matching pair of input and stored name, so repeated
            // inputs give repeated outputs.
            var duplicatesBasedOnExtension = loweredFileNames.Join(joinQueryBasedOnName, eachInputFileName => eachInputFileName,
                eachDuplicate => eachDuplicate.formattedDocumentName,
                (eachInput, eachDuplicate) => eachDuplicate.document);

            // Overwriting a checked-out file is refused for the whole batch.
            if (duplicatesBasedOnExtension.ToList().Count > 0)
            {
                if (duplicatesBasedOnExtension.Any(eachDuplicate => eachDuplicate.IsCheckedOut))
                {
                    throw new ValidationException(Strings.CannotUprevCheckedoutFile);
                }
            }


            // The returned names use the stored casing, not the caller's.
            return duplicatesBasedOnExtension.Select(eachDuplicate => eachDuplicate.FileNameWithExtension).ToList();
        }

        /// <summary>
        /// Provides a non-duplicate file name for saving document by checking duplicates in the database
        /// </summary>
        public string GetNonDuplicateFileName(DocumentsCriteria criteria, string fileNameWithExtension)
        {
            // Despite its name, this keeps the caller's original casing without the extension, so
            // the returned name keeps the user's casing while matching is done in lower case.
            var originalFileNameWithExtension = Path.GetFileNameWithoutExtension(fileNameWithExtension);
            var loweredFileName = fileNameWithExtension.TrimAndLower();
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(loweredFileName);
            // The extension keeps the caller's casing and is appended unchanged to any renamed
            // result.
            var extension = Path.GetExtension(fileNameWithExtension);
            var similarDocs = _db.Documents.GetDocumentsWithMatchingName(criteria, fileNameWithoutExtension);
            if (similarDocs == null || similarDocs.Count == 0)
            {
                // No stored name shares the base name, so the name is free as given.
                return fileNameWithExtension;
            }
            else
            {
                // Matches names of the form name(N).ext. Group 1 captures N, which feeds the
                // running maximum suffix.
                var pattern = Regex.Escape(fileNameWithoutExtension) + @"\(([0-9]*)\)" + Regex.Escape(extension);
                // Example: "report.pdf" builds a pattern that matches "report(3).pdf" with group 1
                // set to "3".
                var regex = new Regex(pattern, RegexOptions.IgnoreCase);
                int maxNumberSuffix = 0;
                bool hasExactMatch = false;
                similarDocs.ForEach(eachMatchingFileName =>
                {
                    // An exact case-insensitive match counts as a clash but contributes no number.
                    // Only suffixed names raise the maximum.
                    if (string.Compare(eachMatchingFileName, loweredFileName, true) == 0)
                    {
                        hasExactMatch = true;
                    }
                    else
                    {
                        var match = regex.Match(eachMatchingFileName);
                        // An empty capture, as in "report().pdf", fails TryParse and is ignored.
                        if (match != null && match.Length > 0 && match.Groups != null && match.Groups.Count >= 2)
                        {
                            var numberSuffixStr = match.Groups[1]?.Value;
                            int numberSuffix = 0;
                            if (int.TryParse(numberSuffixStr, out numberSuffix) && numberSuffix > maxNumberSuffix)
                            {
                                maxNumberSuffix = numberSuffix;
                            }
                        }
                    }
                });
                // Similar names that are neither exact nor suffixed, such as "report-final.pdf",
                // do not force a new name.
                if (!hasExactMatch && maxNumberSuffix == 0)
                {
                    return fileNameWithExtension;
                }
                else
                {
                    int suffix = 0;
                    if (hasExactMatch && maxNumberSuffix == 0)
                    {
                        // Example: when only "report.pdf" exists, the result is "report(1).pdf".
                        // When "report(2).pdf" exists, the result is "report(3).pdf" whether or
                        // not the plain name exists.
                        suffix = 1;
                    }
                    else
                    {
                        suffix = maxNumberSuffix + 1;
                    }
                    // The base keeps the caller's casing, so "Report.PDF" with a clash gives
                    // "Report(1).PDF".
                    return $"{originalFileNameWithExtension}({suffix}){extension}";
                }
            }
        }

        /// <summary>
        /// With fileId, a new version is added. With "UPDATE_EXISTING", the first document with the
        /// same name and extension in scope gets the new version. Otherwise a document is added,
        /// renamed when in a project, contact or staff scope to avoid a clash.
        /// </summary>
        public Document UprevDocument(long organisationId, long? projectId, long? contactId, long? staffId, string fileName, string path, long? folderId, long? securityLevelId,
            long? fileId, Stream stream, string contentType = null, string tags = null, string conflictAction = "KEEP_SEPARATE")
        {
            string fileNameToBeUsed = fileName;
            // Scope criteria shared by both duplicate lookups below.
            var docCriteria = new DocumentsCriteria()
            {
                ContactId = contactId,
                FolderId = folderId,
                StaffId = staffId,
                ProjectId = projectId,
                OrganisationId = organisationId
            };
            if (fileId.HasValue)
            {
                //just new version of existing document
                var doc = _db.Documents.GetById(organisationId, fileId.Value);
                if(doc==null)
                {
                    throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.RecordNotFound);
                }
                // The caller's tags and security level are ignored when adding a version.
                UploadNewDocumentVersion(organisationId, doc, fileName, stream, contentType);
                // Read again after the upload, so the caller gets the stored document.
                return _db.Documents.GetById(organisationId, fileId.Value);
            }
            else
            {
                // Any other conflictAction value skips both branches and adds the document under
                // the given name.
                if (conflictAction == "KEEP_SEPARATE")
                {
                    // Renaming happens only inside a project, contact or staff scope. Uploads at
                    // organisation level keep their name even when it clashes.
                    if (projectId.HasValue || contactId.HasValue || staffId.HasValue)
                    {
                        fileNameToBeUsed = GetNonDuplicateFileName(docCriteria, fileName);
                    }
                }
                else if (conflictAction == "UPDATE_EXISTING")
                {
                    if (projectId.HasValue || contactId.HasValue || staffId.HasValue)
                    {
                        var FileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                        var extension = Path.GetExtension(fileName);
                        // Matched on base name and extension. The first match receives the new
                        // version, and any others are left alone.
                        var docsWithMatchingName = _db.Documents.GetDocumentsByName(docCriteria, FileNameWithoutExtension, extension);
                        if (docsWithMatchingName != null && docsWithMatchingName.Count > 0)
                        {
                            // The caller's tags, path and security level are not applied to the
                            // updated document.
                            UploadNewDocumentVersion(organisationId, docsWithMatchingName.FirstOrDefault(), fileName, stream, contentType);
                            return _db.Documents.GetById(organisationId, docsWithMatchingName.FirstOrDefault().Id);
                        }
                    }
                }
                //Just add new document
                Document addedDocument = null;
                try
                {
                    // fileNameToBeUsed is the original name unless KEEP_SEPARATE renamed it.
                    addedDocument = AddDocument(organisationId, projectId, contactId, staffId, fileNameToBeUsed, path,
                                   folderId, securityLevelId, stream, contentType, tags);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    // Logged here, then rethrown with "throw ex", which resets the stack trace.
                    throw ex;
                }
                // Read again from the repository so the saved document is returned.
                return _db.Documents.GetById(organisationId, addedDocument.Id);
            }
        }

        public DocumentVersion GetDocumentVersion(long organisationId, long documentVersionId)
        {
            return _db.DocumentVersions.GetById(organisationId, documentVersionId);
        }
    }
}
