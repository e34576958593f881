/*
 * Bundles what a contact spreadsheet export needs: list criteria, job queue entry id, requesting
 * staff id and output file name.
 */
namespace Bralario.Models.Api.v3.Contacts
{
    public class ContactExcelExportData
    {
        public ContactListCriteria ProjectContactsCriteria { get; set; }
        public long UserJobQueueId { get; set; }
        public long StaffId { get; set; }
        public string FileName { get; set; }
    }
}
