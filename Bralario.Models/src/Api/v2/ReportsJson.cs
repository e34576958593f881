/*
 * Wraps the report list together with a category list; Items starts empty, while MasterCategories
 * stays null until assigned.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class ReportsJson
    {
        public ReportsJson()
        {
            Items = new List<ReportListJson>();
        }

        public List<ReportListJson> Items { get; set; }

        public List<string> MasterCategories { get; set; }
    }
}
