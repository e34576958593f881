/*
 * Queries and maintains staff leave records for an organisation through the practice context, on
 * top of the generic EF repository base. Create and Update apply field changes through callbacks
 * supplied by the caller. The paged listing stacks optional filters from a LeaveCriteria onto one
 * IQueryable, orders it, and then pages it. Writes only change the context and never save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;


namespace Bralario.Data.Concrete
{
    public class LeaveRepository : EfRepository<IPracticeDbContext, Leave>, ILeaveRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public LeaveRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Includes Contact so callers can read it without a further load; an id from another
        /// organisation gives null.
        /// </summary>
        public Leave GetById(long organisationId, long id)
        {
            return _db.Leave.Where(n => n.OrganisationId == organisationId && n.Id == id)
                            .Include(l => l.Contact)
                            .FirstOrDefault();
        }

        /// <summary>
        /// Unlike the overload above, this one neither filters by organisation nor includes
        /// Contact.
        /// </summary>
        public Leave GetById(long id)
        {
            return _db.Leave.Where(n => n.Id == id).FirstOrDefault();
        }

        public Leave GetByResourceEstimateId(long organisationId, long resourceEstimateId)
        {
            return _db.Leave.Where(n => n.OrganisationId == organisationId && n.ResourcingEstimateId == resourceEstimateId).FirstOrDefault();
        }

        private enum Operation
        {
            Create,
            Update,
        }

        /// <summary>
        /// OrganisationId is set before onCreated runs, so the callback can read it, though it
        /// could also overwrite it.
        /// </summary>
        public Leave Create(long organisationId, Action<Leave> onCreated)
        {
            Leave leave = new Leave { OrganisationId = organisationId };
            onCreated(leave);

            _db.Leave.Add(leave);

            return leave;

        }

        /// <summary>
        /// The lookup is scoped to the organisation, so a record from another organisation raises
        /// the same not-found ValidationException as a missing one.
        /// </summary>
        public Leave Update(long organisationId, long id, Action<Leave> onUpdate)
        {
            Leave leaveToBeUpdated = GetById(organisationId, id);

            if (leaveToBeUpdated == null)
                throw new ValidationException(Strings.RecordNotFound);

            onUpdate(leaveToBeUpdated);

            return leaveToBeUpdated;
        }

        /// <summary>
        /// SingleOrDefault throws if more than one row matches; if none match, it returns null and
        /// leaves the context unchanged.
        /// </summary>
        public Leave Delete(long organisationId, long Id)
        {
            Leave leave = _db.Leave.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
            if (leave != null)
            {
                _db.Leave.Remove(leave);
            }
            return leave;
        }

        public IPagingList<Leave> GetPagedLeave(LeaveCriteria criteria)
        {
            // The paging runs on the filtered and ordered query that GetFilteredLeave builds.
            return GetFilteredLeave(criteria).ToPagingList(criteria, true);
        }

        private IQueryable<Leave> GetFilteredLeave(LeaveCriteria criteria)
        {
            // Leave of inactive contacts is excluded from every result, and Contact is included.
            var query = _db.Leave.Where(a => a.OrganisationId == criteria.OrganisationId && a.Contact.IsActive == true).Include(x => x.Contact);
            // Dates arrive as ints and are turned into dates by IntToDate, and zero or below means
            // no bound. The start bound tests StartDate and the end bound tests EndDate, so only
            // leave lying wholly inside the range is kept.
            if (criteria.StartDateAsInt > 0)
            {
                DateTime startDate = criteria.StartDateAsInt.IntToDate();
                query = query.Where(x => x.StartDate >= startDate);
            }
            if (criteria.EndDateAsInt > 0)
            {
                DateTime endDate = criteria.EndDateAsInt.IntToDate();
                query = query.Where(x => x.EndDate <= endDate);
            }
            if (criteria.SelectedLeaveTypeId.HasValue)
            {
                // A leave type id of zero or below means all types; a positive id is matched
                // against StageId.
                if (criteria.SelectedLeaveTypeId.Value > 0)
                {
                    query = query.Where(x => x.StageId == criteria.SelectedLeaveTypeId.Value);
                }
            }
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // Matches the search text as a substring of the comment, the stage name or the
                // contact name.
                query = query.Where(a => a.Comment.Contains(criteria.Search) || a.Stage.Name.Contains(criteria.Search) || a.Contact.Name.Contains(criteria.Search));
            }
            if (criteria.SelectedStatusOptionId != null)
            {
                if (criteria.SelectedStatusOptionId.Value > 0)
                {
                    // Option 6 is not one status but combines Requested and Pending, while any
                    // other positive value is compared with StatusId directly.
                    if (criteria.SelectedStatusOptionId.Value == 6)
                    {
                        query = query.Where(x => x.StatusId == (long)WellKnownConstants.LeaveStatuses.Requested || x.StatusId == (long)WellKnownConstants.LeaveStatuses.Pending);
                    }
                    else
                    {
                        query = query.Where(x => x.StatusId == criteria.SelectedStatusOptionId.Value);
                    }
                }
            }
            if (criteria.SelectedStaffOptionId.HasValue)
            {
                // Staff scope: 1 keeps the whole organisation, which the base filter already
                // ensures; 2 keeps only the criteria's contact; 3 keeps that contact and the
                // contacts whose ReportsToId is that contact. Any other value adds no contact
                // filter.
                switch (criteria.SelectedStaffOptionId.Value)
                {
                    case 1:
                        query = query.Where(x => x.OrganisationId == criteria.OrganisationId);
                        break;
                    case 2:
                        query = query.Where(x => x.ContactId == criteria.ContactId);
                        break;
                    case 3:
                        // This subquery is not run here; it is composed into the leave query and
                        // runs as part of that one query.
                        var result = _db.Contacts.Where(x => x.ReportsToId.Value == criteria.ContactId).Select(x => x.Id);
                        query = query.Where(x => x.ContactId == criteria.ContactId || result.Contains(x.ContactId));
                        break;
                }
            }
            else
            {
                // With no staff option, only the criteria contact's own leave is returned.
                query = query.Where(x => x.ContactId == criteria.ContactId);
            }
            // Newest start date comes first.
            query = query.OrderByDescending(a => a.StartDate);
            return query;
        }

        public List<Leave> GetLeaveRecordsByDateAndStaffIds(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            List<Leave> leaveRecords = new List<Leave>();
            // Keeps Pending or Requested leave of the listed staff that lies wholly between the
            // dates; an empty staffIds list matches nothing and gives an empty list.
            leaveRecords = Context.Leave.Where(x => x.OrganisationId == organisationId && x.StartDate >= startDate && x.EndDate <= endDate && staffIds.Contains(x.ContactId) && (x.StatusId == (long)WellKnownConstants.LeaveStatuses.Pending || x.StatusId == (long)WellKnownConstants.LeaveStatuses.Requested)).ToList();
            return leaveRecords;
        }
    }
}
