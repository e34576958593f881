/*
 * Declares the document folder tree for an organisation, project, contact or staff member. It
 * covers flat lists and tree views, create, rename, move and delete, counts of contained folders
 * and documents, and bulk creation. The project folders for invoices, portal documents and
 * transmittals each have a Get and a Create member, so a caller can look a folder up and create it
 * only when it is absent.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IFolderRepository
    {
        IList<Folder> FindAllForOrganisation(long organisationId);
        /// <summary>
        /// includeInvoicesFolder lets project listings and the project folder tree leave out the
        /// invoices folder.
        /// </summary>
        IList<Folder> FindAllForProject(long organisationId, long projectId, bool includeInvoicesFolder);
        IList<Folder> FindAllForContact(long organisationId, long contactId);
        Folder GetById(long organisationId, long id);
        Folder Create(long organisationId, Folder folder);
        Folder Update(long organisationId, Folder folder);
        void Delete(long organisationId, long id);

        /// <summary>
        /// These counts return the folders and documents contained in one folder, for example to
        /// check whether it is empty before Delete.
        /// </summary>
        long ContainedFoldersCount(long organisationId, long id);
        long ContainedDocumentsCount(long organisationId, long id);
        /// <summary>
        /// The three nullable ids choose the scope, the same way as in the document repository's
        /// AddNewDocument.
        /// </summary>
        bool HasAny(long organisationId, long? projectId, long? contactId, long? staffId);
        IList<Folder> GetFolderTreeForOrganisation(long organisationId);
        IList<Folder> GetFolderTreeForProject(long organisationId, long projectId, bool includeInvoicesFolder);
        IList<Folder> GetFolderTreeForContact(long organisationId, long contactId);
        IList<Folder> GetFolderTreeForStaff(long organisationId, long staffId);
        IList<Folder> GetAllSubFolders(long organisationId, long folderId);
        Folder UpdateFolderName(long organisationId, long folderId, string name);
        /// <summary>
        /// parentFolderId is nullable, so a folder can be moved to a position without a parent
        /// folder.
        /// </summary>
        Folder MoveFolder(long organisationId, long folderId, long? parentFolderId);
        /// <summary>
        /// Takes a ready-made list of Folder records. BuildFolderStructure in the folder template
        /// repository returns that type.
        /// </summary>
        void BulkCreate(List<Folder> folders);
        Folder GetInvoicesFolderByProjectId(long organisationId, long projectId);

        Folder CreateInvoiceFolder(long organisationId, long projectId, long securityLevelId);

        Folder GetPortalDocumentFolderByProjectId(long organisationId, long projectId);

        Folder CreatePortalDocumentFolder(long organisationId, long projectId, long securityLevelId);

        Folder GetTransmittalFolderByProjectId(long organisationId, long projectId);

        /// <summary>
        /// securityLevelId is optional here but required when creating the invoices and portal
        /// documents folders.
        /// </summary>
        Folder CreateTransmittalFolder(long organisationId, long projectId, long? securityLevelId = null);

        /// <summary>
        /// Staff folders are looked up by name rather than by id.
        /// </summary>
        Folder GetStaffFolderByName(long organisationId, long staffId, string folderName);


    }
}
