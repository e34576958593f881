/*
 * Builds the select-column list and the FROM/JOIN clause for a report query from the report design
 * held in a ReportBuilder. ExtractQueryColumns fills builder.QueryColumns in several passes: plain
 * columns, groups, expression columns, budget-actuals keys, then sorts. Entries are keyed by their
 * As name, so the first entry for a name wins and later passes only reorder it or add flags. Group
 * and sort columns are kept at the front through a shared insertion index. ExtractTableJoins and
 * buildFromStatement walk the dotted table paths with the same alias scheme and call joinTables
 * for each new hop, which builds one JOIN clause from the table join configuration.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        /// <summary>
        /// Every pass looks up a design column with findReportTableAndColumn and silently skips it
        /// when the lookup returns null. Columns appended with Add land after the front block;
        /// group, budget-group and sort columns are inserted at groupStartIndex. A typical final
        /// order is groups, the budget group placeholder, sorted columns, then everything else in
        /// the order it was added.
        /// </summary>
        private void ExtractQueryColumns(ReportBuilder builder)
        {
            // If no columns have been selected then we need to just get the reference of the starting table
            if (builder.ReportDesign.Columns.Count == 0)
            {
                // With no selected columns, the starting table's id is selected on its own so the
                // query still has a select list, for example StartingTable "Project" gives
                // "Project.id" with path "Project".
                builder.QueryColumns.Add(new QueryColumns
                {
                    As = "id",
                    Table = builder.ReportDesign.StartingTable,
                    Column = "id",
                    TableAndColumn = builder.ReportDesign.StartingTable + ".id",
                    IsSelected = true,
                    Placeholder = "0",
                    MergeFunction = "NONE",
                    Path = builder.ReportDesign.StartingTable,
                    Source = builder.ReportDesign.StartingTable + ".id"
                });
            }

            // Only columns with no expression columns are handled here; columns built from
            // expressions are handled in a later pass, which adds each expression part separately.
            builder.ReportDesign.Columns.Where(column => !column.ExpressionColumns().Any()).ToList().ForEach(column =>
            {
                Tuple<ReportTable, ReportTableColumn> tableColumn = findReportTableAndColumn(column.Column);

                if (tableColumn != null)
                {
                    // This column requires other columns to return correctly, force the required columns to be added to the query
                    if (!string.IsNullOrEmpty(tableColumn.Item2.RequiredColumns))
                    {
                        // An empty asColumn makes the placeholder take the design column's own
                        // name and keeps its merge function unchanged.
                        ExtractQueryRequiredColumns(builder, column, tableColumn, "");
                    }
                    else
                    {
                        string selectColumn = column.GetColumn();

                        // When actual costs are forced and the column defines an actual-cost
                        // counterpart, the query selects that column from the same table instead,
                        // while As still carries the design column's unique name.
                        if (builder.ReportDesign.ForceActualCosts && !string.IsNullOrEmpty(tableColumn.Item2.ActualCostColumn))
                        {
                            selectColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.ActualCostColumn;
                        }

                        // Duplicates are detected by As alone. A column already added by an
                        // earlier step keeps its first definition.
                        if(builder.QueryColumns.Where(q => q.As == column.GetUniqueColumn()).FirstOrDefault() == null)
                        {
                            builder.QueryColumns.Add(new QueryColumns
                            {
                                As = column.GetUniqueColumn(),
                                Table = tableColumn.Item1.Name,
                                Column = tableColumn.Item2.Name,
                                TableAndColumn = selectColumn,
                                IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                                IsSelected = true,
                                Placeholder = column.GetPlaceholder(),
                                MergeFunction = string.IsNullOrEmpty(column.MergeTotals + "") || (column.MergeTotals + "") == "SAME AS TOTALS" ? column.Totals : (column.MergeTotals + "").ToUpper(),
                                Path = column.GetPath(),
                                Source = aliasColumn(selectColumn, column.GetPath())
                            });
                        }
                    }
                }
            });


            // Insert group placeholders first before non-group columns
            int groupStartIndex = 0;
            // groupStartIndex marks the end of the front block. Each group inserted or moved there
            // bumps it by one, so groups appear in design order ahead of all appended columns. For
            // example, with groups A then B, A goes to index 0, the index becomes 1, and B goes to
            // index 1.
            builder.ReportDesign.Groups.ForEach(group =>
            {
                Tuple<ReportTable, ReportTableColumn> tableColumn = findReportTableAndColumn(group.Column);

                if (tableColumn != null)
                {
                    ReportTableColumn reportColumn = tableColumn.Item2;

                    if (!string.IsNullOrEmpty(reportColumn.RequiredColumns))
                    {
                        // A group whose column needs other columns is represented by a placeholder
                        // named table.column plus the required columns. The placeholder has no
                        // Source, so it carries no select expression of its own.
                        string uniqueColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.Name;
                        QueryColumns tableColumnExists = builder.QueryColumns.Where(q => q.As == uniqueColumn).FirstOrDefault();
                        if (tableColumnExists == null)
                        {
                            builder.QueryColumns.Insert(groupStartIndex, new QueryColumns
                            {
                                As = uniqueColumn,
                                Table = tableColumn.Item1.Name,
                                Column = tableColumn.Item2.Name,
                                TableAndColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.Name,
                                IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                                IsSelected = true,
                                IsPlaceholder = true,
                                Placeholder = tableColumn.Item2.GetPlaceholder(),
                                MergeFunction = string.IsNullOrEmpty(tableColumn.Item2.MergeTotals + "") || (tableColumn.Item2.MergeTotals + "") == "SAME AS TOTALS" ? tableColumn.Item2.Totals : tableColumn.Item2.MergeTotals,
                                Path = group.GetPath(),
                                Source = ""
                            });
                            groupStartIndex++;
                        }

                        // Include the required columns to this column
                        reportColumn.RequiredColumns.Split('|').ToList().ForEach(requiredColumn =>
                        {
                            // RequiredColumns is a '|'-separated list of column names on the same
                            // table. Names the table configuration doesn't know are skipped.
                            ReportTableColumn requireReportColumn = findReportColumn(tableColumn.Item1.Name, requiredColumn);
                            if (requireReportColumn == null)
                                return;
                            uniqueColumn = tableColumn.Item1.Name + "." + requireReportColumn.Name;
                            QueryColumns reqTableColumnExists = builder.QueryColumns.Where(q => q.As == uniqueColumn).FirstOrDefault();
                            if (requireReportColumn != null && reqTableColumnExists == null)
                            {
                                // Required columns are appended after the front block rather than
                                // inserted into it, and always use FIRST as their merge function.
                                builder.QueryColumns.Add(new QueryColumns
                                {
                                    As = tableColumn.Item1.Name + "." + requireReportColumn.Name,
                                    Table = tableColumn.Item1.Name,
                                    Column = requireReportColumn.Name,
                                    TableAndColumn = tableColumn.Item1.Name + "." + requireReportColumn.Name,
                                    IsDecimal = (requireReportColumn.FilterType == "NUMBER"),
                                    IsSelected = true,
                                    IsPlaceholder = false,
                                    Placeholder = requireReportColumn.GetPlaceholder(),
                                    MergeFunction = "FIRST",
                                    Path = group.GetPath(),
                                    Source = aliasColumn(tableColumn.Item1.Name + "." + requireReportColumn.Name, group.GetPath())
                                });
                            }
                        });
                    }
                    else
                    {
                        // For an ordinary group column, the select name, table, column and join
                        // path start as the group's own values and may be swapped for an enum
                        // description below.
                        string as_name = group.GetColumn();
                        string tableName = tableColumn.Item1.Name;
                        string columnName = tableColumn.Item2.Name;
                        string tableAndColumn = tableName + "." + columnName;
                        string path = group.GetPath();

                        // If the column is marked as an enum we need to convert it into its linked table description value
                        if (tableColumn.Item2.IsEnum)
                        {
                            // Enum columns are grouped by their readable description. For example,
                            // a column whose EnumTableName is "Status" becomes
                            // "Status.Description", and its path gains ".Status" so the enum table
                            // is joined under the group's path.
                            as_name = tableColumn.Item2.EnumTableName + ".Description";
                            tableName = tableColumn.Item2.EnumTableName;
                            columnName = "Description";
                            tableAndColumn = tableColumn.Item2.EnumTableName + ".Description";
                            path = group.GetPath() + "." + tableColumn.Item2.EnumTableName;
                        }

                        var queryColumn = builder.QueryColumns.Where(q => q.As == as_name).FirstOrDefault();
                        if (queryColumn == null)
                        {
                            builder.QueryColumns.Insert(groupStartIndex, new QueryColumns
                            {
                                As = as_name,
                                Table = tableName,
                                Column = columnName,
                                TableAndColumn = tableAndColumn,
                                IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                                IsSelected = true,
                                Placeholder = "''",
                                MergeFunction = string.IsNullOrEmpty(tableColumn.Item2.MergeTotals + "") || (tableColumn.Item2.MergeTotals + "") == "SAME AS TOTALS" ? tableColumn.Item2.Totals : tableColumn.Item2.MergeTotals,
                                Path = path,
                                Source = aliasColumn(as_name, path)
                            });
                            groupStartIndex++;
                        }
                        else
                        {
                            // Column exists, if the column index comes after the group start then move it up
                            int index = builder.QueryColumns.IndexOf(queryColumn);
                            // A group column that was already added earlier, for example as a
                            // plain selected column, is moved into the front block instead of
                            // being duplicated. If it already sits inside the block, nothing
                            // changes.
                            if(index >= groupStartIndex)
                            {
                                builder.QueryColumns.RemoveAt(index);
                                builder.QueryColumns.Insert(groupStartIndex, queryColumn);
                                groupStartIndex++;
                            }
                        }
                    }
                }
            });

            // Each expression part is added as its own query column under the expression's As name
            // and path. The design column is still passed along for its placeholder and merge
            // settings.
            builder.ReportDesign.Columns.Where(column => column.ExpressionColumns().Count > 0).ToList().ForEach(column =>
            {
                column.ExpressionColumns().ForEach(expression =>
                {
                    Tuple<ReportTable, ReportTableColumn> tableColumn = findReportTableAndColumn(expression.Column);

                    if (tableColumn != null)
                    {
                        // This column requires other columns to return correctly, force the required columns to be added to the query
                        if (!string.IsNullOrEmpty(tableColumn.Item2.RequiredColumns))
                        {
                            // Passing expression.As marks the placeholder as an expression part,
                            // which changes how its NONE merge function is resolved.
                            ExtractQueryRequiredColumns(builder, column, tableColumn, expression.As);
                        }
                        else
                        {
                            string selectColumn = expression.Column;

                            if (builder.ReportDesign.ForceActualCosts && !string.IsNullOrEmpty(tableColumn.Item2.ActualCostColumn))
                            {
                                selectColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.ActualCostColumn;
                            }

                            if(builder.QueryColumns.Where(q => q.As == expression.As).FirstOrDefault() == null)
                            {

                                var mergeTotals = string.IsNullOrEmpty(tableColumn.Item2.MergeTotals + "") || (tableColumn.Item2.MergeTotals + "") == "SAME AS TOTALS" ? tableColumn.Item2.Totals : tableColumn.Item2.MergeTotals;
                                // Expression parts can't stay unmerged, so NONE becomes FIRST;
                                // date-typed columns (DATE, DATEASINT) are the exception and keep
                                // NONE.
                                if (mergeTotals == "NONE" && tableColumn.Item2.FilterType != "DATE" && tableColumn.Item2.FilterType != "DATEASINT")
                                    mergeTotals = "FIRST";

                                builder.QueryColumns.Add(new QueryColumns
                                {
                                    As = expression.As,
                                    Table = tableColumn.Item1.Name,
                                    Column = tableColumn.Item2.Name,
                                    IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                                    TableAndColumn = selectColumn,
                                    IsSelected = true,
                                    Placeholder = column.GetPlaceholder(),
                                    MergeFunction = mergeTotals,
                                    Path = expression.Path,
                                    Source = aliasColumn(selectColumn, expression.Path)
                                });
                            }
                        }
                    }
                });
            });

            // When the report includes budget actuals, a group placeholder is inserted at the end
            // of the front block. Its key columns are then appended so that rows can be merged per
            // budget line.
            if (builder.HasBudgetActuals())
            {
                builder.QueryColumns.Insert(groupStartIndex, new QueryColumns
                {
                    As = "BudgetActuals.BudgetActualsGroup",
                    Table = "BudgetActuals",
                    Column = "BudgetActualsGroup",
                    TableAndColumn = "BudgetActuals.BudgetActualsGroup",
                    IsDecimal = false,
                    IsSelected = true,
                    IsPlaceholder = true,
                    Placeholder = "''",
                    MergeFunction = "NONE",
                    Path = "BudgetActuals",
                    Source = aliasColumn("BudgetActualsGroup", "BudgetActuals")
                });
                groupStartIndex++;

                // Each key column is added only if the table configuration knows it and no column
                // with that As name exists yet, always with FIRST as its merge function.
                new List<string> {
                    "BudgetActuals.Id",
                    "BudgetActuals.StageId",
                    "BudgetActuals.RateId",
                    "BudgetActuals.StaffId",
                    "BudgetActuals.TaskId"
                }.ForEach(groupKeyColumn => {
                    Tuple<ReportTable, ReportTableColumn> tableColumn = findReportTableAndColumn(groupKeyColumn);

                    if (tableColumn != null)
                    {
                        string tableAndColumn = groupKeyColumn;

                        if (builder.QueryColumns.Where(q => q.As == groupKeyColumn).FirstOrDefault() == null)
                        {
                            builder.QueryColumns.Add(new QueryColumns
                            {
                                As = groupKeyColumn,
                                Table = tableColumn.Item1.Name,
                                Column = tableColumn.Item2.Name,
                                TableAndColumn = tableAndColumn,
                                IsDecimal = false,
                                IsSelected = true,
                                Placeholder = "",
                                MergeFunction = "FIRST",
                                Path = "BudgetActuals",
                                Source = aliasColumn(tableAndColumn, "BudgetActuals")
                            });
                        }
                    }
                });
            }

            // Process any sort clauses
            builder.ReportDesign.Sorts.ForEach(sort =>
            {
                // Sorts follow the same pattern as groups. They are inserted into the front block
                // after the groups and any budget placeholder, and they also record direction and
                // sort position.
                Tuple<ReportTable, ReportTableColumn> tableColumn = findReportTableAndColumn(sort.Column);

                if (tableColumn != null)
                {
                    ReportTableColumn reportColumn = tableColumn.Item2;

                    if (!string.IsNullOrEmpty(reportColumn.RequiredColumns))
                    {
                        string uniqueColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.Name;
                        QueryColumns tableColumnExists = builder.QueryColumns.Where(q => q.As == uniqueColumn).FirstOrDefault();

                        if (tableColumnExists == null)
                        {
                            var mergeTotals = string.IsNullOrEmpty(tableColumn.Item2.MergeTotals + "") || (tableColumn.Item2.MergeTotals + "") == "SAME AS TOTALS" ? tableColumn.Item2.Totals : tableColumn.Item2.MergeTotals;
                            // NONE becomes FIRST here, so a column added only for sorting is
                            // always merged with a concrete function.
                            if(mergeTotals == "NONE")
                                mergeTotals = "FIRST";

                            builder.QueryColumns.Insert(groupStartIndex, new QueryColumns
                            {
                                As = uniqueColumn,
                                Table = tableColumn.Item1.Name,
                                Column = tableColumn.Item2.Name,
                                TableAndColumn = tableColumn.Item1.Name + "." + tableColumn.Item2.Name,
                                IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                                IsSelected = true,
                                IsPlaceholder = true,
                                Placeholder = tableColumn.Item2.GetPlaceholder(),
                                MergeFunction = mergeTotals,
                                Path = sort.GetPath(),
                                Source = ""
                            });
                            groupStartIndex++;
                        }

                        // Include the required columns to this column
                        reportColumn.RequiredColumns.Split('|').ToList().ForEach(requiredColumn =>
                        {
                            ReportTableColumn requireReportColumn = findReportColumn(tableColumn.Item1.Name, requiredColumn);
                            if (requireReportColumn == null)
                                return;
                            uniqueColumn = tableColumn.Item1.Name + "." + requireReportColumn.Name;
                            QueryColumns reqTableColumnExists = builder.QueryColumns.Where(q => q.As == uniqueColumn).FirstOrDefault();
                            if (requireReportColumn != null && reqTableColumnExists == null)
                            {
                                var mergeTotals = string.IsNullOrEmpty(requireReportColumn.MergeTotals + "") || (requireReportColumn.MergeTotals + "") == "SAME AS TOTALS" ? requireReportColumn.Totals : requireReportColumn.MergeTotals;
                                if(mergeTotals == "NONE")
                                    mergeTotals = "FIRST";

                                builder.QueryColumns.Add(new QueryColumns
                                {
                                    As = tableColumn.Item1.Name + "." + requireReportColumn.Name,
                                    Table = tableColumn.Item1.Name,
                                    Column = requireReportColumn.Name,
                                    TableAndColumn = tableColumn.Item1.Name + "." + requireReportColumn.Name,
                                    IsSelected = true,
                                    IsPlaceholder = false,
                                    Placeholder = requireReportColumn.GetPlaceholder(),
                                    MergeFunction = mergeTotals,
                                    Path = sort.GetPath(),
                                    Source = aliasColumn(tableColumn.Item1.Name + "." + requireReportColumn.Name, sort.GetPath())
                                });
                            }
                        });
                    }
                    else
                    {
                        string as_name = sort.GetColumn();
                        string tableName = tableColumn.Item1.Name;
                        string columnName = tableColumn.Item2.Name;
                        string tableAndColumn = tableName + "." + columnName;
                        string path = sort.GetPath();

                        // If the column is marked as an enum we need to convert it into its linked table description value
                        if (tableColumn.Item2.IsEnum)
                        {
                            as_name = tableColumn.Item2.EnumTableName + ".Description";
                            tableName = tableColumn.Item2.EnumTableName;
                            columnName = "Description";
                            tableAndColumn = tableColumn.Item2.EnumTableName + ".Description";
                            path = sort.GetPath() + "." + tableColumn.Item2.EnumTableName;
                        }

                        var queryColumn = builder.QueryColumns.Where(q => q.As == as_name).FirstOrDefault();
                        if (queryColumn == null)
                        {
                            // This branch picks the merge function with its own condition rather
                            // than the SAME AS TOTALS rule; any resulting NONE still becomes
                            // FIRST.
                            var mergeTotals = string.IsNullOrEmpty(tableColumn.Item2.MergeTotals + "") || (tableColumn.Item2.Totals + "") == "NONE" ? tableColumn.Item2.Totals : tableColumn.Item2.MergeTotals;
                            if(mergeTotals == "NONE")
                                mergeTotals = "FIRST";


                            builder.QueryColumns.Insert(groupStartIndex, new QueryColumns
                            {
                                As = as_name,
                                Table = tableName,
                                Column = columnName,
                                TableAndColumn = tableAndColumn,
                                IsSelected = true,
                                IsDescending = sort.Descending,
                                IsSorted = true,
                                Sort = builder.ReportDesign.Sorts.IndexOf(sort),
                                Placeholder = "''",
                                MergeFunction = mergeTotals,
                                Path = path,
                                Source = aliasColumn(as_name, path)
                            });
                            groupStartIndex++;
                        }
                        else
                        {
                            // Column exists, if the column index comes after the group start then move it up
                            queryColumn.IsDescending = sort.Descending;
                            queryColumn.IsSorted = true;
                            queryColumn.Sort = builder.ReportDesign.Sorts.IndexOf(sort);
                            int index = builder.QueryColumns.IndexOf(queryColumn);
                            // The move happens only when the column sits strictly after the front
                            // block's end.
                            if (index > groupStartIndex)
                            {
                                builder.QueryColumns.RemoveAt(index);
                                builder.QueryColumns.Insert(groupStartIndex, queryColumn);
                                groupStartIndex++;
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Adds a placeholder query column with no select expression (empty TableAndColumn and
        /// Source), standing for a column whose value depends on other required columns. An empty
        /// asColumn means a plain design column, and its name comes from GetColumn.
        /// </summary>
        private void ExtractExpressionPlaceholderField(ReportBuilder builder, ReportDesignColumn column, Tuple<ReportTable, ReportTableColumn> tableColumn, string asColumn)
        {
            bool isExpressionColumn = true;
            if (string.IsNullOrEmpty(asColumn))
            {
                asColumn = column.GetColumn();
                isExpressionColumn = false;
            }

            if (builder.QueryColumns.Where(q => q.As == asColumn).FirstOrDefault() == null)
            {
                string mergeFunction = string.IsNullOrEmpty(column.MergeTotals + "") || (column.MergeTotals + "") == "SAME AS TOTALS" ? column.Totals : column.MergeTotals;
                // For expression parts, NONE becomes SUM on numeric columns and FIRST otherwise.
                // For example, a NUMBER part whose Totals is NONE and whose MergeTotals is empty
                // ends up as SUM. Plain design columns keep whatever the MergeTotals/Totals rule
                // yields.
                if (isExpressionColumn && mergeFunction == "NONE")
                {
                    if (tableColumn.Item2.FilterType == "NUMBER")
                        mergeFunction = "SUM";
                    else
                        mergeFunction = "FIRST";
                }

                builder.QueryColumns.Add(new QueryColumns
                {
                    As = asColumn,
                    Table = tableColumn.Item1.Name,
                    Column = tableColumn.Item2.Name,
                    IsDecimal = (tableColumn.Item2.FilterType == "NUMBER"),
                    TableAndColumn = "",
                    IsSelected = true,
                    Placeholder = column.GetPlaceholder(),
                    IsPlaceholder = true,
                    MergeFunction = mergeFunction,
                    Path = column.GetPath(),
                    Source = ""
                });
            }
        }

        /// <summary>
        /// Adds the placeholder first, then one real query column for each required column named in
        /// the configured RequiredColumns list. Each required column is named design table.column
        /// and skipped when that name already exists.
        /// </summary>
        private void ExtractQueryRequiredColumns(ReportBuilder builder, ReportDesignColumn column, Tuple<ReportTable, ReportTableColumn> tableColumn, string asColumn)
        {
            ExtractExpressionPlaceholderField(builder, column, tableColumn, asColumn);

            // This column requires other columns to return correctly, force the required columns to be added to the query
            tableColumn.Item2.RequiredColumns.Split('|').ToList().ForEach(requiredColumn =>
            {
                // Required names are looked up on the design column's table, and unknown names are
                // ignored.
                ReportTableColumn requireReportColumn = findReportColumn(column.Table, requiredColumn);

                if (requireReportColumn != null)
                {
                    string requireAsColumns = column.Table + "." + requireReportColumn.Name;
                    if (builder.QueryColumns.Where(q => q.As == requireAsColumns).FirstOrDefault() == null)
                    {
                        string realColumn = requireReportColumn.Name;

                        // With forced actual costs, the actual-cost column name is used for Column
                        // and for the Source. As and TableAndColumn keep the configured column
                        // name.
                        if (builder.ReportDesign.ForceActualCosts && !string.IsNullOrEmpty(requireReportColumn.ActualCostColumn))
                        {
                            realColumn = requireReportColumn.ActualCostColumn;
                        }

                        var mergeTotals = string.IsNullOrEmpty(requireReportColumn.MergeTotals + "") || (requireReportColumn.MergeTotals + "") == "SAME AS TOTALS" ? requireReportColumn.Totals : requireReportColumn.MergeTotals;
                        if(mergeTotals == "NONE")
                            mergeTotals = "FIRST";

                        builder.QueryColumns.Add(new QueryColumns
                        {
                            As = requireAsColumns,
                            Table = tableColumn.Item1.Name,
                            IsDecimal = (requireReportColumn.FilterType == "NUMBER"),
                            Column = realColumn,
                            TableAndColumn = requireAsColumns,
                            IsSelected = true,
                            Placeholder = column.GetPlaceholder(),
                            MergeFunction = mergeTotals,
                            Path = column.GetPath(),
                            Source = aliasColumn(column.Table + "." + realColumn, column.GetPath())
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Records the FROM source and each JOIN as QueryTables entries tagged with their path. It
        /// uses the same walk over builder.Paths as buildFromStatement, so both produce the same
        /// aliases for the same paths.
        /// </summary>
        private void ExtractTableJoins(ReportBuilder builder)
        {
            ReportTable startingTableDefinition = builder.ReportsConfiguration.Find(builder.Configuration.Id, builder.ReportDesign.StartingTable);

            // A starting table configured as an alias of another table is read from that table
            // under the starting table's name, for example "RealTable AS Project".
            if(startingTableDefinition != null && !string.IsNullOrEmpty(startingTableDefinition.AliasOf))
            {
                builder.QueryTables.Add(new QueryTables
                {
                    Path = builder.ReportDesign.StartingTable,
                    JoinStatement = startingTableDefinition.AliasOf + " AS " + builder.ReportDesign.StartingTable
                });
            }
            else
            {
                builder.QueryTables.Add(new QueryTables
                {
                    Path = builder.ReportDesign.StartingTable,
                    JoinStatement = builder.ReportDesign.StartingTable
                });
            }

            List<string> linkedTables = new List<string> { builder.ReportDesign.StartingTable };
            builder.Paths.ForEach(p =>
            {
                // Each path is split on dots and walked hop by hop. The alias grows with every
                // segment: with StartingTable "Project" and path "Project.Client", the aliases are
                // "t_Project" and then "t_Project_Client".
                List<string> tableAliases = p.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
                string alias = "t";
                string previousTable = builder.ReportDesign.StartingTable;
                string previousAlias = builder.ReportDesign.StartingTable;

                tableAliases.ForEach(table =>
                {
                    alias = alias + "_" + table;

                    // A hop is joined only once per alias across all paths, and never when a
                    // segment repeats the previous table. In the example, "Project" to "Project"
                    // adds nothing, while "Project" to "Client" joins Client as
                    // "t_Project_Client".
                    if (!linkedTables.Contains(alias) && previousTable != table)
                    {
                        builder.QueryTables.Add(new QueryTables
                        {
                            Path = p,
                            JoinStatement = joinTables(previousTable, table, alias, previousAlias)
                        });

                        linkedTables.Add(alias);
                    }

                    previousTable = table;
                    // The next hop joins from the starting table by its plain name, or otherwise
                    // from the alias just built, which matches how the starting table and the
                    // joined tables are named in the SQL.
                    if (previousTable == builder.ReportDesign.StartingTable)
                        previousAlias = table;
                    else
                        previousAlias = alias;
                });
            });
        }

        /// <summary>
        /// Writes the FROM clause straight into the SQL text, using the same starting-table
        /// aliasing and path walk as ExtractTableJoins. A change to the alias rules needs to be
        /// made in both places.
        /// </summary>
        private void buildFromStatement(ReportDesign design, StringBuilder sql, List<string> paths, ReportTable startingTableDefinition)
        {
            sql.AppendLine("FROM ");

            if (startingTableDefinition != null && !String.IsNullOrEmpty(startingTableDefinition.AliasOf))
            {
                sql.AppendLine(startingTableDefinition.AliasOf + " AS " + design.StartingTable);
            }
            else
            {
                // A null starting table yields an empty line after FROM rather than an exception
                // at this point.
                sql.AppendLine(design.StartingTable ?? "");
            }

            List<string> linkedTables = new List<string> { design.StartingTable };
            paths.ForEach(p =>
            {
                List<string> tableAliases = p.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
                string alias = "t";
                string previousTable = design.StartingTable;
                string previousAlias = design.StartingTable;

                tableAliases.ForEach(table =>
                {
                    alias = alias + "_" + table;

                    if (!linkedTables.Contains(alias) && previousTable != table)
                    {
                        sql.AppendLine(joinTables(previousTable, table, alias, previousAlias));
                        linkedTables.Add(alias);
                    }

                    previousTable = table;
                    if (previousTable == design.StartingTable)
                        previousAlias = table;
                    else
                        previousAlias = alias;
                });
            });
        }

        /// <summary>
        /// Builds one JOIN clause from the configured join between two tables. The join condition's
        /// bracketed table names are rewritten to the path aliases. The result is prefixed by the
        /// join's optional PreJoin text and a space.
        /// </summary>
        private string joinTables(string from, string to, string alias, string fromAlias, bool forceLeftOuterJoins = false)
        {
            // The equality check is case-sensitive and happens before lower-casing; lookups after
            // this point are case-insensitive.
            if (from == to) return "";
            from = from.ToLower();
            to = to.ToLower();

            ReportTable fromReportTable = _configuration.Tables(_organisationId).Where(t => t.Name.ToLower() == from).FirstOrDefault();
            // Missing table or join configuration is reported by throwing, so every hop in a path
            // needs a configured join from the previous table.
            if (fromReportTable == null) throw new NotImplementedException("Table configuration " + from + " was not found");

            ReportJoin reportJoin = fromReportTable.Joins.Where(j => j.TableName.ToLower() == to).FirstOrDefault();
            if (reportJoin == null) throw new NotImplementedException("Table join " + from + "." + to + " was not found");

            // The text to replace for the source table is its configured name, except when the
            // caller's alias is exactly "t".
            string _fromAlias = fromAlias != "t" ? fromReportTable.Name : fromAlias;
            string innerJoin = reportJoin.InnerJoin;
            string preJoin = reportJoin.PreJoin ?? "";
            string sJoinTable = reportJoin.TableName;
            ReportTable joinToReport = _configuration.Tables(_organisationId).Where(t => t.Name.ToLower() == to).FirstOrDefault();
            // The joined source can be the real table behind an alias table, or, for enum joins,
            // the enum list SQL wrapped as a derived table.
            if (joinToReport != null && !string.IsNullOrEmpty(joinToReport.AliasOf))
            {
                sJoinTable = joinToReport.AliasOf;
            }

            if (reportJoin.IsEnumTable)
            {
                sJoinTable = "(" + reportJoin.EnumListSql + ")";
            }

            // The [j], [k] and [l] markers in the join text are given numbers from the instance
            // counter subJoinCount, so nested sub-joins get distinct names across calls. For
            // example, with the counter at 3 and text using [j] and [k], they become [j3] and
            // [k4], and the counter ends at 5.
            if (innerJoin.Contains("[j]") || preJoin.Contains("[j]"))
            {
                innerJoin = innerJoin.Replace("[j]", "[j" + subJoinCount + "]");
                preJoin = preJoin.Replace("[j]", "[j" + subJoinCount + "]");
                subJoinCount++;
            }
            if (innerJoin.Contains("[k]") || preJoin.Contains("[k]"))
            {
                innerJoin = innerJoin.Replace("[k]", "[k" + subJoinCount + "]");
                preJoin = preJoin.Replace("[k]", "[k" + subJoinCount + "]");
                subJoinCount++;
            }
            if (innerJoin.Contains("[l]") || preJoin.Contains("[l]"))
            {
                innerJoin = innerJoin.Replace("[l]", "[l" + subJoinCount + "]");
                preJoin = preJoin.Replace("[l]", "[l" + subJoinCount + "]");
                subJoinCount++;
            }

            // Callers may force LEFT OUTER; otherwise the configured join type, such as INNER or
            // LEFT, is used.
            string joinType = forceLeftOuterJoins ? "LEFT OUTER" : reportJoin.Join;

            innerJoin = innerJoin.Replace("[" + reportJoin.TableName + "].", "[" + alias + "].").Replace("[" + _fromAlias + "].", "[" + fromAlias + "].");
            preJoin = preJoin.Replace("[" + reportJoin.TableName + "].", "[" + alias + "].").Replace("[" + _fromAlias + "].", "[" + fromAlias + "].");
            // For example, from Project to Client with alias "t_Project_Client", join type LEFT
            // and condition "[Project].ClientId = [Client].Id", this returns " LEFT JOIN Client
            // t_Project_Client ON [Project].ClientId = [t_Project_Client].Id". The replacements
            // are case-sensitive, so the bracketed names in the join text need the configured
            // casing.
            return preJoin + " " + joinType + " JOIN " + sJoinTable + " " + alias + " ON " + innerJoin.Replace("[" + reportJoin.TableName + "].", "[" + alias + "].").Replace("[" + _fromAlias + "].", "[" + fromAlias + "].");
        }
    }
}
