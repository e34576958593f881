/*
 * Builds the SELECT clause of a report query from a ReportDesign by appending aliased columns to a
 * shared StringBuilder: design columns first, then sort columns, then group columns. A shared
 * dictionary maps each alias to its merge function and also serves as the duplicate check, so a
 * column already selected earlier is not added again. A running column count decides whether a
 * comma goes before the next item, and the helpers return the updated count so the caller stays in
 * sync. Columns whose definition lists required columns get a typed placeholder followed by those
 * pipe-separated columns. PrepareExpressions renumbers expression columns, and ExtractPaths
 * gathers every join-path prefix the design needs into builder.Paths.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository: IReportQueryRepository
    {
        /// <summary>
        /// Writes the select list and fills columnMergeFunctions with alias to merge function
        /// ("NONE", "SUM", "FIRST" or a column's Totals). Because sorts and groups run after the
        /// design columns and check the dictionary first, a sort or group on a column the report
        /// already shows reuses that column instead of selecting it twice.
        /// </summary>
        private void buildSelect(ReportDesign design, StringBuilder sql, Dictionary<string, string> columnMergeFunctions)
        {
            sql.AppendLine("SELECT ");
            // With no design columns the SELECT would be empty, so the starting table's id is
            // selected instead and registered as "id" with merge "NONE".
            if (design.Columns.Count == 0)
            {
                sql.AppendLine(design.StartingTable + ".id");
                columnMergeFunctions.Add("id", "NONE");
            }
            // The counter starts at 1 when the id column was written, so the first sort or group
            // column still gets its leading comma. For example, with no columns and one sort the
            // output is "Table.id" then ", Table.col as [Table.col]".
            int columnCount = design.Columns.Count == 0 ? 1 : 0;
            design.Columns.ForEach(delegate (ReportDesignColumn column)
            {
                // A column built from an expression contributes one select item per referenced
                // column it can resolve; references that findReportTableAndColumn cannot resolve
                // are silently dropped.
                List<ExpressionColumn> expressionColumns = column.ExpressionColumns();
                if (expressionColumns.Count > 0) {
                    expressionColumns.ForEach(delegate (ExpressionColumn expression)
                    {
                        Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(expression.Column);
                        // A referenced column with RequiredColumns is emitted as a placeholder
                        // under the expression's alias, plus its required columns, rather than as
                        // the column itself.
                        if (tableAndColumn != null && !String.IsNullOrEmpty(tableAndColumn.Item2.RequiredColumns))
                        {
                            columnCount = applyRequriedColumns(design, sql, columnMergeFunctions, column, columnCount, tableAndColumn.Item2, expression.As);
                        }
                        else if (tableAndColumn != null)
                        {
                            // Every append in this method follows the same rule: a comma only when
                            // something is already in the list, since the list must not start with
                            // one.
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            string actualColumn = expression.Column;
                            // With ForceActualCosts the value is read from the definition's
                            // ActualCostColumn on the same table, while the alias stays
                            // expression.As, so consumers of the result still see the original
                            // name.
                            if (design.ForceActualCosts && !String.IsNullOrEmpty(tableAndColumn.Item2.ActualCostColumn)) actualColumn = tableAndColumn.Item1.Name + "." + tableAndColumn.Item2.ActualCostColumn;
                            sql.AppendLine(aliasColumn(actualColumn, expression.Path)+" as "+ quoteAlias(expression.As));
                            columnCount++;  //increment the column counter
                            // Dictionary.Add throws on a repeated key, and several expressions can
                            // share an alias, so only the first one registers it, always as "SUM".
                            if (!columnMergeFunctions.ContainsKey(expression.As))
                            {
                                columnMergeFunctions.Add(expression.As, "SUM");
                            }
                        }
                    });
                }
                else
                {
                    // A column that is not built from an expression is either expanded through its
                    // required columns or selected directly, never both.
                    bool requiredColumns = false;
                    ReportTableColumn reportCol = findReportColumn(column.Column);
                    if (reportCol != null && !String.IsNullOrEmpty(reportCol.RequiredColumns))
                    {
                        columnCount = applyRequriedColumns(design, sql, columnMergeFunctions, column, columnCount, reportCol, "");
                        requiredColumns = true;
                    }
                    if (!requiredColumns)
                    {
                        while (columnMergeFunctions.ContainsKey(column.GetUniqueColumn())) column.Count++;
                        // The loop above raises column.Count while GetUniqueColumn() is already a
                        // key, so the Add below receives an alias not yet used by any earlier
                        // column.
                        Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(column.Column);
                        if (tableAndColumn != null)
                        {
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            string actualColumn = column.GetColumn();
                            if (design.ForceActualCosts && !String.IsNullOrEmpty(tableAndColumn.Item2.ActualCostColumn)) actualColumn = tableAndColumn.Item1.Name + "." + tableAndColumn.Item2.ActualCostColumn;
                            sql.AppendLine(aliasColumn(actualColumn, column.GetPath())+ " as " + quoteAlias(column.GetUniqueColumn()));
                            // Unlike expression columns, a plain column keeps its own Totals
                            // setting as the merge function.
                            columnMergeFunctions.Add(column.GetUniqueColumn(), column.Totals);
                            columnCount++;  // increment the column counter
                        }
                    }
                }
            });
            // Each sort column is added only if the design columns have not already selected it,
            // and is always merged with "FIRST".
            design.Sorts.ForEach(delegate (ReportDesignSort sort)
            {
                Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(sort.Column);
                if (tableAndColumn != null)
                {
                    ReportTableColumn columnDefinition = tableAndColumn.Item2;
                    // A sort on a column that has required columns selects a placeholder under the
                    // alias "Table.Name" and then the required columns, not the column itself.
                    if (!String.IsNullOrEmpty(columnDefinition.RequiredColumns))
                    {
                        string sortColumn = tableAndColumn.Item1.Name + "." + tableAndColumn.Item2.Name;
                        if (!columnMergeFunctions.ContainsKey(sortColumn))
                        {
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            // The placeholder literal follows the column's Format: the currency
                            // and numeric or percent formats get 0.0, the date and time formats
                            // get GETDATE(), and anything else gets an empty string.
                            switch (tableAndColumn.Item2.Format)
                            {
                                case "CURRENCY":
                                case "#0":
                                case "#0.0":
                                case "#0.00":
                                case "#0.000":
                                case "#0.0000":
                                case "#0%":
                                case "#0.0%":
                                case "#0.00%":
                                case "#0.000%":
                                case "#0.0000%":
                                    sql.AppendLine("0.0 as " + quoteAlias(sortColumn));
                                    break;
                                case "TIME":
                                case "DATE":
                                case "DATE AND DAY":
                                case "DAY AND DATE":
                                case "YEAR MONTH":
                                case "YEAR":
                                case "DAY OF WEEK":
                                case "DATE AND TIME":
                                    sql.AppendLine("GETDATE() as " + quoteAlias(sortColumn));
                                    break;
                                default:
                                    sql.AppendLine("'' as " + quoteAlias(sortColumn));
                                    break;
                            }
                            columnMergeFunctions.Add(sortColumn, "FIRST");
                            columnCount++;
                        }
                        // RequiredColumns is a '|' separated list of names on the same table.
                        // Names that findReportColumn cannot resolve are skipped, as are ones
                        // already selected; with "a|b" where Table.b exists, only Table.a is
                        // added.
                        columnDefinition.RequiredColumns.Split('|').ToList().ForEach(delegate (string requiredColumn)
                        {
                            ReportTableColumn required = findReportColumn(tableAndColumn.Item1.Name, requiredColumn);
                            if (required != null && !columnMergeFunctions.ContainsKey(tableAndColumn.Item1.Name + "." + required.Name))
                            {
                                if (columnCount != 0)
                                {
                                    sql.Append(", ");
                                }
                                // The required column is reached through the sort's own path, and
                                // its alias is the unqualified "Table.Name" form.
                                sql.AppendLine(aliasColumn(tableAndColumn.Item1.Name + "." + required.Name, sort.GetPath())+ " as " + quoteAlias(tableAndColumn.Item1.Name + "." + required.Name));
                                columnMergeFunctions.Add(tableAndColumn.Item1.Name + "." + required.Name, "FIRST");
                                columnCount++;
                            }
                        });
                    }
                    else
                    {

                        // Plain sort columns are keyed by GetColumn(), so a design column selected
                        // under that same alias satisfies the sort without a second select item.
                        if (!columnMergeFunctions.ContainsKey(sort.GetColumn()))
                        {
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            sql.AppendLine(aliasColumn(sort.GetColumn(), sort.GetPath())+ " as " + quoteAlias(sort.GetColumn()));
                            columnMergeFunctions.Add(sort.GetColumn(), "FIRST");
                            columnCount++;
                        }
                    }
                }
            });
            // Groups follow exactly the same rules as sorts, using the group's path for the join
            // alias, and run last so they reuse anything that columns or sorts already selected.
            design.Groups.ForEach(delegate (ReportDesignGrouping group)
            {
                Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(group.Column);
                if (tableAndColumn != null)
                {
                    ReportTableColumn columnDefinition = tableAndColumn.Item2;
                    if (!String.IsNullOrEmpty(columnDefinition.RequiredColumns))
                    {
                        string groupSort = tableAndColumn.Item1.Name + "." + tableAndColumn.Item2.Name;
                        if (!columnMergeFunctions.ContainsKey(groupSort))
                        {
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            switch (tableAndColumn.Item2.Format)
                            {
                                case "CURRENCY":
                                case "#0":
                                case "#0.0":
                                case "#0.00":
                                case "#0.000":
                                case "#0.0000":
                                case "#0%":
                                case "#0.0%":
                                case "#0.00%":
                                case "#0.000%":
                                case "#0.0000%":
                                    sql.AppendLine("0.0 as " + quoteAlias(groupSort));
                                    break;
                                case "TIME":
                                case "DATE":
                                case "DATE AND DAY":
                                case "DAY AND DATE":
                                case "YEAR MONTH":
                                case "YEAR":
                                case "DAY OF WEEK":
                                case "DATE AND TIME":
                                    sql.AppendLine("GETDATE() as " + quoteAlias(groupSort));
                                    break;
                                default:
                                    sql.AppendLine("'' as " + quoteAlias(groupSort));
                                    break;
                            }
                            columnMergeFunctions.Add(groupSort, "FIRST");
                            columnCount++;
                        }
                        columnDefinition.RequiredColumns.Split('|').ToList().ForEach(delegate (string requiredColumn)
                        {
                            ReportTableColumn required = findReportColumn(tableAndColumn.Item1.Name, requiredColumn);
                            if (required != null && !columnMergeFunctions.ContainsKey(tableAndColumn.Item1.Name + "." + required.Name))
                            {
                                if (columnCount != 0)
                                {
                                    sql.Append(", ");
                                }
                                sql.AppendLine(aliasColumn(tableAndColumn.Item1.Name + "." + required.Name, group.GetPath())+" as " + quoteAlias(tableAndColumn.Item1.Name + "." + required.Name));
                                columnMergeFunctions.Add(tableAndColumn.Item1.Name + "." + required.Name, "FIRST");
                                columnCount++;
                            }
                        });
                    }
                    else
                    {

                        if (!columnMergeFunctions.ContainsKey(group.GetColumn()))
                        {
                            if (columnCount != 0)
                            {
                                sql.Append(", ");
                            }
                            sql.AppendLine(aliasColumn(group.GetColumn(), group.GetPath())+" as " + quoteAlias(group.GetColumn()));
                            columnMergeFunctions.Add(group.GetColumn(), "FIRST");
                            columnCount++;
                        }
                    }
                }
            });
        }
        
        /// <summary>
        /// Writes a typed dummy value under an alias and returns the column count, increased by one
        /// only when something was written. An empty asColumn falls back to column.GetColumn(); an
        /// alias already in the dictionary leaves both the SQL and the count untouched.
        /// </summary>
        private static int createExpressionPlaceholderField(StringBuilder sql, Dictionary<string, string> columnMergeFunctions, ReportDesignColumn column, int columnCount, string asColumn)
        {
            if (String.IsNullOrEmpty(asColumn))
            {
                asColumn = column.GetColumn();
            }
            if (!columnMergeFunctions.ContainsKey(asColumn))
            {
                if (columnCount != 0)
                {
                    sql.Append(", ");
                }
                // The type is chosen from the design column's Format, not the table definition's,
                // using the same format groups as the sort and group placeholders.
                switch (column.Format)
                {
                    case "CURRENCY":
                    case "#0":
                    case "#0.0":
                    case "#0.00":
                    case "#0.000":
                    case "#0.0000":
                    case "#0%":
                    case "#0.0%":
                    case "#0.00%":
                    case "#0.000%":
                    case "#0.0000%":
                        sql.AppendLine("0.0 as " + quoteAlias(asColumn));
                        break;
                    case "TIME":
                    case "DATE":
                    case "DATE AND DAY":
                    case "DAY AND DATE":
                    case "DAY OF WEEK":
                    case "YEAR MONTH":
                    case "YEAR":
                    case "DATE AND TIME":
                        sql.AppendLine("GETDATE() as " + quoteAlias(asColumn));
                        break;
                    default:
                        sql.AppendLine("'' as " + quoteAlias(asColumn));
                        break;
                }
                // The merge function comes from the design column's Totals, so the placeholder
                // still totals the way the report column asked.
                columnMergeFunctions.Add(asColumn, column.Totals);
                columnCount++;
            }
            return columnCount;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so "a]b" becomes
        /// "[a]]b]" and stays a single identifier; null becomes "[]".
        /// </summary>
        private static string quoteAlias(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Emits the placeholder for the column and then each resolvable required column of
        /// column.Table that is not yet selected, threading columnCount through both steps and
        /// returning the final value.
        /// </summary>
        private int applyRequriedColumns(ReportDesign design, StringBuilder sql, Dictionary<string, string> columnMergeFunctions, ReportDesignColumn column, int columnCount, ReportTableColumn columnDefinition, string asColumn)
        {
            columnCount = createExpressionPlaceholderField(sql, columnMergeFunctions, column, columnCount, asColumn);
            columnDefinition.RequiredColumns.Split('|').ToList().ForEach(delegate (string requiredColumn)
            {
                ReportTableColumn required = findReportColumn(column.Table, requiredColumn);
                if (required != null && !columnMergeFunctions.ContainsKey(column.Table + "." + required.Name))
                {
                    if (columnCount != 0) { sql.Append(", ");}
                    string actualColumn = required.Name;
                    // The actual-cost substitution changes only the column read; the alias stays
                    // "Table.RequiredName", so ForceActualCosts does not change result column
                    // names.
                    if (design.ForceActualCosts && !String.IsNullOrEmpty(required.ActualCostColumn)) actualColumn = required.ActualCostColumn;
                    sql.AppendLine(aliasColumn(column.Table + "." + actualColumn, column.GetPath()) +" as " + quoteAlias(column.Table + "." + required.Name));
                    // Required columns merge with "SUM" only when their own Totals is exactly
                    // "SUM"; any other setting, including null, becomes "FIRST".
                    if (required.Totals != "SUM")
                    {
                        columnMergeFunctions.Add(column.Table + "." + required.Name, "FIRST");
                    }
                    else
                    {
                        columnMergeFunctions.Add(column.Table + "." + required.Name, required.Totals);
                    }
                    columnCount++;
                }
            });
            return columnCount;
        }

        /// <summary>
        /// Renames every column whose Source is "EXPRESSION" to a numbered name in design order,
        /// counting only expression columns; a design whose third column is its first expression
        /// gets "expression_1" on that column.
        /// </summary>
        private void PrepareExpressions(ReportBuilder builder)
        {
            int expressionCount = 1;
            builder.ReportDesign.Columns.Where(c => c.Source == "EXPRESSION").ToList().ForEach(delegate (ReportDesignColumn c)
            {
                c.Column = "expression_" + expressionCount;
                expressionCount++;
            });
        }

        /// <summary>
        /// Collects every join path that columns, expression references, sorts, groups and filters
        /// need, together with each path's leading prefixes, into builder.Paths.
        /// </summary>
        private void ExtractPaths(ReportBuilder builder)
        {
            builder.ReportDesign.Columns.ForEach(delegate (ReportDesignColumn c)
            {
                builder.Paths = addPathCombinations(builder.Paths, c.GetPath());
            });
            builder.ReportDesign.Columns.ForEach(delegate (ReportDesignColumn column)
            {
                column.ExpressionColumns().ForEach(delegate (ExpressionColumn expression)
                 {
                     Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(expression.Column);
                     if (tableAndColumn != null)
                     {
                         builder.Paths = addPathCombinations(builder.Paths, expression.Path);
                     }
                 });

            });
            builder.ReportDesign.Sorts.ForEach(delegate (ReportDesignSort c)
            {
                Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(c.Column);
                // Sorting or grouping on an enum column also needs its enum table, so the path is
                // extended by EnumTableName and that longer path is added too.
                if (tableAndColumn != null && tableAndColumn.Item2.IsEnum)
                {
                    builder.Paths = addPathCombinations(builder.Paths, c.Path + "." + tableAndColumn.Item2.EnumTableName);
                }
                builder.Paths = addPathCombinations(builder.Paths, c.GetPath());
            });
            builder.ReportDesign.Groups.ForEach(delegate (ReportDesignGrouping c)
            {
                Tuple<ReportTable, ReportTableColumn> tableAndColumn = findReportTableAndColumn(c.Column);
                if (tableAndColumn != null && tableAndColumn.Item2.IsEnum)
                {
                    builder.Paths = addPathCombinations(builder.Paths, c.Path + "." + tableAndColumn.Item2.EnumTableName);
                }
                builder.Paths = addPathCombinations(builder.Paths, c.GetPath());
            });
            builder.FilterGroups.ForEach(delegate (ReportDesignFilterGroup g)
            {
                g.Filters.Where(f => !String.IsNullOrEmpty(f.Path)).ToList().ForEach(delegate (ReportDesignFilter f)
                {
                    builder.Paths = addPathCombinations(builder.Paths, f.Path);
                });
                // A filter's second path is joined only when its operation compares against
                // another field, marked by "FIELD" in the operation name.
                g.Filters.Where(f => !String.IsNullOrEmpty(f.Path2) && f.Operation.Contains("FIELD")).ToList().ForEach(delegate (ReportDesignFilter f)
                {
                    builder.Paths = addPathCombinations(builder.Paths, f.Path2);
                });
            });
            // The starting table itself needs no join, so it is dropped. Sorting also puts each
            // prefix before its longer paths, for example "A.B" before "A.B.C".
            builder.Paths = builder.Paths.Where(p => p != builder.ReportDesign.StartingTable).Distinct().OrderBy(s => s).ToList();
        }

        /// <summary>
        /// Adds each leading prefix of a dotted path to the list in place and returns the same
        /// list. For "Job.Customer.Address" it adds "Job", "Job.Customer" and
        /// "Job.Customer.Address", skipping any already present.
        /// </summary>
        private List<string> addPathCombinations(List<string> paths, string path)
        {
            string pathRange = "";
            path.Split('.').ToList().ForEach(delegate (string table)
            {
                // The prefix is built as a comma list and then turned into dotted form with spaces
                // removed, so it matches the plain "A.B" form used elsewhere.
                pathRange = pathRange.AddToCSVList(table).Replace(",", ".").Replace(" ", "");
                if (!paths.Contains(pathRange)) paths.Add(pathRange);
            });
            return paths;
        }
    }
}
