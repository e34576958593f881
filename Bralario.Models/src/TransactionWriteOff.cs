/*
 * Converts a bulk write-off request, with its transaction ids and a date as text, into write-off
 * details with a real date. GetTransactionWriteOffDetails returns null when no reason code is
 * given; otherwise it copies the reason and parses the date.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class TransactionWriteOffDetails
    {
        public long ReasonCode { get; set; }
        public string ReasonMessage { get; set; }
        public DateTime WriteOffDate { get; set; }
    }

    public class TransactionBulkWriteOffJson
    {
        public List<Int64> TransactionIds { get; set; }
        public Int64? ReasonCode { get; set; }
        public string ReasonMessage { get; set; }
        public string WriteOffDate { get; set; }

        /// <summary>
        /// With ReasonCode set, copies it and the message; a null or empty WriteOffDate becomes
        /// DateTime.Now, otherwise Convert.ToDateTime parses it with the current culture and throws
        /// FormatException if it cannot.
        /// </summary>
        public TransactionWriteOffDetails GetTransactionWriteOffDetails()
        {
            if (this.ReasonCode.HasValue)
            {
                return new TransactionWriteOffDetails()
                {
                    ReasonCode = this.ReasonCode.Value,
                    ReasonMessage = this.ReasonMessage,
                    WriteOffDate = String.IsNullOrEmpty(this.WriteOffDate) ? DateTime.Now : Convert.ToDateTime(this.WriteOffDate)
                };
            }
            else
            {
                return null;
            }
        }
    }
}
