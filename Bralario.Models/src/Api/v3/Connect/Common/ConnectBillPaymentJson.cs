/*
 * Carries one payment made against a bill, identified by BillId and BillNumber, with its date held
 * three ways and a list of error messages. The constructor creates an empty Errors list, so
 * HasErrors reads false until a message is added.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectBillPaymentJson
    {
        #region Constructors
        public ConnectBillPaymentJson()
        {
            Errors = new List<string>();
        }
        #endregion Constructors

        #region Properties

        public long Id { get; set; }

        public string ExternalId { get; set; }

        public long BillId { get; set; }

        public string BillNumber { get; set; }

        /// <summary>
        /// Null when no date is set. DateAsInt and DateDisplay are separate values and are not
        /// derived from this one here.
        /// </summary>
        public DateTime? Date { get; set; }

        public int DateAsInt { get; set; }

        public string DateDisplay { get; set; }

        public decimal Amount { get; set; }

        public string AmountDisplay { get; set; }

        public string ContactName { get; set; }

        public string Reference { get; set; }

        public List<string> Errors { get; set; }

        public bool Selected { get; set; }

        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }
        #endregion Properties
    }
}
