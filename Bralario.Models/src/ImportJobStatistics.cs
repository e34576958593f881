/*
 * Record counts for one import job plus two derived counts.
 */
namespace Bralario.Models
{
    public class ImportJobStatistics
    {
        public string JobId { get; set; }

        public int TotalNumberOfRecords { get; set; }

        public int SkippedRecordCount { get; set; }

        public int ErrorRecordCount { get; set; }

        /// <summary>
        /// Both subtract errors: total 100, skipped 10, errors 4 gives 6 and 96.
        /// </summary>
        public int SkippedSuccessRecordCount { get { return SkippedRecordCount - ErrorRecordCount; } }

        public int SuccessRecordCount { get { return TotalNumberOfRecords - ErrorRecordCount; } }
    }
}
