/*
 * Lists one account's reminders as Reminder objects, each tied to the employee who owns it, from
 * the schema named by the connection slug.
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
    public class LegacyRemindersRepository : BaseLegacyRepository, ILegacyRemindersRepository
    {
        public List<Reminder> FindAll(AccountConnection connection)
        {
            List<Reminder> items = new List<Reminder>();

            // The employee is reached through the reminder's security access row:
            // Reminders.dSecurityAccessCounter leads to SecurityAccess, then
            // SecurityAccess.dEmployeeCounter leads to Employees. Both joins are inner, so a
            // reminder with no matching access row or employee is left out, and the query sets no
            // order.
            string sql = string.Format("SELECT Reminders.*, Employees.dCounter AS EmployeeId FROM [{0}].Reminders INNER JOIN [{0}].SecurityAccess ON (SecurityAccess.dCounter = Reminders.dSecurityAccessCounter) INNER JOIN [{0}].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)", (connection.Slug ?? "").Replace("]", "]]"));
            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // StaffId comes from the EmployeeId alias in the query, not from a
                        // Reminders column; ParentTypeId and ParentId are copied as stored.
                        Reminder item = new Reminder()
                        {
                            Id = row.LongValue("dCounter"),
                            ParentTypeId = row.IntValue("dParentType"),
                            ParentId = row.LongValue("dParentCounter"),
                            ReminderDate = row.DateValue("dReminderDate"),
                            ReminderText = row.StringValue("dReminderText"),
                            IsActive = row.BooleanValue("dActive"),
                            StaffId = row.LongValue("EmployeeId"),

                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = connection.Timezone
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
