/*
 * Declares storage for synchronised connect records, scoped by organisation and connect setting
 * id. The lookups other than GetById also take an int record type. A record can be found by date,
 * by an external record id string, or by a long record id.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectSynchronisedRecordsRepository
    {
        ConnectSynchronisedRecord GetById(long orgnisationId, long id);

        ConnectSynchronisedRecord Create(long organisationId,ConnectSynchronisedRecord connectSkippedRecord);

        ConnectSynchronisedRecord Delete(long organisationId, long id);

        List<ConnectSynchronisedRecord> GetByDate(long organisationId, long connectSettingId, int recordType, DateTime recordDate);

        ConnectSynchronisedRecord GetByExternalRecordId(long organisationId, long connectSettingId, string externalRecordId, int recordType);

        /// <summary>
        /// GetByExternalRecordId and GetByRecordId take the record type last, after the id, while
        /// GetByDate takes it before the date.
        /// </summary>
        ConnectSynchronisedRecord GetByRecordId(long organisationId, long connectSettingId, long recordId, int recordType);
    }
}
