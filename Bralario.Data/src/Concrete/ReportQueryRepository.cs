/*
 * Turns a report design into SQL clauses and parameter lists, orders result data in memory, and
 * builds total rows for report groups. Sorts on plain columns go into the SQL ORDER BY through
 * addSorting. Sorts on columns with RequiredColumns, and every grouping, are applied after the
 * query by applyComputedColumnSorting on the returned DataSet. Filter groups become WHERE text in
 * addFilter, or QueryFilters entries on a ReportBuilder in ExtractFilters. Both share the per-type
 * filter helpers, which append numbered @n placeholders and push the matching values onto a shared
 * parameter list. calculateTotals walks the group tree bottom-up, and totalGroup2 fills one total
 * row per group.
 */
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        /// <summary>
        /// Source of the current user, whose local date anchors the relative date filters in
        /// addFilter and ExtractFilters.
        /// </summary>
        private IPracticeDbContext _db;

        private IDatabaseUnitOfWork _unitOfWork;

        private IReportsConfigurationRepository _configuration;

        /// <summary>
        /// Organisation key passed to the reports configuration when ExtractFilters looks up the
        /// starting table definition.
        /// </summary>
        private long _organisationId;

        private Configuration _organisationConfiguration;

		#region Private Methods: SQL Generation (SELECT|FROM|WHERE)
		/// <summary>
		/// Writes the SQL ORDER BY clause from the design's sorts. It skips any sort whose column
		/// is unknown or has RequiredColumns, since those are sorted in memory afterwards. The
		/// keyword is emitted only when the first usable sort is found, so a design with only
		/// computed or unknown sort columns adds nothing. For example, sorts A ascending and B
		/// descending give ORDER BY, then the aliased A ASC, then ", " and the aliased B DESC, each
		/// on its own line.
		/// </summary>
		private void addSorting(ReportDesign design, StringBuilder sql)
		{
			// count tracks usable sorts, not all sorts, so skipped ones don't change which sort
			// gets the keyword and which get comma prefixes.
			int count = 0;
			if (design.Sorts.Count > 0)
			{
				design.Sorts.ForEach(delegate(ReportDesignSort sort)
				{
					Tuple<ReportTable, ReportTableColumn> tuple = this.findReportTableAndColumn(sort.Column);
					if (tuple != null && string.IsNullOrEmpty(tuple.Item2.RequiredColumns))
					{
						if (count == 0)
						{
							sql.AppendLine("ORDER BY ");
						}
						if (count == 0)
						{
							string text = sort.Descending ? "DESC" : "ASC";
							sql.AppendLine(this.aliasColumn(sort.GetColumn(), sort.GetPath()) + " " + text);
						}
						else
						{
							string text = sort.Descending ? "DESC" : "ASC";
							sql.AppendLine(", " + this.aliasColumn(sort.GetColumn(), sort.GetPath()) + " " + text);
						}
						count++;
					}
				});
			}
		}

		/// <summary>
		/// Tells whether the result needs sorting in memory. Any grouping forces it; otherwise it
		/// is true when at least one known sort column has RequiredColumns. Unknown sort columns
		/// are ignored.
		/// </summary>
		private bool hasSortingOnComputedColumns(ReportDesign design)
		{
			bool result = false;
			if (design.Groups.Count > 0)
			{
				return true;
			}
			design.Sorts.ForEach(delegate(ReportDesignSort sort)
			{
				Tuple<ReportTable, ReportTableColumn> tuple = this.findReportTableAndColumn(sort.Column);
				if (tuple != null && !string.IsNullOrEmpty(tuple.Item2.RequiredColumns))
				{
					result = true;
				}
			});
			return result;
		}

		/// <summary>
		/// Builds a bracketed sort expression and hands it to data.CustomSort. When in-memory
		/// sorting is needed or force is set, grouping columns come first in design order, then
		/// every known sort column, computed or plain, so rows are ordered within their groups.
		/// Enum columns sort by their enum table's Description column instead of the stored value.
		/// With sortByNonMergeColumns, columns whose merge function is empty or NONE are appended.
		/// For example, a descending group on Region and an ascending sort on a computed Margin
		/// give "[Region] DESC, [Margin]". If no branch adds anything, the expression passed on is
		/// empty.
		/// </summary>
		private void applyComputedColumnSorting(ref DataSet data, ReportDesign design, bool force, Dictionary<string, string> columnMergeFunctions, bool sortByNonMergeColumns, bool isBudgetVsActuals)
		{
            string expression = "";
			if (this.hasSortingOnComputedColumns(design) || force)
			{
				// Checked once against the first table, because the budget-vs-actuals rule below
				// depends on it.
				bool hasStagePositionColumn = data.Tables[0].Columns.Contains("Stages.Position");
				design.Groups.ForEach(delegate(ReportDesignGrouping group)
				{
					Tuple<ReportTable, ReportTableColumn> tuple = this.findReportTableAndColumn(group.Column);
					if (tuple != null)
					{
                        string text = tuple.Item2.IsEnum ? tuple.Item2.EnumTableName + ".Description" : group.GetColumn();
						if (expression.Length != 0)
						{
                            expression += ", ";
                        }
						// For budget-vs-actuals reports, grouping on stage name orders by stage
						// position instead, when the result carries that column. The group's
						// Descending flag is not applied on this path. The return only ends this
						// delegate call, so the loop goes on with the next group.
						if (isBudgetVsActuals && group.Column.Contains("Stages.Name") && hasStagePositionColumn)
						{
                            expression += "[Stages.Position]";
                            return;
                        }

                        expression = expression + "[" + text + "]" + (group.Descending ? " DESC" : "");
                    }
				});
				design.Sorts.ForEach(delegate(ReportDesignSort sort)
				{
					Tuple<ReportTable, ReportTableColumn> tuple = this.findReportTableAndColumn(sort.Column);
					if (tuple != null)
					{
						string text = tuple.Item2.IsEnum ? tuple.Item2.EnumTableName + ".Description" : sort.GetColumn();
						// Computed and plain sorts add the same term; the return only skips the
						// duplicate append below.
						if (!string.IsNullOrEmpty(tuple.Item2.RequiredColumns))
						{
							if (expression.Length != 0)
							{
                                expression += ", ";
                            }

                            expression = expression + "[" + text + "]" + (sort.Descending ? " DESC" : "");
                            return;
                        }

						if (expression.Length != 0)
						{
                            expression += ", ";
                        }
						expression = expression + "[" + text + "]" + (sort.Descending ? " DESC" : "");
                    }
				});
			}
			// Keys are visited in the dictionary's enumeration order, and these columns are always
			// added ascending.
			if (sortByNonMergeColumns)
			{
				columnMergeFunctions.Keys.ToList().ForEach(delegate(string column)
				{
					string text = columnMergeFunctions[column];
					if (string.IsNullOrEmpty(text) || text == "NONE")
					{
                        if (expression.Length != 0)
                        {
                            expression += ", ";
                        }
                        expression = expression + "[" + column + "]";
                    }
				});
			}
            data.CustomSort(expression);
        }

        private void addFilter(long organisationId, ReportDesign design, StringBuilder sql, List<object> parameters, List<ReportDesignFilterGroup> filters, ReportTable startingTableDefinition)
		{
			// Taken from the current user's clock, date part only, and passed to the date helpers
			// as the reference day.
			DateTime date = this._db.CurrentUser.UserNow.Date;
			int todayAsInt = date.DateToInt();
			sql.AppendLine("WHERE ");
			sql.AppendLine(string.Format("{0}.OrganisationId = {1} ", design.StartingTable, organisationId));
			if (startingTableDefinition != null && !string.IsNullOrEmpty(startingTableDefinition.Filter))
			{
				sql.AppendLine("AND (" + startingTableDefinition.Filter + ")");
			}
			(from g in filters
			where (from f in g.Filters
			where !string.IsNullOrEmpty(f.Path)
			select f).Count<ReportDesignFilter>() > 0
			select g).ToList<ReportDesignFilterGroup>().ForEach(delegate(ReportDesignFilterGroup group)
			{
				sql.AppendLine("AND (");
				int filterIndex = 0;
				(from f in @group.Filters
				where !string.IsNullOrEmpty(f.Path)
				select f).ToList<ReportDesignFilter>().ForEach(delegate(ReportDesignFilter filter)
				{
					string text = "";
					// The OR prefix is added before the type helper runs, because each helper
					// appends to the text it is given. filterIndex counts every pathed filter,
					// whatever its type.
					if (filterIndex != 0)
					{
						text += " OR ";
					}
					filterIndex++;
					// FilterType is matched exactly. A type outside this list contributes only its
					// OR prefix, if any.
					if (filter.FilterType == "STRING")
					{
						text = this.filterString(filter, parameters, text);
					}
					else if (filter.FilterType == "STRINGDROPDOWN")
					{
						text = this.filterString(filter, parameters, text);
					}
					else if (filter.FilterType == "NUMBER")
					{
						text = this.filterNumber(filter, parameters, text);
					}
					else if (filter.FilterType == "BOOL")
					{
						text = this.filterBoolean(filter, text);
					}
					else if (filter.FilterType == "INVERSEBOOL")
					{
						text = this.filterInverseBoolean(filter, text);
					}
					else if (filter.FilterType == "DATEASINT")
					{
						text = this.filterDateAsInt(filter, parameters, todayAsInt, text);
					}
					else if (filter.FilterType == "DATE")
					{
						text = this.filterDate(filter, parameters, date, text);
					}
					else if (filter.FilterType == "LIST")
					{
						text = this.filterList(filter, text);
					}
					else if (filter.FilterType == "STRINGLIST")
					{
						text = this.filterStringList(filter, text);
					}
					else if (filter.FilterType == "ID")
					{
						text = this.filterId(filter, parameters, text);
					}
					sql.AppendLine(text + " ");
				});
				sql.AppendLine(")");
			});
		}
		#endregion

		#region Private Methods: Total Calculation
		/// <summary>
		/// Computes totals depth first. Each child group's GroupId is the parent's GroupId, an
		/// underscore and its own key: "root" and key North give "root_North". Children are
		/// totalled before the parent because totalGroup2 on the parent reads the children's
		/// finished total rows. When the first column has no total, a child's total row shows its
		/// group key in the first cell, replacing any Totals label.
		/// </summary>
		private void calculateTotals(ReportGroup reportGroup, List<ReportDesignColumn> columns, Dictionary<string, bool> columnSecurity, bool isResultCountLimited)
		{
			reportGroup.Groups.ForEach(delegate(ReportGroup group)
			{
				group.GroupId = reportGroup.GroupId + "_" + group.GroupKey;
				calculateTotals(group, columns, columnSecurity, isResultCountLimited);
				if (columns.Count > 0 && (columns[0].Totals == "NONE" || string.IsNullOrEmpty(columns[0].Totals)) && group.Row != null)
				{
					group.Row.Cells[0].Display = group.GroupKey;
				}
			});
			this.totalGroup2(reportGroup, columns, columnSecurity, isResultCountLimited);
		}

		/// <summary>
		/// Builds one total row for a group, with one cell per design column in order. When the
		/// group has subgroups it aggregates their total rows; otherwise it aggregates its own data
		/// rows, reading each column's cell at the same index. Every aggregate requires
		/// isResultCountLimited to be false; when it is true, each column falls through to a blank
		/// cell at the end. The visibility flag given to valueFormat comes from columnSecurity.
		/// CSV, CONCAT, SUM and AVERAGE also check each column an expression references. Setting
		/// HasTotals lets an empty first cell take the Totals label.
		/// </summary>
		public void totalGroup2(ReportGroup group, List<ReportDesignColumn> columns, Dictionary<string, bool> columnSecurity, bool isResultCountLimited)
		{
			ReportRow reportRow = new ReportRow();
			List<ReportRow> list = new List<ReportRow>();
			if (group.Groups.Count > 0)
			{
				group.Groups.ForEach(delegate(ReportGroup g)
				{
					list.Add(g.Row);
				});
			}
			else
			{
				list = group.Rows.ToList<ReportRow>();
			}
			columns.ForEach(delegate(ReportDesignColumn column)
			{
				// IndexOf gives this column's position in the list, which matches the cell
				// position in each row.
				int cellIndex = columns.IndexOf(column);
				if (column.Totals == "NONE" || string.IsNullOrEmpty(column.Totals))
				{
					reportRow.Cells.Add(new ReportCell
					{
						Display = "",
						Value = "",
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					return;
				}
				// columnSecurity is read with its indexer here, so every referenced column name,
				// or the column itself, must be a key.
				if (column.Totals == "CSV" && !isResultCountLimited)
				{
					string text = "";
					bool flag = true;
					if (!string.IsNullOrEmpty(column.Expression))
					{
						// Captures each name between square brackets lazily, so "[A]*[B]" yields A
						// and B.
						string pattern = "\\[(.*?)\\]";
						MatchCollection matchCollection = Regex.Matches(column.Expression, pattern);
                        foreach (Match item in matchCollection)
                        {
                            string value = item.Groups[1].Value;
                            if (!columnSecurity[value])
                            {
                                flag = false;
                            }
                        }
                    }
					else
					{
						flag = columnSecurity[column.Column];
					}
					// Visible columns join the non-empty row values with commas; the cell then gets
					// the formatting and the security mask.
					if (flag)
					{
						text = string.Join(",", list.Select(r => r.Cells[cellIndex].Display).Where(d => !string.IsNullOrEmpty(d)));
					}
					Tuple<string, object> formatted = this.valueFormat(text, column, flag);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Unlike CSV, CONCAT skips valueFormat, so the joined text is stored raw as both
				// Display and Value, and a hidden column shows an empty cell. A comma goes in only
				// when both the text so far and the current cell are non-empty: cells "a", "", "b"
				// give "a,b".
				if (column.Totals == "CONCAT" && !isResultCountLimited)
				{
					string value = "";
					bool flag = true;
					if (!string.IsNullOrEmpty(column.Expression))
					{
						MatchCollection matchCollection = Regex.Matches(column.Expression, "\\[(.*?)\\]");
                        foreach (Match item in matchCollection)
                        {
                            string key = item.Groups[1].Value;
                            if (!columnSecurity[key])
                            {
                                flag = false;
                            }
                        }
                    }
					else
					{
						flag = columnSecurity[column.Column];
					}
					if (flag)
					{
						list.ForEach(delegate(ReportRow row)
						{
							value = value + ((!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(row.Cells[cellIndex].Display)) ? "," : "") + row.Cells[cellIndex].Display;
						});
					}
					reportRow.Cells.Add(new ReportCell
					{
						Display = value,
						Value = value,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Values that don't parse as decimal count as zero, so "10", "abc" and "5.5" sum
				// to 15.5. An exception inside the loop is logged and the partial sum is kept.
				if (column.Totals == "SUM" && !isResultCountLimited)
				{
					decimal value = 0m;
					try
					{
						list.ForEach(delegate(ReportRow row)
						{
							decimal rowValue = 0m;
							decimal.TryParse(row.Cells[cellIndex].Value.ToString(), out rowValue);
							value += rowValue;
						});
					}
					catch (Exception ex)
					{
						TraceLogger.LogException(ex);
					}
					bool flag = true;
					Tuple<string, object> formatted;
					if (!string.IsNullOrEmpty(column.Expression))
					{
						string pattern = "\\[(.*?)\\]";
						MatchCollection matchCollection = Regex.Matches(column.Expression, pattern);
                        foreach (Match item in matchCollection)
                        {
                            string key = item.Groups[1].Value;
                            if (!columnSecurity[key])
                            {
                                flag = false;
                            }
                        }
                    }
					else
					{
						flag = columnSecurity[column.Column];
					}
					formatted = this.valueFormat(value, column, flag);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Takes the raw Value, not the display text, of the first source row; with no
				// rows, the empty string is formatted.
				if (column.Totals == "FIRST" && !isResultCountLimited)
				{
					object text = "";
					try
					{
						ReportRow firstRow = list.FirstOrDefault<ReportRow>();
						if (firstRow != null)
						{
							_ = firstRow.Cells[cellIndex].Display;
							text = firstRow.Cells[cellIndex].Value;
						}
					}
					catch (Exception ex)
					{
						TraceLogger.LogException(ex);
					}
					Tuple<string, object> formatted = this.valueFormat(text, column, columnSecurity[column.Column]);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Same as FIRST, but reads the last source row.
				if (column.Totals == "LAST" && !isResultCountLimited)
				{
					object text = "";
					try
					{
						ReportRow lastRow = list.LastOrDefault<ReportRow>();
						if (lastRow != null)
						{
							_ = lastRow.Cells[cellIndex].Display;
							text = lastRow.Cells[cellIndex].Value;
						}
					}
					catch (Exception ex)
					{
						TraceLogger.LogException(ex);
					}
					Tuple<string, object> formatted = this.valueFormat(text, column, columnSecurity[column.Column]);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Only values that parse count toward the divisor, so "10", "abc" and "5.5"
				// average to 7.75. With none parsed, the result stays 0.
				if (column.Totals == "AVERAGE" && !isResultCountLimited)
				{
					decimal value = 0m;
					decimal count = 0m;
					try
					{
						list.ForEach(delegate(ReportRow row)
						{
							decimal rowValue = 0m;
							if (decimal.TryParse(row.Cells[cellIndex].Value.ToString(), out rowValue))
							{
								value += rowValue;
								count += 1m;
							}
						});
						if (count > 0m)
						{
							value /= count;
						}
					}
					catch (Exception ex)
					{
						TraceLogger.LogException(ex);
					}
					// Expression columns are shown only if every [Name] they reference is visible.
					// A column absent from columnSecurity is hidden rather than throwing.
					bool flag = false;
					if (column.Source == "EXPRESSION")
					{
						flag = true;
						foreach (Match item in Regex.Matches(column.Expression ?? "", "\\[(.*?)\\]"))
						{
							string key = item.Groups[1].Value;
							if (!columnSecurity.ContainsKey(key) || !columnSecurity[key])
							{
								flag = false;
							}
						}
					}
					else if (columnSecurity.ContainsKey(column.Column))
					{
						flag = columnSecurity[column.Column];
					}
					Tuple<string, object> formatted = this.valueFormat(value, column, flag);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Counts cells whose Value parses as decimal, not all rows: "10", "" and "x" give
				// 1.
				if (column.Totals == "COUNT" && !isResultCountLimited)
				{
					decimal count = 0m;
					try
					{
						list.ForEach(delegate(ReportRow row)
						{
							decimal rowValue = 0m;
							if (decimal.TryParse(row.Cells[cellIndex].Value.ToString(), out rowValue))
							{
								count += 1m;
							}
						});
					}
					catch (Exception ex)
					{
						TraceLogger.LogException(ex);
					}
					Tuple<string, object> formatted = this.valueFormat(count, column, columnSecurity[column.Column]);
					reportRow.Cells.Add(new ReportCell
					{
						Display = formatted.Item1,
						Value = formatted.Item2,
						Width = column.Width,
						Alignment = column.Alignment.ToLower()
					});
					group.HasTotals = true;
					return;
				}
				// Date-like formats compare as DateTime. A value already boxed as DateTime is used
				// directly; otherwise its text is parsed, and unparsable or null cells are
				// skipped. With no dates found, the cell is formatted from null. Other formats
				// compare as decimal: the first parsable value seeds the maximum, so all-negative
				// columns work, and with none parsed the result stays 0.
				if (column.Totals == "MAX" && !isResultCountLimited)
				{
					if (column.Format == "DATE" || column.Format == "TIME" || column.Format == "DATE AND DAY" || column.Format == "DAY AND DATE" || column.Format == "DAY OF WEEK" || column.Format == "DATE AND TIME")
					{
						DateTime? value = null;
						bool isFirstItemSet = false;
						try
						{
						    foreach (ReportRow eachRow in list)
                            {
                                var incomingValue = eachRow.Cells[cellIndex].Value;
						        DateTime? parsedValue = null;
						        parsedValue = incomingValue as DateTime?;
						        if (parsedValue == null)
						        {
						            DateTime valueDateTime;
						            if (DateTime.TryParse(incomingValue?.ToString(), out valueDateTime))
						            {
						                parsedValue = valueDateTime;
						            }
						        }

							    // The first date seen seeds the result; later dates replace it
							    // only when strictly greater.
							    if (value == null && parsedValue != null)
							    {
							        value = parsedValue;
							    }
							    else
							    {
							        if (value != null && parsedValue != null && parsedValue > value)
							        {
							            value = parsedValue;
							        }
							    }
							    isFirstItemSet = true;

							}

						}
						catch (Exception ex)
						{
							TraceLogger.LogException(ex);
						}
						Tuple<string, object> formatted = this.valueFormat(value, column, columnSecurity[column.Column]);
						reportRow.Cells.Add(new ReportCell
						{
							Display = formatted.Item1,
							Value = formatted.Item2,
							Width = column.Width,
							Alignment = column.Alignment.ToLower()
						});
					}
					else
                    {
						decimal value = 0m;
						bool isFirstItemSet = false;
						try
						{
							list.ForEach(delegate(ReportRow row)
							{
								decimal rowValue = 0m;
								if (decimal.TryParse(row.Cells[cellIndex].Value.ToString(), out rowValue) && (!isFirstItemSet || rowValue > value))
								{
									value = rowValue;
									isFirstItemSet = true;
								}
							});
						}
						catch (Exception ex)
						{
							TraceLogger.LogException(ex);
						}
						Tuple<string, object> formatted = this.valueFormat(value, column, columnSecurity[column.Column]);
						reportRow.Cells.Add(new ReportCell
						{
							Display = formatted.Item1,
							Value = formatted.Item2,
							Width = column.Width,
							Alignment = column.Alignment.ToLower()
						});
					}
					group.HasTotals = true;
					return;
				}
				// Mirrors MAX with the comparisons reversed, picking the smallest date or decimal,
				// with the same seeding and the same fallbacks of null or 0.
				if (column.Totals == "MIN" && !isResultCountLimited)
				{
					if (column.Format == "DATE" || column.Format == "TIME" || column.Format == "DATE AND DAY" || column.Format == "DAY AND DATE" || column.Format == "DAY OF WEEK" || column.Format == "DATE AND TIME")
					{
						DateTime? value = null;
						bool isFirstItemSet = false;
						try
						{
							foreach (ReportRow eachRow in list)
							{
								var incomingValue = eachRow.Cells[cellIndex].Value;
								DateTime? parsedValue = null;
								parsedValue = incomingValue as DateTime?;
								if (parsedValue == null)
								{
									DateTime valueDateTime;
									if (DateTime.TryParse(incomingValue?.ToString(), out valueDateTime))
									{
										parsedValue = valueDateTime;
									}
								}

								if (value == null && parsedValue != null)
								{
									value = parsedValue;
								} else
								{
									if (value != null && parsedValue != null && parsedValue < value)
									{
										value = parsedValue;
								    }
								}
								isFirstItemSet = true;
							}

						}
						catch (Exception ex)
						{
							TraceLogger.LogException(ex);
						}
						Tuple<string, object> formatted = this.valueFormat(value, column, columnSecurity[column.Column]);
						reportRow.Cells.Add(new ReportCell
						{
							Display = formatted.Item1,
							Value = formatted.Item2,
							Width = column.Width,
							Alignment = column.Alignment.ToLower()
						});
					}
					else
					{
						decimal value = 0m;
						bool isFirstItemSet = false;
						try
						{
							list.ForEach(delegate(ReportRow row)
							{
								decimal rowValue = 0m;
								if (decimal.TryParse(row.Cells[cellIndex].Value.ToString(), out rowValue) && (!isFirstItemSet || rowValue < value))
								{
									value = rowValue;
									isFirstItemSet = true;
								}
							});
						}
						catch (Exception ex)
						{
							TraceLogger.LogException(ex);
						}
						Tuple<string, object> formatted = this.valueFormat(value, column, columnSecurity[column.Column]);
						reportRow.Cells.Add(new ReportCell
						{
							Display = formatted.Item1,
							Value = formatted.Item2,
							Width = column.Width,
							Alignment = column.Alignment.ToLower()
						});
					}
					group.HasTotals = true;
					return;
				}
				reportRow.Cells.Add(new ReportCell
				{
					Display = "",
					Value = "",
					Width = column.Width,
					Alignment = column.Alignment.ToLower()
				});
			});
			// The first cell is labelled only if its Display is empty, so a first column that
			// carries its own total keeps its value.
			if (group.HasTotals)
			{
				if (string.IsNullOrEmpty(reportRow.Cells[0].Display))
				{
					reportRow.Cells[0].Display = Strings.Totals;
					reportRow.Cells[0].Alignment = "left";
				}
			}
			group.Row = reportRow;
		}
		#endregion

		#region Private Custom Methods
		/// <summary>
		/// Collects the report's filters as QueryFilters on the builder instead of writing SQL
		/// text. The organisation match and the starting table definition's Filter go to
		/// builder.QueryFilters, tagged with the starting table as Path. Each filter group then
		/// becomes a list in builder.QueryFilterGroups, holding one entry per filter that produced
		/// a statement, tagged with that filter's Path. No OR joining is done here. Values are
		/// appended to builder.Parameters in the order their placeholders are numbered.
		/// </summary>
		private void ExtractFilters(ReportBuilder builder)
		{
			DateTime date = this._db.CurrentUser.UserNow.Date;
			int todayAsInt = date.DateToInt();
            var startingTableDefinition = builder.ReportsConfiguration.Find(_organisationId, builder.ReportDesign.StartingTable);
			builder.QueryFilters.Add(new QueryFilters
			{
				Path = builder.ReportDesign.StartingTable,
				FilterStatement = string.Format("{0}.OrganisationId = {1} ", builder.ReportDesign.StartingTable, builder.Configuration.Id)
			});
			if (startingTableDefinition != null && !string.IsNullOrEmpty(startingTableDefinition.Filter))
			{
				builder.QueryFilters.Add(new QueryFilters
				{
					Path = builder.ReportDesign.StartingTable,
					FilterStatement = startingTableDefinition.Filter ?? ""
                });
			}

			List<ReportDesignFilterGroup> FilterGroups = builder.FilterGroups;
			// These three helpers run in this order and may change the group list before
			// extraction. The extraction reads the local FilterGroups, so any list they substitute
			// through ref is the one used.
			this.AddLoggedInUserFilterForTransaction(builder.ReportDesign, builder.SecurityMatrix, ref FilterGroups);
			this.AddCurrentMonthFilterForForecast(builder.ReportDesign, builder.Configuration, ref FilterGroups, builder.Paths);
			this.ExcludeTemplateObjects(builder.ReportDesign, builder.Configuration, ref FilterGroups);

			(from g in FilterGroups
				where (from f in g.Filters
					where !string.IsNullOrEmpty(f.Path)
					select f).Count<ReportDesignFilter>() > 0
				select g).ToList<ReportDesignFilterGroup>().ForEach(delegate (ReportDesignFilterGroup group)
				{
                    var queryGroupFilters = new List<QueryFilters>();
					(from f in @group.Filters
						where !string.IsNullOrEmpty(f.Path)
						select f).ToList<ReportDesignFilter>().ForEach(delegate (ReportDesignFilter filter)
						{
                            string filterStatement = "";
							if (filter.FilterType == "STRING")
							{
								filterStatement = this.filterString(filter, builder.Parameters, filterStatement);
							}
							else if (filter.FilterType == "STRINGDROPDOWN")
							{
								filterStatement = this.filterString(filter, builder.Parameters, filterStatement);
							}
							else if (filter.FilterType == "NUMBER")
							{
								filterStatement = this.filterNumber(filter, builder.Parameters, filterStatement);
							}
							else if (filter.FilterType == "BOOL")
							{
                                filterStatement = this.filterBoolean(filter, filterStatement);
                            }
							else if (filter.FilterType == "INVERSEBOOL")
							{
                                filterStatement = this.filterInverseBoolean(filter, filterStatement);
                            }
							else if (filter.FilterType == "DATEASINT")
							{
                                filterStatement = this.filterDateAsInt(filter, builder.Parameters, todayAsInt, filterStatement);
                            }
							else if (filter.FilterType == "DATE")
							{
                                filterStatement = this.filterDate(filter, builder.Parameters, date, filterStatement);
							}
							else if (filter.FilterType == "LIST")
							{
                                filterStatement = this.filterList(filter, filterStatement);
							}
							else if (filter.FilterType == "STRINGLIST")
							{
                                filterStatement = this.filterStringList(filter, filterStatement);
							}
							else if (filter.FilterType == "ID")
							{
                                filterStatement = this.filterId(filter, builder.Parameters, filterStatement);
							}
							// Empty statements are dropped, which includes unknown types and
							// operations that write nothing, and a group left empty is not added.
							if (!string.IsNullOrEmpty(filterStatement))
							{
                                queryGroupFilters.Add(new QueryFilters { Path = filter.Path, FilterStatement = filterStatement });
							}
						});
                    if (queryGroupFilters.Count() > 0)
                    {
                        builder.QueryFilterGroups.Add(queryGroupFilters);
                    }
                });
		}

		/// <summary>
		/// Builds an ID filter. IS compares against a parameter holding Number1 cast to long, and
		/// IS NULL writes the bracketed column followed by the operation text. Any other operation,
		/// or a null one, returns the input unchanged.
		/// </summary>
		private string filterId(ReportDesignFilter filter, List<object> parameters, string sqlFilter)
		{
			if (filter.Operation != null)
			{
				if (filter.Operation == "IS")
				{
					sqlFilter += string.Format("({0} = @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add((long)filter.Number1);
					return sqlFilter;
				}
				if (filter.Operation == "IS NULL")
				{
					sqlFilter = sqlFilter + "(" + this.aliasColumn(filter.Column, filter.Path) + ") " + filter.Operation;
				}
			}
			return sqlFilter;
		}

		/// <summary>
		/// Builds a string filter. IS NULL and IS EMPTY both match NULL or '' by wrapping the
		/// column in ISNULL, and IS NOT EMPTY matches everything else. CONTAINS wraps Value1 in %
		/// for LIKE. A null or unrecognised operation falls back to equality with Value1.
		/// </summary>
		private string filterString(ReportDesignFilter filter, List<object> parameters, string sqlFilter)
		{
			if (filter.Operation != null)
			{
				if (filter.Operation == "IS NULL" || filter.Operation == "IS EMPTY")
				{
					sqlFilter = sqlFilter + "(ISNULL(" + this.aliasColumn(filter.Column, filter.Path) + ", '') = '')";
					return sqlFilter;
				}
				if (filter.Operation == "IS NOT EMPTY")
				{
					sqlFilter = sqlFilter + "(ISNULL(" + this.aliasColumn(filter.Column, filter.Path) + ", '') <> '')";
					return sqlFilter;
				}
				if (filter.Operation == "CONTAINS")
				{
					// Placeholders are numbered from one, as the list's count plus one before the
					// add, so @n matches parameters[n-1]. With two values already present, this
					// writes @3 and the value lands at index 2.
					sqlFilter += string.Format("({0} LIKE @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add("%" + filter.Value1 + "%");
					return sqlFilter;
				}
				if (filter.Operation == "IS NOT" || filter.Operation == "DOES NOT EQUAL")
				{
					// Under SQL comparison rules a NULL column fails <>, so rows with NULL are not
					// matched.
					sqlFilter += string.Format("({0} <> @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add(filter.Value1);
					return sqlFilter;
				}
			}
			sqlFilter += string.Format("({0} = @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
			parameters.Add(filter.Value1);
			return sqlFilter;
		}

		/// <summary>
		/// Builds a numeric filter. Plain comparisons bind Number1 as a parameter. The FIELD
		/// variants compare the column with a second column taken from Column2 and Path2, and bind
		/// nothing. IS EMPTY treats NULL and 0 alike. A null or unrecognised operation falls back
		/// to equality with Number1.
		/// </summary>
		private string filterNumber(ReportDesignFilter filter, List<object> parameters, string sqlFilter)
		{
			if (filter.Operation != null)
			{
				if (filter.Operation == "IS LESS THAN")
				{
					sqlFilter += string.Format("({0} < @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add(filter.Number1);
					return sqlFilter;
				}
				if (filter.Operation == "IS LESS THAN FIELD")
				{
					sqlFilter = sqlFilter + "(" + this.aliasColumn(filter.Column, filter.Path) + " < " + this.aliasColumn(filter.Column2, filter.Path2) + ")";
					return sqlFilter;
				}
				if (filter.Operation == "IS EQUAL OR LESS THAN")
				{
					sqlFilter += string.Format("({0} <= @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add(filter.Number1);
					return sqlFilter;
				}
				if (filter.Operation == "IS EQUAL OR LESS THAN FIELD")
				{
					sqlFilter = sqlFilter + "(" + this.aliasColumn(filter.Column, filter.Path) + " <= " + this.aliasColumn(filter.Column2, filter.Path2) + ")";
					return sqlFilter;
				}
				if (filter.Operation == "IS GREATER THAN")
				{
					sqlFilter += string.Format("({0} > @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add(filter.Number1);
					return sqlFilter;
				}
				if (filter.Operation == "IS GREATER THAN FIELD")
				{
					sqlFilter = sqlFilter + "(" + this.aliasColumn(filter.Column, filter.Path) + " > " + this.aliasColumn(filter.Column2, filter.Path2) + ")";
					return sqlFilter;
				}
				if (filter.Operation == "IS EQUAL OR GREATER THAN")
				{
					sqlFilter += string.Format("({0} >= @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
					parameters.Add(filter.Number1);
					return sqlFilter;
				}
				if (filter.Operation == "IS EQUAL OR GREATER THAN FIELD")
				{
					sqlFilter = sqlFilter + "(" + this.aliasColumn(filter.Column, filter.Path) + " >= " + this.aliasColumn(filter.Column2, filter.Path2) + ")";
					return sqlFilter;
				}
				// Both placeholders are numbered before either value is added. With one parameter
				// present, this writes @2 and @3, and Number1 and Number2 land at indexes 1 and 2.
				// The range includes both ends.
				if (filter.Operation == "IS BETWEEN")
				{
					sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})", new object[]
					{
						this.aliasColumn(filter.Column, filter.Path),
						parameters.Count + 1,
						this.aliasColumn(filter.Column, filter.Path),
						parameters.Count + 2
					});
					parameters.Add(filter.Number1);
					parameters.Add(filter.Number2);
					return sqlFilter;
				}
				if (filter.Operation == "IS EMPTY")
				{
					sqlFilter = sqlFilter + "(ISNULL(" + this.aliasColumn(filter.Column, filter.Path) + ", 0) = 0)";
					return sqlFilter;
				}
				if (filter.Operation == "IS NOT EMPTY")
				{
					sqlFilter = sqlFilter + "(ISNULL(" + this.aliasColumn(filter.Column, filter.Path) + ", 0) <> 0)";
					return sqlFilter;
				}
			}
			sqlFilter += string.Format("({0} = @{1})", this.aliasColumn(filter.Column, filter.Path), (parameters.Count + 1));
			parameters.Add(filter.Number1);
			return sqlFilter;
		}
		#endregion
    }
}
