/*
 * Forecast amount for one project stage on one date, split into internal, expenses and external
 * parts. It also holds net invoice figures excluding tax, an active flag and audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class Forecast : BasePracticeModelWithOrganisationId
    {
        public Forecast()
        {
        }

        /// <summary>
        /// IX_Forecast_1 is one composite index whose columns are ordered OrganisationId,
        /// ProjectId, Id, following the numbers given in each Index attribute. Queries filtering by
        /// organisation and then by project can use it.
        /// </summary>
        [Index("IX_Forecast_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_Forecast_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_Forecast_1", 2)]
        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        public long StageId { get; set; }

        public virtual Stage Stage { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public decimal Amount { get; set; }

        public DateTime Date { get; set; }

        public decimal InternalAmount { get; set; }

        public decimal ExpensesAmount { get; set; }

        public decimal ExternalAmount { get; set; }

        public decimal InternalNetInvoiceAmountExTax { get; set; }

        public decimal ExternalNetInvoiceAmountExTax { get; set; }

        public decimal ExpensesNetInvoiceAmountExTax { get; set; }

        public decimal GrossNetInvoiceAmountExTax { get; set; }
    }    
}
