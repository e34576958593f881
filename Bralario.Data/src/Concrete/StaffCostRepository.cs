/*
 * Looks up and removes an organisation's staff cost records through the shared context, and every
 * query filters by organisation id. Delete stages a removal without saving, and GetAll returns
 * untracked results for reading.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class StaffCostRepository : IStaffCostRepository
    {
        private IPracticeDbContext _context;

        public StaffCostRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// This method deletes the record matching the criteria
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public StaffCost Delete(long organisationId, long Id)
        {
            // Returns the removed record, or null when nothing matched, so callers can tell
            // whether anything was deleted.
            var data = _context.StaffCosts.AsQueryable().FirstOrDefault(i => i.OrganisationId == organisationId && i.Id == Id);
            if (data != null)
            {
                _context.StaffCosts.Remove(data);
            }

            return data;
        }

        public StaffCost GetById(long organisationId, long staffId, long costId)
        {
            // A cost is found only when it belongs to both the organisation and the given staff
            // contact.
            return _context.StaffCosts.Where(eachCost => eachCost.OrganisationId == organisationId &&
                                    eachCost.ContactId == staffId && eachCost.Id == costId).FirstOrDefault();
        }

        public IEnumerable<StaffCost> GetAll(long organisationId)
        {
            // With AsNoTracking, the context doesn't track these results, so edits to them aren't
            // picked up; ToList runs the query immediately.
            return _context.StaffCosts.AsNoTracking().Where(eachCost => eachCost.OrganisationId == organisationId).ToList();
        }
    }
}
