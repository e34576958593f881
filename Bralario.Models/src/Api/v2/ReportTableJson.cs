/*
 * Describes a table in the report designer tree: its name, alias and display text, whether it is
 * loaded, its columns, and nested tables of the same shape. Both lists start empty.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class ReportTableJson
    {
        public ReportTableJson()
        {
            SubTables = new List<ReportTableJson>();
            Columns = new List<ReportColumnJson>();
        }

        public bool IsLoaded { get; set; }
        public string Table { get; set; }

        public string Alias { get; set; }
        public string Display { get; set; }

        public List<ReportTableJson> SubTables { get; set; }

        public List<ReportColumnJson> Columns { get; set; }
    }
}
