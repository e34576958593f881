using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete.Connect
{
    /// <summary>
    /// Every lookup and removal is scoped by organisation ID as well as record ID, so a record ID
    /// belonging to another organisation is treated as not found.
    /// </summary>
    public class ConnectSynchronisedRecordsRepository : IConnectSynchronisedRecordsRepository
    {
        private IPracticeDbContext _context;

        public ConnectSynchronisedRecordsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets a <see cref="ConnectSynchronisedRecord"/> from the database
        /// </summary>
        /// <param name="organisationId">ID of the <see cref="Organisation"/> that holds the <see cref="ConnectSynchronisedRecord"/></param>
        /// <param name="id">ID of the <see cref="ConnectSynchronisedRecord"/></param>
        /// <returns>The <see cref="ConnectSynchronisedRecord"/></returns>
        public ConnectSynchronisedRecord GetById(long organisationId, long id)
        {
            // Returns null when no record matches this organisation and ID.
            return _context.ConnectSynchronisedRecords.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Creates a <see cref="ConnectSynchronisedRecord"/> within the <see cref="Organisation"/>
        /// </summary>
        /// <param name="organisationId">ID of the <see cref="Organisation"/> that holds the <see cref="ConnectSynchronisedRecord"/></param>
        /// <param name="connectSynchronisedRecord">The new <see cref="ConnectSynchronisedRecord"/></param>
        /// <returns>The new <see cref="ConnectSynchronisedRecord"/></returns>
        public ConnectSynchronisedRecord Create(long organisationId, ConnectSynchronisedRecord connectSynchronisedRecord)
        {
            // The organisation ID is set from the argument, overwriting whatever the caller put on
            // the record.
            connectSynchronisedRecord.OrganisationId = organisationId;
            // Add only stages the record in the context; nothing is written to the database until
            // the context is saved elsewhere.
            _context.ConnectSynchronisedRecords.Add(connectSynchronisedRecord);
            return connectSynchronisedRecord;
        }

        /// <summary>
        /// Removes a <see cref="ConnectSynchronisedRecord"/> from the <see cref="Organisation"/>
        /// </summary>
        /// <param name="organisationId">ID of the <see cref="Organisation"/> to remove from</param>
        /// <param name="id">ID of the <see cref="ConnectSynchronisedRecord"/> to be removed</param>
        /// <returns>The <see cref="ConnectSynchronisedRecord"/></returns>
        public ConnectSynchronisedRecord Delete(long organisationId, long id)
        {
            // Returns null and removes nothing when the record is missing or belongs to another
            // organisation.
            var asset = _context.ConnectSynchronisedRecords.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (asset != null)
            {
                // Remove only marks the record for deletion; the row stays until the context is
                // saved.
                _context.ConnectSynchronisedRecords.Remove(asset);
            }
            return asset;
        }

        public List<ConnectSynchronisedRecord> GetByDate(long organisationId, long connectSettingId, int recordType, DateTime recordDate)
        {
            // This query is not run yet, so the expense filter below can still be added to it
            // before ToList.
            var syncRecords = _context.ConnectSynchronisedRecords.Where(record => record.OrganisationId == organisationId && record.ConnectSettingId == connectSettingId && record.RecordDataType == recordType);

            // Only record type 6 is narrowed by date; for every other type, recordDate is ignored
            // and all matching records are returned.
            if (recordType == 6)
            {
                // Transactions of type 300 or 200 dated on or after recordDate are loaded into
                // memory as a list of IDs first.
                List<long> expenseIds = _context.Transactions.Where(x => x.OrganisationId == organisationId)
                    .Where(x => x.TransactionTypeId == (int)Infrastructure.WellKnownConstants.TransactionType.Travel || x.TransactionTypeId == (int)Infrastructure.WellKnownConstants.TransactionType.Cash)
                    .Where(x => x.Date >= recordDate)
                    .Select(expense => expense.Id).ToList();

                // Contains on the in-memory list becomes an IN clause over those IDs; if no
                // expenses match, the list is empty and so is the result.
                syncRecords = syncRecords.Where(record => expenseIds.Contains(record.RecordId));
            }

            return syncRecords.ToList();
        }

        public ConnectSynchronisedRecord GetByRecordId(long organisationId, long connectSettingId, long recordId, int recordType)
        {
            // Returns the first match or null; duplicates with the same record ID and type are not
            // reported.
            return _context.ConnectSynchronisedRecords.Where(record => record.OrganisationId == organisationId && record.ConnectSettingId == connectSettingId && record.RecordId == recordId && record.RecordDataType == recordType).FirstOrDefault();
        }

        public ConnectSynchronisedRecord GetByExternalRecordId(long organisationId, long connectSettingId, string externalRecordId, int recordType)
        {
            // Matches on the ID held by the outside system; returns null when there is none.
            return _context.ConnectSynchronisedRecords.Where(record => record.OrganisationId == organisationId && record.ConnectSettingId == connectSettingId && record.RecordExternalId == externalRecordId && record.RecordDataType == recordType).FirstOrDefault();
        }
    }
}
