using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Base of one spreadsheet row of an import job. The rows of a job are stored together as JSON
    /// while the job is reviewed: Id numbers the row within the job (new rows made while parsing
    /// get negative ids), ParentId links a child row to its parent row, and once imported
    /// DatabaseId holds the id of the record the row created or matched.
    /// </summary>
    public abstract class ImportRow
    {
        protected ImportRow()
        {
            Errors = new List<string>();
        }

        public long Id { get; set; }
        public long? ParentId { get; set; }
        public long DatabaseId { get; set; }
        public string ImportJobId { get; set; }
        public string ImportJobTag { get; set; }

        /// <summary>
        /// The sheet's own "Skip" or "Import" choice for the row, as typed.
        /// </summary>
        [ExcelColumn("ImportContactColumn_SkipOrImport")]
        public string SkipOrImport { get; set; }

        public bool Skipped { get; set; }

        /// <summary>
        /// Validation messages for the row; a row with any message is not imported.
        /// </summary>
        public List<string> Errors { get; set; }

        public bool HasError
        {
            get { return Errors != null && Errors.Count > 0; }
        }

        /// <summary>
        /// Set when importing the row failed after it had passed validation.
        /// </summary>
        public bool HasImportError { get; set; }
    }
}
