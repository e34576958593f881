/*
 * Records a heartbeat row in the worker role audit table: it creates the row on first run and
 * afterwards only updates its time.
 */
using System;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public class PulseService : IPulseService
    {
        private readonly IAdminTableContext _table;

        public PulseService(IAdminTableContext table)
        {
            _table = table;
        }

        public void Run()
        {
            var key = "Pulse";
            var type = "DIAGNOSTICS";

            // The row is found by its fixed type and key, so repeated runs keep one row instead of
            // adding new ones.
            WorkerRoleAuditRow findRow = _table.WorkerRoleAuditSet.Find(type, key);

            if (findRow == null)
            {
                _table.WorkerRoleAuditSet.Create(newAudit =>
                {
                    newAudit.Key = key;
                    newAudit.Type = type;
                    newAudit.Message = "";
                    newAudit.Name = "Pulse";
                    newAudit.IsError = false;
                    newAudit.Duration = 10;
                    newAudit.Date = DateTime.UtcNow;
                    // Saves a sortable UTC timestamp string, for example 20240131235959, next to
                    // the raw date.
                    newAudit.FormattedDate = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                });
            }
            else
            {
                // Updates clear the message and move only the date; FormattedDate, Duration and
                // IsError keep the values set at creation.
                findRow.Message = "";
                findRow.Date = DateTime.UtcNow;
                _table.WorkerRoleAuditSet.Update(findRow);
            }
        }
    }
}
