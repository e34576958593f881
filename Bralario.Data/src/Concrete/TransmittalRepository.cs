/*
 * Reads and creates transmittals through the injected practice context, filtering every query by
 * organisation and, except in GetById, by project. Create gives each new transmittal the next
 * per-project number and its TX display code before staging it. Get and GetById eager-load the
 * feed item, contact and project. GetPaged adds optional search, direction and date filters before
 * ordering and paging.
 */
#region Using Directives

using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

#endregion

namespace Bralario.Data.Concrete
{
    public class TransmittalRepository : ITransmittalRepository
    {
        private IPracticeDbContext _context;

        public TransmittalRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public Transmittal Create(long organisationId, long projectId, Transmittal newTransmittal)
        {
            // DefaultIfEmpty lets Max run on a project with no transmittals and yield null, which
            // ?? turns into 0. The pre-increment then makes the first number 1, and a current
            // maximum of 7 gives 8.
            var number = _context.Transmittals.Where(eachTx => eachTx.OrganisationId == organisationId && eachTx.ProjectId == projectId).DefaultIfEmpty().Max(eachTx => eachTx.Number) ?? 0;
            newTransmittal.Number = ++number;

            // Pads to at least four digits: 8 becomes 0008 and DisplayNumber TX0008, while 12345
            // stays TX12345.
            var paddedNumber = newTransmittal.Number.Value.ToString("0000");

            newTransmittal.DisplayNumber = $"TX{paddedNumber}";
            newTransmittal.OrganisationId = organisationId;
            newTransmittal.ProjectId = projectId;

            // Add only stages the entity in the context and returns it; nothing reaches the
            // database until the caller saves changes.
            return _context.Transmittals.Add(newTransmittal);
        }

        public List<Transmittal> Get(long organisationId, long projectId)
        {
            return
                _context.Transmittals
                    .Include(eachTx => eachTx.FeedItem)
                    .Include(eachTx => eachTx.Contact)
                    .Include(eachTx => eachTx.Project)
                    .Where(eachTx => eachTx.OrganisationId == organisationId && eachTx.ProjectId == projectId)
                    .ToList();
        }

        /// <summary>
        /// Filtering on organisation as well as id means an id from another organisation returns
        /// null, just as an unknown id does.
        /// </summary>
        public Transmittal GetById(long organisationId, long transmittalId)
        {
            return _context.Transmittals
                    .Include(eachTx => eachTx.FeedItem)
                    .Include(eachTx => eachTx.Contact)
                    .Include(eachTx => eachTx.Project)
                    .Where(eachTx => eachTx.OrganisationId == organisationId && eachTx.Id == transmittalId)
                    .FirstOrDefault();
        }

        public IPagingList<Transmittal> GetPaged(long organisationId, TransmittalPagingCriteria criteria)
        {
            var transmittalList = _context.Transmittals.Include(t => t.FeedItem)
                                                       .Where(t => t.OrganisationId == organisationId && t.ProjectId == criteria.ProjectId)
                                                       .AsQueryable();

            // Upper-casing both sides makes the search ignore case across description, external
            // name, subject, display number, document names and contact or personnel names; a null
            // or empty Search skips this filter.
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                transmittalList = transmittalList.Where(t => t.Description.ToUpper().Contains(criteria.Search.ToUpper()) ||
                                                  t.ExternalName.ToUpper().Contains(criteria.Search.ToUpper()) ||
                                                  t.FeedItem.Subject.ToUpper().Contains(criteria.Search.ToUpper()) ||
                                                  t.DisplayNumber.ToUpper().Contains(criteria.Search.ToUpper()) ||
                                                  t.FeedItem.Documents.Any(d => d.Document.Name.ToUpper().Contains(criteria.Search.ToUpper())) ||
                                                  t.FeedItem.Contact.Name.ToUpper().Contains(criteria.Search.ToUpper()) ||
                                                  t.FeedItem.FeedContacts.Any(c => c.ProjectContact.Contact.Name.ToUpper().Contains(criteria.Search.ToUpper())) ||
                                                  t.FeedItem.FeedContacts.Any(c => c.ProjectContact.PersonnelContact.Name.ToUpper().Contains(criteria.Search.ToUpper())));
            }

            // DirectionId 1 keeps transmittals whose contact is not staff, 2 keeps those whose
            // contact is staff, and any other value applies no direction filter.
            if (criteria.DirectionId == 1)
            {
                transmittalList = transmittalList.Where(t => !t.Contact.IsStaff);
            }
            else if (criteria.DirectionId == 2)
            {
                transmittalList = transmittalList.Where(t => t.Contact.IsStaff);
            }

            // Both date bounds are exclusive and drop transmittals with no SentDate, so one sent
            // exactly at StartDate or EndDate is left out.
            if (criteria.StartDate.HasValue)
            {
                transmittalList = transmittalList.Where(t => t.SentDate.HasValue && t.SentDate.Value > criteria.StartDate);
            }

            if (criteria.EndDate.HasValue)
            {
                transmittalList = transmittalList.Where(t => t.SentDate.HasValue && t.SentDate.Value < criteria.EndDate);
            }

            // Id breaks ties among equal sent dates, so the row order, and so each page's
            // contents, stays the same between requests.
            transmittalList = transmittalList.OrderByDescending(t => t.SentDate)
                                             .ThenByDescending(t => t.Id);

            return transmittalList.ToPagingList(criteria, true);
        }
    }
}
