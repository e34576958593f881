/*
 * Reads the offices that a staff contact is linked to through StaffOffice link rows, and removes
 * such links, using the practice context. Each office lookup goes from a link's OfficeId into the
 * Offices set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    using Office = Bralario.Models.Office;

    public class StaffOfficeRepository : EfRepository<IPracticeDbContext, StaffOffice>, IStaffOfficeRepository
    {
        private readonly IPracticeDbContext _db;
        private readonly IDatabaseUnitOfWork _databaseUnitOfWork;
        private readonly IPracticeBlobContext _blobs;

        public StaffOfficeRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork, IPracticeBlobContext blobs) : base(context)
        {
            _db = context;
            _databaseUnitOfWork = databaseUnitOfWork;
            _blobs = blobs;
        }

        public Office GetDefaultOffice(long contactId)
        {
            // Runs two queries: the contact's link flagged default, then that link's office. It
            // gives null when no link is flagged, and FirstOrDefault picks one if several are. The
            // lookup is not scoped by organisation.
            var result = _db.StaffOffices.FirstOrDefault(x => x.ContactId == contactId && x.IsDefault == true);
            if (result != null)
            {
                return _db.Offices.Where(x => x.Id == result.OfficeId).FirstOrDefault();
            }
            return null;
        }

        public IList<Office> GetOffices(long organisationId, long contactId)
        {
            var staffoffices = _db.StaffOffices.Where(x => x.OrganisationId == organisationId && x.ContactId == contactId);
            var result = new List<Office>();
            // Count runs its own query; with no links an empty list is returned and Offices is
            // never queried.
            if (staffoffices.Count() > 0)
            {
                // The office id subquery is not run here but becomes part of the Offices query.
                var officeIds = staffoffices.Select(x => x.OfficeId);
                result = _db.Offices.Where(x => officeIds.Contains(x.Id)).ToList();
            }
            return result;
        }

        public List<StaffOffice> GetForStaff(long contactId)
        {
            // Includes each link's Office and takes links from all organisations.
            var query = _db.StaffOffices.Include(sf => sf.Office).Where(sf => sf.ContactId == contactId);
            return query.ToList();
        }

        public void Remove(StaffOffice staffOffice)
        {
            // Only the link is marked for deletion; the office itself stays.
            _db.StaffOffices.Remove(staffOffice);
        }

    }
}
