/*
 * Reports a project import with counts, failed rows, tag and result file name.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class ImportProjectsResult
    {
        public ImportProjectsResult()
        {
            FailedRecords = new List<ImportProjectRow>();
        }

        public int ImportedCount { get; set; }

        public int SkippedCount { get; set; }

        public List<ImportProjectRow> FailedRecords { get; set; }

        public string Tag { get; set; }

        public string ResultFileName { get; set; }

        /// <summary>
        /// The constructor does not set this, so the nested contact result is null until assigned.
        /// </summary>
        public ImportProjectContactsResult ImportContactsResult { get; set; }
    }
}
