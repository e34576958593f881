/*
 * Declares storage for skipped connect records, scoped by organisation. GetByDate lists the
 * records of one connect setting for a given DateTime.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectSkippedRecordsRepository
    {
        ConnectSkippedRecord GetById(long organisationId, long id);

        ConnectSkippedRecord Create(long organisationId, ConnectSkippedRecord connectSkippedRecord);

        ConnectSkippedRecord Delete(long organisationId, long id);

        List<ConnectSkippedRecord> GetByDate(long organisationId, long connectSettingId, DateTime recordDate);
    }
}
