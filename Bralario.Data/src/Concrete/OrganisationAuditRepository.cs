/*
 * Writes organisation audit entries to a cloud table and reads them back, with storage handled by
 * the TableStorageRepository base class. Both add methods timestamp the entry in UTC at the moment
 * of the call. All returns every entry queried by organisation id.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;


namespace Bralario.Data.Concrete
{
    public class OrganisationAuditRepository : TableStorageRepository<OrganisationAudit>, IOrganisationAuditRepository
    {
        public OrganisationAuditRepository(CloudTable table) :
            base(table)
        {

        }
        public void Add(long organisationId, string userName, string userFullname, string text)
        {
            var item = new OrganisationAudit()
            {
                OrganisationId = organisationId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                AuditDateTime = DateTime.UtcNow
            };
            base.Add(item);
        }

        /// <summary>
        /// Identical to Add, except that it also stores the security string in SecurityMatrix.
        /// </summary>
        public void AddSecure(long organisationId, string userName, string userFullname, string text, string security)
        {
            var item = new OrganisationAudit()
            {
                OrganisationId = organisationId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                SecurityMatrix = security,
                AuditDateTime = DateTime.UtcNow
            };
            base.Add(item);
        }

        public IList<OrganisationAudit> All(long organisationId)
        {
            // ToList runs the query at once, so the whole result set is held in memory.
            return base.Query(organisationId).ToList();
        }
    }
}
