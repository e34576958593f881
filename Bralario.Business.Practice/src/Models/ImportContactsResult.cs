/*
 * Reports a contact import: how many rows were imported, which rows failed, a tag and a result
 * file name.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class ImportContactsResult
    {
        public ImportContactsResult()
        {
            FailedRecords = new List<ImportContactRow>();
        }

        public int ImportedCount { get; set; }
        
        public List<ImportContactRow> FailedRecords { get; set; }
        
        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }
}
