/*
 * Stores a saved report design as JSON in Layout for an organisation and report, with audit
 * fields; Design converts between that JSON and a ReportDesign.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ReportLayout : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is second in IX_ReportLayout_1 after OrganisationId; IX_ReportLayout_2 orders
        /// OrganisationId, then ReportId.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_ReportLayout_1", 2)]
        public long Id { get; set; }

        [Index("IX_ReportLayout_2", 1)]
        [Index("IX_ReportLayout_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ReportLayout_2", 2)]
        public long ReportId { get; set; }

        public virtual Report Report { get; set; }

        [NotMapped]
        public ReportDesign Design
        {
            // Parses Layout on every read. An empty Layout or any parse exception gives a new
            // empty ReportDesign, and changes to the returned object reach Layout only when it is
            // assigned back through the setter.
            get
            {
                if(!string.IsNullOrEmpty(Layout))
                {
                    try
                    {
                        return Layout.FromJson<ReportDesign>();
                    }
                    catch{
                    }
                }

                return new ReportDesign();
            }
            set
            {
                Layout = value.ToJson();
            }
        }
        public string Layout { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }


}
