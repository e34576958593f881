/*
 * Holds one spreadsheet row describing a project, with DataAnnotations rules on several text
 * cells. Name and ExternalName are capped at 150 characters and ClientReferenceNumber at 100
 * through both StringLength and MaxLength, with StringLength and Required messages drawn from the
 * Strings resources. Office has only a MaxLength of 50. Properties without an ExcelColumn key hold
 * ids, parsed dates, flags, an Address and a currency id kept beside the cells.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;

namespace Bralario.Models
{
    public class ImportProjectRow : ImportRow
    {
        public long ActualId { get; set; }
        [ExcelColumn("ImportProjectColumn_ProjectNumber")]
        public string ProjectNumber { get; set; }
        [ExcelColumn("ImportProjectColumn_Prefix")]
        public string Prefix { get; set; }
        [ExcelColumn("ImportProjectColumn_Suffix")]
        public string Suffix { get; set; }
        /// <summary>
        /// Number and NumberingId have no column key, unlike ProjectNumber, Prefix and Suffix,
        /// which come from cells.
        /// </summary>
        public string Number { get; set; }
        public long NumberingId { get; set; }
        [ExcelColumn("ImportProjectColumn_Name")]
        [StringLength(150, ErrorMessageResourceType = typeof(Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(150)]
        [Required(ErrorMessageResourceType = typeof(Strings), ErrorMessageResourceName = "ProjectNameCannotBeBlankInExcel")]
        public string Name { get; set; }
        [ExcelColumn("ImportProjectColumn_ExternalName")]
        [StringLength(150, ErrorMessageResourceType = typeof(Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(150)]
        public string ExternalName { get; set; }
        [ExcelColumn("ImportProjectColumn_Office")]
        [MaxLength(50)]
        public string Office { get; set; }
        /// <summary>
        /// Nullable, unlike the other ids, so an absent office can be held as null rather than
        /// zero.
        /// </summary>
        public long? OfficeId { get; set; }
        [ExcelColumn("ImportProjectColumn_Status")]
        public string Status { get; set; }
        public long StatusId { get; set; }
        public long StatusTypeId { get; set; }
        public long ProjectTypeId { get; set; }
        [ExcelColumn("ImportProjectColumn_ProjectType")]
        public string ProjectType { get; set; }
        [ExcelColumn("ImportProjectColumn_RateGroup")]
        public string RateGroup { get; set; }
        public long RateGroupId { get; set; }
        [ExcelColumn("ImportProjectColumn_ScopeOfWork")]
        public string Scope { get; set; }
        [ExcelColumn("ImportProjectColumn_Billable")]
        public string Billable { get; set; }
        public bool IsOffice { get; set; }
        [ExcelColumn("ImportProjectColumn_ProjectManager")]
        public string ProjectManager { get; set; }
        public long ProjectManagerContactId { get; set; }
        [ExcelColumn("ImportProjectColumn_ClientReferenceNumber")]
        [StringLength(100, ErrorMessageResourceType = typeof(Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(100)]
        public string ClientReferenceNumber { get; set; }
        [ExcelColumn("ImportProjectColumn_StartDate")]
        public string StartDate { get; set; }
        /// <summary>
        /// Null when no date was parsed; StartDate still holds the cell text.
        /// </summary>
        public DateTime? ParsedStartDate { get; set; }
        [ExcelColumn("ImportProjectColumn_EndDate")]
        public string EndDate { get; set; }
        public DateTime? ParsedEndDate { get; set; }
        [ExcelColumn("ImportProjectColumn_Tags")]
        public string Tags { get; set; }
        public Address Address { get; set; }
        public long CurrencyId { get; set; }
    }
}
