using System;

namespace Bralario.Data.eWay.Entities
{
    /// <summary>
    /// A charge against a stored card. Amount is in dollars; the gateway's outcome comes back in
    /// WasSuccessful, Error and PaymentID (its transaction number).
    /// </summary>
    public class Payment
    {
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public string InvoiceNumber { get; set; }
        public string Comments { get; set; }
        public bool WasSuccessful { get; set; }
        public string Error { get; set; }
        public string PaymentID { get; set; }
    }
}
