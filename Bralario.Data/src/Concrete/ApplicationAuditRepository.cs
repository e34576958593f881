/*
 * Records new-user audit entries in an Azure table through the TableStorageRepository base and
 * reads them back by date range.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ApplicationAuditRepository : TableStorageRepository<ApplicationAudit>, IApplicationAuditRepository
    {
        /// <summary>
        /// Written as the audit type by SetNewUser and passed to the key filter when reading, so
        /// reads ask only for entries of this type.
        /// </summary>
        const string Type_NewUser = "newuser";

        public ApplicationAuditRepository(CloudTable table)
            : base(table)
        {
        }

        public void SetNewUser(string userName, string loginProvider)
        {
            ApplicationAudit au = new ApplicationAudit();

            au.AuditType = Type_NewUser;
            au.UserId = userName;
            au.Provider = loginProvider;
            au.AuditDateTime = DateTime.UtcNow;

            Add(au);
        }

        public IList<ApplicationAudit> GetAllByDateRange(DateTime dateFrom, DateTime dateTo)
        {
            // The filter is built from this type and both dates by TableKeyFilter.DateInRange and
            // runs when ToList enumerates it.
            return QueryFilter(TableKeyFilter.DateInRange(Type_NewUser, dateFrom, dateTo)).ToList<ApplicationAudit>();
        }
    }
}
