/*
 * Manages disciplines per organisation through the database unit of work. Create and Update
 * validate, write, then call SaveChanges; Delete loads the record and checks whether it is in use
 * first. Create, Update and GetById are explicit interface implementations, so they can only be
 * called through an IDisciplineService reference. The other members are public on the class.
 */
using System;
using System.Collections.Generic;
using System.Web;

using System.ComponentModel.DataAnnotations;

using Bralario.Infrastructure.Abstract;

using Bralario.Infrastructure.Concrete;
using Bralario.Business.Common.Abstract;
using Bralario.L10n;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class DisciplineService : IDisciplineService
    {
        private INotificationService _notificationService;
		private readonly IDatabaseUnitOfWork _db;
        public DisciplineService(IDatabaseUnitOfWork db, INotificationService notificationService)
        {
            _db = db;            
            _notificationService = notificationService;
        }

        /// <summary>
        /// Here the organisation id is tested before Code and Name, and only the first failing rule
        /// is reported. Empty strings count as missing. The uniqueness queries are scoped by
        /// organisation and also receive the discipline's own Id.
        /// </summary>
        private void Validate(Discipline discipline)
        {
            if (discipline.OrganisationId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
            if (string.IsNullOrEmpty(discipline.Code))
            {

                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Code));
            }
            if (string.IsNullOrEmpty(discipline.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Name));
            }
            if (!_db.Disciplines.IsUniqueCode(discipline.OrganisationId, discipline.Id, discipline.Code))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Code));
            }

            if (!_db.Disciplines.IsUniqueName(discipline.OrganisationId, discipline.Id, discipline.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Name));
            }
        }
        public Discipline GetDefault(long organisationId)
        {
            return _db.Disciplines.GetDefault(organisationId);
        }

        Discipline IDisciplineService.Create(Discipline discipline)
        {
            // A failed validation throws before the repository is touched, so nothing is created
            // or saved.
            Validate(discipline);

            var newdiscipline = _db.Disciplines.Create(discipline);
            _db.SaveChanges();

            return newdiscipline;
        }

        Discipline IDisciplineService.Update(Discipline discipline)
        {
            Validate(discipline);

            var updateddiscipline = _db.Disciplines.Update(discipline);
            _db.SaveChanges();

            return updateddiscipline;
        }

        public void Delete(long organisationId, long id)
        {
            // Loading first turns a missing id into a RecordNotFound exception and supplies the
            // Name used in the in-use message.
            var discipline = _db.Disciplines.GetById(organisationId, id);
            if (discipline == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            //check if data is linked.
            if ( _db.Disciplines.IsUsed(discipline.OrganisationId,id))
            {
                // Deletion is refused while IsUsed reports links; the message names this
                // discipline and Strings.Stages.
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, discipline.Name,Strings.Stages));
            }

            _db.Disciplines.Delete(organisationId,id);
            _db.SaveChanges();
        }

        /// <summary>
        /// This is a plain lookup with no existence check, so callers must handle whatever the
        /// repository returns for an unknown id.
        /// </summary>
        Discipline IDisciplineService.GetById(long organisationId,long id)
        {
            return _db.Disciplines.GetById(organisationId,id);
        }

        public IList<Discipline> GetAll(long organisationId, FilterCriteria criteria)
        {
            return _db.Disciplines.GetAll(organisationId,criteria);
        }

        public IPagingList<Discipline> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.Disciplines.GetPaged(organisationId, criteria);
        }
    }
}
