/*
 * Declares per-organisation folder template operations: listing by an int template type, create,
 * update, delete, lookup, rename and move. MoveFolder takes a nullable parent folder id, so null
 * is an accepted argument.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFolderTemplateService
    {
        IList<FolderTemplate> GetAllTemplates(long organisationId, int templateTypeId);

        FolderTemplate Update(FolderTemplate folderTemplate);

        FolderTemplate Create(FolderTemplate folderTemplate);

        FolderTemplate Delete(long organisationId, long id);

        FolderTemplate GetFolder(long organisationId, long id);

        FolderTemplate UpdateFolderName(long organisationId, long id, string name);

        FolderTemplate MoveFolder(long organisationId, long folderId, long? parentFolderId);
    }
}
