/*
 * Moves documents and folders between the application and SharePoint through an
 * MSGraphSharepointAccess client that SetupSharepointAccess builds anew for each call, from the
 * organisation's tenant, base path and site name plus client credentials read from app settings.
 * CreateFile goes through the document versions returned for an organisation project, works out
 * each version's folder path, reads its blob, uploads it and stamps an export date.
 * CreateNewVersionFromSharepoint goes the other way and pulls a file back as a new document
 * version. GetDocumentUrl and GetFolderUrlAndGenerateFolder turn a folder path into a URL.
 * PushMessage posts instructions to an API route chosen by whether they describe a file or a
 * directory.
 */
using Bralario.Business.Common.Models;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete.MSGraph;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;


namespace Bralario.Business.Practice.Concrete.Documents
{
    public class SharepointService : ISharepointService
    {
        private IDatabaseUnitOfWork _uow;
        private IApiTaskCreateSharepointFolderRepository _apiTaskCreateSharepointFolderRepository;

        private IDocumentsAndFoldersService _documentsAndFoldersService;
        private IFilesService _fileService;
        private IDocumentsService _documentService;

        public SharepointService(IDatabaseUnitOfWork uow, IApiTaskCreateSharepointFolderRepository apiTaskCreateSharepointFolderRepository, IDocumentsAndFoldersService documentsAndFoldersService, IFilesService fileService, IDocumentsService documentsService)
        {
            _uow = uow;
            _apiTaskCreateSharepointFolderRepository = apiTaskCreateSharepointFolderRepository;

            _documentsAndFoldersService = documentsAndFoldersService;
            _fileService = fileService;
            _documentService = documentsService;
        }

        /// <summary>
        /// Nothing is cached, so every public method pays for a new client and a site and drive
        /// lookup; the site and drive are set before the client is returned, so callers can use it
        /// right away.
        /// </summary>
        private async Task<MSGraphSharepointAccess> SetupSharepointAccess(long organisationId)
        {
            var org = _uow.Organisations.GetById(organisationId);

            string tenant = org.OfficeIntegrationTenantId;
            string clientId = ConfigurationManager.AppSettings["ida:ClientIdSharepoint"];
            string clientSecret = ConfigurationManager.AppSettings["ida:ClientSecretSharepoint"];

            var msSharepointAccess = new MSGraphSharepointAccess(clientId, clientSecret, tenant);

            await msSharepointAccess.SetSiteAndDriveAsync(org.SharepointBasePath, org.siteName);

            return msSharepointAccess;
        }

        /// <summary>
        /// There is no catch here, so a failure in setup or in creating the test folder reaches the
        /// caller as an exception.
        /// </summary>
        public async Task TestSharepointConnectivity(long organisationId)
        {
            var msSharepointAccess = await SetupSharepointAccess(organisationId);

            await msSharepointAccess.TestConnectivityAddBaseFolder("TestFolder");
        }

        public async Task CreateFolder(long organisationId, FileAndDirInstructions instructions)
        {
            var msSharepointAccess = await SetupSharepointAccess(organisationId);

            await msSharepointAccess.AddFolderListGetUrl(instructions.fullNewFileList);
        }

        public async Task CreateFile(long organisationId, FileAndDirInstructions instructions)
        {
            //get stream from azure
            //upload
            //if successful updated database

            var msSharepointAccess = await SetupSharepointAccess(organisationId);

            // Each version returned here is uploaded and then stamped with an export date further
            // down.
            var docVersions = _uow.DocumentVersions.GetDocumentVersionsForOrganisationProjectWithoutSharepointExportDate(instructions.OrganisationId, instructions.Id);

            var org = _uow.Organisations.GetById(instructions.OrganisationId);

            foreach (DocumentVersion dcv in docVersions)
            {
                Project docProject = _uow.Projects.GetById(dcv.Document.ProjectId.Value);
                Folder docFolder = dcv.Document.Folder;

                List<string> fullNewFileList = new List<string>();
                // The list starts empty and is handed to GetFullFolderName; the same list is then
                // used as the folder path for the upload.
                _documentsAndFoldersService.GetFullFolderName(org, docFolder, docProject, fullNewFileList);

                var UploadFileBlobModel = _fileService.GetBlob(dcv.Document.Organisation.Slug, dcv.UniqueName);

                // Rewinds the blob stream so the upload reads it from the start; a zero-length
                // stream is left as it is.
                if (UploadFileBlobModel.BlobStream.Length > 0)
                {
                    UploadFileBlobModel.BlobStream.Position = 0;
                }

                await msSharepointAccess.CreateFolderAndUploadFile(fullNewFileList, UploadFileBlobModel.BlobStream, dcv.FileWithExtension);
                // Saving inside the loop stores each export date as soon as its upload finishes,
                // so if a later upload throws, the versions already sent keep their stamps.
                dcv.SharepointExportDate = DateTime.UtcNow;
                _uow.SaveChanges();
            }
        }

        public async Task<string> GetDocumentUrl(long organisationId, long ProjectId, long folderId)
        {
            var org = _uow.Organisations.GetById(organisationId);

            // When sync is off, an empty string is returned and no SharePoint client is built.
            if (!org.EnableSharepointSync)
            {
                return ("");
            }

            Project docProject = _uow.Projects.GetById(ProjectId);
            List<string> fullNewFileList = new List<string>();

            Folder docFolder = null;
            // A folderId of 0 means no folder, so null is passed as the folder to
            // GetFullFolderName.
            if (folderId != 0)
            {
                docFolder = _uow.Folders.GetById(org.Id, folderId);
            }
            _documentsAndFoldersService.GetFullFolderName(org, docFolder, docProject, fullNewFileList);

            return await GetFolderUrlAndGenerateFolder(org.Id, fullNewFileList);
        }

        public async Task CreateNewVersionFromSharepoint(long organisationId, long documentId)
        {
            // gets a document from sharepoint, uploads to portal as a new version and updates sharepoint document url

            var msSharepointAccess = await SetupSharepointAccess(organisationId);

            var doc = _uow.Documents.GetById(organisationId, documentId);

            Project docProject = _uow.Projects.GetById(doc.ProjectId.Value);
            Folder docFolder = doc.Folder;

            List<string> fullNewFileList = new List<string>();

            var org = _uow.Organisations.GetById(organisationId);
            _documentsAndFoldersService.GetFullFolderName(org, docFolder, docProject, fullNewFileList);

            // The folder path is first resolved to an id, and the file is then fetched by that id
            // and the document's file name.
            var UrlId = await msSharepointAccess.AddFolderListGetId(fullNewFileList);
            var fileStream = await msSharepointAccess.GetFileStream(UrlId, doc.FileNameWithExtension);

            // It is set before the upload so it is in force during it; it is not reset here, so it
            // stays set on this unit of work afterwards.
            _uow.SuppressAPITasks = true;

            _documentService.UploadNewDocumentVersion(organisationId, doc, doc.FileNameWithExtension, fileStream, null, false);

        }

        public void PushMessage(FileAndDirInstructions fileAndDirInstructions)
        {
            var org = _uow.Organisations.GetById(fileAndDirInstructions.OrganisationId);
            // Directory instructions go to the CreateFolder route and file instructions to
            // CreateFile, both under the organisation slug; for example, slug abc gives
            // /Api/v2/Organisation/abc/Sharepoint/CreateFolder. Any other value is only logged and
            // nothing is posted.
            if (fileAndDirInstructions.FileOrDir == FileOrDir.fd_Dir)
            {
                _apiTaskCreateSharepointFolderRepository.Post("/Api/v2/Organisation/" + org.Slug + "/Sharepoint/CreateFolder", fileAndDirInstructions);
            }
            else if (fileAndDirInstructions.FileOrDir == FileOrDir.fd_FILE)
            {
                _apiTaskCreateSharepointFolderRepository.Post("/Api/v2/Organisation/" + org.Slug + "/Sharepoint/CreateFile", fileAndDirInstructions);
            }
            else
            {
                TraceLogger.LogError("Invalid instruction");
            }
        }


        /// <summary>
        /// It builds its own client, so a call from GetDocumentUrl loads the organisation a second
        /// time.
        /// </summary>
        public async Task<string> GetFolderUrlAndGenerateFolder(long organisationId, List<string> fullNewFileList)
        {
            var msSharepointAccess = await SetupSharepointAccess(organisationId);

            return (await msSharepointAccess.AddFolderListGetUrl(fullNewFileList));
        }
    }
}
