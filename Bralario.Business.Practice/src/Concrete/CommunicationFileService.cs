/*
 * Stores uploaded files against communications in a project's document store, and turns dropped
 * Outlook .msg files into new communications. Both upload methods follow the same path. They pick
 * the organisation's active admin security level and find or create a "Communications" folder.
 * Under it they find or create a subfolder named after the communication's Number. They add the
 * file through the documents service and link the document's first version to the communication.
 * Email import also resolves the sender and recipients to contacts, creating any that are missing,
 * and links each one to the project. Link rows are only added to the shared context, and each
 * upload method commits them with a single SaveChanges at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Data.Office.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Holds no state of its own beyond the injected services and the database context, which the
    /// contact lookups and the link rows share.
    /// </summary>
    public class CommunicationFileService : BaseService, ICommunicationFileService
    {
        /// <summary>
        /// Used directly for contact searches and for CommunicationDocuments rows, which stay
        /// pending until an upload method calls SaveChanges.
        /// </summary>
        private readonly IPracticeDbContext _db;
        private readonly IDocumentsService _documentService;
        private readonly IDocumentsAndFoldersService _foldersService;
        private readonly ISecurityLevelService _securityLevelService;
        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// Parses raw .msg bytes into the subject, body, sender and recipient details that
        /// CreateCommunicationFromEmail copies onto the communication.
        /// </summary>
        private readonly IOutlookMessageProxy _outlookEmailProxy;
        private readonly ICommunicationCategoryService _communicationCategoryService;
        private readonly IContactsService _contactsService;
        private readonly IProjectContactService _projectContactsService;
        

        public CommunicationFileService(ICurrentUser currentUser, IPracticeDbContext db, IDocumentsService documentService,
               IDocumentsAndFoldersService foldersService, ISecurityLevelService securityLevelService,
               ICommunicationService communicationService, IOutlookMessageProxy outlookEmailProxy,
               ICommunicationCategoryService communicationCategoryService,
               IContactsService contactsService,IProjectContactService projectContactsService) : base(currentUser)
        {
            _db = db;
            this._foldersService = foldersService;
            this._securityLevelService = securityLevelService;
            this._communicationService = communicationService;
            this._documentService = documentService;
            this._foldersService = foldersService;
            this._outlookEmailProxy = outlookEmailProxy;
            this._communicationCategoryService = communicationCategoryService;
            this._contactsService = contactsService;
            this._projectContactsService = projectContactsService;
        }

        /// <summary>
        /// Attaches a file to a communication that already exists. It returns the new link row,
        /// which is committed by the SaveChanges at the end.
        /// </summary>
        public CommunicationDocument UploadCommunicationFile(long organisationId, long projectId, long communicationId, string fileName, System.IO.Stream fileStream)
        {
            Folder f = null,pf = null;
            // The folders and the stored document all get this admin level. Because
            // SingleOrDefault is used, more than one active admin level in the organisation throws
            // InvalidOperationException.
            SecurityLevel securityLevel = _securityLevelService.All(organisationId)
                                            .Where(a => a.IsActive && a.IsAdmin).SingleOrDefault();
            // The required folders  
            var folders = _foldersService.GetFolderTreeForProject(organisationId, projectId, false, false);
            // The communication's Number names the per-communication subfolder that the file goes
            // into.
            var communication = _communicationService.GetCommunicationById(organisationId, projectId, communicationId);

            // Matches the exact name "Communications" in the returned folder list, so two folders
            // with that name make SingleOrDefault throw.
            f = folders.Where(a => a.Name == "Communications").SingleOrDefault();
            // When the root folder is new, its subfolder is created here as well, which leaves pf
            // set so the lookup below is skipped.
            if (f == null)
            {
                f = _foldersService.Create(new Folder { ProjectId = projectId, Name = "Communications", OrganisationsId = organisationId, SecurityLevelId = securityLevel.Id});
                pf = _foldersService.Create(new Folder { ProjectId = projectId, Name = communication.Number,OrganisationsId=organisationId,SecurityLevelId=securityLevel.Id,ParentFolderId=f.Id });
            }

            // Reached only when the root already existed. An existing subfolder with the
            // communication's Number is reused, and otherwise one is created under the root.
            if (pf == null)
            {
                if(f.SubFolders.Any(a => a.Name == communication.Number))
                {
                    pf = f.SubFolders.Where(a => a.Name == communication.Number).SingleOrDefault();
                }
                else
                {
                    var newFolder = _foldersService.Create(new Folder { ProjectId = projectId, Name = communication.Number, OrganisationsId = organisationId, SecurityLevelId = securityLevel.Id, ParentFolderId = f.Id});
                    pf = newFolder;
                    pf = newFolder;
                }
            }

            // Rewinds the stream so AddDocument reads the whole file, even if the caller has
            // already read it.
            fileStream.Position = 0;
            // Only the first version of the returned document is kept, and that version is what
            // gets linked to the communication.
            var document = _documentService.AddDocument(
                organisationId: organisationId,
                projectId: projectId,
                contactId: null,
                staffId: null,
                fileName: fileName,
                path: null,
                folderId: pf.Id,
                securityLevelId: securityLevel.Id,
                stream: fileStream
            ).DocumentVersions.FirstOrDefault();
            
            // This only queues the link row. The SaveChanges on the next line is what persists it.
            CommunicationDocument tool = AddDocumentVersionToCommunication(organisationId, projectId, communicationId, document);
            _db.SaveChanges();

            return tool;
        }


        /// <summary>
        /// Creates a brand-new communication on every call and stores the file under it. Only files
        /// named .msg are parsed for details. Any other name is passed to Create as an empty
        /// Communication.
        /// </summary>
        public CommunicationDocument UploadEmailMessage(long organisationId, long projectId, string fileName, System.IO.Stream fileStream)
        {
            Folder f = null, pf = null;
            SecurityLevel securityLevel = _securityLevelService.All(organisationId)
                                            .Where(a => a.IsActive && a.IsAdmin).SingleOrDefault();
            // The required folders  
            var folders = _foldersService.GetFolderTreeForProject(organisationId, projectId, false, false);
            var communication = new Communication();
            // EndsWith here is case-sensitive, so a name ending ".MSG" skips parsing and takes the
            // empty-communication path.
            if (fileName.EndsWith(".msg"))
            {
                fileStream.Position = 0;
                // Returns the same instance it was given, now filled from the email, with contacts
                // already created and linked to the project.
                communication = CreateCommunicationFromEmail(organisationId, projectId, communication, fileStream);
            }
            // The created communication supplies the Id and Number used for the subfolder and the
            // link row, rather than the unsaved input object.
            var newCommunication = _communicationService.Create(organisationId, projectId, communication);
            
            // Folder resolution mirrors UploadCommunicationFile, but is keyed on the newly created
            // communication.
            f = folders.Where(a => a.Name == "Communications").SingleOrDefault();
            if (f == null)
            {
                f = _foldersService.Create(new Folder { ProjectId = projectId, Name = "Communications", OrganisationsId = organisationId, SecurityLevelId = securityLevel.Id});
                pf = _foldersService.Create(new Folder { ProjectId = projectId, Name = newCommunication.Number, OrganisationsId = organisationId, SecurityLevelId = securityLevel.Id, ParentFolderId = f.Id});
            }

            if (pf == null)
            {
                if (f.SubFolders.Any(a => a.Name == communication.Number))
                {
                    pf = f.SubFolders.Where(a => a.Name == newCommunication.Number).SingleOrDefault();
                }
                else
                {
                    var newFolder = _foldersService.Create(new Folder { ProjectId = projectId, Name = newCommunication.Number, OrganisationsId = organisationId, SecurityLevelId = securityLevel.Id, ParentFolderId = f.Id});
                    pf = newFolder;
                    pf = newFolder;
                }
            }

            // Needed because parsing read the stream to its end, and AddDocument must start at the
            // beginning.
            fileStream.Position = 0;
            var document = _documentService.AddDocument(
                organisationId: organisationId,
                projectId: projectId,
                contactId: null,
                staffId: null,
                fileName: fileName,
                path: null,
                folderId: pf.Id,
                securityLevelId: securityLevel.Id,
                stream: fileStream
            ).DocumentVersions.FirstOrDefault();

            // Links to the created communication's Id, because the input object's Id is not what
            // Create returned.
            CommunicationDocument tool = AddDocumentVersionToCommunication(organisationId, projectId, newCommunication.Id, document);
            _db.SaveChanges();

            return tool;
        }


        /// <summary>
        /// Reads the whole stream into memory and parses it as an Outlook message. It fills the
        /// given communication's fields and resolves the sender and every recipient to organisation
        /// contacts. Each contact it touches is linked to the project.
        /// </summary>
        private Communication CreateCommunicationFromEmail(long organisationId, long projectId, Communication communication,System.IO.Stream fileStream)
        {
            //Read file into memory
            var buffer = new byte[16384];
            using (MemoryStream ms = new MemoryStream())
            {
                fileStream.Position = 0;
                int read;
                // Copies in 16 KB chunks until Read returns 0. ToArray then hands the proxy one
                // contiguous byte array of the full file.
                while ((read = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                var outLookMessage = this._outlookEmailProxy.ExtractEmailDetailsFromBytes(ms.ToArray());
                communication.Subject = outLookMessage.Subject;
                communication.Text = outLookMessage.Body;
                // The category is whichever of the organisation's categories is named exactly
                // "Email".
                communication.CommunicationCategoryId = this._communicationCategoryService
                                                    .GetAll(organisationId
                                                    , new CommunicationsCriteria())
                                                    .Where(a => a.Name == "Email")
                                                    .SingleOrDefault().Id;
                // Imported mail starts as an active, inbound draft with no responses recorded yet.
                communication.Status = "Draft";
                communication.InitialResponseDate = null;
                communication.IsActive = true;
                communication.IsInbound = true;
                communication.IssuedDate = DateTime.Now;
                communication.LatestResponseDate = null;
                // The reply is due 14 days after today, at midnight. For example, an import on day
                // 3 of a month is due on day 17 at 00:00.
                communication.ResponseRequiredByDate = DateTime.Today.AddDays(14).Date;
                communication.ProjectId = projectId;
                communication.UpdatedBy = UserName;
                communication.UpdatedDate = DateTime.Now;

                // If a recipient has the same full name as the sender, that recipient's address
                // replaces the sender's, for example when the sender copied themselves.
                var senderEmail = outLookMessage.Recipients.Where(a=>a.FullName == outLookMessage.Sender.FullName).FirstOrDefault();

                if(senderEmail != null)
                {
                    outLookMessage.Sender.Email = senderEmail.Email;
                }

                Contact contact = null;

                // With an address, the contact may match on any of its three email fields. Without
                // one, it matches on full name or on first and last name together. In both cases
                // the first match within the organisation wins.
                if (!(outLookMessage.Sender.Email == null))
                {
                    contact = this._db.Contacts.Where(a => a.OrganisationId == organisationId)
                                               .Where(a=> a.Email == outLookMessage.Sender.Email
                                                        || a.Email2 == outLookMessage.Sender.Email
                                                        || a.Email3 == outLookMessage.Sender.Email)
                                               .FirstOrDefault();
                }
                else
                {
                    contact = this._db.Contacts.Where(a => a.OrganisationId == organisationId)
                                               .Where(a => a.Name == outLookMessage.Sender.FullName
                                                        || (a.FirstName == outLookMessage.Sender.FirstName
                                                            && a.LastName == outLookMessage.Sender.LastName))
                                               .FirstOrDefault();
                }

                // The new contact is tagged "Imported-From-Communication" and becomes the
                // communication's sender.
                if (contact == null)
                {
                    var buildContact = _contactsService.CreateNew(organisationId);
                    // A contact created for the sender gets its names and any address found above.
                    buildContact.Name = outLookMessage.Sender.FullName;
                    buildContact.FirstName = outLookMessage.Sender.FirstName;
                    buildContact.LastName = outLookMessage.Sender.LastName;
                    buildContact.Email = outLookMessage.Sender.Email;
                    buildContact.IsActive = true;
                    var newContact =  this._contactsService.Create(organisationId, buildContact,
                        null, "Imported-From-Communication");
                    this._projectContactsService.Create(new ProjectContact 
                    { ContactId = newContact.Id, OrganisationId = organisationId, 
                    ProjectId = projectId, HasPortalAccess = false, IsManager = false });
                    communication.FromContactId = newContact.Id;
                }
                else
                {
                    // An existing sender is linked to the project on every import, with no check
                    // for an existing link in this code.
                    this._projectContactsService.Create(new ProjectContact { ContactId = contact.Id, OrganisationId = organisationId,
                        ProjectId = projectId, HasPortalAccess = false, IsManager = false });
                    communication.FromContactId = contact.Id;
                }

                // A freshly constructed Communication may have no list, and the loop below adds to
                // it.
                if (communication.Recipients == null)
                {
                    communication.Recipients = new List<CommunicationRecipient>();
                }

                // A recipient matches only when both the email and a name agree. So a known
                // address under a different name produces a new contact, which is stricter than
                // the sender match.
                outLookMessage.Recipients.ToList().ForEach(b =>
                {
                    var recipient = this._db.Contacts.Where(a => a.OrganisationId == organisationId)
                                             .Where(a => (a.Name == b.FullName
                                                       || (a.FirstName == b.FirstName
                                                            && a.LastName == b.LastName))
                                                       && a.Email == b.Email)
                                             .FirstOrDefault();
                    
                    if(recipient != null)
                    {
                        communication.Recipients.Add(new CommunicationRecipient() { ContactId = recipient.Id });
                        this._projectContactsService.Create(new ProjectContact
                        {
                            ContactId = recipient.Id,
                            OrganisationId = organisationId,
                            ProjectId = projectId,
                            HasPortalAccess = false,
                            IsManager = false
                        });
                        // Inside the ForEach lambda, this return moves on to the next recipient.
                        // It does not leave CreateCommunicationFromEmail.
                        return;
                    }
                    
                    // An unmatched recipient becomes a new imported contact, is linked to the
                    // project and is added as a recipient.
                    var buildContact = _contactsService.CreateNew(organisationId);
                    buildContact.Name = b.FullName;
                    buildContact.FirstName = b.FirstName;
                    buildContact.LastName = b.LastName;
                    buildContact.IsActive = true;
                    buildContact.Email = b.Email;
                    var newContact = this._contactsService.Create(organisationId, buildContact,
                        null, "Imported-From-Communication");
                    this._projectContactsService.Create(new ProjectContact
                    {
                        ContactId = newContact.Id,
                        OrganisationId = organisationId,
                        ProjectId = projectId,
                        HasPortalAccess = false,
                        IsManager = false
                    });
                    communication.Recipients.Add(new CommunicationRecipient() { ContactId = newContact.Id });
                });
            }
            return communication;
        }

        /// <summary>
        /// Builds a link row between a communication and one document version and adds it to the
        /// context without saving. The caller must call SaveChanges to persist it.
        /// </summary>
        public CommunicationDocument AddDocumentVersionToCommunication(long organisationId, long projectId,
                                                              long communicationId, DocumentVersion document)
        {
            var communicationFile = new CommunicationDocument
            {
                CommunicationId = communicationId,
                OrganisationId = organisationId,
                DocumentVersionId = document.Id,
            };
            // Returns whatever the set's Add returns for the new row.
            return this._db.CommunicationDocuments.Add(communicationFile);
        }

        /// <summary>
        /// Filters on organisation as well as communication, so an id from another organisation
        /// yields an empty list rather than that organisation's files.
        /// </summary>
        public IList<CommunicationDocument> GetFilesByCommunicationId(long organisationID,long id)
        {
            return _db.CommunicationDocuments.Where(a => a.CommunicationId == id && a.OrganisationId == organisationID)
                .ToList();
        }

        public CommunicationDocument Add(CommunicationDocument communicationFile)
        {
            return new CommunicationDocument();
        }

        public CommunicationDocument RemoveFile(string Id)
        {
            return new CommunicationDocument();
        }

        public long GetFileCount(string communicationId)
        {
            return 0;
        }

    }
}
