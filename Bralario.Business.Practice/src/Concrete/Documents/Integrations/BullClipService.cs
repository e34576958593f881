/*
 * Moves project documents between the local practice database and an external project store
 * reached through IBullClipProxy. GetProjectSummary finds or creates the remote project for a
 * local project and stores its id and creator on the project. It then pairs remote documents,
 * pending drafts and in-progress uploads with stored DocumentExternalLink rows, publishing drafts
 * as it goes. The upload, replace, remove and import methods move file bytes between blob storage,
 * a temporary file and the remote store. Most of them record or delete a DocumentExternalLink and
 * call SaveChanges on the shared unit of work. Most operations first require the proxy to report a
 * connection, which Connect sets up.
 */
namespace Bralario.Business.Practice.Concrete.Documents.Integrations
{
    using Abstract;
    using Data.BullClip.Abstract;
    using System;
    using Data.Abstract;
    using System.Collections.Generic;
    using Models;
    using Bralario.Models;
    using Infrastructure;
    using L10n;
    using System.ComponentModel.DataAnnotations;
    using Data.BullClip.Entities;
    using System.IO;
    using System.Linq;
    using System.Web.Hosting;
    using System.IO.Compression;

    /// <summary>
    /// Holds no connection state of its own; IsConnected and the connection checks at the start of
    /// the public methods all defer to the proxy.
    /// </summary>
    public class BullClipService : IBullClipService
    {
        private IBullClipProxy _bullClipProxy = null;
        private IDatabaseUnitOfWork _unitOfWork = null;
        /// <summary>
        /// Gives access to per-organisation blob storage, from which UploadSynergyDocument reads a
        /// stored version's bytes.
        /// </summary>
        private IPracticeBlobContext _practiceBlobContext = null;
        /// <summary>
        /// Adds documents during import and finds the latest version of a document when it is
        /// replaced.
        /// </summary>
        private IDocumentsService _documentService = null;
        private IDocumentsAndFoldersService _folderService = null;
        /// <summary>
        /// Used only to turn the stored folder creator's user name into a full name for the
        /// access-denied message in GetProjectSummary.
        /// </summary>
        private Identity.Abstract.IUserIdentityService _userIdentityService = null;

        public BullClipService(IBullClipProxy bullClipProxy,
            IDatabaseUnitOfWork unitOfWork,
            IPracticeBlobContext practiceBlobContext,
            IDocumentsService documentService,
            IDocumentsAndFoldersService folderService,
         Identity.Abstract.IUserIdentityService userIdentityService)
        {
            this._bullClipProxy = bullClipProxy;
            this._unitOfWork = unitOfWork;
            this._practiceBlobContext = practiceBlobContext;
            this._documentService = documentService;
            this._folderService = folderService;
            this._userIdentityService = userIdentityService;
        }

        /// <summary>
        /// Returns the proxy's result unchanged; every later connection check asks the same proxy.
        /// </summary>
        public bool Connect(string username, string password)
        {
            return this._bullClipProxy.Connect(username, password);
        }

        public bool IsConnected()
        {
            return this._bullClipProxy.IsConnected();
        }

        public void Logout()
        {
            this._bullClipProxy.Logout();
        }

        /// <summary>
        /// Throws ValidationException if the project is missing, and then if the proxy is not
        /// connected, in that order. A missing project is therefore reported even while
        /// disconnected.
        /// </summary>
        public BullClipProjectSummary GetProjectSummary(long organisationId, long projectId)
        {
            var summary = new BullClipProjectSummary();
            summary.Project = _unitOfWork.Projects.GetById(organisationId, projectId);
            if (summary.Project == null)
            {
                throw new ValidationException("Project not found");
            }
            if (!this.IsConnected())
            {
                throw new ValidationException("Not connected");
            }

            // Decides, together with the stored id, whether a remote project missing from this
            // user's list may be recreated.
            var isAuthenticatedUserCreatedTheProjectFolder = summary.Project.BullclipProjectFolderCreatedBy==_unitOfWork.CurrentUser.UserName;
            var bullClipProjectId = summary.Project.BullclipProjectId;
            // The list is empty when GetMyProjects returns no project with the stored id, which
            // includes the case where no id is stored yet.
            var bullClipProjects = _bullClipProxy.GetMyProjects().Where(p => p.id == summary.Project.BullclipProjectId).OrderBy(p => p.id).ToList();

            if (bullClipProjects.Count == 0)
            {
                // Recreate when no remote id is stored yet, or when this user created the folder
                // and it no longer appears in their list. For example, if stored id P1 was created
                // by the current user but is not returned, the old links are deleted and a new
                // remote project replaces P1.
                if((string.IsNullOrWhiteSpace(bullClipProjectId)) ||
                    (!string.IsNullOrWhiteSpace(bullClipProjectId) & isAuthenticatedUserCreatedTheProjectFolder))
                {
                    // Existing links refer to the old remote project, so they are removed first;
                    // ToList materialises them before the loop deletes them.
                    foreach (var documentExternalLink in _unitOfWork.DocumentExternalLinks.GetByProjectId(organisationId, summary.Project.Id).ToList())
                    {
                        _unitOfWork.DocumentExternalLinks.Delete(documentExternalLink.OrganisationId, documentExternalLink.Id);
                    }
                    // The new remote project takes the local project's number and name.
                    var bullClipProject = this._bullClipProxy.CreateProject(summary.Project.Number, summary.Project.Name);
                    // Adding it to the list makes the document fetch below cover the newly created
                    // project.
                    bullClipProjects.Add(bullClipProject);
                    // Storing the id lets the next call find the project; storing the creator
                    // decides who may later recreate it.
                    this._unitOfWork.Projects.Update(organisationId, projectId, p => {
                        p.BullclipProjectFolderCreatedBy = _unitOfWork.CurrentUser.UserName;
                        p.BullclipProjectId = bullClipProject.id;
                    });
                    // Commits the link deletions and the project update together.
                    this._unitOfWork.SaveChanges();
                }
                else if (!string.IsNullOrWhiteSpace(bullClipProjectId) && !isAuthenticatedUserCreatedTheProjectFolder )
                {
                    var userFullName = !string.IsNullOrEmpty(summary.Project.BullclipProjectFolderCreatedBy) ? this._userIdentityService.GetUserFullName(summary.Project.BullclipProjectFolderCreatedBy) : string.Empty;
                    var message = "No access to the project folder in Bullclip. Please contact " + userFullName + " for access.";
                    throw new ValidationException(message);
                }
            }
            var documents = this._bullClipProxy.GetDocumentsForProjects(bullClipProjects);

            // Loaded after any deletions above, so only links still in the database are matched.
            var externalDocumentLinks = _unitOfWork.DocumentExternalLinks.GetByProjectId(organisationId, summary.Project.Id).ToList();

            // When the proxy returns null, the summary comes back with only Project set.
            if (documents != null)
            {
                summary.BullClipProjects = documents.Projects;
                summary.BullClipProject = documents.Project;

                // Each remote document is paired with its local link. The lookup may also write
                // the remote id and revision onto a link that was matched by upload id.
                documents.Documents.ForEach((d) => {
                    var summaryDocument = new BullClipDocumentSummary();
                    summaryDocument.BullClipDocument = d;
                    summaryDocument.DocumentExternalLink = getDocumentExternalLink(organisationId, externalDocumentLinks, d.id, d.projectId, d.currentRevision.sourceFileId, d.currentRevision.revisionNumber);
                    summary.Documents.Add(summaryDocument);
                });

                // Drafts are matched by draft id as the source file id with revision 1. Each draft
                // is added to the summary and then published, so building this summary changes the
                // remote project.
                this._bullClipProxy.GetDraftDocumentUploads(summary.BullClipProject.id).ForEach((draft) => {
                    draft.projectId = summary.BullClipProject.id;
                    summary.Documents.Add(new BullClipDocumentSummary() { BullClipDraft = draft, DocumentExternalLink = getDocumentExternalLink(organisationId, externalDocumentLinks, null, draft.projectId, draft.draftId, 1) });
                    this._bullClipProxy.PublishDocument(summary.BullClipProject.id, draft.draftId, draft.fileName);
                });
                // Drawing drafts follow the same path as document drafts but are published as
                // drawings.
                this._bullClipProxy.GetDraftDrawingUploads(summary.BullClipProject.id).ForEach((draft) => {
                    draft.projectId = summary.BullClipProject.id;
                    summary.Documents.Add(new BullClipDocumentSummary() { BullClipDraft = draft, DocumentExternalLink = getDocumentExternalLink(organisationId, externalDocumentLinks, null, draft.projectId, draft.draftId, 1) });
                    this._bullClipProxy.PublishDrawing(summary.BullClipProject.id, draft.draftId, draft.fileName);
                });

                // In-progress uploads are matched by upload id, which is the value
                // UploadSynergyDocument stores in UploadId, and are not published.
                this._bullClipProxy.GetUploadingDocuments(summary.BullClipProject.id).ForEach((upload) => {
                    upload.projectId = summary.BullClipProject.id;
                    summary.Documents.Add(new BullClipDocumentSummary() { BullClipUpload = upload, DocumentExternalLink = getDocumentExternalLink(organisationId, externalDocumentLinks, null, upload.projectId, upload.uploadId, 1) });
                });
                this._bullClipProxy.GetUploadingDrawings(summary.BullClipProject.id).ForEach((upload) => {
                    upload.projectId = summary.BullClipProject.id;
                    summary.Documents.Add(new BullClipDocumentSummary() { BullClipUpload = upload, DocumentExternalLink = getDocumentExternalLink(organisationId, externalDocumentLinks, null, upload.projectId, upload.uploadId, 1) });
                });

                // Any failure while fetching project users is swallowed, so the summary is still
                // returned, just without users.
                try 
                {
                    var users = _bullClipProxy.GetProjectUsers(summary.BullClipProject.id);
                    if (users != null)
                    {
                        users.ForEach((user) =>
                        {
                            // Every user's image URL is blanked before it is added to the summary.
                            user.imageUrl = "";
                            summary.BullClipUsers.Add(user);
                        });
                    }
                }
                catch (Exception) 
                {
                }
            }
            return summary;
        }

        /// <summary>
        /// Copies one stored version of a local document to the remote project. The checks run in
        /// order: connection, document, version, then the project summary, which may create the
        /// remote project and publish drafts, then the organisation. It returns true whenever it
        /// does not throw.
        /// </summary>
        public bool UploadSynergyDocument(long organisationId, long projectId, long documentId, long documentVersionId, string tempFolder)
        {
            if (!this._bullClipProxy.IsConnected())
            {
                throw new ValidationException(Strings.NotConnected);
            }

            var document = this._unitOfWork.Documents.GetById(organisationId, documentId);
            if (document == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Document));
            }
            // The version must belong to the loaded document; an id from another document is
            // reported as not found.
            var documentVersion = document.DocumentVersions.Where(v => v.Id == documentVersionId).FirstOrDefault();
            if (documentVersion == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Version));
            }

            // Reused to make sure the remote project exists and to get its id for the upload.
            var summary = this.GetProjectSummary(organisationId, projectId);
            if (summary == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.BullclipProject));
            }

            var organisation = this._unitOfWork.Organisations.GetById(organisationId);
            if (organisation == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Organisation));
            }

            // Blobs are grouped per organisation under the lower-cased slug, and a version is
            // stored under its UniqueName.
            var tenancyBlobSet = this._practiceBlobContext.BlobSet(organisation.Slug.ToLower());
            var memoryStreamDownload = new MemoryStream();
            tenancyBlobSet.DownloadToStream(documentVersion.UniqueName, memoryStreamDownload);
            // The whole file is held in memory, and the same bytes go both to the temp file and to
            // the proxy.
            var memoryDownloadBytes = memoryStreamDownload.ToArray();

            //Save document versions to tempFolder first and submit to bull clip
            var tempFilePath = tempFolder + Guid.NewGuid().ToString() + documentVersion.Extension;

            // The temp path is tempFolder, then a new GUID, then the version's extension, joined
            // by plain concatenation. tempFolder must therefore end with a path separator; for
            // example, C:\site\ with .pdf gives C:\site\<guid>.pdf.
            using (var fileStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(memoryDownloadBytes, 0, memoryDownloadBytes.Length);
            }
            // Stays empty if the proxy returns no upload id, in which case no link is recorded.
            var uploadId = "";
            try
            {
                // The proxy receives the bytes, the temp file path and the document's own file
                // name with its extension.
                uploadId = this._bullClipProxy.AddDocumentToProject(summary.BullClipProject.id, memoryDownloadBytes, tempFilePath, document.FileNameWithExtension);
            }
            catch (Exception) 
            {
                throw;
            }
            finally 
            {
                // Removes the temp file whether the upload succeeds or throws; the exception is
                // rethrown unchanged.
                File.Delete(tempFilePath);
            };

            if (!String.IsNullOrEmpty(uploadId)) 
            {
                // The link starts in UPLOADING with revision 1 and an empty ExternalId.
                // getDocumentExternalLink later matches it by UploadId and fills in the remote id
                // and revision once the document appears remotely.
                this._unitOfWork.DocumentExternalLinks.Create(organisationId, new DocumentExternalLink() { OrganisationId = organisationId, DocumentId = document.Id, DocumentVersionId = documentVersion.Id, ExternalProjectId = summary.BullClipProject.id, UploadId = uploadId, UploadStatus = "UPLOADING", ExternalRevisionNumber = 1, ExternalId = "" });
                this._unitOfWork.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Only the first link found for the document is replaced. Null is returned when the
        /// document has no link.
        /// </summary>
        public BullClipDocumentSummary ReplaceDocumentWithLatestVersionByDocumentId(long organisationId, long documentId)
        {
            var documentExternalLink = _unitOfWork.DocumentExternalLinks.GetByDocumentId(organisationId, documentId).FirstOrDefault();
            if (documentExternalLink != null)
            {
                return ReplaceDocumentWithLatestVersion(organisationId, documentExternalLink.Id);
            }
            return null;
        }

        /// <summary>
        /// Removes the linked remote document and link, then uploads the latest local version. A
        /// missing link returns an empty summary rather than throwing.
        /// </summary>
        public BullClipDocumentSummary ReplaceDocumentWithLatestVersion(long organisationId, long documentExternalLinkId)
        {
            var externalDocumentLink = this._unitOfWork.DocumentExternalLinks.GetById(organisationId, documentExternalLinkId);
            var summary = new BullClipDocumentSummary();
            if (externalDocumentLink != null)
            {
                // Removal is committed before the upload starts, so an upload that throws leaves
                // neither the remote copy nor the link.
                summary = this.Remove(organisationId, documentExternalLinkId);
                // The latest version's document supplies the project; a null ProjectId becomes 0.
                var documentVersion = this._documentService.GetLatestByDocumentId(organisationId, externalDocumentLink.DocumentId);

                //Save to some temp folder first to upload to bull clip
                var tempFolder = HostingEnvironment.MapPath("~/");
                // The site root from HostingEnvironment.MapPath serves as the temp folder for the
                // upload.
                this.UploadSynergyDocument(organisationId, documentVersion.Document.ProjectId.GetValueOrDefault(), documentVersion.DocumentId, documentVersion.Id, tempFolder);
            }
            return summary;
        }

        /// <summary>
        /// Throws when disconnected, when the link is missing, when the remote document is not
        /// found, or when the proxy reports that removal failed. The local link is deleted only
        /// after the remote removal succeeds.
        /// </summary>
        public BullClipDocumentSummary Remove(long organisationId, long documentExternalLinkId)
        {
            if (!this._bullClipProxy.IsConnected())
            {
                throw new ValidationException(Strings.NotConnected);
            }
            var externalDocumentLink = this._unitOfWork.DocumentExternalLinks.GetById(organisationId, documentExternalLinkId);
            if (externalDocumentLink == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Link));
            }
            // Looks the document up with 1 as the third argument and falls back to 2; only when
            // both return null does the method throw.
            var bullClipDocument = this._bullClipProxy.GetDocument(externalDocumentLink.ExternalProjectId, externalDocumentLink.ExternalId, 1);
            if (bullClipDocument == null)
            {
                bullClipDocument = this._bullClipProxy.GetDocument(externalDocumentLink.ExternalProjectId, externalDocumentLink.ExternalId, 2);
            }
            if (bullClipDocument == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Document));
            }
            if (!this._bullClipProxy.RemoveDocument(bullClipDocument))
            {
                throw new ValidationException(Strings.FailedToRemoveDocumentFromBullClip);
            }
            this._unitOfWork.DocumentExternalLinks.Delete(externalDocumentLink.OrganisationId, externalDocumentLink.Id);
            this._unitOfWork.SaveChanges();

            // The summary carries the remote document that was removed, with no link.
            return new BullClipDocumentSummary() { BullClipDocument = bullClipDocument };
        }

        /// <summary>
        /// Fetches a remote document's content and adds it as a new local project document linked
        /// back to its remote source. Missing documents or empty content throw ValidationException.
        /// </summary>
        public BullClipDocumentSummary ImportAsNewDocument(long organisationId, long projectId, string externalProjectId, string externalId, string name, long folderId)
        {
            if (!this._bullClipProxy.IsConnected())
            {
                throw new ValidationException(Strings.NotConnected);
            }
            // Same lookup order as Remove: 1 first, then 2.
            var bullClipDocument = this._bullClipProxy.GetDocument(externalProjectId, externalId, 1);
            if (bullClipDocument == null)
            {
                bullClipDocument = this._bullClipProxy.GetDocument(externalProjectId, externalId, 2);
            }
            if (bullClipDocument == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Document));
            }
            bullClipDocument = this._bullClipProxy.GetDocumentContent(bullClipDocument);
            if (bullClipDocument.data == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.DocumentContent));
            }

            // A non-empty name argument overrides the remote document's name.
            var _name = bullClipDocument.name;
            if (!string.IsNullOrEmpty(name))
            {
                _name = name;
            }

            // A folderId of 0 or less becomes null, so for example 0 adds the document without a
            // folder.
            long? folderIdForDocumentAdd = null;
            if (folderId > 0)
            {
                folderIdForDocumentAdd = folderId;
            }

            // The mime type is "application/" followed by the name's extension, with
            // "octet-stream" given to the helper as its fallback.
            var document = this.loadProjectDocument(organisationId, projectId, folderIdForDocumentAdd, 
                _name.GetNameOfFileName(), 
                _name.GetExtensionOfFileName(""), 
                "application/" + _name.GetExtensionOfFileName("octet-stream"), bullClipDocument.data);

            // The new document's first version is the one the link records.
            var documentVersion = document.DocumentVersions.FirstOrDefault();

            // The link stores the remote id, project, source file id as UploadId and current
            // revision, so the first lookup in getDocumentExternalLink matches it on the next
            // summary.
            var externalDocumentLink =  this._unitOfWork.DocumentExternalLinks.Create(organisationId, new DocumentExternalLink()
            {
                OrganisationId = organisationId,
                DocumentId = document.Id,
                DocumentVersionId = documentVersion.Id,
                ExternalProjectId = bullClipDocument.projectId,
                UploadId = bullClipDocument.currentRevision.sourceFileId,
                UploadStatus = "IMPORTED TO SYNERGY",
                ExternalRevisionNumber = bullClipDocument.currentRevision.revisionNumber,
                ExternalId = bullClipDocument.id
            });
            this._unitOfWork.SaveChanges();

            return new BullClipDocumentSummary() { BullClipDocument = bullClipDocument, DocumentExternalLink = externalDocumentLink };
        }

        /// <summary>
        /// Fetches a remote document with annotations as a zip and adds the annotated PDF, plus
        /// report.xml when includeMetadata is true, as new project documents. Unlike
        /// ImportAsNewDocument, it creates no DocumentExternalLink.
        /// </summary>
        public BullClipDocumentSummary ImportAnnotationsAsNewDocument(long organisationId, long projectId, string externalProjectId, string externalId, string name, bool includeMetadata, long folderId)
        {
            if (!this._bullClipProxy.IsConnected())
            {
                throw new ValidationException(Strings.NotConnected);
            }
            var bullClipDocument = this._bullClipProxy.GetDocument(externalProjectId, externalId, 1);
            if (bullClipDocument == null)
            {
                bullClipDocument = this._bullClipProxy.GetDocument(externalProjectId, externalId, 2);
            }
            if (bullClipDocument == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Document));
            }
            // The data returned here is treated below as a zip archive.
            bullClipDocument = this._bullClipProxy.GetDocumentWithAnnotations(bullClipDocument);
            if (bullClipDocument.data == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.DocumentContent));
            }

            byte[] documentAsBytes = null;
            byte[] reportAsBytes = null;

            // Copies the bytes into a writable stream and rewinds it, because the write leaves the
            // position at the end and the archive reads from the start.
            using (var zipFileInTheMemory = new MemoryStream())
            {
                zipFileInTheMemory.Write(bullClipDocument.data, 0, bullClipDocument.data.Length);
                zipFileInTheMemory.Position = 0;
                // Update mode loads entries into seekable streams, which the Position and Length
                // calls in the read loops depend on.
                using (ZipArchive archive = new ZipArchive(zipFileInTheMemory, ZipArchiveMode.Update))
                {
                    // A zip without an annotated PDF is returned as a summary with documentError
                    // set instead of throwing. The match ignores case, so Plan_MKD.pdf counts.
                    if (!archive.Entries.Any(entry => entry.Name.ToLower().EndsWith("_mkd.pdf") || entry.Name.ToLower().EndsWith(" mkd.pdf")))
                    {
                        bullClipDocument.documentError = "Selected document does not have annotations";
                        return new BullClipDocumentSummary() { BullClipDocument = bullClipDocument };
                    }

                    // If several entries match, each one overwrites documentAsBytes, so the last
                    // matching entry wins.
                    archive.Entries.ToList().ForEach((entry) =>
                    {
                        if (entry.Name.ToLower().EndsWith("_mkd.pdf") || entry.Name.ToLower().EndsWith(" mkd.pdf"))
                        {
                            using (var unzippedEntryStreamPdf = entry.Open())
                            {
                                unzippedEntryStreamPdf.Position = 0;
                                documentAsBytes = new byte[unzippedEntryStreamPdf.Length];
                                int bytesReadPdf = 0;
                                // Read may return fewer bytes than asked, so the loop repeats
                                // until Length bytes are in the buffer; the Int32 conversion caps
                                // entry size.
                                while (bytesReadPdf< unzippedEntryStreamPdf.Length)
                                {
                                    bytesReadPdf += unzippedEntryStreamPdf.Read(documentAsBytes, bytesReadPdf, Convert.ToInt32(unzippedEntryStreamPdf.Length) - bytesReadPdf);
                                }
                            };
                        }

                        // Unlike the PDF check, this name comparison is case-sensitive and exact.
                        if (entry.Name == "report.xml")
                        {
                            using (var unzippedEntryStreamXml = entry.Open())
                            {
                                unzippedEntryStreamXml.Position = 0;
                                reportAsBytes = new byte[unzippedEntryStreamXml.Length];
                                int bytesReadXml = 0;
                                while (bytesReadXml < unzippedEntryStreamXml.Length)
                                {
                                    bytesReadXml += unzippedEntryStreamXml.Read(reportAsBytes, bytesReadXml, Convert.ToInt32(unzippedEntryStreamXml.Length) - bytesReadXml);
                                }
                            };
                        }

                        // Writes each entry's full name to the console.
                        Console.WriteLine(entry.FullName);
                    });
                }
            }

            if (documentAsBytes == null)
            {
                throw new ValidationException("Could not extract document from zip file");
            }

            // The report is required only when metadata was requested; otherwise a missing report
            // is ignored.
            if (includeMetadata && reportAsBytes == null)
            {
                throw new ValidationException("Could not extract report from zip file");
            }

            var _name = bullClipDocument.name;
            if (!string.IsNullOrEmpty(name))
            {
                _name = name;
            }

            long? folderIdForDocumentAdd = null;
            if (folderId > 0)
            {
                folderIdForDocumentAdd = folderId;
            }

            // The annotated PDF is stored under the same name and mime rules as
            // ImportAsNewDocument.
            this.loadProjectDocument(organisationId, projectId, folderIdForDocumentAdd,
                _name.GetNameOfFileName(),
                _name.GetExtensionOfFileName(""),
                "application/" + _name.GetExtensionOfFileName("octet-stream"), documentAsBytes);

            if (includeMetadata) 
            {
                // The report goes into the same folder as a separate document named after the main
                // one plus _report, with extension xml and type application/xml.
                this.loadProjectDocument(organisationId, projectId, folderIdForDocumentAdd,
                _name.GetNameOfFileName() + "_report",
                "xml",
                "application/xml", reportAsBytes);
            }

            return new BullClipDocumentSummary() { BullClipDocument = bullClipDocument };
        }

        /// <summary>
        /// Validates the project, wraps the bytes in a stream and adds them as a document named
        /// fileName + "." + extension. For example, plan and pdf give plan.pdf, while an empty
        /// extension gives plan. with a trailing dot.
        /// </summary>
        private Document loadProjectDocument(long organisationId, long projectId, long? folderId, string fileName, string extension, string mimetype, byte[] documentAsBytes) 
        {
            var project = this._unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Project));
            }

            MemoryStream stream = new MemoryStream(documentAsBytes);

            var document = this._documentService.AddDocument(organisationId, project.Id, null, null, 
                fileName + "." + extension, 
                "", folderId,
                null, stream, mimetype);

            // A null result from AddDocument is turned into a ValidationException, so callers
            // always receive a document.
            if (document == null)
            {
                throw new ValidationException(Strings.FailedToCreateXYZ.FormatString(Strings.Document));
            }
            return document;
        }

        /// <summary>
        /// Tries two matches within the given remote project. First it matches by remote document
        /// id, skipped when documentId is null. Then it matches by UploadId equal to sourceFileId;
        /// a hit there has documentId and revision written onto it and saved, so each call can
        /// persist changes. For example, an UPLOADING link with UploadId u1 matched by a document
        /// with id d9, source file u1 and revision 2 becomes ExternalId d9, revision 2. Returns
        /// null when neither matches.
        /// </summary>
        private DocumentExternalLink getDocumentExternalLink(long organisationId, List<DocumentExternalLink> externalDocumentLinks, string documentId, string projectId, string sourceFileId, int revisionNumber)
        {
            var link = externalDocumentLinks.Where(x => documentId != null && x.ExternalId == documentId && x.ExternalProjectId == projectId).FirstOrDefault();
            if (link != null)
            {
                return link;
            }
            link = externalDocumentLinks.Where(x => x.UploadId == sourceFileId && x.ExternalProjectId == projectId).FirstOrDefault();
            if (link != null)
            {
                // For drafts and uploads documentId is null, so this match sets ExternalId to null
                // and revision to 1.
                link = this._unitOfWork.DocumentExternalLinks.Update(organisationId, link.Id, x => {
                    x.ExternalId = documentId;
                    x.ExternalRevisionNumber = revisionNumber;
                    });
                this._unitOfWork.SaveChanges();
                return link;
            }
            return null;
        }

    }
}
