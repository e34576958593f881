/*
 * Manages contact statuses within one organisation through the ContactStatus repository of a
 * database unit of work. Reads are passed straight to the repository. Create and Update first
 * check for a name, an organisation and a name unique in that organisation, and only then write
 * and call SaveChanges. Delete refuses a status that is still in use. Every rejection is a plain
 * Exception carrying a localised message.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    public class ContactStatusService : IContactStatusService
    {
        /// <summary>
        /// Gives access to the ContactStatus repository and to SaveChanges, so every write in this
        /// class is committed through the same object.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public ContactStatusService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public Infrastructure.Abstract.IPagingList<ContactStatus> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _unitOfWork.ContactStatus.GetPaged(organisationId, criteria);
        }

        public IList<ContactStatus> GetAll(long organisationId)
        {
            return _unitOfWork.ContactStatus.GetAll(organisationId);
        }

        public ContactStatus Get(long organisationId, long id)
        {
            return _unitOfWork.ContactStatus.GetById(organisationId, id);
        }

        public ContactStatus Create(ContactStatus contactStatus)
        {
            // The checks run in order and the first one to fail throws, so an empty name is
            // reported even when the organisation is also missing; a null Name fails here too.
            if (string.IsNullOrEmpty(contactStatus.Name))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            // An OrganisationId of 0 counts as unset.
            if (contactStatus.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Create passes 0 as the id to exclude, while Update passes the record's own Id.
            if (!_unitOfWork.ContactStatus.IsUniqueName(contactStatus.OrganisationId, 0, contactStatus.Name))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }

            ContactStatus contactStatusCreated = _unitOfWork.ContactStatus.Create(contactStatus);
            // If SaveChanges throws, the exception propagates and no created status is returned.
            _unitOfWork.SaveChanges();

            return contactStatusCreated;
        }

        public ContactStatus Update(ContactStatus contactStatus)
        {
            if (string.IsNullOrEmpty(contactStatus.Name))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            if (contactStatus.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Same three checks as Create, but the uniqueness check receives contactStatus.Id
            // instead of 0.
            if (!_unitOfWork.ContactStatus.IsUniqueName(contactStatus.OrganisationId, contactStatus.Id, contactStatus.Name))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Name));
            }

            ContactStatus contactStatusUpdated = _unitOfWork.ContactStatus.Update(contactStatus);
            _unitOfWork.SaveChanges();

            return contactStatusUpdated;
        }

        public void Delete(long organisationId, long id)
        {
            // The status is read before the usage check because its Name goes into the refusal
            // message.
            ContactStatus contactStatus = _unitOfWork.ContactStatus.GetById(organisationId, id);

            // A status that IsUsed reports as attached to contacts is never deleted; the exception
            // stops the method before Delete and SaveChanges.
            if (_unitOfWork.ContactStatus.IsUsed(organisationId, id))
            {
                throw new Exception(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contactStatus.Name, Strings.Contacts));
            }

            _unitOfWork.ContactStatus.Delete(organisationId, id);
            _unitOfWork.SaveChanges();
        }
    }
}
