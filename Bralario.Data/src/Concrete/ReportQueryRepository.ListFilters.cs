/*
 * Turns report-designer filters into SQL WHERE fragments and loads the values offered in filter
 * pick-lists. Each filter* helper reads a ReportDesignFilter's Column, Operation and Path, appends
 * one parenthesised predicate to the sqlFilter string it is given, and returns the longer string;
 * it adds no AND or OR of its own. Column references go through aliasColumn with the filter's
 * Path, and list values are joined with ToCVSList. FilterValues, FilterStringValues and
 * GetStringDropdownListValues split a "Table.Column" name, look the column up through
 * _configuration, run SQL through forEachRow and gather one entry per returned row.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        /// <summary>
        /// Handles yes/no filters. A set of named virtual columns are answered with subqueries or
        /// derived tests, each returning as soon as it matches; any other column is compared
        /// directly to 0 or 1. Only "IS FALSE" picks the negated form, so every other Operation
        /// value is treated as true.
        /// </summary>
        private string filterBoolean(ReportDesignFilter filter, string sqlFilter)
        {
            // A project counts as having a manager when any ProjectContacts row for it has
            // IsManager = 1; the false case is the NOT IN of the same subquery.
            if (filter.Column == "Projects.HasProjectManager")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsManager = 1))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsManager = 1))";
                        break;
                }
                return sqlFilter;
            }

            // Same pattern as the manager test, keyed on the IsPrimary flag of ProjectContacts.
            if (filter.Column == "Projects.HasPrimaryContact")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsPrimary = 1))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsPrimary = 1))";
                        break;
                }
                return sqlFilter;
            }

            // Same pattern again, keyed on the IsInvoice flag.
            if (filter.Column == "Projects.HasInvoiceContact")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsInvoice = 1))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsInvoice = 1))";
                        break;
                }
                return sqlFilter;
            }

            // Project-specific rates are RateVariations rows whose ProjectId is above zero, so a
            // zero ProjectId means the rate is not tied to a project.
            if (filter.Column == "Projects.HasProjectSpecificRates")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from RateVariations rv WHERE rv.ProjectId > 0))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from RateVariations rv WHERE rv.ProjectId > 0))";
                        break;
                }
                return sqlFilter;
            }

            // Stage-level rates reach their project by joining RateVariations.StageId to the
            // stages table and taking that stage's ProjectId. A project matches if any of its
            // stages has a rate variation.
            if (filter.Column == "Projects.HasStageSpecificRates")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT rvs.ProjectId from RateVariations rv INNER JOIN stages rvs ON rv.stageid = rvs.id WHERE rv.StageId > 0))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT rvs.ProjectId from RateVariations rv INNER JOIN stages rvs ON rv.stageid = rvs.id WHERE rv.StageId > 0))";
                        break;
                }
                return sqlFilter;
            }

            // The stage-level version tests Stages.Id directly against RateVariations.StageId,
            // with no join.
            if (filter.Column == "Stages.HasStageSpecificRates")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " NOT IN (SELECT StageId from RateVariations rv WHERE rv.StageId > 0))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " IN (SELECT StageId from RateVariations rv WHERE rv.StageId > 0))";
                        break;
                }
                return sqlFilter;
            }


            // Restricts to projects where the current user is a manager contact. CurrentUserId is
            // written into the SQL text as a number, so the fragment differs per user.
            if (filter.Column == "Projects.IAmTheManager")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsManager = 1 AND pc.ContactId = " + CurrentUserId.ToString() + "))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from ProjectContacts pc WHERE pc.IsManager = 1 AND pc.ContactId = " + CurrentUserId.ToString() + "))";
                        break;
                }
                return sqlFilter;
            }

            // Stage version of the same test, using the IsStageManager flag and StageId instead of
            // IsManager and ProjectId.
            if (filter.Column == "Stages.IAmTheManager")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " NOT IN (SELECT StageId from ProjectContacts pc WHERE pc.IsStageManager = 1 AND pc.ContactId = " + CurrentUserId.ToString() + "))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " IN (SELECT StageId from ProjectContacts pc WHERE pc.IsStageManager = 1 AND pc.ContactId = " + CurrentUserId.ToString() + "))";
                        break;
                }
                return sqlFilter;
            }

            // Staff activity is not read from a stored flag. A null DateTermination means active,
            // and any termination date means inactive.
            if (filter.Column == "Staff.IsActive")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("Staff.DateTermination", filter.Path) + " IS NOT NULL)";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("Staff.DateTermination", filter.Path) + " IS NULL)";
                        break;
                }
                return sqlFilter;
            }

            // A standard rate is a RateVariations row with all seven link columns equal to zero.
            // The false case matches when any of them is above zero. The true branch joins the
            // seven tests with AND; the false branch joins them with OR, grouped in parentheses so
            // the surrounding fragment stays one predicate.
            if (filter.Column == "RateVariations.IsStandardRate")
            {

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        sqlFilter += "(" + aliasColumn("RateVariations.RateGroupId", filter.Path) + " > 0 OR (" +
                                                    aliasColumn("RateVariations.ProjectId", filter.Path) + " > 0 OR " +
                                                    aliasColumn("RateVariations.StageId", filter.Path) + " > 0 OR " +
                                                    aliasColumn("RateVariations.ContactId", filter.Path) + " > 0 OR " +
                                                    aliasColumn("RateVariations.CostCenterId", filter.Path) + " > 0 OR " +
                                                    aliasColumn("RateVariations.DisciplineId", filter.Path) + " > 0 OR " +
                                                    aliasColumn("RateVariations.StaffId", filter.Path) + " > 0))";
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn("RateVariations.RateGroupId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.ProjectId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.StageId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.ContactId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.CostCenterId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.DisciplineId", filter.Path) + " = 0 AND " +
                                                    aliasColumn("RateVariations.StaffId", filter.Path) + " = 0)";
                        break;
                }
                return sqlFilter;
            }

            // Columns containing "RateVariations.Exclude" map to a real column by dropping
            // "Exclude": for example "RateVariations.ExcludeStaffId" becomes
            // "RateVariations.StaffId". The true case keeps rows where that column is 0. For "IS
            // FALSE" nothing is appended, and sqlFilter comes back unchanged.
            if (filter.Column.Contains("RateVariations.Exclude"))
            {
                var sqlCol = filter.Column.Replace("Exclude", "");

                switch (filter.Operation)
                {
                    case "IS FALSE":
                        break;
                    default:
                        sqlFilter += "(" + aliasColumn(sqlCol, filter.Path) + " = 0)";
                        break;
                }
                return sqlFilter;
            }

            // Any column not matched above is treated as a stored bit: "IS FALSE" tests = 0 and
            // anything else tests = 1.
            switch (filter.Operation)
            {
                case "IS FALSE":
                    sqlFilter += "(" + aliasColumn(filter.Column, filter.Path) + " = 0)";
                    break;
                default:
                    sqlFilter += "(" + aliasColumn(filter.Column, filter.Path) + " = 1)";
                    break;
            }

            return sqlFilter;
        }

        /// <summary>
        /// For columns whose stored bit means the opposite of the label the filter shows. "IS
        /// FALSE" tests = 1, any other operation except "IS NULL" tests = 0, and "IS NULL" tests
        /// for a missing value.
        /// </summary>
        private string filterInverseBoolean(ReportDesignFilter filter, string sqlFilter)
        {
            switch (filter.Operation)
            {
                case "IS FALSE":
                    sqlFilter += "(" + aliasColumn(filter.Column, filter.Path) + " = 1)";
                    break;
                case "IS NULL":
                    sqlFilter += "(" + aliasColumn(filter.Column, filter.Path) + " IS NULL)";
                    break;
                default:
                    sqlFilter += "(" + aliasColumn(filter.Column, filter.Path) + " = 0)";
                    break;
            }

            return sqlFilter;
        }

        /// <summary>
        /// Handles filters on numeric ids chosen from a list, using filter.Ids. Two virtual columns
        /// use subqueries on Transactions; every other column compares FilterOnColumn, or Column
        /// when that is empty, against the ids.
        /// </summary>
        private string filterList(ReportDesignFilter filter, string sqlFilter)
        {
            // A project matches when any of its transactions has one of the chosen status ids. "IS
            // NOT" and "DOES NOT INCLUDE" exclude projects with any such transaction.
            if (filter.Column == "Projects.HasTransactionsWithStatus")
            {
                switch (filter.Operation)
                {
                    case "IS NOT":
                    case "DOES NOT INCLUDE":
                        // An empty id list under a negative operation appends (1 = 1), which
                        // excludes nothing. This avoids writing an empty "in ()" list.
                        if (filter.Ids.Count == 0)
                            sqlFilter += "(1 = 1)";
                        else
                            sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " NOT IN (SELECT ProjectId from Transactions tf WHERE tf.StatusId in (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + ")))";
                        break;
                    case "IS EMPTY":
                        // An empty status is null or ''. The project matches if at least one of
                        // its transactions has no status, not only when all of them do.
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from Transactions tf WHERE ISNULL(tf.StatusId, '') = ''))";
                        break;
                    case "IS NOT EMPTY":
                        sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from Transactions tf WHERE ISNULL(tf.StatusId, '') <> ''))";
                        break;
                    default:
                        // An empty id list under a positive operation appends (1 = 0), which
                        // matches no rows; for example, "IS" with no ids selected returns nothing.
                        if (filter.Ids.Count == 0)
                            sqlFilter += "(1 = 0)";
                        else
                            sqlFilter += "(" + aliasColumn("Projects.Id", filter.Path) + " IN (SELECT ProjectId from Transactions tf WHERE tf.StatusId in (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + ")))";
                        break;
                }
                return sqlFilter;
            }

            // Same logic as the project case, keyed on Transactions.StageId and Stages.Id.
            if (filter.Column == "Stages.HasTransactionsWithStatus")
            {
                switch (filter.Operation)
                {
                    case "IS NOT":
                    case "DOES NOT INCLUDE":
                        if (filter.Ids.Count == 0)
                            sqlFilter += "(1 = 1)";
                        else
                            sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " NOT IN (SELECT StageId from Transactions ts WHERE ts.StatusId in (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + ")))";
                        break;
                    case "IS EMPTY":
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " IN (SELECT StageId from Transactions tf WHERE ISNULL(tf.StatusId, '') = ''))";
                        break;
                    case "IS NOT EMPTY":
                        sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " IN (SELECT StageId from Transactions tf WHERE ISNULL(tf.StatusId, '') <> ''))";
                        break;
                    default:
                        if (filter.Ids.Count == 0)
                            sqlFilter += "(1 = 0)";
                        else
                            sqlFilter += "(" + aliasColumn("Stages.Id", filter.Path) + " IN (SELECT StageId from Transactions ts WHERE ts.StatusId in (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + ")))";
                        break;
                }
                return sqlFilter;
            }

            // FilterOnColumn lets a filter shown under one column name compare a different column;
            // for example, a filter whose Column is a description field could compare against the
            // id column named in FilterOnColumn.
            var filterColumn = !string.IsNullOrEmpty(filter.FilterOnColumn) ? filter.FilterOnColumn : filter.Column;

            switch (filter.Operation)
            {
                case "IS NOT":
                case "DOES NOT INCLUDE":
                    if (filter.Ids.Count == 0)
                        sqlFilter += "(1 = 1)";
                    else
                        sqlFilter += "(" + aliasColumn(filterColumn, filter.Path) + " NOT IN (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + "))";
                    break;
                case "IS EMPTY":
                    // ISNULL folds null into '' so that a single comparison covers both null and
                    // empty values.
                    sqlFilter += "(ISNULL(" + aliasColumn(filterColumn, filter.Path) + ", '') = '')";
                    break;
                case "IS NOT EMPTY":
                    sqlFilter += "(ISNULL(" + aliasColumn(filterColumn, filter.Path) + ", '') <> '')";
                    break;
                default:
                    // With no ids, positive operations match nothing and negative ones match
                    // everything. The same rule holds in every list branch.
                    if (filter.Ids.Count == 0)
                        sqlFilter += "(1 = 0)";
                    else
                        sqlFilter += "(" + aliasColumn(filterColumn, filter.Path) + " IN (" + filter.Ids.Select(f => f.Id).ToList().ToCVSList() + "))";
                    break;
            }

            return sqlFilter;
        }


        /// <summary>
        /// String version of filterList, using filter.StringIds. Each value is put inside single
        /// quotes, and any single quote in it is doubled, so O'Neil becomes 'O''Neil'.
        /// </summary>
        private string filterStringList(ReportDesignFilter filter, string sqlFilter)
        {
            var filterColumn = !string.IsNullOrEmpty(filter.FilterOnColumn) ? filter.FilterOnColumn : filter.Column;

            switch (filter.Operation)
            {
                case "IS NOT":
                case "DOES NOT INCLUDE":
                    // A null Id gives null from the ?. call, and string concatenation turns that
                    // into '', so it is compared as an empty string.
                    if (filter.StringIds.Count == 0)
                        sqlFilter += "(1 = 1)";
                    else
                        sqlFilter += "(" + aliasColumn(filterColumn, filter.Path) + " NOT IN (" + filter.StringIds.Select(f => "'" + f.Id?.Replace("'", "''") + "'").ToList().ToCVSList() + "))";
                    break;
                case "IS EMPTY":
                    sqlFilter += "(ISNULL(" + aliasColumn(filterColumn, filter.Path) + ", '') = '')";
                    break;
                case "IS NOT EMPTY":
                    sqlFilter += "(ISNULL(" + aliasColumn(filterColumn, filter.Path) + ", '') <> '')";
                    break;
                default:
                    if (filter.StringIds.Count == 0)
                        sqlFilter += "(1 = 0)";
                    else
                        sqlFilter += "(" + aliasColumn(filterColumn, filter.Path) + " IN (" + filter.StringIds.Select(f => "'" + f.Id?.Replace("'", "''") + "'").ToList().ToCVSList() + "))";
                    break;
            }

            return sqlFilter;
        }

        /// <summary>
        /// Loads numeric id and description pairs for a filter's pick-list from the column's
        /// configured ListSQL. Each lookup step that fails returns the empty list rather than
        /// throwing.
        /// </summary>
        public List<ReportDesignFilterId> FilterValues(long organisationId, ReportDesignFilter filterColumn)
        {
            var filterValues = new List<ReportDesignFilterId>();

            // A column name without a "." gives one part and no table to look up, so an empty list
            // is returned.
            var colParts = filterColumn.Column.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (colParts.Count == 1)
                return filterValues;

            var tableName = colParts[0];

            // The table is looked up with the _organisationId field, while the organisationId
            // argument is used only as the SQL parameter below.
            var table = _configuration.Find(_organisationId, tableName);
            if (table == null)
                return filterValues;

            // Removes the "Table." prefix to get the bare column name; for example
            // "Projects.StatusId" gives "StatusId". Column lookup is by exact Name match.
            var columnName = filterColumn.Column.Replace(tableName + ".", "");

            var column = table.Columns.Where(c => c.Name == columnName).FirstOrDefault();
            if (column == null)
                return filterValues;

            // Columns without ListSQL have no pick-list, and the list stays empty.
            if (!String.IsNullOrEmpty(column.ListSQL))
            {
                var pList = new List<object>();
                // The organisation id is bound only when the SQL mentions @1, so list queries
                // without that parameter run with an empty parameter list.
                if (column.ListSQL.Contains("@1"))
                {
                    pList.Add(organisationId);
                }
                // Of the three delegates passed to forEachRow, only the DataRow one does any work.
                // It expects the query to return columns named Id and Description.
                forEachRow(column.ListSQL, pList, delegate (DataSet dataSet)
                {
                }, delegate (DataTable resultTable)
                {
                }, delegate (DataRow row)
                {
                    filterValues.Add(new ReportDesignFilterId()
                    {
                        Id = row.LongValue("Id"),
                        Description = row.StringValue("Description")
                    });
                });
            }

            return filterValues;
        }

        /// <summary>
        /// Same lookup and query path as FilterValues, but Id is read as a string so that lists
        /// keyed by text codes can be used with filterStringList.
        /// </summary>
        public List<ReportDesignFilterStringId> FilterStringValues(long organisationId, ReportDesignFilter filterColumn)
        {
            var filterValues = new List<ReportDesignFilterStringId>();

            var colParts = filterColumn.Column.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (colParts.Count == 1)
                return filterValues;

            var tableName = colParts[0];

            var table = _configuration.Find(_organisationId, tableName);
            if (table == null)
                return filterValues;

            var columnName = filterColumn.Column.Replace(tableName + ".", "");

            var column = table.Columns.Where(c => c.Name == columnName).FirstOrDefault();
            if (column == null)
                return filterValues;

            if (!String.IsNullOrEmpty(column.ListSQL))
            {
                var pList = new List<object>();
                if (column.ListSQL.Contains("@1"))
                {
                    pList.Add(organisationId);
                }

                forEachRow(column.ListSQL, pList, delegate (DataSet dataSet)
                {
                }, delegate (DataTable resultTable)
                {
                }, delegate (DataRow row)
                {
                    filterValues.Add(new ReportDesignFilterStringId()
                    {
                        Id = row.StringValue("Id"),
                        Description = row.StringValue("Description")
                    });
                });
            }

            return filterValues;
        }

        public List<ReportDesignFilterStringId> GetStringDropdownListValues(long organisationId, ReportDesignFilter filterColumn)
        {
            var filterValues = new List<ReportDesignFilterStringId>();

            var colParts = filterColumn.Column.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (colParts.Count == 1)
                return filterValues;

            var tableName = colParts[0];

            var table = _configuration.Find(_organisationId, tableName);
            if (table == null)
                return filterValues;

            var columnName = filterColumn.Column.Replace(tableName + ".", "");

            var column = table.Columns.Where(c => c.Name == columnName).FirstOrDefault();
            if (column == null)
                return filterValues;

            // The value is aliased to [Description] so that row.StringValue("Description") below
            // can read it whatever the real column is called.
            var query = "SELECT DISTINCT " + column.Name + " as [Description] FROM " + table.Name + " WHERE OrganisationId = @1";

            // Staff has no table of its own here. Replace swaps every "Staff" in the query text
            // for "Contacts", and the extra conditions keep only active staff contacts.
            if (table.Name == "Staff")
            {
                query = query.Replace("Staff", "Contacts");
                query += " AND IsStaff = 1 AND IsActive = 1";
            }

            // Template projects are left out, so their values do not appear in the list.
            if (table.Name == "Projects")
            {
                query += " AND IsTemplate = 0";
            }

            var pList = new List<object>();
            // The query built above always contains @1, so organisationId is always bound here.
            if (query.Contains("@1"))
            {
                pList.Add(organisationId);
            }
            // Ids are made up as row numbers "1", "2", "3"… in the order rows arrive. They are not
            // database keys and can only be matched back to values through Description.
            long stringIdIncrement = 0;
            forEachRow(query, pList, delegate (DataSet dataSet)
            {
            }, delegate (DataTable resultTable)
            {
            }, delegate (DataRow row)
            {
                filterValues.Add(new ReportDesignFilterStringId()
                {
                    Id = (++stringIdIncrement).ToString(),
                    Description = row.StringValue("Description")
                });
            });

            return filterValues;
        }
    }
}
