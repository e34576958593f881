/*
 * Wraps the unit of work's project-type repository with validation and persistence for one
 * organisation at a time. Create and Update run Validate before writing and then call SaveChanges
 * on the same unit of work, so nothing is written when a rule fails. Reads for a list, a single
 * item or a page pass straight through to the repository. Delete refuses types that are in use.
 * RestoreDefault goes through Update, so the same validation applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;


namespace Bralario.Business.Practice.Concrete
{
    public class ProjectTypesService : IProjectTypesService
    {
        private IDatabaseUnitOfWork _db = null;

        public ProjectTypesService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Throws on the first failed rule, so the caller only ever sees one message; the order is
        /// organisation, name, code uniqueness, name uniqueness, then SameNameExist.
        /// </summary>
        private void Validate(ProjectType item)
        {
            // An organisation id of zero counts as missing.
            if (item.OrganisationId == 0)
                throw new ValidationException(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            if (String.IsNullOrEmpty(item.Name))
                throw new ValidationException(String.Format(Strings.XYZIsRequired, Strings.Name));

            if (!_db.ProjectTypes.IsUniqueCode(item.OrganisationId, item.Id, item.Code))
                throw new ValidationException(String.Format(Strings.XYZAlreadyExists, Strings.Code));


            if (!_db.ProjectTypes.IsUniqueName(item.OrganisationId, item.Id, item.Name))
                throw new ValidationException(String.Format(Strings.XYZAlreadyExists, Strings.Name));

            if (_db.ProjectTypes.SameNameExist(item))
                throw new ValidationException(String.Format(Strings.XYZAlreadyExists, item.Name));
        }

        public IList<ProjectType> GetAll(long organisationId)
        {
            return _db.ProjectTypes.GetAll(organisationId);
        }

        public ProjectType GetById(long organisationId, long id)
        {
            return _db.ProjectTypes.GetById(organisationId, id);
        }

        public void Create(ProjectType projectType)
        {
            Validate(projectType);
            _db.ProjectTypes.Create(projectType);
            // Commits the pending create; it is reached only after Validate passes.
            _db.SaveChanges();
        }

        public void Update(ProjectType projectType)
        {
            Validate(projectType);
            _db.ProjectTypes.Update(projectType);
            _db.SaveChanges();
        }

        public void Delete(long organisationId , long id)
        {
            // Throws a plain Exception rather than a ValidationException, so handlers that catch
            // only validation errors will not catch it.
            if (_db.ProjectTypes.IsUsed(organisationId, id))
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.ProjectType));

            _db.ProjectTypes.Delete(organisationId ,id);
            _db.SaveChanges();
        }

        public IPagingList<ProjectType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.ProjectTypes.GetPaged(organisationId,criteria);
        }


        public void RestoreDefault(long organisationId)
        {
            // When a default already exists, nothing changes.
            var hasDefault= _db.ProjectTypes.GetDefaultNoTracking(organisationId);

            if (hasDefault == null)
            {
                var projectTypeToUpdate = _db.ProjectTypes.GetFirstActive(organisationId);

                if (projectTypeToUpdate != null)
                {
                    TraceLogger.LogTrace($"ProjectTypes - Service.RestoreDefault - step 1");

                    projectTypeToUpdate.IsDefault = true;
                    // Update re-runs Validate, so if the first active type fails any rule, an
                    // exception is thrown and no default is set.
                    Update(projectTypeToUpdate);

                    TraceLogger.LogTrace($"ProjectTypes - Service.RestoreDefault - step 2: orgId:[{organisationId}] projectTypeId:[{projectTypeToUpdate.Id}]");
                }
            }
        }
    }
}
