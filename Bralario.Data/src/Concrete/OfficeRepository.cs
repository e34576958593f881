/*
 * Manages an organisation's offices in the practice context: creation, lookup, paging, updates and
 * the default office flag. SetNonDefaultOffices clears the flag on every other office in the
 * organisation, which leaves the chosen office as the only one that can still be flagged.
 * OnBoardingDefaultOffice builds a first office for an organisation from its details and its
 * default numbering rules. Nothing here saves the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    using Office = Bralario.Models.Office;

    public class OfficeRepository : EfRepository<IPracticeDbContext, Office>, IOfficeRepository
    {
        private readonly IPracticeDbContext _db;
        private readonly IDatabaseUnitOfWork _databaseUnitOfWork;
        private readonly IPracticeBlobContext _blobs;

        public OfficeRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork, IPracticeBlobContext blobs) : base(context)
        {
            _db = context;
            _databaseUnitOfWork = databaseUnitOfWork;
            _blobs = blobs;
        }

        public Office Create(Office office)
        {
            // An office is only added under an organisation that exists; otherwise an
            // ArgumentOutOfRangeException is thrown.
            var organisation = Context.Organisations.SingleOrDefault(x => x.Id == office.OrganisationId);
            if (organisation == null)
            {
                throw new ArgumentOutOfRangeException("entry.OrganisationId");
            }

            return Context.Offices.Add(office);
        }

        public bool ValidateOfficeNameUnique(Office office)
        {
            // Returns true when an office with this name already exists in the organisation, so
            // true means the name is taken. A stored office matches itself, because its own id is
            // not excluded.
            return _db.Offices.Any(x => x.OrganisationId == office.OrganisationId && x.Name == office.Name);
        }

        public Office GetOffice(long organisationId, long id)
        {
            return _db.Offices.Where(p => p.Id == id && p.OrganisationId == organisationId).FirstOrDefault();
        }

        public Office GetDefaultOffice(long organisationId)
        {
            // Gives null when no office is flagged default, and one of them if several are.
            return _db.Offices.Where(x => x.OrganisationId == organisationId && x.IsDefault).FirstOrDefault();
        }

        public IList<Office> GetOffices(long organisationId)
        {
            return _db.Offices.Where(x => x.OrganisationId == organisationId).OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Only clears the flag on the other offices; it does not set it on defaultOfficeId. The
        /// entities are changed in memory and are written only when the context is saved.
        /// </summary>
        public void SetNonDefaultOffices(long defaultOfficeId, long organisationId)
        {
            //iterate through all the other offices in the organisation that aren't the default office
            foreach (var entry in _db.Offices.Where(x => x.OrganisationId == organisationId && x.Id != defaultOfficeId))
            {
                entry.IsDefault = false;
            }
        }

        public IPagingList<Office> GetPagedOffices(FilterCriteria criteria, long organisationId)
        {
            var query = _db.Offices.Where(p => p.OrganisationId == organisationId);
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // The search text is matched as a substring of the name or the email.
                query = query.Where(x => x.Name.Contains(criteria.Search) || x.Email.Contains(criteria.Search));
            }
            if (criteria.ActiveId.HasValue)
            {
                // ActiveId 0 gives archived offices, 1 gives active ones, and 2, any other value
                // or null keeps all of them.
                switch (criteria.ActiveId.Value)
                {
                    case 0:
                        query = query.Where(x => !x.IsActive); // is archived
                        break;
                    case 1:
                        query = query.Where(x => x.IsActive); // is active
                        break;
                    default: // 2: all
                        break;
                }
            }
            // The list is sorted by name before paging, so page boundaries follow name order.
            query = query.OrderBy(x => x.Name);
            return query.ToPagingList(criteria, true);
        }

        public Office Update(long id, Action<Office> onUpdate)
        {
            // The office is found by id alone, without an organisation check; if no office has
            // this id, onUpdate receives null.
            Office office = _db.Offices.Where(x => x.Id == id).FirstOrDefault();

            onUpdate(office);

            return office;
        }

        public bool HasNoDefaultOffice(long organisationId)
        {
            // True when no office in the organisation is flagged default, including when the
            // organisation has no offices at all.
            return !_db.Offices.Any(x => x.OrganisationId == organisationId && x.IsDefault);
        }

        /// <summary>
        /// Builds an active default office from the organisation's details without adding it to the
        /// context. The Project, Invoice, Credit and PurchaseOrder default numbering rules must
        /// already exist for this organisation, because their Id is read straight away.
        /// </summary>
        public Office OnBoardingDefaultOffice(Organisation organisation)
        {
            var office = new Office { OrganisationId = organisation.Id };
            office.IsActive = true;
            office.IsDefault = true;
            office.Name = organisation.Name;
            office.ABN = organisation.ABN;
            office.ACN = organisation.ACN;
            // Only the address id is copied, so the office refers to the same address row as the
            // organisation.
            office.AddressId = organisation.AddressId;
            office.Email = organisation.Email;
            office.Phones = organisation.Phones;
            office.Website = organisation.Website;
            Numbering projectNumber = _databaseUnitOfWork.Numberings.GetDefaultRule(organisation.Id, "Project");
            Numbering invoiceNumber = _databaseUnitOfWork.Numberings.GetDefaultRule(organisation.Id, "Invoice");
            Numbering creditNumber = _databaseUnitOfWork.Numberings.GetDefaultRule(organisation.Id, "Credit");
            office.ProjectNumberingId = projectNumber.Id;
            office.InvoiceNumberingId = invoiceNumber.Id;
            office.CreditNumberingId = creditNumber.Id;
            office.PurchaseOrderNumberingId = _databaseUnitOfWork.Numberings.GetDefaultRule(organisation.Id, "PurchaseOrder").Id;
            return office;
        }
    }
}
