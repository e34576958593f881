/*
 * Serves a fixed in-memory set of three communication statuses, built in the constructor with
 * localized descriptions: draft, pending response and responded. Lookups search this list and
 * never touch a database.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CommunicationStatusRepository : ICommunicationStatusRepository
    {
        List<CommunicationStatus> _data;

        public CommunicationStatusRepository()
        {
            _data = new List<CommunicationStatus>(){
                                new CommunicationStatus { Id = WellKnownConstants.CommunicationStatusDraft, Description = Strings.Draft, IsDraft=true },
                                new CommunicationStatus { Id = WellKnownConstants.CommunicationStatusPending, Description = Strings.PendingResponse },
                                new CommunicationStatus { Id = WellKnownConstants.CommunicationStatusResponded, Description = Strings.Responded }
                            };
        }

        public IList<CommunicationStatus> GetAll()
        {
            // ToList hands out a new list, so adding or removing items in it leaves _data
            // unchanged.
            return _data.ToList();
        }

        public CommunicationStatus GetById(long id)
        {
            // Returns null for an id not in the list.
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        public CommunicationStatus GetDefault()
        {
            // The default is the Draft entry, the only one created with IsDraft set.
            return _data.Where(d => d.Id == WellKnownConstants.CommunicationStatusDraft).FirstOrDefault();
        }
    }
}
