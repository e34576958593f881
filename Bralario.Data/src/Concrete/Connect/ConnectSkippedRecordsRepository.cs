using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete.Connect
{
    public class ConnectSkippedRecordsRepository : IConnectSkippedRecordsRepository
    {
        private IPracticeDbContext _context;

        public ConnectSkippedRecordsRepository(IPracticeDbContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Returns null when the id does not exist within the organisation.
        /// </summary>
        public ConnectSkippedRecord GetById(long organisationId, long id)
        {
            return _context.ConnectSkippedRecords.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Overwrites the entity's OrganisationId with the argument. Nothing is saved here.
        /// </summary>
        public ConnectSkippedRecord Create(long organisationId, ConnectSkippedRecord connectSkippedRecord)
        {
            connectSkippedRecord.OrganisationId = organisationId;
            _context.ConnectSkippedRecords.Add(connectSkippedRecord);
            return connectSkippedRecord;
        }

        public ConnectSkippedRecord Delete(long organisationId, long id)
        {
            var existing = _context.ConnectSkippedRecords.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (existing != null)
            {
                _context.ConnectSkippedRecords.Remove(existing);
            }
            return existing;
        }

        public List<ConnectSkippedRecord> GetByDate(long organisationId, long connectSettingId, DateTime recordDate)
        {
            // Compares calendar dates only, so every record on or after the given day is returned,
            // whatever its time of day.
            return _context.ConnectSkippedRecords.Where(x => x.OrganisationId == organisationId && x.ConnectSettingId == connectSettingId && DbFunctions.TruncateTime(x.RecordDate) >= DbFunctions.TruncateTime(recordDate)).ToList();
        }
    }
}
