/*
 * Reads every row of a tenant's Employees table, ordered by counter, into Employee models, and
 * pulls each employee's access level from SecurityAccess in the same query. The connection's slug
 * names the schema and its connection string picks the database. A row that throws while mapping
 * is left out, and the rest still load.
 */
using Bralario.Models.Admin;
using Bralario.Infrastructure;
using System.Collections.Generic;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Models.Legacy;
using System;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyEmployeeRepository : BaseLegacyRepository, ILegacyEmployeeRepository
    {
        public List<Employee> FindAll(AccountConnection connection)
        {
            List<Employee> list = new List<Employee>();

            // Closing brackets in the slug are doubled so it stays one bracketed schema name. The
            // subquery takes dAccessLevel from a SecurityAccess row linked to the employee, or 0
            // when none is linked.
            string sql = string.Format(@"SELECT *, isnull((select top 1 dAccessLevel from [{0}].SecurityAccess Where SecurityAccess.dEmployeeCounter = Employees.dCounter), 0) as [dAccessLevel] FROM [{0}].Employees ORDER BY dCounter", connection.Slug?.Replace("]", "]]"));
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        Employee model = new Employee();
                        model.Id = row.LongValue("dCounter");
                        model.Salutation = row.StringValue("dSalutation");
                        model.Firstname = row.StringValue("dGivenName");
                        model.Lastname = row.StringValue("dFamilyName");
                        model.Email = row.StringValue("dEmail");
                        model.Active = row.BooleanValue("dActive");
                        // A missing start date falls back to the current UTC date, and the time is
                        // cut off, so 14:30 becomes 00:00 of that day.
                        model.Start = row.DateValue("dStartDate").GetValueOrDefault(DateTime.UtcNow).Date;
                        model.AccessLevel = (long)row.IntValue("dAccessLevel");
                        // Only inactive employees get a finish date; active ones keep End at its
                        // default.
                        if(!model.Active)
                        {
                            model.End = row.DateValue("dFinishDate");
                        }
                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }
    }
}
