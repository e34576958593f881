/*
 * Creates, updates and reads offices through the database unit of work, keeping one office per
 * organisation marked as default. A new office is validated and saved, and if it is default the
 * other offices are then set to non-default. An update writes the fields first, then handles
 * default changes and saves inside a database transaction, rolling back on any error. Reads pass
 * through to the repositories, and a staff member's default office falls back to the
 * organisation's.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using L10n=Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class OfficeService : IOfficeService
    {
        private IDatabaseUnitOfWork _db;
        private readonly IOrganisationsService organisationService;

        public OfficeService(IDatabaseUnitOfWork db, IOrganisationsService organisationService)
        {
            _db = db;
            this.organisationService = organisationService;
        }

        public Office CreateOffice(Office office)
        {
            //Validate office name is unique
            if (ValidateOfficeNameUnique(office))
            {
                // A true result from ValidateOfficeNameUnique means the name is already taken,
                // which is why it throws.
                throw new ValidationException(L10n.Strings.OfficeNameShouldBeUnique.FormatString(office.Name));
            }

            //Validate numbering lists entered
            if (office.ProjectNumberingId == 0)
            {
                // A numbering id of zero means none was chosen. The three are checked in turn, and
                // the first missing one is reported.
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString("Project number"));
            }
            if (office.InvoiceNumberingId == 0)
            {
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString("Invoice number"));
            }
            if (office.CreditNumberingId == 0)
            {
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString("Credit number"));
            }

            var createdOffice = _db.Offices.Create(office);
            // Saving first gives the new office its id, which SetNonDefaultOffices needs in order
            // to skip it when clearing the flag on the rest. The second save stores that change
            // separately.
            _db.SaveChanges();
            if (createdOffice.IsDefault)
            {
                _db.Offices.SetNonDefaultOffices(createdOffice.Id, createdOffice.OrganisationId);
                _db.SaveChanges();
            }
            return createdOffice;
        }

        public Office UpdateOffice(Office office)
        {
            // The callback copies these fields onto the stored office, so both office.Address and
            // the stored Address must be non-null. Unlike CreateOffice, no name or numbering
            // checks run here.
            var updatedOffice = _db.Offices.Update(office.Id, (o) =>
            {
                o.Name = office.Name;
                o.Comment = office.Comment;
                o.ABN = office.ABN;
                o.ACN = office.ACN;
                o.Address.Address1 = office.Address.Address1;
                o.Address.Address2 = office.Address.Address2;
                o.Address.State = office.Address.State;
                o.Address.Country = office.Address.Country;
                o.Address.ZipCode = office.Address.ZipCode;
                o.Address.Town = office.Address.Town;
                o.Website = office.Website;
                o.Email = office.Email;
                office.Phones.CopyPropertiesTo(o.Phones);
                o.Address.Latitude = office.Address.Latitude;
                o.Address.Longitude = office.Address.Longitude;
                o.ProjectNumberingId = office.ProjectNumberingId;
                o.InvoiceNumberingId = office.InvoiceNumberingId;
                o.CreditNumberingId = office.CreditNumberingId;
                o.IsDefault = office.IsDefault;
            });
            // The transaction starts after the callback has changed the tracked entity. The
            // SaveChanges inside it therefore stores the field edits and the default handling
            // together, or neither.
            using (var dbContextTransaction = _db.Database.BeginTransaction())
            {
                try
                {
                    if (office.IsDefault)
                    {
                        _db.Offices.SetNonDefaultOffices(office.Id, office.OrganisationId);
                        // The organisation service call sits inside the try, so an exception from
                        // it also triggers the rollback.
                        organisationService.UpdateWithOfficeDetails(office.OrganisationId, office);
                    }
                    else
                    {
                        var defaultOffice = _db.Offices.GetDefaultOffice(office.OrganisationId);
                        // If the office GetDefaultOffice returns is this one and the request
                        // clears its flag, the update is refused. The rollback then keeps the
                        // field edits from being saved by this call.
                        if (defaultOffice != null && defaultOffice.Id == office.Id)
                            throw new Exception("One of the offices is required to be the default");
                    }

                    _db.SaveChanges();
                    dbContextTransaction.Commit();
                }
                catch (Exception e)
                {
                    // The transaction is rolled back before the exception is rethrown to the
                    // caller.
                    dbContextTransaction.Rollback();
                    throw e;
                }
            }


            return updatedOffice;
        }


        /// <summary>
        /// Return the default office for organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public Office GetDefaultOffice(long organisationId)
        {
            return _db.Offices.GetDefaultOffice(organisationId);
        }

        /// <summary>
        /// Return the default office for staff member
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="contactId"></param>
        /// <returns></returns>
        public Office GetDefaultStaffOffice(long organisationId, long contactId)
        {
            //Attempt to get the default office for the staff member
            var office = _db.StaffOffices.GetDefaultOffice(contactId);
            if (office == null)
            {
                //Otherwise default to the default office for the organisation
                office = GetDefaultOffice(organisationId);
            }

            return office;
        }

        /// <summary>
        /// Get all the offices for a particular staff member
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="contactId"></param>
        /// <returns></returns>
        public IList<Office> GetStaffOffices(long organisationId, long contactId)
        {
            return _db.StaffOffices.GetOffices(organisationId, contactId);
        }

        /// <summary>
        /// Return all offices for an organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public IList<Office> GetOffices(long organisationId)
        {
            return _db.Offices.GetOffices(organisationId);
        }

        public IPagingList<Office> GetPagedOffices(long organisationId, FilterCriteria criteria)
        {
            // The criteria and organisation id are passed in the repository's order, which is the
            // reverse of this method's.
            return _db.Offices.GetPagedOffices(criteria, organisationId);
        }

        /// <summary>
        /// Return the office specified
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Office GetById(long organisationId, long id)
        {
            return _db.Offices.GetOffice(organisationId, id);
        }

        /// <summary>
        /// Returns true when the name is not unique, as CreateOffice uses it.
        /// </summary>
        private bool ValidateOfficeNameUnique(Office office)
        {
            return _db.Offices.ValidateOfficeNameUnique(office);
        }

    }
}
