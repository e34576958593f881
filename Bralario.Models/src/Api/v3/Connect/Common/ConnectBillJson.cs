/*
 * Holds one bill passed through the accounting connection, with its header fields, a contact, line
 * items and validation messages. The constructor fills Errors and Lines with empty lists and both
 * tracking category names with empty strings. A new object therefore reports HasErrors as false
 * and can have its lines enumerated without null checks.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectBillJson
    {
        #region Constructors
        public ConnectBillJson()
        {
            Errors = new List<string>();
            Lines = new List<ConnectBillLineJson>();
            TrackingCategory1Name = string.Empty;
            TrackingCategory2Name = string.Empty;
        }
        #endregion Constructors

        #region Properties
        public long Id { get; set; }

        public string ExternalId { get; set; }

        public string InvoiceNumber { get; set; }

        public string InvoiceDate { get; set; }

        /// <summary>
        /// Integer form of the invoice date, stored beside the string form. Nothing in this class
        /// keeps the two in step.
        /// </summary>
        public int InvoiceDateAsInt { get; set; }

        public long ProjectId { get; set; }

        public string ProjectNumber { get; set; }

        public string ProjectName { get; set; }

        public ConnectContactJson Contact { get; set; }

        public string TotalIncTaxDisplay { get; set; }

        public decimal TotalIncTax { get; set; }

        public List<string> Errors { get; set; }

        public bool Selected { get; set; }

        public List<ConnectBillLineJson> Lines { get; set; }

        public string TrackingCategory1Name { get; set; }

        public string TrackingCategory2Name { get; set; }

        public string CostCentreName { get; set; }

        public string DisciplineName { get; set; }

        /// <summary>
        /// True once Errors holds at least one message. It throws if Errors has been replaced with
        /// null.
        /// </summary>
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
