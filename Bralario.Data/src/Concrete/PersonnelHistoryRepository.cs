/*
 * Reads and adds personnel history records for one organisation through the shared practice
 * context. GetPaged filters, sorts and pages an organisation's records. Create builds a record,
 * lets the caller fill it through a callback and stages it for insert without saving.
 */
using System;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
	public class PersonnelHistoryRepository : IPersonnelHistoryRepository
	{
        private IPracticeDbContext _db;

        public PersonnelHistoryRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public IPagingList<PersonnelHistory> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _db.PersonnelHistory.AsQueryable().Where(f => f.OrganisationId == organisationId);
            
            // A null ActiveId counts as 1 and gives active records only; 0 gives inactive only,
            // and any other value applies no active filter.
            if(criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if(criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }
            
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                query = query.Where(d => d.OriginalContactName.Contains(criteria.Search));
            }

            // Earliest LeftDate comes first, and Id breaks ties so pages stay stable.
            query = query.OrderBy(x => x.LeftDate).ThenBy(x => x.Id);

            return query.ToPagingList(criteria);
        }

        public PersonnelHistory Create(long organisationId, Action<PersonnelHistory> onCreated)
        {
            var org = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

            // Organisation and IsActive are set before the callback, so onCreated can still change
            // them.
            var personnel = new PersonnelHistory() { OrganisationId = organisationId, IsActive = true };
            onCreated(personnel);

            _db.PersonnelHistory.Add(personnel);
            return personnel;
        }
    }
}
