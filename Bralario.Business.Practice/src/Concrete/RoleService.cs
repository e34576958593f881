/*
 * Role management for an organisation, passing reads straight to the unit of work's role
 * repository and guarding writes. Create, Update and Delete first run their checks in order and
 * throw an Exception with a localised message at the first one that fails. Only when every check
 * passes do they call the repository and then SaveChanges, so a rejected request commits nothing.
 */
using System;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class RoleService : IRoleService
    {
        /// <summary>
        /// Every query, change and commit in this class goes through this one unit of work.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public RoleService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public IPagingList<Role> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _unitOfWork.Roles.GetPaged(organisationId, criteria);
        }

        public IList<Role> GetAll(long organisationId)
        {
            return _unitOfWork.Roles.GetAll(organisationId);
        }

        public IList<Role> GetActive(long organisationId)
        {
            // Unlike the other list methods, this one loads every role of the organisation and
            // then filters and sorts in memory, keeping active roles ordered by name.
            return _unitOfWork.Roles.GetAll(organisationId).Where(r => r.IsActive).OrderBy(r => r.Name).ToList();
        }

        public IList<ListItem> GetActiveItems(long organisationId)
        {
            return _unitOfWork.Roles.GetActiveItems(organisationId);
        }

        public IList<ListItem> GetActiveContactItems(long organisationId)
        {
            return _unitOfWork.Roles.GetActiveContactItems(organisationId);
        }

        public IList<ListItem> GetActiveStaffItems(long organisationId)
        {
            return _unitOfWork.Roles.GetActiveStaffItems(organisationId);
        }

        public Role Get(long organisationId, long id)
        {
            return _unitOfWork.Roles.GetById(organisationId, id);
        }

        public Role FindByName(long organisationId, String name)
        {
            return _unitOfWork.Roles.GetByName(organisationId, name);
        }

        public Role Update(Role category)
        {
            if (String.IsNullOrEmpty(category.Name))
            {
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Name));
            }
            if (category.OrganisationId == 0)
            {
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
            // The role's own Id goes to IsUnique so a role keeps its own name on update, while
            // Create passes 0 here.
            if (!_unitOfWork.Roles.IsUnique(category.OrganisationId, category.Id, category.Name))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Name));
            }
            // Clearing IsDefault or deactivating is refused when the repository reports this role
            // as the organisation's last active one; the same IsLastActive call also guards the
            // staff default below.
            if ((!category.IsDefault || !category.IsActive) && _unitOfWork.Roles.IsLastActive(category.OrganisationId, category.Id))
            {
                throw new Exception(Strings.UpdateNotAllowedThereMustBeOneDefault);
            }
            if ((!category.IsStaffDefault || !category.IsActive) && _unitOfWork.Roles.IsLastActive(category.OrganisationId, category.Id))
            {
                throw new Exception(Strings.UpdateNotAllowedThereMustBeOneStaffDefault);
            }
            // A role must be at least a staff role or a contact role; both flags false is
            // rejected.
            if(!category.IsStaff && !category.IsContact)
            {
                throw new Exception(Strings.IsStaffOrIsContactMustBeSelected);
            }

            var result = _unitOfWork.Roles.Update(category);

            // Changes are committed only after the repository call returns, and the repository's
            // result is what the caller gets back.
            _unitOfWork.SaveChanges();

            return result;
        }

        public Role Create(Role category)
        {

            if (String.IsNullOrEmpty(category.Name))
            {
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Name));
            }
            if (category.OrganisationId == 0)
            {
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
            if (!_unitOfWork.Roles.IsUnique(category.OrganisationId, 0, category.Name))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Name));
            }
            if (!category.IsStaff && !category.IsContact)
            {
                throw new Exception(Strings.IsStaffOrIsContactMustBeSelected);
            }

            var result = _unitOfWork.Roles.Create(category);

            _unitOfWork.SaveChanges();

            return result;
        }

        public void Delete(long organisationId, long id)
        {
            // The checks run in order: a role still in use is refused first, then one reported as
            // the organisation's last active role.
            if (_unitOfWork.Roles.IsUsed(organisationId, id))
            {
                throw new Exception(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsedOnAAABC, Strings.Role, Strings.Contact));
            }
            if (_unitOfWork.Roles.IsLastActive(organisationId, id))
            {
                throw new Exception(Strings.DeleteNotAllowedThereMustBeOneRecord);
            }

            // Delete takes only the id, so the role must first be found within the organisation.
            if (_unitOfWork.Roles.GetById(organisationId, id) == null)
            {
                // An id not found in this organisation ends the call quietly, with no exception
                // and no SaveChanges.
                return;
            }
            _unitOfWork.Roles.Delete(id);

            _unitOfWork.SaveChanges();
        }

        public Role GetContactDefault(long organisationId)
        {
            // Both default lookups pass straight to the repository, which decides how the default
            // role is chosen.
            return _unitOfWork.Roles.GetContactDefault(organisationId);
        }

        public Role GetStaffDefault(long organisationId)
        {
            return _unitOfWork.Roles.GetStaffDefault(organisationId);
        }
    }
}
