/*
 * Declares folder tree operations for organisations, projects, contacts and staff: creating,
 * moving, renaming and deleting folders, listing contents and trees, and creating or refreshing
 * standard folder structures for each owner kind. The root folder and path helpers accept nullable
 * project, contact and staff ids, so one call covers every owner kind.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentsAndFoldersService
    {
        Folder Create(Folder folder);

        /// <summary>
        /// folderId is a nullable int in these three, unlike the long folder ids elsewhere.
        /// </summary>
        FolderContents FindAllForOrgansiation(long organisationId, int? folderId);
        FolderContents FindAllForProject(long organisationId, long projectId, int? folderId);
        FolderContents FindAllForContact(long organisationId, long contactId, int? folderId);

        Folder GetByID(long organisationId, long folderId);

        IList<Folder> GetFolderTreeForOrganisation(long organisationId);

        IList<Folder> GetFolderTreeForProject(long organisationId, long projectId, bool includeInvoicesFolder,
            bool includeVirtualFolders);

        IList<Folder> GetFolderTreeForContact(long organisationId, long contactId);

        IList<Folder> GetFolderTreeForStaff(long organisationId, long staffId);

        Folder GetFolder(long organisationId, long folderId);

        /// <summary>
        /// parentFolderId is nullable, so the move can be requested without a parent id.
        /// </summary>
        Folder MoveFolder(long organisationId, long folderId, long? parentFolderId);

        void DeleteAllEmptyFoldersForProjectNotIntTemplate(long organisationId, long projectId);

        void DeleteFolder(long organisationId, long folderId);

        Folder UpdateFolderName(long organisationId, long folderId, string name);

        Folder Update(Folder folder);

        void CreateProjectFolderStructure(long organisationId, long projectId);

        void CreateContactFolderStructure(long organisationId, long contactId);

        void CreateStaffFolderStructure(long organisationId, long staffId);

        void RefreshProjectFolderStructure(long organisationId, long projectId);

        void RefreshContactFolderStructure(long organisationId, long contactId);

        void RefreshStaffFolderStructure(long organisationId, long staffId);

        string GetRootFolder(long organisationId, long? projectId, long? contactId, long? staffId);

        /// <summary>
        /// Takes a full path string plus a security level id and a default email folder flag,
        /// returning a single Folder.
        /// </summary>
        Folder CreateFolderFromPath(long organisationId, long? projectId, long? contactId, long? staffId,
            long securityLevelId, string fullPath, bool isDefaultEmailFolder);

        void DeleteAndRegenerate(long organisationID, long projectId);
        /// <summary>
        /// Takes Organisation, Folder and Project objects plus a list of path strings and returns
        /// one String.
        /// </summary>
        String  GetFullFolderName(Organisation org, Folder folder, Project project, List<string> fullPathList);
    }
}
