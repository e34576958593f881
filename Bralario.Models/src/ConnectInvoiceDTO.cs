/*
 * Transfer objects describing one invoice as a tree: the invoice carries totals and dates, a
 * project with its manager contact, a payment term, a billing contact, an attention contact, an
 * address, an optional parent invoice and a list of stages, each stage with its own stage and tax
 * rule objects. They hold data only and compute nothing.
 */
using System;
using Bralario.Models.Common;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ConnectInvoiceDTO
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so an invoice may carry no office.
        /// </summary>
        public long? OfficeId { get; set; }
        /// <summary>
        /// The three totals are set independently; nothing here keeps TotalIncTax equal to
        /// TotalExTax plus TotalTax.
        /// </summary>
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }
        public string InvoiceType { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public string Text { get; set; }

        public IList<ConnectInvoiceStageDTO> InvoiceStages;
        public long NumberingId { get; set; }
        public ConnectProjectDTO Project { get; set; }
        public ConnectInvoiceTermDTO InvoiceTerm { get; set; }
        public ConnectContactDTO Contact { get; set; }
        public AddressDTO Address { get; set; }
        public ConnectContactDTO Attention { get; set; }
        public ConnectParentInvoiceDTO ParentInvoice { get; set; }
    }

    public class ConnectProjectDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string ReferenceName { get; set; }
        public long NumberingId { get; set; }
        public ConnectContactDTO ManagerContact { get; set; }
    }

    public class ConnectInvoiceStageDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long Sort { get; set; }
        public decimal AmountIncTax { get; set; }
        public decimal AmountTax { get; set; }
        /// <summary>
        /// Each stage carries both an Amount pair and a Total pair for inc-tax and tax; none is
        /// derived from another here.
        /// </summary>
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }        
        public long? DisciplineId { get; set; }
        public long? CostCentreId { get; set; }
        /// <summary>
        /// Held beside the TaxRule object below; the two are not kept in step by this class.
        /// </summary>
        public long TaxRuleId { get; set; }
        public ConnectStageDTO Stage{ get; set; }
        public ConnectTaxRuleDTO TaxRule { get; set; }
    }

    public class ConnectInvoiceTermDTO
    {
        public long Id { get; set; }
        public string Description { get; set; }
    }

    public class ConnectParentInvoiceDTO
    {
        public long Id { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime Date { get; set; }
    }
}
