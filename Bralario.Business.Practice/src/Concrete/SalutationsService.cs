/*
 * Provides create, read, update and delete for an organisation's salutations by passing calls to
 * the Salutations repository on the shared database unit of work. Create and Update check the
 * name, the organisation and name uniqueness before they write. Every write calls SaveChanges on
 * the same unit of work. A salutation that is still in use is deactivated rather than removed, and
 * the caller is told so through an exception.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class SalutationsService : ISalutationsService
    {
        /// <summary>
        /// Gives access to both the Salutations repository and SaveChanges, so every write goes
        /// through this one unit of work.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public SalutationsService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public System.Collections.Generic.IList<Salutation> GetAll(long organisationId)
        {
            return _unitOfWork.Salutations.GetAll(organisationId);
        }

        public Salutation CreateIfNew(long organisationId, string salutation)
        {
            // Looks the salutation up by name within the organisation, so calling this twice with
            // the same name gives back the stored row rather than a second one.
            var c = _unitOfWork.Salutations.Find(organisationId, salutation);
            if (c == null)
            {
                // A new salutation is always created active, so it also appears in GetActiveItems.
                c = _unitOfWork.Salutations.Create(new Salutation { OrganisationId = organisationId, Name = salutation, IsActive=true });
                _unitOfWork.SaveChanges();
            }
            return c;
        }

        public IPagingList<Salutation> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _unitOfWork.Salutations.GetPaged(organisationId, criteria);
        }

        public System.Collections.Generic.IList<ListItem> GetActiveItems(long organisationId)
        {
            // Uses GetAll and keeps only the active salutations the repository returns, sorted by
            // name.
            var result = _unitOfWork.Salutations.GetAll(organisationId).Where(s => s.IsActive == true)
                .Select(s => new ListItem { Value = s.Id, Text = s.Name }).OrderBy(s => s.Text);
            // ToList runs the filter, projection and sort at once and hands back a list rather
            // than a deferred query.
            return result.ToList();
        }
        
        public Salutation Get(long organisationId, long id)
        {
            return _unitOfWork.Salutations.GetById(organisationId, id);
        }

        public Salutation FindByName(long organisationId, string name)
        {
            return _unitOfWork.Salutations.Find(organisationId, name);
        }

        public Salutation Update(Salutation salutation)
        {
            // The checks run in this order: name, then organisation, then uniqueness. The first
            // one that fails throws, so nothing is written.
            if (string.IsNullOrEmpty(salutation.Name))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            // An OrganisationId of 0 counts as no organisation.
            if (salutation.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Passes the salutation's own Id to IsUnique, where Create passes 0.
            if (!_unitOfWork.Salutations.IsUnique(salutation.OrganisationId, salutation.Id, salutation.Name))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }
            // The repository update is only persisted by the SaveChanges call that follows.
            var result = _unitOfWork.Salutations.Update(salutation);
            _unitOfWork.SaveChanges();
            return result;
        }

        public Salutation Create(Salutation salutation)
        {
            if (string.IsNullOrEmpty(salutation.Name))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            if (salutation.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            if (!_unitOfWork.Salutations.IsUnique(salutation.OrganisationId, 0, salutation.Name))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }
            var result = _unitOfWork.Salutations.Create(salutation);
            _unitOfWork.SaveChanges();
            return result;
        }

        /// <summary>
        /// If the salutation is in use, it is deactivated and saved, and the method then throws. So
        /// the caller gets an exception even though a change has already been committed. Otherwise
        /// the row is deleted.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            if (_unitOfWork.Salutations.IsUsed(organisationId, id))
            {
                var c = _unitOfWork.Salutations.GetById(organisationId, id);
                c.IsActive = false;
                _unitOfWork.Salutations.Update(c);
                _unitOfWork.SaveChanges();

                // The message combines two formatted strings: that the salutation cannot be
                // deleted because a contact uses it, and that it has now been set to not active.
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsedOnAAABC,c.Name, Strings.Contact) +". "+string.Format(Strings.XYZWasUpdatedToBe,c.Name) +" "+ Strings.NotActive);
            }
            // The delete is done by id alone; the organisation was only used for the IsUsed check
            // above.
            _unitOfWork.Salutations.Delete(id);
            _unitOfWork.SaveChanges();
        }
    }
}
