namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of a transaction that the charge calculator reads and rewrites when units, value
    /// or total change: the unit value from the rate variation (times the overtime factor for
    /// hours), the total, and the work-in-progress, invoice and revenue figures that follow from
    /// them. The underscored members read through to the related rate, variation, overtime, stage
    /// and project.
    /// </summary>
    public interface ITransactionCharge
    {
        int TransactionTypeId { get; }
        long StatusId { get; }
        decimal Units { get; }
        decimal Cost { get; }
        decimal Markup { get; set; }
        decimal RateValue { get; set; }
        decimal Value { get; set; }
        decimal ValueTotal { get; set; }
        decimal WipValue { get; set; }
        decimal WipValueTotal { get; set; }
        decimal PotentialValue { get; set; }
        decimal PotentialValueTotal { get; set; }

        string DraftInvoiceNumber { get; set; }
        decimal DraftInvoiceUnits { get; set; }
        decimal DraftInvoiceValue { get; set; }
        decimal DraftInvoiceValueTotal { get; set; }
        decimal DraftInvoiceOriginalValue { get; set; }
        decimal DraftInvoiceOriginalValueTotal { get; set; }
        decimal DraftInvoiceMarkup { get; set; }
        decimal DraftInvoiceTotalExTax { get; set; }

        string InvoiceNumber { get; set; }
        decimal InvoiceUnits { get; set; }
        decimal InvoiceValue { get; set; }
        decimal InvoiceValueTotal { get; set; }
        decimal InvoiceOriginalValue { get; set; }
        decimal InvoiceOriginalValueTotal { get; set; }
        decimal InvoiceMarkup { get; set; }
        decimal InvoiceTotalExTax { get; set; }

        decimal NetInvoiceExTax { get; set; }
        decimal NetInvoiceTotalExTax { get; set; }
        decimal RevenueExTax { get; set; }
        decimal RevenueTotalExTax { get; set; }
        decimal RevenueMarkupExTax { get; set; }

        long Rate_TypeId { get; }
        decimal RateVariation_Value { get; }
        decimal RateVariation_Markup { get; }
        decimal Overtime_RateFactor { get; }
        long Stage_FeeTypeId { get; }
        bool Project_IsOfficeProject { get; }
    }
}
