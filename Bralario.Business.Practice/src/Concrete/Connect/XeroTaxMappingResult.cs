namespace Bralario.Business.Practice.Concrete.Connect
{
    /// <summary>
    /// Outcome of mapping a Synergy tax rule to a Xero tax rate: on success the Xero tax type and
    /// the rate's name, otherwise the message to record on the line's validation errors.
    /// </summary>
    public class XeroTaxMappingResult
    {
        public bool Success { get; set; }
        public string ValidationMessage { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
    }
}
