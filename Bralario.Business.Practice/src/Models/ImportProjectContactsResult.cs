/*
 * Reports a project contact import with its imported count, result file name and failed rows; the
 * failed rows start as an empty list.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class ImportProjectContactsResult
    {
        public ImportProjectContactsResult()
        {
            FailedRecords = new List<ImportProjectContactRow>();
        }

        public int ImportedCount { get; set; }
        
        public string ResultFileName { get; set; }

        public List<ImportProjectContactRow> FailedRecords { get; set; }
    }
}
