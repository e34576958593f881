/*
 * Manages folder templates for an organisation through the database unit of work: validating and
 * saving edits, creating with a chosen security level, deleting folders that hold no sub folders,
 * renaming, moving, and listing with computed display paths. Create sets the security level from
 * the organisation's DocumentSecurityLevel flag, either inheriting it from the parent folder or
 * using the current user's level. Display paths are built by walking parent ids back to the root,
 * with one lookup per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class FolderTemplateService : IFolderTemplateService
    {
        private IDatabaseUnitOfWork _unitOfWork;
        private ISecurityLevelService _securityLevelService;
        private ISecurityService _securityService;

        public FolderTemplateService(IDatabaseUnitOfWork unitOfWork, ISecurityLevelService securityLevelService, ISecurityService securityService)
        {
            _unitOfWork = unitOfWork;
            _securityLevelService = securityLevelService;
            _securityService = securityService;
        }

        public FolderTemplate Update(FolderTemplate folderTemplate)
        {
            // Validation runs before any repository call, so a template with no name or
            // organisation throws without touching the data.
            Validate(folderTemplate);

            // The repository update is committed by the SaveChanges call that follows, and the
            // model returned is the one the repository gave back.
            var model = _unitOfWork.FolderTemplate.Update(folderTemplate);
            _unitOfWork.SaveChanges();

            return model;
        }

        public FolderTemplate Create(FolderTemplate folderTemplate)
        {
            Validate(folderTemplate);

            // When DocumentSecurityLevel is set, a SecurityLevelId supplied by the caller is kept
            // and only a null one is filled from the parent. When it is not set, any supplied
            // value is overwritten with the current user's level.
            if (_securityService.FindForOrganisationByIdForCurrentUser(folderTemplate.OrganisationId)
                                .DocumentSecurityLevel)
            {
                if (folderTemplate.SecurityLevelId == null)
                {
                    // For example, a parent folder with level 3 gives 3. A parent with no level, a
                    // missing parent or no parent at all gives the user's level.
                    folderTemplate.SecurityLevelId = GetSecurityLevelId(folderTemplate.OrganisationId, folderTemplate.ParentFolderId);
                }
            }
            else
            {
                folderTemplate.SecurityLevelId = _securityLevelService.GetUserSecurityLevel(folderTemplate.OrganisationId).Id;
            }

            return _unitOfWork.FolderTemplate.Create(folderTemplate);
        }

        public FolderTemplate Delete(long organisationId, long id)
        {
            // The template is fetched first so that a missing id throws RecordNotFound and the
            // deleted record can still be returned.
            var template = _unitOfWork.FolderTemplate.GetbyId(organisationId, id);

            if (template == null)
            {
                throw new Exception(L10n.Strings.RecordNotFound);
            }

            // A count of one or more throws before anything is removed, so only folders with no
            // contained folders are deleted.
            if (_unitOfWork.FolderTemplate.ContainedFoldersCount(organisationId, id) > 0)
            {
                throw new Exception("Cannot delete folder as it contains sub folders.");
            }

            _unitOfWork.FolderTemplate.Delete(organisationId, id);

            _unitOfWork.SaveChanges();

            return template;
        }

        public IList<FolderTemplate> GetAllTemplates(long organisationId, int templateTypeId)
        {
            var templates = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, templateTypeId);
            // Each template builds its path through its own chain of lookups, so a template n
            // levels deep costs n database reads.
            foreach (var folderTemplate in templates)
            {
                if (folderTemplate.ParentFolderId == null)
                {
                    // A root named "Clients" gets "\Clients", the same form GetParentFolder
                    // produces for each ancestor.
                    folderTemplate.DisplayPath = "\\" + folderTemplate.Name;
                }
                else
                {
                    // Child paths start with a single backslash, like roots; e.g. parent
                    // "Clients" and child "Tax" give "\Clients\Tax".
                    folderTemplate.DisplayPath = GetParentFolder(folderTemplate.OrganisationId, folderTemplate.ParentFolderId) + "\\" + folderTemplate.Name;
                }
            }

            // Get folders in alphabetical order
            return templates.OrderBy(o => o.DisplayPath).ToList();
        }

        private string GetParentFolder(long organisationId, long? parentFolderId)
        {
            // The root returns an empty string; each level adds its own leading backslash.
            if (parentFolderId == null)
            {
                return "";
            }

            // The next level up uses the fetched folder's own OrganisationId and ParentFolderId,
            // recursing until a folder with no parent is reached.
            var model = _unitOfWork.FolderTemplate.GetbyId(organisationId, parentFolderId.Value);
            return GetParentFolder(model.OrganisationId, model.ParentFolderId) + "\\" + model.Name;
        }

        private string folderCacheKey(long organisationId, long parentId)
        {
            return string.Format("organisation{0}_folder_{1}", organisationId, parentId);
        }

        private void Validate(FolderTemplate folderTemplate)
        {
            // Null and empty names are rejected, but a name made only of whitespace passes.
            if (string.IsNullOrEmpty(folderTemplate.Name))
            {
                throw new Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Name));
            }

            // An OrganisationId of 0 is treated as not set.
            if (folderTemplate.OrganisationId == 0)
            {
                throw new Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Organisation));
            }
        }

        private bool isChild(long organisationId, long folderId, long? parentFolderId)
        {
            var subFolders = _unitOfWork.FolderTemplate.GetAllSubFolders(organisationId, folderId);
            // Searches the folder's sub-folder tree, with SubFolders as the child selector, for a
            // node whose Id equals parentFolderId. A null result means the target is not beneath
            // the folder.
            if (subFolders.FirstOrDefaultFromMany(p => p.SubFolders, p => p.Id == parentFolderId) == null)
            {
                return false;
            }

            return true;
        }

        private long GetSecurityLevelId(long organisationId, long? folderId)
        {
            // The user's level is fetched up front even when the parent supplies one, so it is
            // always available as the fallback.
            var defaultSecurityLevelId = _securityLevelService.GetUserSecurityLevel(organisationId).Id;

            if (folderId != null)
            {
                // Looks the parent up among FolderTemplate.
                var folder = _unitOfWork.FolderTemplate.GetbyId(organisationId, folderId.Value);
                if (folder != null)
                {
                    return folder.SecurityLevelId ?? defaultSecurityLevelId;
                }

                return defaultSecurityLevelId;
            }

            return defaultSecurityLevelId;
        }

        public FolderTemplate GetFolder(long organisationId, long id)
        {
            return _unitOfWork.FolderTemplate.GetbyId(organisationId, id);
        }

        public FolderTemplate UpdateFolderName(long organisationId, long id, string name)
        {
            // Renames through the repository and commits in one step, without the Validate check
            // that Update runs.
            var model = _unitOfWork.FolderTemplate.UpdateFolderName(organisationId, id, name);
            _unitOfWork.SaveChanges();

            return model;
        }

        public FolderTemplate MoveFolder(long organisationId, long folderId, long? parentFolderId)
        {
            // Don't need to do anything if id and parent id are the same
            if (parentFolderId != null && folderId == parentFolderId)
            {
                return _unitOfWork.FolderTemplate.GetbyId(organisationId, folderId);
            }

            // Check to see if folder's new parent is a child of itself
            if (isChild(organisationId, folderId, parentFolderId))
            {
                throw new Exception("Cannot move folder to a child folder");
            }

            var model = _unitOfWork.FolderTemplate.MoveFolder(organisationId, folderId, parentFolderId);
            _unitOfWork.SaveChanges();

            return model;
        }
    }
}
