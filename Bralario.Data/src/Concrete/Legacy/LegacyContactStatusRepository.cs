/*
 * Loads every row of the schema's ContactStatus table in dCounter order and copies each into a
 * ContactStatus with its name, sort, active flag, and the invoice, transaction, project, bill and
 * dContactIsActive booleans.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System.Collections.Generic;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyContactStatusRepository : BaseLegacyRepository, ILegacyContactStatusRepository
    {
        public List<ContactStatus> FindAll(AccountConnection connection)
        {
            var _contactStatuses = new List<ContactStatus>();
            // Each ] is doubled so the slug stays a single bracketed schema name inside the query.
            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"SELECT * FROM [{schema}].ContactStatus ORDER BY dCounter";
            // When the base class returns null, the loop is skipped and the empty list is
            // returned.
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A row that throws during conversion is skipped, so one bad status does not
                    // stop the rest from loading.
                    try
                    {
                        var contactStatus = new ContactStatus();
                        // The id is read as long here, while the sort order is an int.
                        contactStatus.Id = dr.LongValue("dCounter");
                        contactStatus.Name = dr.StringValue("dName");
                        contactStatus.Active = dr.BooleanValue("dActive");
                        contactStatus.Sort = dr.IntValue("dSort");
                        contactStatus.Invoices = dr.BooleanValue("dInvoices");
                        contactStatus.Transactions = dr.BooleanValue("dTransactions");
                        contactStatus.Projects = dr.BooleanValue("dProjects");
                        contactStatus.Bills = dr.BooleanValue("dBills");
                        contactStatus.ContactIsActive = dr.BooleanValue("dContactIsActive");
                        _contactStatuses.Add(contactStatus);
                    }
                    catch { continue; }
                }
            }
            return _contactStatuses;
        }
    }
}
