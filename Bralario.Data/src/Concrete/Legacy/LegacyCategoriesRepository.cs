/*
 * Lists the rows of one account's combobusiness table as Category objects, ordered by counter. It
 * queries the schema named by the connection's slug through the connection's own connection
 * string.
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
    public class LegacyCategoriesRepository : BaseLegacyRepository, ILegacyCategoriesRepository
    {
        public List<Category> FindAll(AccountConnection connection)
        {
            List<Category> categories = new List<Category>();

            // A null slug becomes empty and each ] is doubled, so the slug stays within the
            // bracketed schema name.
            string sql = string.Format("SELECT * FROM [{0}].combobusiness ORDER BY dCounter", (connection.Slug ?? "").Replace("]", "]]"));
            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // A row whose mapping throws is left out of the result instead of ending the
                    // read.
                    try
                    {
                        Category item = new Category()
                        {
                            Id = row.LongValue("dCounter"),
                            Name = row.StringValue("dDescription"),
                            Active = row.BooleanValue("dActive")
                        };

                        categories.Add(item);
                    }
                    catch { }
                }
            }

            return categories;
        }
    }
}
