/*
 * Manages folder templates for an organisation and turns them into real folders. Every query
 * filters by organisation, and templates are also grouped by a numeric type code. Create and
 * Update keep names unique among siblings of the same type and keep at most one default email
 * folder per organisation and type. Only Create calls SaveChanges; the other writers change
 * tracked entities or add to the context and leave saving to the caller. onBoard seeds preset
 * template trees, and BuildFolderStructure with BuildStructure copies a flat template list into a
 * Folder tree and queues it for insert.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class FolderTemplateRepository : EfRepository<IPracticeDbContext, FolderTemplate>, IFolderTemplateRepository
    {
        public FolderTemplateRepository(IPracticeDbContext context) : base(context)
        {
        }

        public FolderTemplate Create(FolderTemplate folderTemplate)
        {
            // Validation runs before any query, so an empty name or a zero organisation fails
            // without touching the database.
            ValidateEntity(folderTemplate);
            //check if the folder with the same name already exist in the same parentfolder
            var item = Context.FolderTemplate.Where(f => f.OrganisationId == folderTemplate.OrganisationId && f.ParentFolderId == folderTemplate.ParentFolderId 
                && f.FolderTermplateType == folderTemplate.FolderTermplateType && f.Name == folderTemplate.Name).FirstOrDefault();
            // A sibling counts as a duplicate only if organisation, parent, type and name all
            // match. The same name under another parent or type is allowed.
            if (item != null)
            {
                throw new Exception("Folder with same name already exist in the same parent folder");
            }

            // Each other default folder of this organisation and type is loaded and its flag
            // cleared. The single SaveChanges below writes those changes together with the insert.
            // For example, if template 7 is the project default and a new project template arrives
            // flagged, 7 ends up unflagged.
            if (folderTemplate.IsDefaultEmailFolder)
            {
                Context.FolderTemplate.Where(t => t.OrganisationId == folderTemplate.OrganisationId &&
                                                            t.IsDefaultEmailFolder == true && t.FolderTermplateType == folderTemplate.FolderTermplateType).ToList().ForEach(t => t.IsDefaultEmailFolder = false);
            }

            // DbSet.Add returns the entity it was given, so the caller gets the same instance,
            // with its key filled in after the save.
            var createdFolder = Context.FolderTemplate.Add(folderTemplate);
            this.Context.SaveChanges();
            return createdFolder;
        }

        public FolderTemplate Update(FolderTemplate folderTemplate)
        {
            // The stored row is looked up by organisation and id, so an id from another
            // organisation is treated as not found.
            var updatedFolderTemplate = Context.FolderTemplate.FirstOrDefault(a => a.OrganisationId == folderTemplate.OrganisationId && a.Id == folderTemplate.Id);

            //check if the folder with the same name already exist in the same parentfolder
            var item = Context.FolderTemplate.Where(f => f.OrganisationId == folderTemplate.OrganisationId && f.ParentFolderId == folderTemplate.ParentFolderId 
                && f.FolderTermplateType == folderTemplate.FolderTermplateType && f.Name == folderTemplate.Name && f.Id != folderTemplate.Id).FirstOrDefault();
            // The duplicate check excludes the template's own id, so saving it with an unchanged
            // name passes. It runs before the null check, so a missing id can still throw here if
            // a sibling has the name.
            if (item != null)
            {
                throw new Exception("Folder with same name already exist in the same parent folder");
            }

            //update the folder
            if (updatedFolderTemplate != null)
            {
                // Only name, security level and parent are copied. Type and organisation stay as
                // stored, and nothing here is saved; the changes stay tracked until the caller
                // saves.
                updatedFolderTemplate.Name = folderTemplate.Name;
                updatedFolderTemplate.SecurityLevelId = folderTemplate.SecurityLevelId;
                updatedFolderTemplate.ParentFolderId = folderTemplate.ParentFolderId;
            }
            else
            {
                // Returns null when no matching template exists.
                return updatedFolderTemplate;
            }
           
            if (folderTemplate.IsDefaultEmailFolder == false)
            {
                updatedFolderTemplate.IsDefaultEmailFolder = false;
            }
            else
            {
                // Setting the flag clears it on every other template of the same organisation and
                // type, leaving this one as the only default.
                updatedFolderTemplate.IsDefaultEmailFolder = true;
                Context.FolderTemplate.Where(t => t.OrganisationId == folderTemplate.OrganisationId && t.Id != folderTemplate.Id &&
                                                            t.IsDefaultEmailFolder == true && t.FolderTermplateType == folderTemplate.FolderTermplateType).ToList().ForEach(t => t.IsDefaultEmailFolder = false);
            }

            return updatedFolderTemplate;
        }

        public FolderTemplate Delete(long organisationId, long id)
        {
            var updatedFolderTemplate = Context.FolderTemplate.FirstOrDefault(a => a.OrganisationId == organisationId && a.Id == id);
            // The entity is only marked for deletion, and the row goes on the caller's save.
            Context.FolderTemplate.Remove(updatedFolderTemplate);
            return updatedFolderTemplate;
        }

        public FolderTemplate GetbyId(long organisationId, long id)
        {
            return Context.FolderTemplate.Where(f => f.OrganisationId == organisationId && f.Id == id).FirstOrDefault();
        }

        public IList<FolderTemplate> GetAllTemplates(long organisationId, int templateTypeId)
        {
            // Include loads each template's direct SubFolders in the same query. The result is
            // still flat and contains every template of the type, children included.
            return Context.FolderTemplate.Where(x => x.OrganisationId == organisationId && x.FolderTermplateType == templateTypeId).Include(c => c.SubFolders).ToList();
        }

        /// <summary>
        /// Roots are the templates with no parent, and each root's subtree is built by GetChildren.
        /// New Folder objects get name, path, security level and default flag from the template,
        /// plus the project, contact or staff id passed in. Template ids are not copied. For
        /// example, Documentation (id 5, no parent) and Drawings (parent 5) give one root Folder
        /// holding one SubFolder.
        /// </summary>
        public List<Folder> BuildFolderStructure(List<FolderTemplate> folderTemplates, long? projectId, long? contactId, long? staffId)
        {
            return folderTemplates.Where(c => !c.ParentFolderId.HasValue).Select(c => new Folder
            {
                Name = c.Name,
                DisplayPath= c.DisplayPath,
                ProjectId = projectId,
                ContactId = contactId,
                StaffId = staffId,
                OrganisationsId = c.OrganisationId,
                SecurityLevelId = c.SecurityLevelId,
                SubFolders = GetChildren(folderTemplates, c.Id, projectId, contactId, staffId),
                IsDefaultEmailFolder = c.IsDefaultEmailFolder
            }).ToList();
        }

        /// <summary>
        /// Each call scans the whole list for templates whose parent is parentId, then recurses on
        /// each match. A template whose parent id is not in the list is never reached. The
        /// recursion only ends if the parent links form a tree.
        /// </summary>
        private List<Folder> GetChildren(List<FolderTemplate> folderTemplates, long parentId,long? projectId,long? contactId,long? staffId)
        {
            return folderTemplates.Where(c => c.ParentFolderId == parentId).Select(c => new Folder
            {
                Name = c.Name,
                DisplayPath = c.DisplayPath,
                OrganisationsId = c.OrganisationId,
                ProjectId = projectId,
                ContactId = contactId,
                StaffId = staffId,
                SecurityLevelId = c.SecurityLevelId,
                SubFolders = GetChildren(folderTemplates, c.Id, projectId,contactId,staffId),
                IsDefaultEmailFolder = c.IsDefaultEmailFolder
            }).ToList();

        }

        /// <summary>
        /// Passing null for parentFolderId makes the folder a root. This method checks neither name
        /// uniqueness nor the new parent's position, and it does not save.
        /// </summary>
        public FolderTemplate MoveFolder(long organisationId, long id, long? parentFolderId)
        {
            var updatedFolder = Context.FolderTemplate.Where(f => f.OrganisationId == organisationId && f.Id == id).FirstOrDefault();
            if (updatedFolder != null)
            {
                updatedFolder.ParentFolderId = parentFolderId;
            }
            return updatedFolder;
        }

        #region Move Folder Checks

        public IList<FolderTemplate> GetAllSubFolders(long organisationId,long id)
        {
            // Filtering by id yields at most the one template, and Include loads only its direct
            // children, not deeper levels.
            return Context.FolderTemplate.Where(x => x.OrganisationId == organisationId && x.Id == id).Include(c => c.SubFolders).ToList();
        }

        public long ContainedFoldersCount(long organisationId, long id)
        {
            // Counts only direct children of the folder, across all template types.
            return Context.FolderTemplate.Where(o => o.OrganisationId == organisationId && o.ParentFolderId == id).Count();
        }

        public bool IsUniqueName(long organisationId, long id, string name)
        {
            // Uniqueness here spans the whole organisation, regardless of parent or type, and
            // excludes the folder with the given id. This is stricter than the sibling check in
            // Create.
            return Context.FolderTemplate.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Name == name).FirstOrDefault() == null;
        }

        #endregion

        #region Validations

        private void ValidateEntity(FolderTemplate folderTemplate)
        {

            // A name made only of spaces passes this check.
            if (string.IsNullOrEmpty(folderTemplate.Name))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            // An organisation id of zero counts as unset.
            if (folderTemplate.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
        }

        #endregion


        public FolderTemplate UpdateFolderName(long organisationId,long id, string name)
        {
            var updatedFolder = Context.FolderTemplate.Where(f => f.OrganisationId == organisationId && f.Id == id).FirstOrDefault();
            // Returns null when the folder is not in this organisation.
            if (updatedFolder == null)
            {
                return updatedFolder;
            }

            //check if the folder with the same name already exist in the same parentfolder
            var item = Context.FolderTemplate.Where(f => f.OrganisationId == organisationId && f.ParentFolderId == updatedFolder.ParentFolderId
                 && f.Name == name && f.Id != id).FirstOrDefault();
            if (item != null)
            {
                throw new Exception("Folder with same name already exist in the same parent folder");
            }

            if(updatedFolder!=null)
            {
                // Only the tracked entity changes, and the rename is written when the caller
                // saves.
                updatedFolder.Name = name;
            }

            return updatedFolder;
        }


        /// <summary>
        /// Each flag adds one preset template set, all in the given organisation with the same
        /// security level. Only top-level templates go into the list. Their children hang off
        /// SubFolders, and EF adds them with the parent because Add takes the whole reachable
        /// graph. Nothing is saved here.
        /// </summary>
        public void onBoard(long organisationId,long securityLevelId, bool project, bool contact, bool staff)
        {

            TraceLogger.LogTrace("OnBoarding - FolderTemplateRepository.OnBoard - step 1");

            List<FolderTemplate> list = new List<FolderTemplate>();
            if (project)
            {
                list.AddRange(getProjectFolderTemplates(organisationId,securityLevelId));
            }

            if (contact)
            {
                list.AddRange(getContactFolderTemplates(organisationId,  securityLevelId));
            }


            if (staff)
            {
                list.AddRange(getStaffFolderTemplates(organisationId, securityLevelId));
            }


            foreach (var item in list)
            {
               Context.FolderTemplate.Add(item);
            }

            TraceLogger.LogTrace("OnBoarding - FolderTemplateRepository.OnBoard - step 2");

        }


        /// <summary>
        /// Builds five top-level templates of type 1, the type this code uses for project folders.
        /// Documentation holds four children, so nine templates are added in all.
        /// </summary>
        private IList<FolderTemplate> getProjectFolderTemplates(long organisationId, long securityLevelId)
        {
            
            List<FolderTemplate> list = new List<FolderTemplate>();

            list.Add(new FolderTemplate()
            {
                OrganisationId= organisationId,
                Name = Strings.ProjectFolderProposal,
                FolderTermplateType = 1,
                SecurityLevelId =securityLevelId
            });

            // The Emails folder is the only preset in any of the three sets flagged as default
            // email folder.
            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderEmails,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,
                IsDefaultEmailFolder =true

            });

          
          // The children get no ParentFolderId here. It comes from the SubFolders link once EF
          // saves the parent and child rows.
          var parentFolder=  new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderDocumentation,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,
            };

            List<FolderTemplate> subFolders = new List<FolderTemplate>();
            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderDocumentationDrawings,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderDocumentationSpecifications,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderDocumentationSitePhotos,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderDocumentationCertificates,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });

            parentFolder.SubFolders = subFolders;
            list.Add(parentFolder);


            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderSubContractors,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });


            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ProjectFolderReports,
                FolderTermplateType = 1,
                SecurityLevelId = securityLevelId,

            });


            return list;

        }

        /// <summary>
        /// Contact presets use type 4: three top-level templates, with Communications holding three
        /// children, and none flagged as default email folder.
        /// </summary>
        private IList<FolderTemplate> getContactFolderTemplates(long organisationId, long securityLevelId)
        {
            List<FolderTemplate> list = new List<FolderTemplate>();

            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderEmails,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,

            });


            var parentFolder = new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderCommunications,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,
            };

            List<FolderTemplate> subFolders = new List<FolderTemplate>();
            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderCommunicationsBills,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderCommunicationsStatements,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderCommunicationsContracts,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,

            });

            parentFolder.SubFolders = subFolders;
            list.Add(parentFolder);

            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.ContactFolderReports,
                FolderTermplateType = 4,
                SecurityLevelId = securityLevelId,

            });

            return list;

        }


        /// <summary>
        /// Staff presets use type 2, laid out like the contact set: Emails, Communications with
        /// three children, and Reports.
        /// </summary>
        private IList<FolderTemplate> getStaffFolderTemplates(long organisationId,long securityLevelId)
        {
            List<FolderTemplate> list = new List<FolderTemplate>();

            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderEmails,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,

            });


            var parentFolder = new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderCommunications,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,
            };

            List<FolderTemplate> subFolders = new List<FolderTemplate>();
            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderCommunicationsHR,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderCommunicationsForms,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,

            });

            subFolders.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderCommunicationsExpenses,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,

            });

            parentFolder.SubFolders = subFolders;
            list.Add(parentFolder);

            list.Add(new FolderTemplate()
            {
                OrganisationId = organisationId,
                Name = Strings.StaffFolderReports,
                FolderTermplateType = 2,
                SecurityLevelId = securityLevelId,

            });

            return list;

        }

        /// <summary>
        /// Each root Folder is added with its SubFolders graph, such as the output of
        /// BuildFolderStructure. Nothing is saved until the caller calls SaveChanges.
        /// </summary>
        public void BuildStructure(List<Folder> folders)
        {
            foreach (var item in folders)
            {
                Context.Folder.Add(item);
            }
        }
       

    }
}
