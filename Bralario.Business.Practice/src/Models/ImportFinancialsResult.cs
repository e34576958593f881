/*
 * Reports a financials import with its job id, imported and skipped counts, failed rows, tag and
 * result file name; the failed list starts empty.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class ImportFinancialsResult
    {
        public ImportFinancialsResult()
        {
            FailedRecords = new List<ImportFinancialsRow>();
        }

        public string JobId { get; set; }

        public int ImportedCount { get; set; }

        public int SkippedCount { get; set; }

        public List<ImportFinancialsRow> FailedRecords { get; set; }

        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }
}
