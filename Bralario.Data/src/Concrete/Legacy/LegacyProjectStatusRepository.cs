/*
 * Lists one account's project statuses from its ComboStatus table as ProjectStatus objects,
 * reading from the schema named by the connection slug.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyProjectStatusRepository : BaseLegacyRepository, ILegacyProjectStatusRepository
    {
        public List<ProjectStatus> FindAll(AccountConnection connection)
        {
            List<ProjectStatus> statuses = new List<ProjectStatus>();

            // Rows come back in ascending counter order; dSort is mapped into Sort but does not
            // affect the returned order.
            string sql = string.Format("SELECT * FROM [{0}].ComboStatus WHERE dCounter > 1000000007 ORDER BY dCounter", (connection.Slug ?? "").Replace("]", "]]"));
            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // A row whose mapping throws is skipped; a null table gives an empty list,
                    // never null.
                    try
                    {
                        ProjectStatus item = new ProjectStatus()
                        {
                            Id = row.LongValue("dCounter"),
                            Detail = row.StringValue("dDetail"),
                            Description = row.StringValue("dDescription"),
                            Active = row.BooleanValue("dActive"),
                            Sort = row.IntValue("dSort"),
                            StatusTypeID = row.IntValue("dStatusType")
                        };

                        statuses.Add(item);
                    }
                    catch { }
                }
            }

            return statuses;
        }
    }
}
