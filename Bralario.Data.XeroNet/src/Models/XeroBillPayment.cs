/*
 * Holds one bill payment with its bill reference fields, date and amount, plus the individual Xero
 * payments that make it up. The constructor starts Payments as an empty list so callers can add to
 * it directly.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroBillPayment 
        : XeroCommon
    {
        public XeroBillPayment()
        {
            Payments = new List<XeroPayment>();
        }

        public long SynergyBillId { get; set; }
        public string SynergyBillNumber { get; set; }
        public string SynergyContactName { get; set; }
        public DateTime PaymentDate { get; set; }
        public string Reference { get; set; }
        public decimal Amount { get; set; }
        public List<XeroPayment> Payments { get; set; }
    }
}
