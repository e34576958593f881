/*
 * Stores and queries document folders, always within one organisation's id, so callers only see
 * that organisation's rows. A folder belongs to the organisation itself, a project, a contact or a
 * staff member, depending on which of ProjectId, ContactId and StaffId is set, and most queries
 * filter on those three. Adds, edits and removals go to the shared context and are written only
 * when it is saved. The three Create…Folder methods save at once, so GetFolderTreeForProject can
 * create a missing invoices folder and then read it back in the same call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public class FolderRepository : IFolderRepository
    {
        /// <summary>
        /// Folder and Documents sets are read and changed through this context; everything except
        /// the Create…Folder methods leaves saving to whoever owns it.
        /// </summary>
        private IPracticeDbContext _context;
        /// <summary>
        /// Used only to look up projects and security levels, which decide whether the invoices
        /// folder is shown or created.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public FolderRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
        {
            this._context = context;
            this._unitOfWork = unitOfWork;
        }
        /// <summary>
        /// Organisation-level folders are those with no project and no contact; StaffId is not
        /// filtered here, unlike GetFolderTreeForOrganisation.
        /// </summary>
        public IList<Folder> FindAllForOrganisation(long  organisationId)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.ProjectId==null && f.ContactId==null).ToList();
        }

        public IList<Folder> FindAllForProject(long organisationId, long projectId, bool includeInvoicesFolder )
        {
            var project = _unitOfWork.Projects.GetById(projectId);
            var folders = this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.ProjectId== projectId && f.ContactId == null );
            // The invoices folder is dropped unless the caller asks for it and the project is not
            // an office project; for example, includeInvoicesFolder true on an office project
            // still drops it.
            if (includeInvoicesFolder == false || project.IsOfficeProject == true)
            {
                folders = folders.Where(f => f.IsInvoiceFolder == false);
            }
            return folders.ToList();
        }

        public IList<Folder> FindAllForContact(long organisationId, long contactId)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.ProjectId == null && f.ContactId == contactId ).ToList();
        }

        public Folder GetById(long organisationId, long id)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.Id==id).FirstOrDefault();
        }

        /// <summary>
        /// Folders match only when project, contact and staff all equal the given values, so
        /// passing null for all three asks about organisation-level folders with no staff owner.
        /// </summary>
        public bool HasAny(long organisationId, long? projectId, long? contactId, long? staffId)
        {
            return (this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.ProjectId == projectId && f.ContactId == contactId && f.StaffId == staffId).FirstOrDefault() != null);
        }

        public Folder Create(long organisationId, Folder folder)
        {
            folder.OrganisationsId = organisationId;
            // Only one default email folder per project is kept: before the new one is added,
            // every existing default in the same project loses the flag. Folders without a project
            // skip this step.
            if(folder.IsDefaultEmailFolder)
            {
                if(folder.ProjectId.HasValue)
                {
                    this._context.Folder.Where(t => t.OrganisationsId == folder.OrganisationsId && t.IsDefaultEmailFolder == true && t.ProjectId == folder.ProjectId)
                        .ToList().ForEach(t => t.IsDefaultEmailFolder=false);
                }
            }
            // Returns the entity as added to the set; its Id is not assigned until the context is
            // saved.
            return this._context.Folder.Add(folder);
        }

        public Folder GetInvoicesFolderByProjectId(long organisationId, long projectId)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId
                    && f.ProjectId == projectId && f.IsInvoiceFolder==true).FirstOrDefault();
        }

        /// <summary>
        /// Saves straight away, so the new folder can be found by later queries in the same
        /// request, as GetFolderTreeForProject needs.
        /// </summary>
        public Folder CreateInvoiceFolder(long organisationId, long projectId, long securityLevelId)
        {
            var invoiceFolder = new Folder()
            {
                OrganisationsId = organisationId,
                ProjectId = projectId,
                ParentFolderId = null,
                SecurityLevelId = securityLevelId,
                Name = "Invoices",
                IsInvoiceFolder = true
            };
            var invoicesFolder = _context.Folder.Add(invoiceFolder);
            _context.SaveChanges();
            return invoicesFolder;
        }

        public Folder Update(long organisationId, Folder folder)
        {
            var updatedFolder = _context.Folder.Where(f => f.OrganisationsId == organisationId && f.Id == folder.Id).FirstOrDefault();
            // A name may appear only once among siblings: same parent, contact and project,
            // ignoring the folder itself. The clash throws before anything is changed.
            if (_context.Folder.Where(f => f.OrganisationsId == organisationId && f.ParentFolderId == updatedFolder.ParentFolderId && f.ContactId == updatedFolder.ContactId && f.ProjectId == updatedFolder.ProjectId && f.Name == folder.Name && f.Id != folder.Id).FirstOrDefault() != null)
            {
                throw new Exception("Folder with same name already exist in the same parent folder");
            }
            if (updatedFolder != null)
            {
                // Only name, security level and parent are copied from the passed folder; the
                // owner fields stay as stored.
                updatedFolder.Name= folder.Name;
                updatedFolder.SecurityLevelId = folder.SecurityLevelId;
                updatedFolder.ParentFolderId = folder.ParentFolderId;
            }
            // The default email flag is handled only for project folders; setting it clears the
            // flag on other defaults matched by the passed folder's OrganisationsId and ProjectId.
            if (updatedFolder.ProjectId.HasValue)
            {
               if(!folder.IsDefaultEmailFolder)
                {
                    updatedFolder.IsDefaultEmailFolder = false;
                }
               else
                {
                    updatedFolder.IsDefaultEmailFolder = true;
                    this._context.Folder.Where(t => t.OrganisationsId == folder.OrganisationsId && t.Id != folder.Id && t.IsDefaultEmailFolder == true && t.ProjectId == folder.ProjectId)
                        .ToList().ForEach(t => t.IsDefaultEmailFolder = false);
                }
            }
            return updatedFolder;
        }

        public void Delete(long organisationId, long id)
        {
            // A missing id, or one from another organisation, is ignored and nothing is removed.
            var folder = _context.Folder.Where(f => f.OrganisationsId == organisationId && f.Id == id).FirstOrDefault();
            if (folder != null)
            {
                _context.Folder.Remove(folder);
            }
        }

        /// <summary>
        /// Counts direct children only, not deeper descendants.
        /// </summary>
        public long ContainedFoldersCount(long organisationId,long id)
        {
            return this._context.Folder
                .Where(o => o.OrganisationsId == organisationId && o.ParentFolderId == id)
                .Count();
        }

        /// <summary>
        /// Inactive documents are left out of the count.
        /// </summary>
        public long ContainedDocumentsCount(long organisationId, long id)
        {
            return this._context.Documents
                .Where(o => o.OrganisationId == organisationId && o.FolderId == id && o.IsActive == true)
                .Count();
        }

        /// <summary>
        /// Both Includes load Documents and SubFolders in the same query, so callers can build the
        /// tree without further loads. Transmittals folders are left out of every tree method.
        /// </summary>
        public IList<Folder> GetFolderTreeForOrganisation(long organisationId)
        {
            return this._context.Folder
                .Where(x => x.OrganisationsId == organisationId && x.ProjectId == null && x.StaffId == null && x.ContactId == null && x.IsTransmittalsFolder == false)
                .Include(c => c.Documents)
                .Include(c => c.SubFolders)
                .ToList();
        }

        public IList<Folder> GetFolderTreeForProject(long organisationId, long projectId, bool includeInvoicesFolder)
        {
            var project = _unitOfWork.Projects.GetById(projectId);
            // Before reading the tree, a missing invoices folder is created for non-office
            // projects, using the assistant project manager security level, so the list below will
            // contain it.
            if(includeInvoicesFolder==true && project.IsOfficeProject == false)
            {
                var invoiceFolder = this.GetInvoicesFolderByProjectId(organisationId, projectId);
                if(invoiceFolder == null)
                {
                    var invoiceFolderSecurityLevel = _unitOfWork.SecurityLevels.GetAssistantProjectManagerSecurityLevel(organisationId);
                    this.CreateInvoiceFolder(organisationId, projectId, invoiceFolderSecurityLevel.Id);
                }
            }
            var folders = this._context.Folder
                .Where(x => x.OrganisationsId == organisationId && x.ProjectId == projectId && x.StaffId == null && x.ContactId == null && x.IsTransmittalsFolder==false)
                .Include(c => c.Documents)
                .Include(c => c.SubFolders);
            // Same rule as FindAllForProject: the invoices folder is removed from the result
            // unless it was asked for and the project is not an office project.
            if (includeInvoicesFolder == false || project.IsOfficeProject == true)
            {
                folders= folders.Where(f => f.IsInvoiceFolder == false);
            }
            return folders.ToList();
        }

        public IList<Folder> GetFolderTreeForContact(long organisationId, long contactId)
        {
            return this._context.Folder
                 .Where(x => x.OrganisationsId == organisationId && x.ProjectId == null && x.StaffId == null && x.ContactId == contactId && x.IsTransmittalsFolder == false)
                 .Include(c => c.Documents)
                 .Include(c => c.SubFolders)
                 .ToList();
        }

        public IList<Folder> GetFolderTreeForStaff(long organisationId, long staffId)
        {
            return this._context.Folder
                 .Where(x => x.OrganisationsId == organisationId && x.ProjectId == null && x.ContactId == null && x.StaffId == staffId && x.IsTransmittalsFolder == false)
                 .Include(c => c.Documents)
                 .Include(c => c.SubFolders)
                 .ToList();
        }

        public Folder UpdateFolderName(long organisationId, long folderId, string name)
        {
            // Returns null when the folder is not found in this organisation, before any name
            // check.
            var updatedFolder = _context.Folder.Where(f => f.OrganisationsId == organisationId && f.Id==folderId).FirstOrDefault();
            if (updatedFolder == null)
            {
                return updatedFolder;
            }
            // The sibling check here compares parent and name only; project and contact are not
            // part of it, unlike Update.
            if (_context.Folder.Where(f => f.OrganisationsId == organisationId && f.ParentFolderId == updatedFolder.ParentFolderId && f.Name == name && f.Id != folderId).FirstOrDefault() != null)
            {
                throw new Exception("Folder with same name already exist in the same parent folder");
            }
            if (updatedFolder != null)
            {
                updatedFolder.Name = name;
            }
            return updatedFolder;
        }

        /// <summary>
        /// Only the parent link changes; a null parentFolderId moves the folder to the top level.
        /// Returns null if the folder is not found.
        /// </summary>
        public Folder MoveFolder(long organisationId, long folderId, long? parentFolderId)
        {
            var updatedFolder = _context.Folder.Where(f => f.OrganisationsId == organisationId && f.Id == folderId).FirstOrDefault();
            if (updatedFolder != null)
            {
                updatedFolder.ParentFolderId = parentFolderId;
            }
            return updatedFolder;
        }

        /// <summary>
        /// Returns the matching folder itself, not its children, with its direct SubFolders loaded.
        /// </summary>
        public IList<Folder> GetAllSubFolders(long organisationId, long folderId)
        {
            return _context.Folder.Where(x => x.OrganisationsId == organisationId && x.Id == folderId).Include(x => x.SubFolders).ToList();
        }

        /// <summary>
        /// Folders are added as given; their OrganisationsId is not set here, and nothing is saved.
        /// </summary>
        public void BulkCreate(List<Folder> folders)
        {
            foreach (var folder in folders)
            {
                _context.Folder.Add(folder);
            }
        }

        public Folder GetPortalDocumentFolderByProjectId(long organisationId, long projectId)
        {
           return this._context.Folder.Where(f => f.OrganisationsId == organisationId
                   && f.ProjectId == projectId && f.IsPortalDocumentsFolder==true).FirstOrDefault();
        }

        /// <summary>
        /// Like CreateInvoiceFolder, a top-level folder saved at once, marked with
        /// IsPortalDocumentsFolder.
        /// </summary>
        public Folder CreatePortalDocumentFolder(long organisationId, long projectId, long securityLevelId)
        {
            var portalDocumentsFolder = new Folder()
            {
                OrganisationsId = organisationId,
                ProjectId = projectId,
                ParentFolderId = null,
                SecurityLevelId = securityLevelId,
                Name = "Portal documents",
                IsPortalDocumentsFolder = true
            };
            var folder = _context.Folder.Add(portalDocumentsFolder);
            _context.SaveChanges();
            return folder;
        }

        public Folder GetTransmittalFolderByProjectId(long organisationId, long projectId)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId
                    && f.ProjectId == projectId && f.IsTransmittalsFolder == true).FirstOrDefault();
        }

        /// <summary>
        /// The security level may be null here, unlike the invoice and portal folders; the folder
        /// is saved at once.
        /// </summary>
        public Folder CreateTransmittalFolder(long organisationId, long projectId, long? securityLevelId)
        {
            var transmittalsFolder = new Folder()
            {
                OrganisationsId = organisationId,
                ProjectId = projectId,
                ParentFolderId = null,
                SecurityLevelId = securityLevelId,
                Name = "Transmittals",
                IsTransmittalsFolder = true
            };
            var folder = _context.Folder.Add(transmittalsFolder);
            _context.SaveChanges();
            return folder;
        }

        /// <summary>
        /// Matches by exact name among all of the staff member's folders, whatever their parent;
        /// the first match is returned.
        /// </summary>
        public Folder GetStaffFolderByName(long organisationId, long staffId, string folderName)
        {
            return this._context.Folder.Where(f => f.OrganisationsId == organisationId && f.StaffId == staffId && f.Name==folderName).FirstOrDefault();
        }
    }
}
