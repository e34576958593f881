/*
 * Manages an organisation's folders and those owned by its projects, contacts and staff. Through
 * the unit of work it creates, renames, moves, updates and deletes folders, and it lists folders
 * either one level at a time or as a flat tree with backslash display paths and depth levels.
 * Reads go through short in-memory ApplicationDataCache entries keyed by organisation and owner.
 * Each write saves first and then clears the keys for the owner's tree lists and the affected
 * folder, so the next read reloads. Folder sets can also be built from folder templates, either by
 * the data layer or by creating each missing segment of a template's display path.
 */
namespace Bralario.Business.Practice.Concrete
{
	using Bralario.Business.Practice.Abstract;
	using Bralario.Data.Abstract;
	using Bralario.Infrastructure;
	using Bralario.L10n;
	using Bralario.Models;
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Linq;
	using System.IO;
    using Document = Bralario.Models.Document;

    /// <summary>
    /// All persistence goes through the injected unit of work, and every cache key is built by the
    /// private key helpers near the end of the class, so a write clears exactly the keys that the
    /// read methods fill.
    /// </summary>
    public class DocumentsAndFoldersService : IDocumentsAndFoldersService
	{
		/// <summary>
		/// Shared by every method for reads and writes; nothing is stored until SaveChanges is
		/// called on it.
		/// </summary>
		private IDatabaseUnitOfWork db;
        private ISecurityLevelService _securityLevelService;
        private ISecurityService _securityService;
        private IFolderTemplateService _folderTemplateService;
        private Bralario.Business.Admin.Abstract.IApplicationsService _applicationsService;

        public DocumentsAndFoldersService(
			IDatabaseUnitOfWork db,
            ISecurityLevelService securityLevelService,
            ISecurityService securityService,
            IFolderTemplateService folderTemplateService,
            Bralario.Business.Admin.Abstract.IApplicationsService applicationsService
            )
		{
			this.db = db;
            _securityLevelService = securityLevelService;
            _securityService = securityService;
            _folderTemplateService = folderTemplateService;
            _applicationsService = applicationsService;
        }

        /// <summary>
        /// Read from app settings on every access and compared with each pre-authorised
        /// application's ApplicationKey when deciding whether to add the virtual folder to a
        /// project tree.
        /// </summary>
        private string BullClipApplicationKey => ConfigurationManager.AppSettings["BullClipApplicationKey"];


        /// <summary>
        /// Saves the folder, then clears the cached lists it now belongs to: the organisation list,
        /// its parent's single-folder entry, both project variants, and the contact and staff
        /// lists.
        /// </summary>
        public Folder Create(Folder folder)
        {
            // When the current user's security matrix for the organisation has
            // FolderTemplateSecurityLevel set, a level supplied by the caller is kept. Otherwise
            // the folder always gets the user's own level.
            if (_securityService.FindForOrganisationByIdForCurrentUser(folder.OrganisationsId).FolderTemplateSecurityLevel)
            {
                if (!folder.SecurityLevelId.HasValue)
                {
                    // GetSecurityLevelId looks up a stored folder with this folder's own Id and
                    // uses that folder's level, falling back to the user's level when none is
                    // found.
                    folder.SecurityLevelId = this.GetSecurityLevelId(folder.OrganisationsId, folder.Id);
                }
            }
            else
            {
                folder.SecurityLevelId = _securityLevelService.GetUserSecurityLevel(folder.OrganisationsId).Id;
            }

            var newFolder = this.db.Folders.Create(folder.OrganisationsId, folder);
            // Saving comes before clearing the cache, so a read that refills an entry already sees
            // the new row.
            this.db.SaveChanges();

            // The organisation list key covers the whole organisation, so any new folder makes it
            // stale.
            ApplicationDataCache.Clear(this.organisationFolderCacheKey(newFolder.OrganisationsId));
            if (newFolder.ParentFolderId != null)
            {
                ApplicationDataCache.Clear(this.folderCacheKey(newFolder.OrganisationsId, (long)newFolder.ParentFolderId));
            }

            if (newFolder.ProjectId != null)
            {
                // A project tree is cached under two keys, one with and one without the invoices
                // folder, so both must go.
                ApplicationDataCache.Clear(this.projectFolderCacheKey(newFolder.OrganisationsId, (long)newFolder.ProjectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(newFolder.OrganisationsId, (long)newFolder.ProjectId, false));
            }

            if (newFolder.ContactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(newFolder.OrganisationsId, (long)newFolder.ContactId));
            }

            if (newFolder.StaffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(newFolder.OrganisationsId, (long) newFolder.StaffId));
            }

            return newFolder;
        }
        
        
        /// <summary>
        /// A null folderId lists the top level; otherwise it lists the children of that folder.
        /// </summary>
        public FolderContents FindAllForOrgansiation(long organisationId, int? folderId)
        {
            return FindAllIn(db.Folders.FindAllForOrganisation(organisationId), folderId);
        }

        /// <summary>
        /// The invoices folder is left out, as in a project folder tree without it.
        /// </summary>
        public FolderContents FindAllForProject(long organisationId, long projectId, int? folderId)
        {
            return FindAllIn(db.Folders.FindAllForProject(organisationId, projectId, false), folderId);
        }

        public FolderContents FindAllForContact(long organisationId, long contactId, int? folderId)
        {
            return FindAllIn(db.Folders.FindAllForContact(organisationId, contactId), folderId);
        }

        /// <summary>
        /// Builds one level of a folder view from a flat list: the selected folder, its parent, a
        /// slash path and the sorted child folders. Ancestors are looked up only within the given
        /// list, so a missing ancestor ends the path at that point.
        /// </summary>
        private FolderContents FindAllIn(IList<Folder> allSubFolders, int? folderId)
        {
            var folderContents = new FolderContents
            {
                Path = "/"
            };

            // With no folderId, Folder and ParentFolder stay null and Path stays "/".
            if (folderId != null)
            {
                // An id that is not in the list leaves Folder null and Path "/", but SubFolders is
                // still filtered by that id below.
                folderContents.Folder = allSubFolders.Where(f => f.Id == folderId).FirstOrDefault();


                if (folderContents.Folder != null)
                {
                    // Path is built from the leaf upwards. For folder B under A under a root, "/"
                    // becomes "/B/", and the loop below makes it "/A/B/".
                    folderContents.Path = "/" + folderContents.Folder.Name + folderContents.Path;

                    // A root folder has a null ParentFolderId (or 0), and finds no parent here. The
                    // listing below treats both 0 and null as top level when no folderId is given.
                    if (folderContents.Folder.ParentFolderId != 0)
                    {
                        folderContents.ParentFolder = allSubFolders.Where(f => f.Id == folderContents.Folder.ParentFolderId).FirstOrDefault();
                        if (folderContents.ParentFolder != null)
                        {
                            var parantFolder = folderContents.ParentFolder;

                            // Each pass prepends one ancestor's name and moves to its parent. The
                            // loop ends when the next ParentFolderId matches no folder in the
                            // list, as happens with null.
                            while (parantFolder != null)
                            {
                                folderContents.Path = "/" + parantFolder.Name + folderContents.Path;
                                parantFolder = allSubFolders.Where(f => f.Id == parantFolder.ParentFolderId).FirstOrDefault();
                            }
                            
                        }
                    }
                }
            }

            folderContents.SubFolders = allSubFolders.Where(f => folderId == null ? (f.ParentFolderId == null || f.ParentFolderId == 0) : f.ParentFolderId == folderId).OrderBy(f => f.Name).ToList();
            
            // Documents are not loaded here; callers always receive an empty list.
            folderContents.Documents = new List<Document>();

            return folderContents;
        }

        public Folder GetByID(long organisationId, long folderId)
        {
            return this.db.Folders.GetById(organisationId, folderId);
        }

        /// <summary>
        /// Returns every folder of the organisation as a flat list with DisplayPath and Levels
        /// filled in. The loop writes these values onto the objects of the list handed back by the
        /// cache.
        /// </summary>
        public IList<Folder> GetFolderTreeForOrganisation(long organisationId)
        {
            var separator = @"\".ToCharArray();

            // The list is cached under the organisation key, which every write method in this
            // class clears.
            var cachedFolderList = ApplicationDataCache.InMemoryGetOrAddShort(this.organisationFolderCacheKey(organisationId), () => this.db.Folders.GetFolderTreeForOrganisation(organisationId));
            var rootDisplayPath = db.Organisations.GetById(organisationId).Name;

            // An empty list is returned when the cache factory yields null.
            if (cachedFolderList == null)
            {
                return new List<Folder>();
            }

            foreach (var folder in cachedFolderList)
            {
                if (folder.ParentFolderId != null)
                {
                    // GetParentFolder yields the organisation name followed by each ancestor. With
                    // an organisation named Head, folder Plans under root Docs gets
                    // "Head\Docs\Plans".
                    folder.DisplayPath = this.GetParentFolder(folder.OrganisationsId, folder.ParentFolderId, rootDisplayPath) + @"\" + folder.Name;
                    folder.DisplayPath.Replace(@"\\", @"\");
                }
                else
                {
                    // Top-level folders get a leading backslash and no organisation name, so root
                    // Docs is "\Docs", with Levels 1.
                    folder.DisplayPath = @"\" + folder.Name;
                }

                // Levels is the count of backslashes: splitting "Head\Docs\Plans" gives three
                // parts, so Levels is 2.
                folder.Levels = folder.DisplayPath.Split(separator).Length - 1;
            }

            // A parent's path is a prefix of its children's paths, so ordering by DisplayPath puts
            // each parent ahead of its descendants.
            return cachedFolderList.OrderBy(o => o.DisplayPath).ToList();
        }

        /// <summary>
        /// Like the organisation tree, but top-level folders are prefixed with the project name
        /// instead of a bare backslash. Optionally adds one virtual folder for the current user.
        /// </summary>
        public IList<Folder> GetFolderTreeForProject(long organisationId, long projectId, bool includeInvoicesFolder, bool includeVirtualFolders)
        {
            var separator = @"\".ToCharArray();

            // includeInvoicesFolder is part of both the cache key and the query, so the two
            // variants are cached separately.
            var cacheFolderList = ApplicationDataCache.InMemoryGetOrAddShort(
                this.projectFolderCacheKey(organisationId, projectId, includeInvoicesFolder),
                () => db.Folders.GetFolderTreeForProject(organisationId, projectId, includeInvoicesFolder));

            var folders = cacheFolderList.ToList();

            if (includeVirtualFolders)
            {
                    // The virtual folder needs three things: the user's security matrix has
                    // ProjectsBullclipFolder set, includeVirtualFolders is true, and at least one
                    // pre-authorised application for the user's Slug has the configured key.
                    var securityMatrix = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

                    // The organisation user record is found by the current user's name, and its
                    // Slug selects the pre-authorised applications.
                    var user = db.Organisations.GetOrganisationUserByIdAndUserName(organisationId, db.CurrentUser.UserName);
                    bool doesUserHaveBullClipApp = _applicationsService
                        .FindPreAuthorizedApplicationsBySlug(user.Slug)
                        .Where(p => p.ApplicationKey == BullClipApplicationKey).Count() > 0;

                    if (securityMatrix.ProjectsBullclipFolder && includeVirtualFolders && doesUserHaveBullClipApp)
                    {
                        // The linked-service folder is virtual and never stored. Its Id of -99
                        // cannot clash with database ids. It is added to a copy of the cached
                        // list, so it never becomes part of the cached list for this key.
                        folders.Add(new Folder
                        {
                            Id = -99,
                            OrganisationsId = organisationId,
                            Name = Strings.Bullclip,
                            ProjectId = projectId,
                            SecurityLevelId = db.SecurityLevels.GetUserSecurityLevel(organisationId).Id,
                            IsInvoiceFolder = false,
                            IsBullclipFolder = true
                        });
                    }
            }
            // The project name is the root of every display path. For project Build, top-level
            // Docs becomes "Build\Docs" (Levels 1) and its child Plans becomes "Build\Docs\Plans"
            // (Levels 2).
            var rootDisplayPath = db.Projects.GetById(organisationId, projectId).Name;

            foreach (var folder in folders)
            {
                if (folder.ParentFolderId != null)
                {
                    // Uses the organisationId argument rather than the folder's own
                    // OrganisationsId, so the virtual folder resolves its parent in the same
                    // organisation.
                    folder.DisplayPath = this.GetParentFolder(organisationId, folder.ParentFolderId, rootDisplayPath) + @"\" + folder.Name;
                    folder.DisplayPath.Replace(@"\\", @"\");
                }
                else
                {
                    // The virtual folder has no ParentFolderId, so it lands here as a top-level
                    // folder with Levels 1.
                    folder.DisplayPath = rootDisplayPath + @"\" + folder.Name;
                }

                folder.Levels = folder.DisplayPath.Split(separator).Length - 1;
            }

            return folders.OrderBy(o => o.DisplayPath).ToList();
        }

        public IList<Folder> GetFolderTreeForContact(long organisationId, long contactId)
        {
            var separator = @"\".ToCharArray();

            // Same shape as the project tree, with the contact's name as the root of every display
            // path and no virtual folders.
            var cachedFolderList = ApplicationDataCache.InMemoryGetOrAddShort(
                this.contactFolderCacheKey(organisationId, contactId),
                () => this.db.Folders.GetFolderTreeForContact(organisationId, contactId));
            var rootDisplayPath = db.Contacts.GetById(organisationId, contactId).Name;

            foreach (var folder in cachedFolderList)
            {
                if (folder.ParentFolderId != null)
                {
                    folder.DisplayPath = this.GetParentFolder(folder.OrganisationsId, folder.ParentFolderId, rootDisplayPath) + @"\" + folder.Name;
                    folder.DisplayPath.Replace(@"\\", @"\");
                }
                else
                {
                    folder.DisplayPath = rootDisplayPath + @"\" + folder.Name;
                }

                folder.Levels = folder.DisplayPath.Split(separator).Length - 1;
            }

            return cachedFolderList.OrderBy(o => o.DisplayPath).ToList();
        }

        /// <summary>
        /// Same shape as the contact tree, with the staff member's name as the root. Below a
        /// certain access level, the list is narrowed to folders tied to this staff member.
        /// </summary>
        public IList<Folder> GetFolderTreeForStaff(long organisationId, long staffId)
        {
            var separator = @"\".ToCharArray();
            // BaseAccessLevel comes from the current user's security matrix for the organisation
            // and selects the filter below.
            var securityLevel = this._securityService.FindForOrganisationByIdForCurrentUser(organisationId).BaseAccessLevel;

            var cachedFolderList = ApplicationDataCache.InMemoryGetOrAddShort(
                this.staffFolderCacheKey(organisationId, staffId),
                () => this.db.Folders.GetFolderTreeForStaff(organisationId, staffId));
            // With no filter this is the cached list itself; with a filter it is a new list
            // holding the same folder objects.
            IList<Folder> filteredFolders = cachedFolderList;
            var rootDisplayPath = db.Staff.GetById(organisationId, staffId).Name;

            // Levels below 7, and exactly 8, see only folders whose SecurityStaffId equals
            // staffId; level 7 and levels above 8 keep the full list.
            if (securityLevel < 7 || securityLevel == 8)
            {
                filteredFolders = cachedFolderList.Where(f => f.SecurityStaffId == staffId).ToList();
            }

            foreach (var folder in filteredFolders)
            {
                if (folder.ParentFolderId != null)
                {
                    folder.DisplayPath = this.GetParentFolder(folder.OrganisationsId, folder.ParentFolderId, rootDisplayPath) + @"\" + folder.Name;
                    folder.DisplayPath.Replace(@"\\", @"\");
                }
                else
                {
                    folder.DisplayPath = rootDisplayPath + @"\" + folder.Name;
                }

                folder.Levels = folder.DisplayPath.Split(separator).Length - 1;
            }

            return filteredFolders.OrderBy(o => o.DisplayPath).ToList();
        }

        /// <summary>
        /// Returns the stored level of the folder with folderId when that folder exists and has
        /// one. A null id, a folder that is not found, or a folder without a level all give the
        /// current user's level for the organisation.
        /// </summary>
        private long GetSecurityLevelId(long organisationId, long? folderId)
        {
            var userSecurityLevelId = this._securityLevelService.GetUserSecurityLevel(organisationId).Id;
            if (folderId != null)
            {
                var folder = this.db.Folders.GetById(organisationId, (long)folderId);
                if (folder != null)
                {
                    return folder.SecurityLevelId.HasValue ? folder.SecurityLevelId.GetValueOrDefault(userSecurityLevelId): userSecurityLevelId;
                }
                else
                {
                    return userSecurityLevelId;
                }
            }
            else
            {
                return userSecurityLevelId;
            }
        }

        /// <summary>
        /// Builds the display path of a folder's ancestors. It starts from rootFolderName and
        /// appends each ancestor from the top down, so a null parentFolderId returns just the root
        /// name.
        /// </summary>
        private string GetParentFolder(long organisationId, long? parentFolderId, string rootFolderName)
        {
            if (!parentFolderId.HasValue)
            {
                return rootFolderName;
            }

            // Each ancestor is cached under its own folder key, which the rename, move, update and
            // delete methods clear for the folders they touch.
            var parentFolder =
                ApplicationDataCache.InMemoryGetOrAddShort(
                    this.folderCacheKey(organisationId, (long)parentFolderId),
                    () => this.db.Folders.GetById(organisationId, (long)parentFolderId));

            // Recurses up the parent chain first and then appends this ancestor's name, collapsing
            // any doubled backslash at each level.
            return
                (this.GetParentFolder(
                     parentFolder.OrganisationsId,
                     parentFolder.ParentFolderId,
                     rootFolderName) + @"\" + parentFolder.Name).Replace(@"\\", @"\");
        }

        /// <summary>
        /// Exactly one owner id, or none, selects a cached root name: organisation, project,
        /// contact or staff name.
        /// </summary>
        public string GetRootFolder(
            long organisationId,
            long? projectId,
            long? contactId,
            long? staffId)
        {
            // No owner id means an organisation-level folder, named after the organisation.
            if (projectId == null && contactId == null && staffId == null)
            {
                return ApplicationDataCache.InMemoryGetOrAddShort(
                    this.organisationRootFolderCacheKey(organisationId),
                    () => this.db.Organisations.GetById(organisationId).Name);
            }

            if (projectId != null && contactId == null && staffId == null)
            {
                return ApplicationDataCache.InMemoryGetOrAddShort(
                    this.projectRootFolderCacheKey(organisationId, (long)projectId),
                    () => this.db.Projects.GetNameById(organisationId, (long)projectId));
            }

            if (contactId != null && projectId == null && staffId == null)
            {
                return ApplicationDataCache.InMemoryGetOrAddShort(
                    this.contactRootFolderCacheKey(organisationId, (long)contactId),
                    () => this.db.Contacts.GetById(organisationId, (long)contactId).Name);
            }

            if (staffId != null && projectId == null && contactId == null)
            {
                return ApplicationDataCache.InMemoryGetOrAddShort(
                    this.stafffRootFolderCacheKey(organisationId, (long)staffId),
                    () => this.db.Staff.GetById(organisationId, (long)staffId).Name);
            }

            // Any other combination, meaning two or more owner ids, falls through to this fixed,
            // uncached name.
            return "Top";
        }

        /// <summary>
        /// Caches a single folder by its id. GetParentFolder fills it; the writes clear it when a
        /// folder changes.
        /// </summary>
        private string folderCacheKey(long organisationId, long parentId)
        {
            return string.Format("organisation{0}_folder_{1}", organisationId, parentId);
        }

        /// <summary>
        /// The boolean is formatted into the key as True or False, giving two separate entries per
        /// project.
        /// </summary>
        private string projectFolderCacheKey(long organisationId, long projectId, bool includeInvoiceFolder)
        {
            return string.Format("organisation{0}_projectFolder_{1}_includeInvoiceFolder_{2}", organisationId, projectId, includeInvoiceFolder);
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
        /// The organisation-wide folder list key. No other key is exactly equal to it, even though
        /// the others also start with "organisation".
        /// </summary>
        private string organisationFolderCacheKey(long organisationId)
        {
            return string.Format("organisation{0}", organisationId);
        }

        /// <summary>
        /// Root-name keys are filled by GetRootFolder, and none of the write methods here clear
        /// them.
        /// </summary>
        private string organisationRootFolderCacheKey(long organisationId)
        {
            return string.Format("organisation_{0}_rootFolder", organisationId);
        }

        private string contactRootFolderCacheKey(long organisationId, long contactId)
        {
            return string.Format("organisation_{0}_contact_{1}_rootFolder", organisationId, contactId);
        }

        private string stafffRootFolderCacheKey(long organisationId, long staffId)
        {
            return string.Format("organisation_{0}_staff_{1}_rootFolder", organisationId, staffId);
        }
        private string projectRootFolderCacheKey(long organisationId, long projectId)
        {
            return string.Format("organisation_{0}_project_{1}_rootFolder", organisationId, projectId);
        }


        public Folder GetFolder(long organisationId, long folderId)
        {
            return this.db.Folders.GetById(organisationId, folderId);
        }

        /// <summary>
        /// Tells whether a folder's name chain matches a chain in the templates, all the way up to
        /// a root template. For Plans under Docs, there must be a template Plans whose parent
        /// template is Docs, and Docs must have no parent. When ParentFolderId has a value,
        /// folder.ParentFolder must be loaded.
        /// </summary>
        private bool CheckIfFolderIsPartOfTheTemplate(long organisationId, Folder folder, IList<FolderTemplate> templates)
        {
            bool returnVal = false;

            if (!folder.ParentFolderId.HasValue)
            {
                // A top-level folder matches only a top-level template with the same name.
                return templates.Any(temp => temp.Name == folder.Name && !temp.ParentFolderId.HasValue);
            }
            foreach (var template in templates.Where(temp => temp.Name == folder.Name))
            {

                // For each same-named template, only its parent template is kept, from the full
                // template set 1, and the check recurses with the folder's parent against that
                // one-item list. Any matching chain makes the result true.
                var parameters = _folderTemplateService.GetAllTemplates(organisationId, 1).Where(temp => temp.Id == template.ParentFolderId).ToList();
                returnVal = returnVal || CheckIfFolderIsPartOfTheTemplate(organisationId, folder.ParentFolder, parameters);
            }
            return returnVal;
        }

        /// <summary>
        /// Deletes project folders that are empty and not part of the project templates, working
        /// from the deepest level upwards so a parent can become empty once its children are gone.
        /// </summary>
        public void DeleteAllEmptyFoldersForProjectNotIntTemplate(long organisationId, long projectId)
        {
            var allFolders = GetFolderTreeForProject(organisationId, projectId, false, false);

            if (allFolders.Count == 0)
                return;

            // Levels start at 1 for top-level project folders. With a deepest level of 3, the loop
            // passes levels 3, 2, 1 and 0.
            var maxFolderLevel = allFolders.Max(folder => folder.Levels);
            var allFolderTemplates = _folderTemplateService.GetAllTemplates(organisationId, 1);
            for (int i = maxFolderLevel; i >= 0; i--)
            {
                // The tree is fetched again at each level because DeleteFolder clears the project
                // cache, so later levels see the earlier deletions. Virtual folders are excluded,
                // so the virtual folder is never a candidate.
                foreach (var folder in GetFolderTreeForProject(organisationId, projectId, false, false).Where(fol => fol.Levels == i))
                {
                    // Emptiness is judged from the Documents and SubFolders collections on the
                    // listed objects. DeleteFolder checks again with database counts and throws if
                    // anything remains, which stops the whole loop.
                    if (folder.Documents.Count == 0 && folder.SubFolders.Count == 0 && !CheckIfFolderIsPartOfTheTemplate(organisationId, folder, allFolderTemplates))
                    {
                        DeleteFolder(organisationId, folder.Id);
                    }
                }
            }

            db.SaveChanges();
        }

        /// <summary>
        /// Deletes a folder only when the database reports no documents and no subfolders in it,
        /// then clears the caches it belonged to.
        /// </summary>
        public void DeleteFolder(long organisationId, long folderId)
        {
            // The folder is loaded before deletion so its owner ids are still known for the cache
            // clearing afterwards.
            var folder = db.Folders.GetById(organisationId, folderId);
            var containedDocuments = db.Folders.ContainedDocumentsCount(organisationId, folderId);
            var containedFolders = db.Folders.ContainedFoldersCount(organisationId, folderId);

            if (containedDocuments > 0 || containedFolders > 0)
            {
                throw new Exception("Cannot delete folder as it contains files/folders.");
            }

            db.Folders.Delete(organisationId, folderId);

            // Each delete is saved immediately, which is what lets the cleanup loop above re-read
            // a current tree.
            db.SaveChanges();

            ApplicationDataCache.Clear(this.organisationFolderCacheKey(organisationId));
            // Removes the deleted folder's own single-folder entry, which GetParentFolder would
            // otherwise still use.
            ApplicationDataCache.Clear(this.folderCacheKey(organisationId, folderId));

            if (folder.ProjectId != null)
            {
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)folder.ProjectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)folder.ProjectId, false));
            }

            if (folder.ContactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(organisationId, (long)folder.ContactId));
            }

            if (folder.StaffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(folder.OrganisationsId, (long) folder.StaffId));
            }

        }

        /// <summary>
        /// Renames through the data layer. When that returns null, nothing is saved, no cache is
        /// cleared, and null is returned.
        /// </summary>
        public Folder UpdateFolderName(long organisationId, long folderId, string name)
        {
            var folder = db.Folders.UpdateFolderName(organisationId, folderId, name);
            if (folder == null)
            {
                return folder;
            }

            db.SaveChanges();

            ApplicationDataCache.Clear(this.organisationFolderCacheKey(organisationId));
            // The folder's own entry must go because descendants build their display paths from
            // the cached name of each ancestor.
            ApplicationDataCache.Clear(this.folderCacheKey(organisationId, folderId));

            if (folder.ProjectId != null)
            {
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)folder.ProjectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)folder.ProjectId, false));
            }

            if (folder.ContactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(organisationId, (long)folder.ContactId));
            }

            if (folder.StaffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(folder.OrganisationsId, (long) folder.StaffId));
            }
            return folder;
        }

        /// <summary>
        /// Moves a folder under parentFolderId, or to the top level when it is null, then clears
        /// the organisation list, the affected folder entries and the owner lists.
        /// </summary>
        public Folder MoveFolder(long organisationId, long folderId, long? parentFolderId)
        {
            // Moving a folder into itself is a no-op that returns the current folder unchanged.
            if (parentFolderId == folderId)
            {
                return this.db.Folders.GetById(organisationId, folderId);
            }

            // Moving a folder under one of its own descendants would create a cycle in the parent
            // chain, which GetParentFolder and the path loops follow.
            if (this.isChild(organisationId, folderId, parentFolderId))
            {
                throw new Exception("Cannot move folder to a child folder");
            }

            var folder = db.Folders.MoveFolder(organisationId, folderId, parentFolderId);

            db.SaveChanges();

            ApplicationDataCache.Clear(this.organisationFolderCacheKey(organisationId));

            if (parentFolderId != null)
            {
                // Clears the target parent's entry, and below it the entry for the ParentFolderId
                // the data layer returns.
                ApplicationDataCache.Clear(this.folderCacheKey(organisationId, (long)parentFolderId));
            }

            if (folder.ParentFolderId != null)
            {
                ApplicationDataCache.Clear(this.folderCacheKey(folder.OrganisationsId, (long)folder.ParentFolderId));
            }

            if (folder.ProjectId != null)
            {
                ApplicationDataCache.Clear(this.projectFolderCacheKey(folder.OrganisationsId, (long)folder.ProjectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(folder.OrganisationsId, (long)folder.ProjectId, false));
            }

            if (folder.ContactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(folder.OrganisationsId, (long)folder.ContactId));
            }

            if (folder.StaffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(folder.OrganisationsId, (long) folder.StaffId));
            }

            return folder;
        }

        /// <summary>
        /// Searches the subtree under folderId, with SubFolders as the child selector, for a folder
        /// whose Id equals parentFolderId. A null parentFolderId matches no Id, so moves to the top
        /// level pass.
        /// </summary>
        private bool isChild(long organisationId, long folderId, long? parentFolderId)
        {
            var child = this.db.Folders.GetAllSubFolders(organisationId, folderId)
                                        .FirstOrDefaultFromMany(
                                                          p => p.SubFolders,
                                                          p => p.Id == parentFolderId);

            if (child != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells whether moving a folder under a parent would reach 20 or more combined levels. It
        /// fetches the tree of the parent's owner and adds the folder's Levels to the parent's
        /// Levels.
        /// </summary>
        private bool isMaximumLevelsExeeded(long organisationId, long folderId, long? parentFolderId)
        {
            if (parentFolderId == null)
            {
                return false;
            }

            var separator = @"\".ToCharArray();
            IList<Folder> folders = new List<Folder>();
            var parentFolder = db.Folders.GetById(organisationId, (long)parentFolderId);

            if (parentFolder.ProjectId != null)
            {
                folders = this.GetFolderTreeForProject(organisationId, (long)parentFolder.ProjectId, false, false);
            }
            else if (parentFolder.ContactId != null)
            {
                folders = this.GetFolderTreeForContact(organisationId, (long)parentFolder.ContactId);
            }
            else if (parentFolder.StaffId == null)
            {
                folders = this.GetFolderTreeForOrganisation(organisationId);
            }

            // Levels are recomputed from each DisplayPath. A folder at level 5 under a parent at
            // level 15 sums to 20, so the result is true; 4 and 15 give 19 and false.
            var folderPath = folders.Select(y => y).Where(a => a.Id == folderId).FirstOrDefault().DisplayPath.Split(separator).Length - 1;
            var parentFolderPath = folders.Select(y => y).Where(a => a.Id == parentFolderId).FirstOrDefault().DisplayPath.Split(separator).Length - 1;
            if (folderPath + parentFolderPath < 20)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces a stored folder and throws KeyNotFoundException when none exists with its id.
        /// </summary>
        public Folder Update(Folder folder)
        {
            var original = this.db.Folders.GetById(folder.OrganisationsId, folder.Id);

            if (original == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            var updatedFolder = this.db.Folders.Update(folder.OrganisationsId, folder);

            this.db.SaveChanges();

            // Cache keys are taken from the original record, meaning the parent and owners it had
            // before this update.
            ApplicationDataCache.Clear(this.organisationFolderCacheKey(original.OrganisationsId));
            if (original.ParentFolderId != null)
            {
                ApplicationDataCache.Clear(this.folderCacheKey(original.OrganisationsId, (long)original.ParentFolderId));
            }

            if (original.ProjectId != null)
            {
                ApplicationDataCache.Clear(this.projectFolderCacheKey(original.OrganisationsId, (long)original.ProjectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(original.OrganisationsId, (long)original.ProjectId, false));
            }

            if (original.ContactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(original.OrganisationsId, (long)original.ContactId));
            }

            if (original.StaffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(original.OrganisationsId, (long) original.StaffId));
            }

            return updatedFolder;
        }

        /// <summary>
        /// Builds the project folders from template set 1 in the data layer and saves them. No
        /// cache is cleared here.
        /// </summary>
        public void CreateProjectFolderStructure(long organisationId, long projectId)
        {
            var templates = this.db.FolderTemplate.GetAllTemplates(organisationId, 1).ToList();
            var folders = this.db.FolderTemplate.BuildFolderStructure(templates, projectId, null, null);
            this.db.FolderTemplate.BuildStructure(folders);
            this.db.SaveChanges();
        }

        /// <summary>
        /// Uses template set 4 with the contact id. Unlike the project version, this method does
        /// not call SaveChanges, and no cache is cleared.
        /// </summary>
        public void CreateContactFolderStructure(long organisationId, long contactId)
        {
            var templates = this.db.FolderTemplate.GetAllTemplates(organisationId, 4).ToList();
            var folders = this.db.FolderTemplate.BuildFolderStructure(templates, null, contactId, null);
            this.db.FolderTemplate.BuildStructure(folders);
        }

        public void CreateStaffFolderStructure(long organisationId, long staffId)
        {
            var templates = this.db.FolderTemplate.GetAllTemplates(organisationId, 2).ToList();
            var folders = this.db.FolderTemplate.BuildFolderStructure(templates, null, null, staffId);
            this.db.FolderTemplate.BuildStructure(folders);
        }

        public void RefreshContactFolderStructure(long organisationId, long contactId)
        {
            RefreshFolderStructure(organisationId, projectId: null, contactId: contactId, staffId: null);
        }

        public void RefreshStaffFolderStructure(long organisationId, long staffId)
        {
            RefreshFolderStructure(organisationId, projectId: null, contactId: null, staffId: staffId);
        }

        public void RefreshProjectFolderStructure(long organisationId, long projectId)
        {
            RefreshFolderStructure(organisationId, projectId: projectId, contactId: null, staffId: null);
        }

        /// <summary>
        /// Creates any template folder missing from the owner's tree; folders that already exist
        /// are left alone. If more than one owner id is set, the staff templates win over contact,
        /// and contact over project.
        /// </summary>
        private void RefreshFolderStructure(long organisationId, long? projectId, long? contactId, long? staffId)
        {
            IList<FolderTemplate> templates = new List<FolderTemplate>();

            if (projectId != null)
            {
                templates = _folderTemplateService.GetAllTemplates(organisationId, 1).ToList();
            }

            if (contactId != null)
            {
                templates = _folderTemplateService.GetAllTemplates(organisationId, 4).ToList();
            }

            // With no owner id the template list stays empty and nothing is created.
            if (staffId!= null)
            {
                templates = _folderTemplateService.GetAllTemplates(organisationId, 2).ToList();
            }

            //Looping trough all the existing folders in the template
            foreach (var folder in templates.Flatten(x => x.SubFolders).OrderBy(a => a.DisplayPath).Distinct())
        
            {
                // Each template needs a SecurityLevelId for the cast to long. Paths are sorted so
                // parents come first. The path is cleaned before use: " \Docs\\Plans" becomes
                // "Docs\Plans" once doubled backslashes are collapsed and leading spaces and
                // backslashes are trimmed.
                CreateFolderFromPath(organisationId, projectId,contactId, staffId, (long)folder.SecurityLevelId, folder.DisplayPath.Replace(@"\\", @"\").TrimStart(' ', '\\').TrimStart(), folder.IsDefaultEmailFolder);

            }

        }

        /// <summary>
        /// Depth-first search through SubFolders for the first node whose DisplayPath equals the
        /// string exactly. It returns null when nothing matches.
        /// </summary>
        public Folder Find(Folder node, string stringToFind)
        {
            if (node.DisplayPath.Equals(stringToFind))
            {
                return node;
            }
            else
            {
                foreach (var subfolder in node.SubFolders)
                {
                    var found = Find(subfolder, stringToFind);
                    if (found != null) return found;
                }
                return null;
            }
        }

        /// <summary>
        /// Creates every missing folder along a backslash path under the owner's root and returns
        /// the deepest folder. It returns null when no owner id is set.
        /// </summary>
        public Folder CreateFolderFromPath(long organisationId, long? projectId, long? contactId, long? staffId, long securityLevelId, string fullPath, bool isDefaultEmailFolder)

        {
            IList<Folder> folders = new List<Folder>();
            // An in-memory root named after the owner holds the owner's existing tree as its
            // SubFolders, so Find can match existing display paths such as "Build\Docs".
            var rootFolder = this.GetRootFolder(organisationId, projectId, contactId, staffId);


            var newRootFolder = new Folder
            {
                OrganisationsId = organisationId,
                ProjectId = projectId,
                ContactId = contactId,
                StaffId = staffId,
                Name = rootFolder,
                DisplayPath = rootFolder,
                ParentFolderId = null
            };

            // If more than one owner id is set, the later assignment wins. For staff, the list is
            // the filtered one, so only folders that pass its access filter count as existing.
            if (projectId != null)
            {
                folders = this.GetFolderTreeForProject(organisationId, (long)projectId, false, false);
            }

            if (contactId != null)
            {
                folders = this.GetFolderTreeForContact(organisationId, (long)contactId);
            }

            if (staffId != null)
            {
                folders = this.GetFolderTreeForStaff(organisationId, (long) staffId);
            }


            newRootFolder.SubFolders = new List<Folder>();
            newRootFolder.SubFolders = folders.ToList();

            var parentFolder = new Folder
            {
                SubFolders = new List<Folder>()
            };
            // Prefixing the root name makes the first segment match the root's DisplayPath, so the
            // root becomes the first parent.
            fullPath = rootFolder + @"\" + fullPath;
            var folderNames = fullPath.Split('\\');

            var previousPath = String.Empty;
            var parentPath = String.Empty;

            // previousPath grows one segment per pass. For root Build and path "Docs\Plans", it
            // goes "Build", "Build\Docs", "Build\Docs\Plans".
            for (int i = 0; i <= folderNames.Length - 1; i++)
            {
                if (i >= 1)
                {
                    previousPath = previousPath + @"\" + folderNames[i];
                }
                else
                {
                    previousPath = folderNames[i];
                }

                // An existing folder at this path becomes the parent for the next segment and is
                // not recreated.
                var subFolder = this.Find(newRootFolder, previousPath);

                if (subFolder != null)
                {
                    parentFolder = subFolder;
                    continue;
                }

                // parentPath is set only after a folder is created, so for a run of missing
                // segments each new folder is found again and used as the parent of the next.
                if (!string.IsNullOrEmpty(parentPath))
                {
                    parentFolder = Find(newRootFolder, parentPath);
                }

                var newFolder = new Folder
                {
                    OrganisationsId = organisationId,
                    Name = folderNames[i],
                    SecurityLevelId = securityLevelId,
                    ProjectId = projectId,
                    ContactId = contactId,
                    StaffId = staffId,
                    SubFolders = new List<Folder>(),
                    DisplayPath = previousPath,
                    IsDefaultEmailFolder = isDefaultEmailFolder
                };

                // Continuing the example with Docs stored and Plans missing, Plans is added to
                // Docs' SubFolders with DisplayPath "Build\Docs\Plans".
                parentFolder.SubFolders.Add(newFolder);
                parentPath = previousPath;
            }

            // Only entries in the root's list that still carry Id 0 (not yet stored) are passed to
            // BulkCreate.
            newRootFolder.SubFolders = newRootFolder.SubFolders.Where(o => o.Id == 0).ToList();
            db.Folders.BulkCreate(newRootFolder.SubFolders.ToList());
            db.SaveChanges();

            ApplicationDataCache.Clear(this.organisationFolderCacheKey(organisationId));

            if (projectId != null)
            {
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)projectId, true));
                ApplicationDataCache.Clear(this.projectFolderCacheKey(organisationId, (long)projectId, false));
            }

            if (contactId != null)
            {
                ApplicationDataCache.Clear(this.contactFolderCacheKey(organisationId, (long)contactId));
            }

            if (staffId != null)
            {
                ApplicationDataCache.Clear(this.staffFolderCacheKey(organisationId, (long) staffId));
            }

            // The owner's tree is read again after the cache clearing above, so it includes the
            // folders just stored.
            if (projectId != null)
            {
                folders = this.GetFolderTreeForProject(organisationId, (long)projectId, false, false);
            }

            if (contactId != null)
            {
                folders = this.GetFolderTreeForContact(organisationId, (long)contactId);
            }

            if (staffId != null)
            {
                folders = this.GetFolderTreeForStaff(organisationId, (long) staffId);
            }

            // The returned folder is matched against the root-prefixed path, which is how project,
            // contact and staff trees build their display paths.
            return folders.Where(o => o.DisplayPath == fullPath).FirstOrDefault();
        }

        /// <summary>
        /// Empty non-template folders are removed first, then any missing template folders are
        /// recreated from the project templates.
        /// </summary>
        public void DeleteAndRegenerate(long organisationID, long projectId)
        {
            DeleteAllEmptyFoldersForProjectNotIntTemplate(organisationID, projectId);
            RefreshProjectFolderStructure(organisationID, projectId);
        }


        /// <summary>
        /// Builds a relative path made of the project's display name followed by the folder chain,
        /// and puts the same parts into fullPathList from the project down to the folder. A null
        /// folder returns an empty string but still inserts the project name.
        /// </summary>
        public string GetFullFolderName(Organisation org, Folder folder, Project project, List<string> fullPathList)
        {
            // The project Number is the default when DirectorySyncFolderNameStructure is none of
            // 1, 2 or 3.
            var folderName = project.Number;
            if (org.DirectorySyncFolderNameStructure == 1) //1 = project name
            {
                folderName = project.Name;
            }
            else if (org.DirectorySyncFolderNameStructure == 2)//2 = project id and name
            {
                folderName = project.Number + " " + project.Name;
            }
            else if (org.DirectorySyncFolderNameStructure == 3)
            {
                // For number P12 and name Hall, structure 3 gives "Hall P12", while structure 2
                // gives "P12 Hall".
                folderName = project.Name + " " + project.Number;
            }
            var relativeName = "";
            if (folder != null)
            {
                relativeName = Path.Combine(FolderUtils.RemoveInvalidChars(folderName), InternalGetFullNameIncludingParnets(folder, fullPathList));
            }

            // The project name is inserted after the folder chain, so it ends up first in the
            // list.
            fullPathList.Insert(0, FolderUtils.RemoveInvalidChars(folderName));
            return relativeName;
        }

        /// <summary>
        /// Builds the folder chain recursively. Each call puts its own name at the front of
        /// fullPathList before recursing, so ancestors inserted later end up ahead of it.
        /// </summary>
        private string InternalGetFullNameIncludingParnets(Folder folder, List<string> fullPathList, int MaxDepth = 7)
        {
            fullPathList.Insert(0, FolderUtils.RemoveInvalidChars(folder.Name));

            // A folder with a ParentFolderId of 0 or null and no loaded ParentFolder is the top of
            // the chain.
            if ((folder.ParentFolderId == 0 || folder.ParentFolderId == null) && folder.ParentFolder == null)
            {
                return FolderUtils.RemoveInvalidChars(folder.Name);
            }

            if (MaxDepth == 0)
            {
                return FolderUtils.RemoveInvalidChars(folder.Name);
            }


            Folder parent = null;

            // A loaded ParentFolder is used as is; otherwise the parent is read by id, which
            // requires a ParentFolderId.
            if (folder.ParentFolder != null)
            {
                parent = folder.ParentFolder;
            }
            else
            {

                parent = GetByID(folder.OrganisationsId, (long)folder.ParentFolderId);
            }

            return Path.Combine(InternalGetFullNameIncludingParnets(parent, fullPathList, MaxDepth--), FolderUtils.RemoveInvalidChars(folder.Name));
        }

        /// <summary>
        /// Turns templates into an unsaved Folder tree. It picks the templates whose ParentFolderId
        /// is parentId, recurses on each template's Id, and gives every node the supplied owner
        /// ids.
        /// </summary>
        private static List<Folder> GetChildren(List<FolderTemplate> folderTemplates, long parentId, long? projectId, long? contactId, long? staffId)
        {
            // OrganisationsId comes from casting each template to
            // BasePracticeModelWithOrganisationId, so every template passed in must be one.
            return folderTemplates
                .Where(c => c.ParentFolderId == parentId)
                .Select(c => new Folder
                {
                    Name = c.Name,
                    DisplayPath = c.DisplayPath,
                    OrganisationsId = ((BasePracticeModelWithOrganisationId)c).OrganisationId,
                    ProjectId = projectId,
                    ContactId = contactId,
                    StaffId = staffId,
                    SecurityLevelId = c.SecurityLevelId,
                    SubFolders = GetChildren(folderTemplates, c.Id, projectId, contactId, staffId),
                    IsDefaultEmailFolder = c.IsDefaultEmailFolder
                })
                .ToList();
        }
    }
}
