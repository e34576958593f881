/*
 * Lists one account's salutations from its ComboSalutation table as Salutation objects, ordered by
 * counter. It queries the schema named by the connection slug through the connection's own string.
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
    public class LegacySalutationsRepository : BaseLegacyRepository, ILegacySalutationsRepository
    {
        public List<Salutation> FindAll(AccountConnection connection)
        {
            List<Salutation> items = new List<Salutation>();

            // A null slug becomes empty and each ] is doubled, so the slug stays inside the
            // brackets.
            string sql = string.Format("SELECT * FROM [{0}].ComboSalutation ORDER BY dCounter", (connection.Slug ?? "").Replace("]", "]]"));
            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // A row whose mapping throws is skipped rather than failing the whole list.
                    try
                    {
                        Salutation item = new Salutation()
                        {
                            Id = row.LongValue("dCounter"),
                            Description = row.StringValue("dDescription"),
                            Active = row.BooleanValue("dActive")
                        };

                        items.Add(item);
                    }
                    catch { }
                }
            }

            return items;
        }
    }
}
