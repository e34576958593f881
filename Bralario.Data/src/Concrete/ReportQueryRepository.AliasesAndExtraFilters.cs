/*
 * Helper members of the report query repository that resolve design columns against the
 * organisation's report table configuration, check column security through the security matrix,
 * build SQL aliases for table paths and columns, run a parameterised query row by row, and append
 * automatic filter groups to a report design. Every table lookup goes through _configuration.Find
 * with _organisationId, so all resolution is against the same organisation's tables. The Extra
 * Filters methods only ever append groups to the list they receive and never remove or replace
 * existing ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using System.Text.RegularExpressions;

using System.Data;
using System.Data.SqlClient;

using System.Transactions;


using Bralario.Data.Abstract;
using Bralario.Data.Office;

using Bralario.Models;

using Bralario.Identity.Concrete;
using Bralario.Identity.Abstract;

using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

using Bralario.L10n;

namespace Bralario.Data.Concrete
{ public partial class ReportQueryRepository : IReportQueryRepository
    { private Dictionary<String, Boolean> checkColumnSecurity(List<ReportDesignColumn> columns, List<ReportDesignGrouping> groups)
        { Dictionary<String, Boolean> result = new Dictionary<string, bool>();
          // Maps each referenced column key to whether the current matrix allows it. For plain
          // columns the key is c.Column, and the value is false unless the column is found and its
          // Security string passes _matrix.Can, so unknown or unsecured columns also map to false.
          // For expression columns the key is each bracketed token, and only tokens whose column
          // carries a Security string get an entry. When a key repeats, the first value stays.
          columns.ForEach(c =>
            { String actualColumn;
              Boolean can = false;
              // Any exception, such as a column name with no dot making splitName[1] fail, is
              // swallowed, and that column then gets no entry at all.
              try
                { if (!String.IsNullOrEmpty(c.Expression))
                    { // Check security on each part of the expression
                      // The lazy match takes each bracketed token separately, e.g.
                      // "[Projects.Budget] - [Projects.Cost]" yields Projects.Budget and
                      // Projects.Cost.
                      String match = "\\[(.*?)\\]";
                      foreach (Match m in Regex.Matches(c.Expression, match))
                        { String col = m.Groups[1].Value;
                          ReportTableColumn existing;
                          // A token of the form path|column names its table by the last segment of
                          // the dotted path, e.g. "Projects.Client|Name" looks up table Client and
                          // column Name.
                          if (col.Contains("|"))
                            { String[] pathAndColumnParts = col.Split('|');
                              if (pathAndColumnParts.Length > 1)
                                { ReportTable table = _configuration.Find(_organisationId, pathAndColumnParts[0].Split('.').Last());
                                  if (table != null)
                                    { existing = table.Columns.Where(x => x.Name == pathAndColumnParts[1]).FirstOrDefault();
                                      if (existing != null && !String.IsNullOrEmpty(existing.Security))
                                        { can = _matrix.Can(existing.Security);
                                          if (!result.ContainsKey(col))
                                            { result.Add(col, can);
                                            }
                                        }
                                    }
                                }
                            }
                          else if (col.Contains("."))
                            { String[] splitcolumn = col.Split('.');
                              // A dotted token is read as Table.Column using only its first two
                              // segments.
                              ReportTable table = _configuration.Find(_organisationId, splitcolumn[0]);
                              if (table != null)
                                { existing = table.Columns.Where(x => x.Name == splitcolumn[1]).FirstOrDefault();
                                  if (existing != null && !String.IsNullOrEmpty(existing.Security))
                                    { can = _matrix.Can(existing.Security);
                                      if (!result.ContainsKey(col))
                                        { result.Add(col, can);
                                        }
                                    }
                                }
                            }
                        }
                    }
                  else
                    { ReportTable table = _configuration.Find(_organisationId, c.Table);
                      if (table != null)
                        { String[] splitName = c.Column.Split('.');
                          // e.g. Column Projects.Client.Name with Table Projects first looks for a
                          // column named Client, the second segment only.
                          actualColumn = c.Table + "." + splitName[1];
                          ReportTableColumn column = table.Columns.Where(x => c.Table + "." + x.Name == actualColumn).FirstOrDefault();
                          if (column == null)
                            { // Alternative is a non-aliased version so try without table path
                              // e.g. Projects.Client.Name falls back to the column named
                              // Client.Name, everything after the first dot.
                              String originalColumn = String.Join(".", splitName.Skip(1));
                              column = table.Columns.Where(x => x.Name == originalColumn).FirstOrDefault();
                            }

                          if (column != null && !String.IsNullOrEmpty(column.Security))
                            { can = _matrix.Can(column.Security);
                            }
                        }

                      // Added even when the table or column was not found, so the caller gets
                      // false rather than a missing key.
                      if (!result.ContainsKey(c.Column))
                        { result.Add(c.Column, can);
                        }
                    }
                }
              catch
                {
                }
			      }
          );

          // Grouping columns use the same lookup as plain design columns and share the same
          // dictionary, so a column already added from the columns list keeps its earlier value.
          groups.ForEach(c =>
            { String actualColumn;
              Boolean can = false;
              try
                { ReportTable table = _configuration.Find(_organisationId, c.Table);
                  if (table != null)
                    { String[] splitName = c.Column.Split('.');
                      actualColumn = c.Table + "." + splitName[1];
                      ReportTableColumn column = table.Columns.Where(x => c.Table + "." + x.Name == actualColumn).FirstOrDefault();
                      if (column == null)
                        { // Alternative is a non-aliased version so try without table path
                          String originalColumn = String.Join(".", splitName.Skip(1));
                          column = table.Columns.Where(x => x.Name == originalColumn).FirstOrDefault();
                        }

                      if (column != null && !String.IsNullOrEmpty(column.Security))
                        { can = _matrix.Can(column.Security);
                        }
                    }

                  if (!result.ContainsKey(c.Column))
                    { result.Add(c.Column, can);
                    }
                }
              catch
                {
                }
			      }
          );

          return result;
        } 

      private String aliasColumn(String column, String path)
        { if (path.ToLower().Contains("."))
            { // AS structure for new mapping is path + column (separated by underscores) wrapped in square brackets
              String[] bits = path.ToLower().Split('.');
              String lastBit = bits.Last();
              // e.g. path Projects.Client with column Client.Name: bits are projects and client,
              // so every "client." is replaced by "projects_client.[", giving
              // projects_client.[name, which then goes through Prefix("t_") and Suffix("]"). The
              // whole column is lowercased first.
              return column.ToLower().Replace(lastBit +  ".", String.Join("_", bits) + ".[").Prefix("t_", true).Suffix("]", true);
            }
          else
            { // No path so no alias required - just check if there are table qualifiers
              if (column.Contains("."))
                { String[] backets = column.Split('.');
                  // Only the last segment is bracketed, e.g. dbo.Projects.Name becomes
                  // dbo.Projects.[Name]; a column with no dot is returned as is.
                  return String.Join(".", backets, 0, backets.Length - 1) + ".[" + backets.LastOrDefault() + "]";
                }

              return column;
            }
        }

      /// <summary>
      /// Aliases a table path by its first position in paths, e.g. paths [Projects,
      /// Projects.Client] gives t1 for Projects.Client; a path not in the list comes back
      /// unchanged.
      /// </summary>
      private String tablePathAlias(List<String> paths, String table)
        { Int32 pos = paths.IndexOf(table);
          if (pos == -1)
            { return table;
            }

          return "t" + pos.ToString();
        }

      private String tableAlias(String table)
        { return table;
        }

      /// <summary>
      /// Runs sqlText against the configured database, loads the result into a DataSet table named
      /// DATA, then calls initialise with the DataSet, prepare with the first table and processRow
      /// for each row, in that order; if the fill yields no table, none of the callbacks run.
      /// </summary>
      private void forEachRow(String sqlText, List<Object> parameters, Action<DataSet> initialise, Action<DataTable> prepare, Action<DataRow> processRow)
        { using (SqlCommand command = new SqlCommand(sqlText))
            { WellKnownConfig.DatabaseConnectionConfig configuration = WellKnownConfig.GetDatabaseConnectionConfig(throwExceptionIfUnfound: false);

              command.CommandType = CommandType.Text;
              // Three minutes, in seconds.
              command.CommandTimeout = 60 * 3;

              using (SqlConnection connection = new SqlConnection(configuration.ConnectionString))
              { command.Connection = connection;

                // Parameters are positional and one-based: parameters[0] binds to @1,
                // parameters[1] to @2, so the SQL must use those names.
                for (Int32 i = 1; i < parameters.Count + 1; i++)
                  { command.Parameters.Add(new SqlParameter("@" + i, parameters[i - 1]));
                  }

                DataSet ds = new DataSet ();
                try
                  { SqlDataAdapter da = new SqlDataAdapter(command);
                    da.Fill(ds, "DATA");

                    if (ds.Tables.Count > 0)
                      { initialise(ds);

                        prepare(ds.Tables[0]);
                  
                        foreach (DataRow row in ds.Tables[0].Rows)
                          { processRow(row);
                          }
                      }
                  }
                catch (SqlException ex)
                  { TraceLogger.LogException(ex);
                    // SqlClient reports a command timeout as error number -2; after the original
                    // is logged it is replaced by a plain Exception carrying the localised timeout
                    // message.
                    if (ex.Number == -2)
                      { throw new Exception(Strings.ReportTimedOutError);
                      }

                    // Other SQL errors are rethrown unchanged, keeping their stack trace.
                    throw;
                  }
                catch (Exception ex)
                  { TraceLogger.LogException(ex);
                    throw;
                  }
              }
            }
        }

      /// <summary>
      /// Accepts only Table.Column with exactly two parts; any other shape returns null.
      /// </summary>
      private ReportTableColumn findReportColumn(String tableAndColumn)
        { if (tableAndColumn.Contains("."))
            { String[] bits = tableAndColumn.Split('.');
		          if (bits.Length == 2)
		            { return findReportColumn(bits[0], bits[1]);
		            }
            }

          return null;
        }

      /// <summary>
      /// Only the first segment names the table, e.g. Projects.Client.Name resolves table Projects
      /// and column Client.Name; returns null unless both are found.
      /// </summary>
      private Tuple<ReportTable, ReportTableColumn> findReportTableAndColumn(String tableAndColumn)
        { if (tableAndColumn.Contains("."))
            { String[] bits = tableAndColumn.Split('.');
              if (bits.Length >= 2)
                { ReportTable reportTable = _configuration.Find(_organisationId, bits[0]);
                  ReportTableColumn tableColumn = findReportColumn(bits[0], String.Join(".", bits.Skip(1).ToList()));
                  if (reportTable != null && tableColumn != null)
                    { return new Tuple<ReportTable, ReportTableColumn>(reportTable, tableColumn);
                    }
                }
            }

          return null;
        }

      /// <summary>
      /// Exact, case-sensitive match on the column name; the first match wins.
      /// </summary>
      private ReportTableColumn findReportColumn(String tableName, String columnName)
        { ReportTable reportTable = _configuration.Find(_organisationId, tableName);
          if (reportTable != null)
            { ReportTableColumn tableColumn = reportTable.Columns.Where(c => c.Name == columnName).FirstOrDefault();
              if (tableColumn != null)
                { return tableColumn;
                }
            }

          return null;
        }

      #region Extra Filters
      /// <summary>
      /// Only for user-level matrices: if any design column resolves to the Transactions table, one
      /// group restricting Transactions.StaffId to CurrentUserId is appended.
      /// </summary>
      private void AddLoggedInUserFilterForTransaction(ReportDesign reportDesign, SecurityMatrix matrix, ref List<ReportDesignFilterGroup> filterGroups)
	      { if (!matrix.IsUserLevel)
		        { return;
		        }

        	Boolean hasTransactions = false;
          foreach (ReportDesignColumn col in reportDesign.Columns)
            { Tuple<ReportTable, ReportTableColumn> t = findReportTableAndColumn(col.Column);
              if (t != null)
                { if (t.Item1 != null && t.Item1.Name == "Transactions")
                    { hasTransactions = true;
                      break;
                    }
                }
            }

          if (hasTransactions)
		        { ReportDesignFilterGroup group = new ReportDesignFilterGroup();
		          group.Filters.Add(new ReportDesignFilter
		                { Column = "Transactions.StaffId",
		                  Path = "Transactions",
		                  FilterType = "ID",
		                  Operation = "IS",
		                  Display = Strings.Staff,
		                  FilterOnColumn = "Transactions.StaffId",
		                  Number1 = CurrentUserId
		                }
		            );
		          filterGroups.Add(group);
		        }
		    }

      /// <summary>
      /// When any design column belongs to Forecasts, appends one group holding a date filter and
      /// an IS NULL filter on Forecasts.Id, both using the first table path that contains
      /// Forecasts, or null if none does.
      /// </summary>
      private void AddCurrentMonthFilterForForecast(ReportDesign reportDesign, Configuration configuration, ref List<ReportDesignFilterGroup> filterGroups, List<String> tablePaths)
        { Boolean hasForecasts = false;
          foreach (ReportDesignColumn col in reportDesign.Columns)
            { Tuple<ReportTable, ReportTableColumn> t = findReportTableAndColumn(col.Column);
              if (t != null)
                { if (t.Item1 != null && t.Item1.Name == "Forecasts")
                    { hasForecasts = true;
                      break;
                    }
                }
            }

          if (hasForecasts)
            { ReportDesignFilterGroup group = new ReportDesignFilterGroup();
              String path = tablePaths.Where(p => p.Contains("Forecasts")).FirstOrDefault();
              // The cut-off is the day before the first of the user's current month, i.e. the last
              // day of the previous month, so forecasts from the current month onward pass IS
              // AFTER.
              group.Filters.Add(new ReportDesignFilter
                    { Column = "Forecasts.Date",
                      Path = path,
                      FilterType = "DATE",
                      Operation = "IS AFTER",
                      Display = "Forecast Date",
                      FilterOnColumn = "Forecasts.Date",
                      DateAsInt1 = configuration.UserNow.FirstDayOfMonth().AddDays(-1).DateToInt()    // Show forecasts after the last day of last month
                    }
                );

              // In addition allow for NULL forecast Id as the above filter might remove all forecast rows
              group.Filters.Add(new ReportDesignFilter
                    { Column = "Forecasts.Id",
                      Path = path,
                      FilterType = "ID",
                      Operation = "IS NULL",
                      Display = "Forecast Id",
                      FilterOnColumn = "Forecasts.Id",
                    }
                );

              filterGroups.Add(group);
            }
        }

      /// <summary>
      /// Adds IsTemplate filters for the five listed project-structure tables: one group on the
      /// starting table when it is one of them, plus one group per design column.
      /// </summary>
      private void ExcludeTemplateObjects(ReportDesign reportDesign, Configuration configuration, ref List<ReportDesignFilterGroup> filterGroups)
        { String displayName = String.Empty;

          List<String> tables = new List<string> { "Projects", "Phases", "Stages", "Tasks", "TaskRateStaffs" };
          if (tables.Contains(reportDesign.StartingTable))
             { ReportDesignFilterGroup group = new ReportDesignFilterGroup();
               group.Filters.Add(new ReportDesignFilter
                { Column = reportDesign.StartingTable + ".IsTemplate",
                  Path = reportDesign.StartingTable ?? "",
                  FilterType = "INVERSEBOOL",
                  Operation = "IS TRUE",
                  Display = "Is Template",
                  FilterOnColumn = reportDesign.StartingTable + ".IsTemplate"
                }
              );
              filterGroups.Add(group);
            }

          // A group is appended for every column; columns outside the listed tables add a group
          // with its filters left as constructed, and each matching column gets its own pair even
          // when several share a table.
          foreach (ReportDesignColumn col in reportDesign.Columns)
            { ReportDesignFilterGroup group = new ReportDesignFilterGroup();
              Tuple<ReportTable, ReportTableColumn> t = findReportTableAndColumn(col.Column);
              if (t != null)
                { if (t.Item1 != null && tables.Contains(t.Item1.Name))
                    { displayName = t.Item1.Name;
                      // Replaces the group's filter list with an IS TRUE and an IS NULL filter on
                      // IsTemplate, both on the column's own path, the second one targeting rows
                      // where the flag is null.
                      group.Filters = new List<ReportDesignFilter>
                        { new ReportDesignFilter
                            { Column = displayName + ".IsTemplate",
                              Path = col.Path ?? "",
                              FilterType = "INVERSEBOOL",
                              Operation = "IS TRUE",
                              Display = "Is Template",
                              FilterOnColumn = displayName + ".IsTemplate"
                            },
                          new ReportDesignFilter
                            { Column = displayName + ".IsTemplate",
                              Path = col.Path ?? "",
                              FilterType = "INVERSEBOOL",
                              Operation = "IS NULL",
                              Display = "Is Template",
                              FilterOnColumn = displayName + ".IsTemplate"
                            }
                        };
                    }
                }

              filterGroups.Add(group);
            }
        }
        #endregion
    }
  }
