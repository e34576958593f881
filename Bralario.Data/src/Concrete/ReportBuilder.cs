/*
 * Builds the text of a T-SQL report query from lists of columns, joined tables, filters and
 * OR-groups of filters, which callers fill in before asking for SQL. Sql and UnionSql both begin
 * with prepareCustomFields, which writes a WITH clause of CTEs for any custom-field tables named
 * in QueryTables paths, then emit SELECT TOP, the FROM joins, WHERE and ORDER BY. When UnionPaths
 * finds two or more path groups, UnionSql writes an empty base select followed by one UNION branch
 * per group, with placeholders for columns outside that branch. QueryColumnMergeFunction maps each
 * column alias to its merge function for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System.Configuration;
using System.IO;

namespace Bralario.Data.Concrete
{
  /// <summary>
  /// Holds one report run's inputs together with the query fragments. Nothing in this class adds to
  /// the fragment lists, so they must be populated before Sql, UnionSql, UnionPaths or
  /// HasBudgetActuals is called.
  /// </summary>
  public class ReportBuilder
  {
    public ReportBuilder(List<ReportDesignFilterGroup> filters, ReportDesign reportDesign, Models.Configuration configuration, IReportsConfigurationRepository reportsConfiguration, SecurityMatrix securityMatrix, bool forceActualCosts, DateTime today, int reportResultLimit)
    {
      ReportDesign = reportDesign;
      Configuration = configuration;
      ForceActualCosts = forceActualCosts;
      ReportsConfiguration = reportsConfiguration;
      Today = today;
      FilterGroups = filters;
      SecurityMatrix = securityMatrix;
      // Preview is off by default; setting it afterwards caps every SELECT at 1000 rows,
      // overriding both other limits.
      PreviewMode = false;
      ReportResultLimit = reportResultLimit;

      QueryColumns = new List<QueryColumns>();
      QueryTables = new List<QueryTables>();
      Parameters = new List<dynamic>();
      Paths = new List<string>();

      QueryFilterGroups = new List<List<QueryFilters>>();
      QueryFilters = new List<QueryFilters>();
    }

    public bool PreviewMode { get; set; }

    public ReportDesign ReportDesign { get; private set; }

    public Models.Configuration Configuration { get; private set; }

    public IReportsConfigurationRepository ReportsConfiguration { get; private set; }

    public bool ForceActualCosts { get; private set; }

    public DateTime Today { get; private set; }

    public List<ReportDesignFilterGroup> FilterGroups { get; private set; }

    public SecurityMatrix SecurityMatrix { get; private set; }

    public int ReportResultLimit { get; private set; }

    public List<QueryColumns> QueryColumns { get; set; }

    public List<QueryFilters> QueryFilters { get; set; }

    public List<List<QueryFilters>> QueryFilterGroups { get; set; }

    public List<dynamic> Parameters { get; set; }

    public List<string> Paths { get; set; }

    public bool HasBudgetActuals()
    {
      // Uses a substring test, so any table or column whose path merely contains "BudgetActuals"
      // anywhere counts.
      if (QueryTables.Where(q => q.Path.Contains("BudgetActuals")).FirstOrDefault() != null || QueryColumns.Where(c => c.Path.Contains("BudgetActuals")).FirstOrDefault() != null)
      {
        return true;
      }

      return false;

    }

    public List<QueryTables> QueryTables { get; set; }


    public string Sql()
    {
      var sql = new StringBuilder();

      // Any joined path containing "InvoiceVsCost" raises the non-preview cap to 200000 in place
      // of ReportResultLimit.
      var hasLargeReport = QueryTables.Where(a => a.Path.Contains("InvoiceVsCost")).Count() > 0;

      // Must run before SELECT is written because it emits the WITH clause and its CTEs, which
      // T-SQL requires ahead of the query.
      prepareCustomFields(sql);

      sql.AppendLine("SELECT ");

      if (PreviewMode)
      {
        sql.AppendLine(" TOP 1000 ");
      }
      else if (hasLargeReport)
      {
        sql.AppendLine($" TOP {200000} ");
      }
      else {
        sql.AppendLine($" TOP {ReportResultLimit} ");
      }

      // Every column except the first is prefixed with a comma; placeholder columns emit their
      // Placeholder expression instead of Source, and every alias is bracket-quoted.
      QueryColumns.ForEach(q =>
      {
        if (QueryColumns.IndexOf(q) != 0)
        {
          sql.Append(", ");
        }
        if (q.IsPlaceholder)
        {
          sql.AppendLine(q.Placeholder + @" as " + QuoteAlias(q.As));
        }
        else
        {
          sql.AppendLine(q.Source + @" as " + QuoteAlias(q.As));
        }
      });

      sql.AppendLine("FROM ");

      QueryTables.ForEach(t =>
      {
        sql.AppendLine(t.JoinStatement);
      });

      // The first plain filter is written bare and each later one is wrapped as AND (...).
      sql.AppendLine("WHERE ");


      QueryFilters.ToList().ForEach(f =>
      {
        if (QueryFilters.IndexOf(f) == 0)
        {
          sql.AppendLine(f.FilterStatement + " ");
        }
        else
        {
          sql.AppendLine(" AND (" + f.FilterStatement + ") ");
        }
      });

      // Each group becomes one AND block whose filters are ORed, so a group holding filters A and
      // B yields AND ( A OR B ).
      QueryFilterGroups.ForEach(group =>
      {
        sql.AppendLine("AND (");
        group.ForEach(filter =>
        {
          if (group.IndexOf(filter) != 0)
          {
            sql.AppendLine("  OR ");
          }

          sql.AppendLine("    " + filter.FilterStatement);
        });
        sql.AppendLine(")");
      });

      // Columns flagged IsSorted are ordered by their Sort value ascending and sorted by their
      // Source expression, not their alias; IsDescending picks DESC.
      var sortingColumns = QueryColumns.Where(s => s.IsSorted).OrderBy(s => s.Sort).ToList();
      if (sortingColumns.Count() > 0)
      {
        sql.AppendLine("ORDER BY ");
        sortingColumns.ForEach(s =>
         {
           var order = s.IsDescending ? "DESC" : "ASC";

           if (sortingColumns.IndexOf(s) == 0)
           {
             sql.AppendLine(s.Source + " " + order);
           }
           else
           {
             sql.AppendLine(", " + s.Source + " " + order);
           }
         });
      }

      return sql.ToString();
    }

    private void prepareCustomFields(StringBuilder sql)
    {
      // This dummy CTE opens the WITH clause so every custom-field CTE after it can simply begin
      // with a leading comma.
      sql.AppendLine("WITH sampleTable as (select 1 as [value])");

      if (QueryTables.Where(t => t.Path.Contains("ProjectCustomFields")).FirstOrDefault() != null)
      {
        // The number passed after the parent table is the ParentTypeId the CTE matches in
        // CustomFieldValues; contacts, personnel and staff all read from Contacts and differ only
        // by the extra condition.
        BuildCustomFieldTable(sql, "ProjectCustomFields", "Projects", 1);
      }

      if (QueryTables.Where(t => t.Path.Contains("ContactCustomFields")).FirstOrDefault() != null)
      {
        BuildCustomFieldTable(sql, "ContactCustomFields", "Contacts", 2, "Contacts", "Contacts.IsStaff = 0 and Contacts.ContactTypeId <> 31");
      }

      if (QueryTables.Where(t => t.Path.Contains("PersonnelCustomFields")).FirstOrDefault() != null)
      {
        BuildCustomFieldTable(sql, "PersonnelCustomFields", "Personnel", 3, "Contacts", "Contacts.IsStaff = 0 and Contacts.ContactTypeId = 31");
      }

      if (QueryTables.Where(t => t.Path.Contains("StageCustomFields")).FirstOrDefault() != null)
      {
        BuildCustomFieldTable(sql, "StageCustomFields", "Stages", 4);
      }

      if (QueryTables.Where(t => t.Path.Contains("StaffCustomFields")).FirstOrDefault() != null)
      {
        BuildCustomFieldTable(sql, "StaffCustomFields", "Staff", 6, "Contacts", "Contacts.IsStaff = 1");
      }

      QueryTables.Where(q => q.Path.Contains("CustomValues_")).ToList().ForEach(customValueTable =>
      {
        // The field id is the text after the last underscore, so a path ending
        // "ProjectsCustomValues_42" gives 42; long.Parse throws if that text is not numeric.
        var customFieldId = long.Parse(customValueTable.Path.Split('_').Last());
        // These are independent substring checks, and each match rebuilds the CTE name from the
        // parsed id.
        if (customValueTable.Path.Contains("ProjectsCustomValues_"))
        {
          BuildCustomValuesTable(sql, $"ProjectsCustomValues_{customFieldId}", "Projects", 1, customFieldId);
        }

        if (customValueTable.Path.Contains("StagesCustomValues_"))
        {
          BuildCustomValuesTable(sql, $"StagesCustomValues_{customFieldId}", "Stages", 4, customFieldId);
        }

        if (customValueTable.Path.Contains("ContactsCustomValues_"))
        {
          BuildCustomValuesTable(sql, $"ContactsCustomValues_{customFieldId}", "Contacts", 2, customFieldId);
        }

        if (customValueTable.Path.Contains("PersonnelCustomValues_"))
        {
          BuildCustomValuesTable(sql, $"PersonnelCustomValues_{customFieldId}", "Contacts", 3, customFieldId);
        }

        if (customValueTable.Path.Contains("StaffCustomValues_"))
        {
          BuildCustomValuesTable(sql, $"StaffCustomValues_{customFieldId}", "Contacts", 6, customFieldId);
        }
      });
    }

    /// <summary>
    /// Only the first column for each alias is kept. A "SAME AS TOTALS" merge function is replaced,
    /// on the column object itself, by the Totals of the design column whose Column equals the
    /// alias, or by "NONE" when no such design column exists.
    /// </summary>
    public Dictionary<string, string> QueryColumnMergeFunction(ReportDesign design)
    {
      Dictionary<string, string> queryColumns = new Dictionary<string, string>();

      QueryColumns.ForEach(c =>
      {
        if (!queryColumns.ContainsKey(c.As))
        {
          if (c.MergeFunction == "SAME AS TOTALS")
          {
            var designColumn = design.Columns.FirstOrDefault(column => column.Column == c.As);
            c.MergeFunction = designColumn != null ? designColumn.Totals : "NONE";
          }
          queryColumns.Add(c.As, c.MergeFunction);
        }
      });

      return queryColumns;
    }

    public string UnionSql()
    {
      // With fewer than two groups the plain query is returned, so ReportResultLimit and the
      // InvoiceVsCost cap apply only there; union branches use a fixed 40000.
      if (UnionPaths().Count < 2)
      {
        return Sql();
      }

      var sql = new StringBuilder();

      prepareCustomFields(sql);

      sql.AppendLine("SELECT ");

      if (PreviewMode)
      {
        sql.AppendLine(" TOP 1000 ");
      }
      else
      {
        sql.AppendLine($" TOP {40000} ");
      }

      QueryColumns.ForEach(q =>
      {
        if (QueryColumns.IndexOf(q) != 0)
        {
          sql.Append(", ");
        }
        if (q.IsPlaceholder)
        {
          sql.AppendLine(q.Placeholder + @" as " + QuoteAlias(q.As));
        }
        else
        {
          sql.AppendLine(q.Source + @" as " + QuoteAlias(q.As));
        }
      });

      sql.AppendLine("FROM ");

      QueryTables.ForEach(t =>
      {
        sql.AppendLine(t.JoinStatement);
      });

      sql.AppendLine("WHERE ");
      // This base select returns no rows; it fixes the column list and aliases for the UNION
      // branches that follow. UNION, not UNION ALL, also drops duplicate rows across branches.
      sql.AppendLine(" (1 = 0) ");

      UnionPaths().ForEach(unionPath =>
      {
        sql.AppendLine("UNION ");

        sql.AppendLine("SELECT ");

        if (PreviewMode)
        {
          sql.AppendLine(" TOP 1000 ");
        }
        else
        {
          sql.AppendLine($" TOP {40000} ");
        }

        QueryColumns.ForEach(q =>
        {
          if (QueryColumns.IndexOf(q) != 0)
          {
            sql.Append(", ");
          }
          // Placeholder columns stay placeholders in every branch.
          if (q.IsPlaceholder)
          {
            sql.AppendLine(q.Placeholder + @" as " + QuoteAlias(q.As));
          }
          else if(q.IsDecimal && q.Path == unionPath.Path)
          {
            sql.AppendLine(q.Source + @" as " + QuoteAlias(q.As));
          }
          else if (!q.IsDecimal && unionPath.Paths.Contains(q.Path))
          {
            sql.AppendLine(q.Source + @" as " + QuoteAlias(q.As));
          }
          else
          {
            sql.AppendLine(q.Placeholder + @" as " + QuoteAlias(q.As));
          }
        });

        sql.AppendLine("FROM ");

        QueryTables.ForEach(t =>
        {
          // Only tables whose path belongs to this branch are joined.
          if (unionPath.Paths.Contains(t.Path))
          {
            sql.AppendLine(t.JoinStatement);
          }
        });

        sql.AppendLine("WHERE ");

        // Plain filters are repeated unchanged in every branch, whatever their path.
        QueryFilters.ToList().ForEach(f =>
        {
          if (QueryFilters.IndexOf(f) == 0)
          {
            sql.AppendLine(f.FilterStatement + " ");
          }
          else
          {
            sql.AppendLine(" AND (" + f.FilterStatement + ") ");
          }
        });

        // A filter group is added to a branch only when at least one of its filters has a path in
        // that branch.
        QueryFilterGroups.Where(group =>
        {
           return (group.Where(f =>
           {
             return unionPath.Paths.Contains(f.Path);
           }).FirstOrDefault() != null);
        }).ToList().ForEach(group =>
        {
          sql.AppendLine("AND (");
          group.ForEach(filter =>
          {
            if (group.IndexOf(filter) != 0)
            {
              sql.AppendLine("  OR ");
            }

            sql.AppendLine("    " + filter.FilterStatement);
          });
          sql.AppendLine(")");
        });
      });



      // The ORDER BY follows the last branch and so applies to the combined union result.
      var sortingColumns = QueryColumns.Where(s => s.IsSorted).OrderBy(s => s.Sort).ToList();
      if (sortingColumns.Count() > 0)
      {
        sql.AppendLine("ORDER BY ");
        sortingColumns.ForEach(s =>
        {
          var order = s.IsDescending ? "DESC" : "ASC";

          if (sortingColumns.IndexOf(s) == 0)
          {
            sql.AppendLine(s.Source + " " + order);
          }
          else
          {
            sql.AppendLine(", " + s.Source + " " + order);
          }
        });
      }

      return sql.ToString();
    }

    /// <summary>
    /// Groups the report's paths into union branches. Paths are visited in string order, so a path
    /// is seen before longer paths that start with it; each path either extends an open group or
    /// starts a new one.
    /// </summary>
    public List<ReportPaths> UnionPaths()
    {
      var pathUnions = new List<ReportPaths>();

      Paths.OrderBy(p => p.ToString()).ToList().ForEach(path =>
      {
        // Marks whether any decimal column sits on exactly this path.
        var hasDecimal = QueryColumns.Where(q => q.Path == path && q.IsDecimal).FirstOrDefault() != null;

        // A plain string prefix test against the group's current Path; a group that already holds
        // a decimal column is closed to further paths.
        var unionPath = pathUnions.Where(u => path.StartsWith(u.Path) && !u.HasDecimal).FirstOrDefault();

        if (unionPath == null)
        {
          unionPath = new ReportPaths() { Path = path, Paths = new List<string>(), HasDecimal = hasDecimal};

          string pathRange = "";
          // Splits the path on dots and feeds the segments one by one through AddToCSVList,
          // turning commas into dots and removing spaces, and adds each running value to the
          // group's path list.
          path.Split('.').ToList().ForEach(table =>
          {
            pathRange = pathRange.AddToCSVList(table).Replace(",", ".").Replace(" ", "");
            unionPath.Paths.Add(pathRange);
          });
          pathUnions.Add(unionPath);
        }
        else
        {

          // Extending a group moves its Path to this deeper path, so later prefix tests run
          // against it, and takes this path's decimal flag, which closes the group if set.
          unionPath.Paths.Add(path);
          unionPath.Path = path;
          unionPath.HasDecimal = hasDecimal;
        }
      });
      return pathUnions;
    }

    /// <summary>
    /// Wraps the alias in square brackets and doubles any closing bracket, so "Cost]Net" becomes
    /// "[Cost]]Net]"; a null alias yields "[]".
    /// </summary>
    private static string QuoteAlias(string alias)
    {
      return "[" + (alias ?? string.Empty).Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Writes nothing when the reports configuration has no table of that name for this
    /// organisation. Otherwise it emits one CTE with the parent Id and one column per configured
    /// field that has no PrepareValue, named from parentTable and the field id, e.g.
    /// [StaffField_12].
    /// </summary>
    private void BuildCustomFieldTable(StringBuilder sql, string tableName, string parentTable, int parentType, string parentAliasedTable = "", string parentWhere = "")
    {
      var reportTable = ReportsConfiguration.Find(Configuration.Id, tableName);
      if (reportTable == null)
      {
        return;
      }

      if (string.IsNullOrEmpty(parentAliasedTable))
      {
        parentAliasedTable = parentTable;
      }

      sql.AppendLine(", " + tableName + " as (select " + parentAliasedTable + ".Id");

      reportTable.Columns.Where(c => c.PrepareValue == null).ToList().ForEach(column =>
      {
        // NUMBER fields read NumericValue, DATE fields read DateValue, and every other filter type
        // reads the text Value.
        switch (column.FilterType)
        {
          case "NUMBER":
            {
              sql.AppendLine($"   ,[{parentTable}Field_{column.CustomFieldId}].NumericValue as [{parentTable}Field_{column.CustomFieldId}]");
              break;
            }
          case "DATE":
            {
              sql.AppendLine($"   ,[{parentTable}Field_{column.CustomFieldId}].DateValue as [{parentTable}Field_{column.CustomFieldId}]");
              break;
            }
          default:
            {
              sql.AppendLine($"   ,[{parentTable}Field_{column.CustomFieldId}].Value as [{parentTable}Field_{column.CustomFieldId}]");
              break;
            }
        }

      });
      sql.AppendLine("FROM [" + parentAliasedTable + "]");
      reportTable.Columns.Where(c => c.PrepareValue == null).ToList().ForEach(column =>
      {
        // Each field is left-joined on parent id, parent type and field id, so parents without a
        // stored value still appear with NULL.
        sql.AppendLine($"   left outer JOIN CustomFieldValues [{parentTable}Field_{column.CustomFieldId}] on {parentAliasedTable}.Id = [{parentTable}Field_{column.CustomFieldId}].ParentId and [{parentTable}Field_{column.CustomFieldId}].ParentTypeId = {parentType} and [{parentTable}Field_{column.CustomFieldId}].CustomFieldId = {column.CustomFieldId}");
      });

      // Limits rows to the current organisation; the optional parentWhere then narrows the
      // Contacts rows, e.g. to staff only.
      sql.AppendLine($"Where {parentAliasedTable}.OrganisationId = {Configuration.Id}");

      if (!string.IsNullOrEmpty(parentWhere))
      {
        sql.AppendLine("  AND " + parentWhere + " ");
      }

      // The closing parenthesis has no newline; the next CTE or the SELECT continues on the same
      // line, separated by the parenthesis.
      sql.Append(")");
    }

    /// <summary>
    /// Emits a CTE with one row per selected option of one custom field, limited to fields of
    /// DataTypeId 1 or 5 and to this organisation. Inner joins leave out parents with no selection,
    /// and a parent with several selections gets several rows.
    /// </summary>
    private void BuildCustomValuesTable(StringBuilder sql, string tableName, string parentTable, int parentType, long customFieldId)
    {
      sql.AppendLine($@", {tableName} as (Select
	{parentTable}.Id
	, CustomFieldValues.CustomFieldId
	, CustomFieldOptions.Id as [OptionId]
	, CustomFieldOptions.Name as [Value]
FROM
	{parentTable}
	INNER JOIN CustomFieldValues ON {parentTable}.id = CustomFieldValues.ParentId and CustomFieldValues.ParentTypeId = {parentType}
	INNER JOIN CustomFields on CustomFieldValues.CustomFieldId = CustomFields.Id AND CustomFields.DataTypeId in ( 1, 5)
	INNER JOIN CustomFieldValueSelections ON CustomFieldValueSelections.CustomFieldValueId = CustomFieldValues.Id
	INNER JOIN CustomFieldOptions on CustomFieldOptions.Id = CustomFieldValueSelections.CustomFieldOptionId
WHERE
	{parentTable}.OrganisationId = {Configuration.Id}
	AND CustomFields.id = {customFieldId}
)");
    }
  }

  /// <summary>
  /// One output column. Source is its real SQL expression and Placeholder is written where the
  /// column is a placeholder or outside the current union branch. IsDecimal and Path drive union
  /// grouping, Sort gives ORDER BY position, and MergeFunction is read by QueryColumnMergeFunction.
  /// </summary>
  public class QueryColumns
  {
    public string TableAndColumn { get; set; }

    public string Table { get; set; }

    public string Column { get; set; }

    public string Placeholder { get; set; }

    public bool IsPlaceholder { get; set; }

    public string Path { get; set; }

    public string Source { get; set; }

    public bool IsDecimal { get; set; }

    public string As { get; set; }

    public long Sort { get; set; }

    public bool IsDescending { get; set; }
    public bool IsSelected { get; set; }
    public bool IsSorted { get; set; }
    public bool IsFiltered { get; set; }

    public string MergeFunction { get; set; }

  }

  /// <summary>
  /// Path is matched by substring for custom-field and size checks and used for union grouping;
  /// JoinStatement is written verbatim after FROM in list order, so the first entry supplies the
  /// base table.
  /// </summary>
  public class QueryTables
  {
    public string Path { get; set; }

    public string JoinStatement { get; set; }
  }

  /// <summary>
  /// FilterStatement is inserted verbatim into the WHERE clause; Path decides whether an OR-group
  /// applies to a union branch.
  /// </summary>
  public class QueryFilters
  {
    public string Path { get; set; }

    public string FilterStatement { get; set; }
  }

}
