/*
 * Reads and adds transmittal delivery methods through the injected practice database context,
 * always scoping them by organisation. Get filters on both organisation and transmittal, Create
 * stamps the organisation before adding, and GetDefaults builds two unsaved methods in memory.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class TransmittalDeliveryMethodRepository : ITransmittalDeliveryMethodRepository
    {
        private IPracticeDbContext _db;

        public TransmittalDeliveryMethodRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public IReadOnlyCollection<TransmittalDeliveryMethod> Get(long organisationId, long transmittalId)
        {
            // ToList runs the query at once, so callers get a fixed list rather than a deferred
            // query.
            return _db.TransmittalDeliveryMethod.Where(eachDeliveryMethod
                    => eachDeliveryMethod.OrganisationId == organisationId &&
                    eachDeliveryMethod.TransmittalId == transmittalId)
                .ToList();
        }

        public TransmittalDeliveryMethod Create(long organisationId, TransmittalDeliveryMethod deliveryMethod)
        {
            // The organisation argument overwrites any value the caller set, so the new record
            // belongs to the organisation passed in.
            deliveryMethod.OrganisationId = organisationId;
            return _db.TransmittalDeliveryMethod.Add(deliveryMethod);
        }

        public IReadOnlyCollection<TransmittalDeliveryMethod> GetDefaults()
        {
            // Each call returns new instances with only Method set, leaving the organisation and
            // transmittal ids at their defaults.
            return new List<TransmittalDeliveryMethod>
            {
                new TransmittalDeliveryMethod
                {
                    Method = "EMAIL"
                },
                new TransmittalDeliveryMethod
                {
                    Method = "SYNERGY"
                }
            };
        }
    }
}
