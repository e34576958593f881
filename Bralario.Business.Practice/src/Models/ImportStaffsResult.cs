/*
 * Reports a staff import with imported and skipped counts, failed rows, tag and result file name;
 * FailedRecords starts as an empty list.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class ImportStaffsResult
    {
        public ImportStaffsResult()
        {
            FailedRecords = new List<ImportStaffRow>();
        }

        public int ImportedCount { get; set; }

        public int SkippedCount { get; set; }

        public List<ImportStaffRow> FailedRecords { get; set; }

        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }
}
