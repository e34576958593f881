/*
 * Manages cost centres for one organisation through the database unit of work. Create and Update
 * run the shared Validate step before writing, then commit with SaveChanges. Delete first loads
 * the record and refuses while it is still in use. The read methods pass straight through to the
 * CostCentres repository with no checks of their own. Every repository call is keyed by
 * organisation id, so lookups and uniqueness are scoped per organisation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Bralario.Business.Common.Abstract;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class CostCentreService : ICostCentreService
    { 
        private INotificationService _notificationService;
        private readonly IDatabaseUnitOfWork _db;
        public CostCentreService(INotificationService notificationService, IDatabaseUnitOfWork db)
        {
            _notificationService = notificationService;
            _db = db;
        }        

        public CostCentre Create(CostCentre costCentre)
        {
            // Validate throws a ValidationException before anything is written, so an invalid cost
            // centre never reaches the repository or SaveChanges.
            Validate(costCentre);            

            var newCostCentre= _db.CostCentres.Create(costCentre);            
            _db.SaveChanges();            

            return newCostCentre;
        }


        public CostCentre Update(CostCentre costCentre)
        {
            Validate(costCentre);
                        
            var updatedCostCentre = _db.CostCentres.Update(costCentre);
            _db.SaveChanges();

            return updatedCostCentre;
        }

        public void Delete(long organisationId,long id)
        {
            // The record is loaded first so that a missing id fails with RecordNotFound, and so
            // that the in-use check and the error message can use the stored OrganisationId and
            // Name.
            var costCentre = _db.CostCentres.GetbyId(organisationId, id);
            if (costCentre == null)
            {
                throw new Exception(L10n.Strings.RecordNotFound);
            }            
            

            //check if data is linked.
            if (_db.CostCentres.IsUsed(costCentre.OrganisationId, id))
            {                
                // IsUsed is asked with the stored record's OrganisationId. When it reports a link,
                // deletion stops with a message naming this cost centre and Strings.ProjectSatges.
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, costCentre.Name, Strings.ProjectSatges));
            }            

            _db.CostCentres.Delete(organisationId,id);
            _db.SaveChanges();                         
            
        }

        public CostCentre GetbyId(long organisationId,long id)
        {
            return _db.CostCentres.GetbyId(organisationId,id);
        }

        public IList<CostCentre> GetAll(long organisationId, FilterCriteria criteria)
        {
            return _db.CostCentres.GetAll(organisationId, criteria);
        }

        public IPagingList<CostCentre> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.CostCentres.GetPaged(organisationId, criteria);
        }

        public CostCentre GetDefault(long organisationId)
        {
            return _db.CostCentres.GetDefault(organisationId);
        }
        /// <summary>
        /// Checks run in a fixed order: required Code, required Name, non-zero OrganisationId, then
        /// code uniqueness and name uniqueness. The first failure throws, so the caller only ever
        /// sees one message. An empty string counts as missing, but text made only of spaces passes
        /// these checks.
        /// </summary>
        private void Validate(CostCentre costCentre)
        {
            if (string.IsNullOrEmpty(costCentre.Code))
            {

                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Code));
            }
            if (string.IsNullOrEmpty(costCentre.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Name));
            }
            if (costCentre.OrganisationId==0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
            // The uniqueness queries receive the organisation, the entity's own Id and the value
            // being tested.
            if (!_db.CostCentres.IsUniqueCode(costCentre.OrganisationId, costCentre.Id, costCentre.Code))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Code));
            }

            if (!_db.CostCentres.IsUniqueName(costCentre.OrganisationId, costCentre.Id, costCentre.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Name));
            }
        }
    }
}
