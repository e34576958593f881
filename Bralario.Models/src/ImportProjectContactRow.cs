/*
 * Holds one spreadsheet row linking a project, a contact and a personnel entry with an optional
 * role. The three names are marked Required, and the flag cells are kept as text beside bool
 * properties that have no column key.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ImportProjectContactRow : ImportRow
    {
        [Required]
        [ExcelColumn("ImportProjectContactColumn_ProjectName")]
        public string ProjectName { get; set; }
        public long ProjectId { get; set; }
        [Required]
        [ExcelColumn("ImportProjectContactColumn_ContactName")]
        public string ContactName { get; set; }
        public long ContactId { get; set; }
        /// <summary>
        /// Contact type ids for the contact and for the personnel entry are held separately, and
        /// neither is read from a column.
        /// </summary>
        public long ContactTypeId { get; set; }
        [Required]
        [ExcelColumn("ImportProjectContactColumn_PersonnelName")]
        public string PersonnelName { get; set; }
        public long PersonnelId { get; set; }
        public long PersonnelContactTypeId { get; set; }
        [ExcelColumn("ImportProjectContactColumn_Role")]
        public string Role { get; set; }
        public long RoleId { get; set; }
        public long ProjectTypeId { get; set; }
        [ExcelColumn("ImportProjectContactColumn_PrimaryContact")]
        public string PrimaryContact { get; set; }
        [ExcelColumn("ImportProjectContactColumn_InvoiceContact")]
        public string InvoiceContact { get; set; }
        [ExcelColumn("ImportProjectContactColumn_CareOfInvoiceContact")]
        public string CareOfInvoiceContact { get; set; }
        /// <summary>
        /// These default to false until set; the text cells above remain as they were read.
        /// </summary>
        public bool IsPrimaryContact { get; set; }
        public bool IsInvoiceContact { get; set; }
        public bool IsCareOfInvoiceContact { get; set; }
    }
}
