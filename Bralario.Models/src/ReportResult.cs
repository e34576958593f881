/*
 * Holds one run of a report: paging figures, messages, a result set id and grouped rows in Data,
 * of which only the first ReportGroup is read here. AsDataTable turns that group into a DataTable:
 * AddGroupColumn adds one column per grouping level, the design columns follow with types set from
 * Format, and an AppendRowToDataTable overload fills the rows. The grouped overload walks the
 * group tree with one shared row array and a moving index, and detail rows go through PopulateRow.
 * Clone copies the paging state and deep copies of the groups.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class ReportResult
    {
        static ReportResult()
        {
            //The result set should be different every time the GetReportData stored procedure is recompiled, 
            //therefore the sub resultset will also be different, and there should not be a need to ignore reading cached data
            //as the result set guid will change
            ApplicationCacheRedisAdapter.AddCompareTypeToIgnore(typeof(ReportResult));
        }

        /// <summary>
        /// Each new result gets a fresh GUID as its ResultSet id; Clone overwrites it with the
        /// source id.
        /// </summary>
        public ReportResult()
        {
            Data = new List<ReportGroup>();
            ResultSet = Guid.NewGuid().ToString();
            FlattenedReport = new List<Dictionary<string, string>>();
        }

        public string Title { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int Pages { get; set; }
        public int RecordCount { get; set; }
        public bool IsResultCountLimited { get; set; }
        public bool AreRowsHidden { get; set; }
        public bool IsPageBreak { get; set; }
        public string ResultSet { get; set; }
        public List<ReportGroup> Data { get; set; }
        public string ErrorMessage { get; set; }
        public string WarningMessage { get; set; }
        public List<ReportDesignFilterGroup> ReportFilters { get; set; }
        public List<Dictionary<string, string>> FlattenedReport { get; set; }

        /// <summary>
        /// Data must hold at least one group, since Data[0] is read without a check. When
        /// isRowHidden is set and the report is grouped, the first entry is removed from the
        /// caller's own columns list, in step with the first cell dropped from each leaf group's
        /// header row.
        /// </summary>
        public DataTable AsDataTable(List<ReportDesignColumn> columns, bool isRowHidden = false)
        {
            DataTable table = new DataTable(Title);

            AddGroupColumn(table, Data[0].Groups, isRowHidden);

            var isGrouped = Data[0].Groups.Count > 0;

            if (isRowHidden && isGrouped)
            {
                columns.RemoveAt(0);
            }

            columns.ForEach(column =>
            {
                var columnName = column.Header;
                // A repeated header gets the first free numeric suffix: with "Amount" and "Amount
                // 1" already present, the new column is "Amount 2".
                if (table.Columns.Contains(columnName))
                {
                    int columnIncr = 1;
                    while (table.Columns.Contains(string.Format("{0} {1}", columnName, columnIncr)))
                    {
                        columnIncr++;
                    }
                    columnName = string.Format("{0} {1}", columnName, columnIncr);
                }
                table.Columns.Add(columnName);

                // Only these numeric formats become decimal columns; percentage and other formats
                // keep the string type that Columns.Add(name) gives, and PopulateRow writes their
                // Display text.
                if (!string.IsNullOrWhiteSpace(column.Format) &&
                    (column.Format == "CURRENCY" || column.Format == "#0" || column.Format == "#0.0" ||
                     column.Format == "#0.00" || column.Format == "#0.000" || column.Format == "#0.0000"))
                {
                    table.Columns[columnName].DataType = typeof(decimal);
                }

                if (!string.IsNullOrWhiteSpace(column.Format) && column.Format == "DATE")
                {
                    table.Columns[columnName].DataType = typeof(DateTime);
                }

                // Marks currency columns, which otherwise share the decimal type with the plain
                // numeric formats.
                if (column.Format == "CURRENCY")
                {
                    table.Columns[columnName].ExtendedProperties.Add("IsCurrency", true);
                }
            });

            if (isGrouped)
            {
                AppendRowToDataTable(table, columns, Data[0].Groups, null, -1, isRowHidden);
            }
            else
            {
                AppendRowToDataTable(table, columns);
            }

            return table;
        }

        /// <summary>
        /// Adds one column per grouping level, following only the first group at each level, so
        /// headings come from Data[0].Groups[0], then its first child, and so on. With isRowHidden
        /// the heading is added without suffixing.
        /// </summary>
        private void AddGroupColumn(DataTable dataTable, List<ReportGroup> reportGroups, bool isRowHidden = false)
        {
            if (reportGroups.Count <= 0)
            {
                return;
            }

            if (isRowHidden)
            {
                string groupHeading = reportGroups[0].GroupHeading;
                dataTable.Columns.Add(groupHeading);
            }
            else
            {
                string groupHeading = reportGroups[0].GroupHeading;
                if (dataTable.Columns.Contains(groupHeading))
                {
                    int columnIncr = 1;
                    while (dataTable.Columns.Contains(string.Format("{0} {1}", groupHeading, columnIncr)))
                    {
                        columnIncr++;
                    }
                    groupHeading = string.Format("{0} {1}", groupHeading, columnIncr);
                }
                dataTable.Columns.Add(groupHeading);
            }

            if (reportGroups[0].Groups.Count > 0)
            {
                AddGroupColumn(dataTable, reportGroups[0].Groups, isRowHidden);
            }
        }

        /// <summary>
        /// Ungrouped case: one table row per row of Data[0].Rows, filled by position from column 0.
        /// </summary>
        private void AppendRowToDataTable(DataTable dataTable, List<ReportDesignColumn> columns)
        {
            foreach (ReportRow reportRow in Data[0].Rows)
            {
                object[] newRow = new object[columns.Count];
                PopulateRow(newRow, columns, reportRow);
                dataTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Walks the group tree depth first with one row array shared across levels. index is the
        /// cell for this level's key, and cells to its right are overwritten for each row; reuse
        /// works because DataRowCollection.Add copies the values into a new DataRow. With two
        /// grouping levels, keys go at 0 and 1 and values start at 2.
        /// </summary>
        private void AppendRowToDataTable(DataTable dataTable, List<ReportDesignColumn> columns, List<ReportGroup> reportGroups, object[] row = null, int index = -1, bool isRowHidden = false)
        {
            foreach (ReportGroup reportGroup in reportGroups)
            {
                if (row == null)
                {
                    row = new object[dataTable.Columns.Count];
                }

                if (index < 0)
                {
                    index = 0;
                }

                DateTime dt;
                // Group keys that parse as dates are stored as DateTime, and any other key as the
                // raw string.
                if (DateTime.TryParse(Convert.ToString(reportGroup.GroupKey), out dt))                
                {
                    row[index] = Convert.ToDateTime(dt);
                }
                else
                {
                    row[index] = reportGroup.GroupKey;
                }

                index++;

                // A leaf group writes its values after the keys, and index then steps back so the
                // next sibling's key lands in the same cell.
                if (reportGroup.Groups.Count == 0)
                {
                    // Writes one table row per leaf group from its header row rather than its
                    // detail rows. The first cell is removed in place from the group's own Row, so
                    // cell j lines up with columns[j].
                    if (isRowHidden)
                    {
                        reportGroup.Row.Cells.RemoveAt(0);

                        int currentIndex = index - 1;
                        int indexJ = 0;
                        foreach (var key in reportGroup.Row.Cells)
                        {
                            // Empty DATE values become null and empty CURRENCY values become zero,
                            // so the typed columns never receive an empty string.
                            if (columns[indexJ].Format == "DATE")
                            {
                                if (key.Value != null && !String.IsNullOrEmpty(key.Value.ToString()))
                                {
                                    row[index] = key.Value;
                                }
                                else { row[index] = null; }

                            }
                            else if (columns[indexJ].Format == "CURRENCY")
                            {
                                if (key.Value != null && !String.IsNullOrEmpty(key.Value.ToString()))
                                {
                                    row[index] = key.Value;
                                }
                                else { row[index] = decimal.Zero; }
                            }
                            else
                            {
                                row[index] = key.Value;
                            }

                            indexJ++;
                            index++;
                        }

                        dataTable.Rows.Add(row);
                        index = currentIndex;
                    }
                    else
                    {
                        foreach (var groupRow in reportGroup.Rows)
                        {
                            PopulateRow(row, columns, groupRow, index);
                            dataTable.Rows.Add(row);
                        }
                        index--;
                    }
                }
                else
                {
                    // The child call receives index already past this key; ints pass by value, so
                    // only one step back is needed here.
                    AppendRowToDataTable(dataTable, columns, reportGroup.Groups, row, index, isRowHidden);
                    index--;
                }
            }
        }

        /// <summary>
        /// Copies cell i into newRow[index + i]: CURRENCY through Convert.ToDecimal, which turns
        /// null into 0, DATE as a DateTime or null when empty, and anything else as the cell's
        /// Display text.
        /// </summary>
        private void PopulateRow(object[] newRow, List<ReportDesignColumn> columns, ReportRow row, int index = 0)
        {
            for (var i = 0; i < columns.Count; i++)
            {
                if (columns[i].Format == "CURRENCY")
                {
                    newRow[index] = Convert.ToDecimal(row.Cells[i].Value);
                }
				 else if (columns[i].Format == "DATE")
                {
					DateTime? date = null;
                    if (row.Cells[i].Value != null && !String.IsNullOrEmpty(row.Cells[i].Value.ToString()))
                    {
                        date = Convert.ToDateTime(row.Cells[i].Value);
                    }
					newRow[index] = date;
                }
                else
                {
                    newRow[index] = row.Cells[i].Display;
                }                
                index++;
            }
        }

        /// <summary>
        /// Copies the paging fields, ResultSet, ErrorMessage and deep-cloned groups; Title,
        /// WarningMessage, flags, ReportFilters and FlattenedReport keep the new instance's
        /// defaults.
        /// </summary>
        public ReportResult Clone()
        {
            //this clone method is used to clone the full result set before pagination on the server side
            var newResult = new ReportResult();
            newResult.Page = Page;
            newResult.PageSize = PageSize;
            newResult.Pages = Pages;
            newResult.RecordCount = RecordCount;
            newResult.ResultSet = ResultSet;
            newResult.ErrorMessage = ErrorMessage;
            newResult.Data = Data.Select(g => g.Clone()).ToList();
            return newResult;
        }
    }
}
