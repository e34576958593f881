/*
 * Runs a saved report design against the practice database and shapes the returned rows into a
 * tree of groups for display. RunReport picks the filter groups (cached per user or the design's
 * own) and rewrites column headers. It then fills a ReportBuilder through the Prepare and Extract
 * steps and streams the generated SQL through forEachRow with three callbacks. One reworks the
 * whole DataSet (prepared values, computed-column sorting, optional merging), one adds in-memory
 * expression columns, and one turns each DataRow into a ReportRow under its group path.
 * _organisationId and _matrix are set at the start of each run and read by the lazy configuration
 * and the helpers. applyBudgetActualsGroup gives budget-actuals rows a composite group key,
 * letting rows with a zero Id reuse a key built from rows with a non-zero Id.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

using Bralario.Models;
using Bralario.Resources;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Data.SqlTypes;
using System.Data.Entity;
using Newtonsoft.Json;
using Bralario.L10n;
using Bralario.Models.Abstract;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Report Query Repository
    /// </summary>
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        #region Constructors and Destructors

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="db">Practice database context.</param>
        public ReportQueryRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork, IReportsConfigurationRepository configuration)
        {
            // The dependencies are only stored here; the organisation id is not known until a run
            // method sets it.
            this._db = db;
            this._unitOfWork = unitOfWork;
            this._configuration = configuration;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Resolves the staff member for whichever organisation the last run set, returning 0 when
        /// Current yields null.
        /// </summary>
        public long CurrentUserId
        {
            get
            {
                long currentUserId = 0;
                var currentUser = this._unitOfWork.Staff.Current(_organisationId);
                if (currentUser != null)
                {
                    currentUserId = currentUser.Id;
                }

                return currentUserId;
            }
        }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Organisation Configuration
        /// </summary>
        protected Configuration OrganisationConfiguration
        {
            // Loaded on first access for the _organisationId in effect at that moment, then reused
            // for every later access on this instance.
            get
            {
                if (_organisationConfiguration == null)
                {
                    _organisationConfiguration = this._unitOfWork.Organisations.GetConfigurationById(_organisationId);
                }
                return _organisationConfiguration;
            }
        }

        #endregion Protected Properties

        #region Public Methods and Operators

        /// <summary>
        /// Rewrites column headers in place without building or running any query, and returns the
        /// same design instance it was given.
        /// </summary>
        public ReportDesign RunColumnNamesOnly(long organisationId, ReportDesign design)
        {
            // Must be set first because OrganisationConfiguration and findReportTableAndColumn
            // work against this organisation.
            this._organisationId = organisationId;

            design.Columns.ForEach(column =>
            {
                // Item1 of the returned tuple is the report table and Item2 the configured column;
                // a null result leaves the header unchanged.
                var reportColumn = this.findReportTableAndColumn(column.Column);
                if (reportColumn != null && reportColumn.Item2.PrepareColumnHeader != null)
                {
                    // PrepareColumnHeader receives the organisation configuration and the current
                    // header and returns the header to show instead.
                    column.Header = reportColumn.Item2.PrepareColumnHeader.Invoke(this.OrganisationConfiguration, column.Header);
                }
            });
            return design;
        }

        /// <summary>
        /// Run Report.
        /// </summary>
        /// <param name="report">Report.</param>
        /// <returns>Report Result.</returns>
        public ReportResult RunReport(IReportCriteria reportCriteria, Report report, SecurityMatrix matrix)
        {
            // Set before anything else because the lazy configuration, CurrentUserId and the
            // helpers all read _organisationId.
            this._organisationId = reportCriteria.OrganisationId;
            ReportResult result = new ReportResult();
            this._matrix = matrix;

            try
            {
                // Missing report, design or starting table gives back an empty result with no
                // error message rather than throwing.
                if (report == null)
                {
                    return result;
                }

                if (report.CurrentDesign == null)
                {
                    return result;
                }

                if (String.IsNullOrEmpty(report.CurrentDesign.StartingTable))
                {
                    return result;
                }

                var design = report.CurrentDesign;
                // Copies the criteria flag onto the design so later steps that read the design see
                // the same value as the builder.
                design.ForceActualCosts = reportCriteria.ForceActualCosts;

                result.Title = report.Title;

                // user reports that have been run at least once then should load the user filters (if possible)
                var filterGroup = design.FilterGroups;

                // The key combines organisation, report id and user name; for organisation 5 and
                // report 42 it reads "report_userfilters_5_id_42_" followed by the user name.
                TraceLogger.LogTrace("Finding cache with key : " + $"report_userfilters_{this._organisationId}_id_{report.Id}_{_db.CurrentUser.UserName}");

                // When no cached entry exists, filterGroup stays the design's own filter groups;
                // the fallback delegate only runs if GetOrDefault finds nothing and it returns
                // those same design groups.
                if (ApplicationDataCache.Exists($"report_userfilters_{this._organisationId}_id_{report.Id}_{_db.CurrentUser.UserName}"))
                {
                    filterGroup = ApplicationDataCache.GetOrDefault<List<ReportDesignFilterGroup>>($"report_userfilters_{this._organisationId}_id_{report.Id}_{_db.CurrentUser.UserName}",
                        () =>
                        {
                            TraceLogger.LogTrace("Could not find cache with key : " + $"report_userfilters_{this._organisationId}_id_{report.Id}_{_db.CurrentUser.UserName}");
                            TraceLogger.LogTrace("Using default filter groups from database");
                            return design.FilterGroups;
                        });
                }

                // lots of parsing happens in the report builder logic
                // we add the logic for implicit column headers here to the design
                design.Columns.ForEach(column =>
                {
                    var reportColumn = this.findReportTableAndColumn(column.Column);
                    if (reportColumn != null && reportColumn.Item2.PrepareColumnHeader != null)
                    {
                        column.Header = reportColumn.Item2.PrepareColumnHeader.Invoke(this.OrganisationConfiguration, column.Header);
                    }
                });

                // build query
                ReportBuilder builder = new ReportBuilder(filterGroup, design, this.OrganisationConfiguration, this._configuration, matrix, reportCriteria.ForceActualCosts, _db.CurrentUser.UserNow.Date, reportCriteria.ReportResultLimit);
                builder.PreviewMode = reportCriteria.ForPreview;
                // These steps fill the builder in this order before Sql() or UnionSql() is read
                // below.
                this.PrepareExpressions(builder);
                
                this.ExtractPaths(builder);
                this.ExtractQueryColumns(builder);
                this.ExtractTableJoins(builder);
                this.ExtractFilters(builder);
                // update filter groups
                result.ReportFilters = filterGroup;
                TraceLogger.LogTrace("Report Built Union Query ==> " + builder.UnionSql());
                TraceLogger.LogTrace("Report Built Query ==> " + builder.Sql());
                // Each parameter is logged as @ followed by its position in builder.Parameters.
                builder.Parameters.ForEach(p =>
                {
                    TraceLogger.LogTrace(String.Format("Report Parameter ==> @{0} = {1}", builder.Parameters.IndexOf(p), p.ToString()));
                });

                // The root group must exist before the row callback runs, since rows and top-level
                // groups are added to Data[0].
                result.Data.Add(new ReportGroup());

                // Maps column names from the design's columns and groups to whether the current
                // security allows them.
                var canAccessColumn = this.checkColumnSecurity(design.Columns, design.Groups);

                // Ensures a lookup for the budget-actuals group column finds an entry and treats
                // it as allowed.
                if (!canAccessColumn.ContainsKey("BudgetActuals.BudgetActualsGroup"))
                {
                    canAccessColumn.Add($"BudgetActuals.BudgetActualsGroup", true);
                }

                // Flag to check if the result was limited
                var isResultCountLimited = false;
                
                // Designs using a default left join run the union query, the others the plain
                // query; the three callbacks handle the whole DataSet, the result table and each
                // row.
                this.forEachRow(builder.ReportDesign.IsDefaultLeftJoin ? builder.UnionSql() : builder.Sql(), builder.Parameters, rawDataSet =>
                {
                    // force security on any values that we want to apply to the data set
                    this.prepareValues(ref rawDataSet, design);

                    // Merging needs both the design option and the absence of the ForceNoMerge
                    // override.
                    var canMergeDuplicateRows = design.MergeDuplicateRows && !reportCriteria.ForceNoMerge;

                    this.applyComputedColumnSorting(ref rawDataSet, design, builder.HasBudgetActuals(), builder.QueryColumnMergeFunction(design), canMergeDuplicateRows, builder.HasBudgetActuals());

                    if (canMergeDuplicateRows)
                    {
                        // merge duplicate results
                        this.mergeDuplicateRows(ref rawDataSet, builder.QueryColumnMergeFunction(design));
                    }

                    // Counts rows after any merge; with a limit of 1000, exactly 1000 rows marks
                    // the result as limited and 999 does not.
                    isResultCountLimited = rawDataSet.Tables[0].Rows.Count >= reportCriteria.ReportResultLimit;
                },
                resultTable =>
                {
                    // once there is result then create a data column for all of the expressions so we can display 
                    // the expressions are calculated in memory on the result table
                    design.Columns.Where(c => !String.IsNullOrEmpty(c.Expression)).ToList().ForEach(column =>
                    {
                        try
                        {
                            // Setting Expression or adding the column throws on an invalid
                            // expression or unknown reference, which leads to the catch block.
                            var computedColumn = new DataColumn(column.Column) { Expression = column.Expression };
                            resultTable.Columns.Add(computedColumn);
                            column.IsExpressionError = false;
                        }
                        catch (Exception ex)
                        {
                            column.IsExpressionError = true;
                            // A column of the same name is removed first so the error column can
                            // be added without a duplicate-name failure.
                            if (resultTable.Columns.Contains(column.Column))
                            {
                                resultTable.Columns.Remove(column.Column);
                            }
                            // Quotes are stripped from the message so it can sit inside a
                            // single-quoted constant; every row then shows 'Invalid: ' followed by
                            // the message.
                            var errorColumn = new DataColumn(column.Column)
                            {
                                Expression = "'Invalid: " + ex.Message.Replace("'", "").Replace("\"", "") + "'"
                            };
                            resultTable.Columns.Add(errorColumn);
                        }
                    });
                },
                row =>
                {
                    // each row either goes in the root tree or is divided 
                    var reportRow = new ReportRow();
                    reportRow.DataRow = row;

                    design.Columns.ForEach(column =>
                    {
                        if (!String.IsNullOrEmpty(column.Expression))
                        {
                            // build expression and detect if the expression errored
                            if (column.IsExpressionError)
                            {
                                // An errored expression shows the error column's text as both
                                // display and value, without going through values().
                                var invalidValue = row.StringValue(column.GetUniqueColumn());
                                reportRow.Cells.Add(new ReportCell() { Display = invalidValue, Value = invalidValue, Width = column.Width, Alignment = column.Alignment.ToLower() });
                            }
                            else
                            {
                                // check that we have security on all of our columns, otherwise set the expression cannot be guessed
                                var expressionColumns = @"\[(.*?)\]";
                                var expressionColumnMatches = Regex.Matches(column.Expression, expressionColumns);
                                // The flag starts true and becomes false as soon as any referenced
                                // column is missing from canAccessColumn or denied. It is passed
                                // to values() where plain columns pass their access flag, so an
                                // expression with no bracketed references keeps true.
                                var hasExpressionError = true;
                                foreach (var expressionColumnMatch in expressionColumnMatches)
                                {
                                    var m = expressionColumnMatch as Match;
                                    var uniqueColumn = m.Groups[1].Value;

                                    if (!canAccessColumn.ContainsKey(uniqueColumn) || !canAccessColumn[uniqueColumn])
                                    {
                                        hasExpressionError = false;
                                    }
                                }

                                var value = this.values(row, column, hasExpressionError);
                                reportRow.Cells.Add(new ReportCell() { Display = value.Item1, Value = value.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                            }
                        }
                        else
                        {
                            // The indexer expects checkColumnSecurity to have produced an entry
                            // for every plain design column name.
                            var value = this.values(row, column, canAccessColumn[column.Column]);
                            reportRow.Cells.Add(new ReportCell() { Display = value.Item1, Value = value.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        }
                    });

                    // With no groups every row goes flat into the root group.
                    if (design.Groups.Count == 0)
                    {
                        result.Data[0].Rows.Add(reportRow);
                    }
                    else
                    {
                        // next a few lines is to find the successive group recursively
                        var parentGroup = result.Data.FirstOrDefault();
                        var parentGroups = result.Data[0].Groups;
                        // Levels count down: with three groups the outer group gets Level 3, the
                        // next 2 and the innermost 1.
                        var groupLevel = design.Groups.Count;
                        foreach (var group in design.Groups)
                        {
                            // key is a little bit misleading, it's the name unless it is budget actual group, then the group value
                            var groupKey = this.values(row, group, canAccessColumn[group.Column]).Item1;

                            // if parent groups are empty, create a group and add to the parent groups
                            var childGroup = parentGroups.Where(g => g.GroupKey == groupKey).FirstOrDefault();
                            if (childGroup == null)
                            {
                                childGroup = new ReportGroup() { GroupKey = groupKey, IsGrouped = true, GroupHeading = group.Header, Level = groupLevel, IsExpanded = group.IsExpanded };
                                parentGroups.Add(childGroup);
                            }

                            parentGroups = childGroup.Groups;
                            parentGroup = childGroup;
                            groupLevel--;
                        }
                        // add the final row to the deepest group
                        parentGroup.Rows.Add(reportRow);
                    }
                });

                // The root id is set after all rows have been placed.
                result.Data[0].GroupId = "root";
                result.IsResultCountLimited = isResultCountLimited;
                // Totals are computed on the full tree before any rows are hidden below.
                calculateTotals(result.Data[0], design.Columns, canAccessColumn, isResultCountLimited);

                // Hiding clears rows from every group under the root but keeps the groups
                // themselves; rows placed directly in the root when there are no groups are left
                // in place.
                if (design.HideRows && !reportCriteria.ForceShowRows)
                {
                    foreach (var item in result.Data[0].Groups)
                    {
                        RecrursiveRemoveLeaf(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in building, running or shaping ends up as the error message, and
                // the partly filled result is still returned.
                result.ErrorMessage = ex.Message;
            }

            // These flags are copied from the design on both the success and the error path.
            result.AreRowsHidden = report.CurrentDesign.HideRows;
            result.IsPageBreak = report.CurrentDesign.IsPageBreak;

            return result;
        }

        /// <summary>
        /// Depth-first: children are visited before the group's own Rows list is cleared, so every
        /// level loses its rows while the group objects remain.
        /// </summary>
        private void RecrursiveRemoveLeaf(ReportGroup reportGroup)
        {
            if (reportGroup.Groups != null)
            { 
                foreach (var item in reportGroup.Groups)
                {
                    RecrursiveRemoveLeaf(item);
                }
            }

            if (reportGroup.Rows != null)
            {
                reportGroup.Rows.Clear();
            }
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Builds two maps keyed by column name: per-row PrepareValue handlers and whole-table
        /// PrepareValues handlers. The first design entry for a key wins and later duplicates are
        /// skipped. Table-wide handlers run before per-row ones, so per-row handlers see already
        /// prepared tables.
        /// </summary>
        private void prepareValues(ref DataSet data, ReportDesign design)
        {
            var prepareColumns = new Dictionary<string, Tuple<IReportDesignValue, ReportTableColumn, ReportTable>>();
            var prepareColumnValues = new Dictionary<string, Tuple<IReportDesignValue, ReportTableColumn, ReportTable>>();
            design.Columns.ForEach(column =>
            {
                var reportTableColumn = findReportColumn(column.Column);
                var reportTable = _configuration.Find(this._organisationId, column.Table);
                var prepareColumnKey = column.GetColumn();
                if (reportTableColumn != null && reportTableColumn.PrepareValue != null && !prepareColumns.ContainsKey(prepareColumnKey))
                {
                    prepareColumns.Add(column.GetColumn(), Tuple.Create<IReportDesignValue, ReportTableColumn, ReportTable>(column, reportTableColumn, reportTable));
                }
                if (reportTableColumn != null && reportTableColumn.PrepareValues != null && !prepareColumnValues.ContainsKey(prepareColumnKey))
                {
                    prepareColumnValues.Add(column.GetColumn(), Tuple.Create<IReportDesignValue, ReportTableColumn, ReportTable>(column, reportTableColumn, reportTable));
                }
                // An expression column with no configured column contributes an entry for each
                // referenced column that has PrepareValue, keyed by its alias (As) and using that
                // column's own table.
                if (reportTableColumn == null && column.Source == "EXPRESSION")
                {
                    var expressionColumns = column.ExpressionColumns();
                    if (expressionColumns.Count > 0)
                    {
                        expressionColumns.ForEach(expression =>
                        {
                            var reportTableAndColumn = findReportTableAndColumn(expression.Column);
                            if (reportTableAndColumn != null && reportTableAndColumn.Item2.PrepareValue != null && !prepareColumns.ContainsKey(expression.As))
                            {
                                prepareColumns.Add(expression.As, Tuple.Create<IReportDesignValue, ReportTableColumn, ReportTable>(column, reportTableAndColumn.Item2, reportTableAndColumn.Item1));
                            }
                        });
                    }
                }
            });
            // Groups are checked after columns, so a group on a column already listed adds nothing
            // new.
            design.Groups.ForEach(group =>
            {
                var reportTableColumn = findReportColumn(group.Column);
                var reportTable = _configuration.Find(this._organisationId, group.Table);
                var prepareColumnKey = group.GetColumn();
                if (reportTableColumn != null && reportTableColumn.PrepareValue != null && !prepareColumns.ContainsKey(prepareColumnKey))
                {
                    prepareColumns.Add(group.GetColumn(), Tuple.Create<IReportDesignValue, ReportTableColumn, ReportTable>(group, reportTableColumn, reportTable));
                }
                if (reportTableColumn != null && reportTableColumn.PrepareValues != null && !prepareColumnValues.ContainsKey(prepareColumnKey))
                {
                    prepareColumnValues.Add(group.GetColumn(), Tuple.Create<IReportDesignValue, ReportTableColumn, ReportTable>(group, reportTableColumn, reportTable));
                }
            });
            // Each PrepareValues handler receives the whole first table together with the
            // organisation configuration.
            if (prepareColumnValues.Count > 0)
            {
                var table = data.Tables[0];
                prepareColumnValues.Keys.ToList().ForEach(key =>
                {
                    prepareColumnValues[key].Item2.PrepareValues(table, this.OrganisationConfiguration);
                });
            }
            if (prepareColumns.Count > 0)
            {
                // Every row's value under each key is overwritten with the handler's result; the
                // DataRow indexer throws if the table has no column of that name.
                foreach (DataRow row in data.Tables[0].Rows)
                {
                    prepareColumns.Keys.ToList().ForEach(key =>
                    {
                        row[key] = prepareColumns[key].Item2.PrepareValue(row, this.OrganisationConfiguration, prepareColumns[key].Item3, prepareColumns[key].Item2);
                    });
                }
            }
        }

        /// <summary>
        /// Maps each column to a merge rule for DatasetMergeHelper. Matching is exact and
        /// case-sensitive, so an empty, unknown or lower-case name such as "sum" registers the
        /// column through UniqueColumn. When no column ends up registered that way, the data is
        /// returned untouched.
        /// </summary>
        private void mergeDuplicateRows(ref DataSet data, Dictionary<string, string> columnMergeFunctions, bool performSort = false)
        {
            var mergeDataset = new DatasetMergeHelper();

            columnMergeFunctions.Keys.ToList().ForEach(column =>
            {
                var mergeFunction = columnMergeFunctions[column];
                if (!String.IsNullOrEmpty(mergeFunction))
                {
                    switch (mergeFunction)
                    {
                        case "SUM":
                            mergeDataset.SumColumn(column);
                            break;

                        case "AVERAGE":
                            mergeDataset.AverageColumn(column);
                            break;

                        case "FIRST":
                            mergeDataset.FirstColumn(column);
                            break;

                        case "LAST":
                            mergeDataset.LastColumn(column);
                            break;

                        case "MAX":
                            mergeDataset.MaxColumn(column);
                            break;

                        case "MIN":
                            mergeDataset.MinColumn(column);
                            break;

                        case "CONCAT":
                            mergeDataset.ConactColumn(column);
                            break;

                        case "CSV":
                            mergeDataset.CsvColumn(column);
                            break;

                        case "COUNT":
                            mergeDataset.CountColumn(column);
                            break;

                        default:
                            mergeDataset.UniqueColumn(column);
                            break;
                    }
                }
                else
                {
                    mergeDataset.UniqueColumn(column);
                }
            });

            if (!mergeDataset.HasUniqueColumns)
            {
                return;
            }

            mergeDataset.Merge(ref data, performSort);
        }

        private long subJoinCount = 1;
        /// <summary>
        /// Starts as an empty matrix and is replaced by the caller's matrix when RunReport runs.
        /// </summary>
        private SecurityMatrix _matrix = new SecurityMatrix();

        #endregion Methods

        /// <summary>
        /// Two passes over the first table write a key into the budget-actuals group column. The
        /// first pass covers rows with a non-zero Id and records every key it builds. The second
        /// lets rows with Id 0 join one of those keys where possible.
        /// </summary>
        private void applyBudgetActualsGroup(ref DataSet data)
        {
            // Returns without change when there is no table or no group column to fill.
            if (data.Tables.Count == 0)
            {
                return;
            }

            var set = data.Tables[0];

            var hasGroup = set.Columns.Contains("BudgetActuals.BudgetActualsGroup");
            if (!hasGroup)
            {
                return;
            }


            var keys = new List<string>();
            foreach (DataRow row in set.Rows)
            {
                var id = row.LongValue("BudgetActuals.Id");
                if (id != 0)
                {
                    var stageId = row.LongValue("BudgetActuals.StageId");
                    var rateId = row.LongValue("BudgetActuals.RateId");
                    var taskId = row.LongValue("BudgetActuals.TaskId");
                    var staffId = row.LongValue("BudgetActuals.StaffId");
                    // The starting 10 is always replaced: both task and staff set gives 10, task
                    // only 13, staff only 15, neither 17.
                    var groupId = 10;

                    if (taskId != 0 && staffId != 0)
                    {
                        groupId = 10;
                    }
                    else if (taskId != 0)
                    {
                        groupId = 13;
                    }
                    else if (staffId != 0)
                    {
                        groupId = 15;
                    }
                    else
                    {
                        groupId = 17;
                    }

                    // Key shape is stage_group_rate_task_staff; stage 3, rate 7, task 4, staff 9
                    // gives "3_10_7_4_9".
                    var key = $"{stageId}_{groupId}_{rateId}_{taskId}_{staffId}";
                    if (!keys.Contains(key))
                    {
                        keys.Add(key);
                    }

                    row["BudgetActuals.BudgetActualsGroup"] = key;
                }
            }

            foreach (DataRow row in set.Rows)
            {
                var id = row.LongValue("BudgetActuals.Id");
                if (id == 0)
                {
                    var stageId = row.LongValue("BudgetActuals.StageId");
                    var rateId = row.LongValue("BudgetActuals.RateId");
                    var taskId = row.LongValue("BudgetActuals.TaskId");
                    var staffId = row.LongValue("BudgetActuals.StaffId");
                    var groupId = 10;

                    if (taskId != 0 && staffId != 0)
                    {
                        groupId = 10;
                    }
                    else if (taskId != 0)
                    {
                        groupId = 13;
                    }
                    else if (staffId != 0)
                    {
                        groupId = 15;
                    }
                    else
                    {
                        groupId = 17;
                    }

                    // For stage 3, rate 7, task 0 and staff 9 (group 15) the candidates are a
                    // "3_10_7_0_9", b "3_13_7_0_0", c "3_15_7_0_9", d "3_17_7_0_0" and f
                    // "3_25_7_0_9", tried in that order.
                    var a = $"{stageId}_10_{rateId}_{taskId}_{staffId}";
                    var b = $"{stageId}_13_{rateId}_{taskId}_0";
                    var c = $"{stageId}_15_{rateId}_0_{staffId}";
                    var d = $"{stageId}_17_{rateId}_0_0";
                    var f = $"{stageId}_{10 + groupId}_{rateId}_{taskId}_{staffId}";

                    if (keys.Contains(a))
                    {
                        row["BudgetActuals.BudgetActualsGroup"] = a;
                    }
                    else if (keys.Contains(b))
                    {
                        row["BudgetActuals.BudgetActualsGroup"] = b;
                    }
                    else if (keys.Contains(c))
                    {
                        row["BudgetActuals.BudgetActualsGroup"] = c;
                    }
                    else if (keys.Contains(d))
                    {
                        row["BudgetActuals.BudgetActualsGroup"] = d;
                    }
                    else if (keys.Contains(f))
                    {
                        row["BudgetActuals.BudgetActualsGroup"] = f;
                    }
                    else
                    {
                        keys.Add(f);
                        row["BudgetActuals.BudgetActualsGroup"] = f;
                    }
                }
            }
        }
    }
}
