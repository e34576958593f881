/*
 * Declares reusable folder templates per organisation and turns them into real folders.
 * BuildFolderStructure maps a list of FolderTemplate to Folder records for one project, contact or
 * staff scope, and BuildStructure then takes such a Folder list. onBoard takes a security level
 * and three flags that choose the project, contact and staff cases. Templates can also be renamed,
 * moved, counted and listed by an integer template type.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IFolderTemplateRepository
    {
        FolderTemplate Create(FolderTemplate folderTemplate);
        FolderTemplate Update(FolderTemplate folderTemplate);
        FolderTemplate Delete(long organisationId, long id);
        FolderTemplate GetbyId(long organisationId, long id);

        System.Collections.Generic.List<Folder> BuildFolderStructure(System.Collections.Generic.List<FolderTemplate> folderTemplates, long? projectId, long? contactId, long? staffId);
        IList<FolderTemplate> GetAllTemplates(long organisationId, int templateTypeId);
        bool IsUniqueName(long organisationId, long id, string name);
        FolderTemplate UpdateFolderName(long organisationId, long id, string name);
        FolderTemplate MoveFolder(long organisationId, long id, long? parentFolderId);
        IList<FolderTemplate> GetAllSubFolders(long organisationId, long id);
        long ContainedFoldersCount(long organisationId, long id);
        void onBoard(long organisationId, long securityLevelId, bool project, bool contact, bool staff);
        void BuildStructure(List<Folder> folders);
    }
}
