/*
 * Represents an expense record for the accounting connection, shaped like a bill but with its own
 * line type and an extra expense type name at header level. The constructor creates empty Errors
 * and Lines lists and sets both tracking category names to empty strings, so a new object has no
 * errors and no lines.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectExpenseJson
    {
        #region Constructors
        public ConnectExpenseJson()
        {
            Errors = new List<string>();
            Lines = new List<ConnectExpenseLineJson>();
            TrackingCategory1Name = string.Empty;
            TrackingCategory2Name = string.Empty;
        }
        #endregion Constructors

        #region Properties
        public long Id { get; set; }

        public string ExternalId { get; set; }

        public string InvoiceNumber { get; set; }

        public string InvoiceDate { get; set; }

        public int InvoiceDateAsInt { get; set; }

        public long ProjectId { get; set; }

        public string ProjectNumber { get; set; }

        public string ProjectName { get; set; }

        public ConnectContactJson Contact { get; set; }

        public string TotalIncTaxDisplay { get; set; }

        public decimal TotalIncTax { get; set; }

        public List<string> Errors { get; set; }

        public bool Selected { get; set; }

        public List<ConnectExpenseLineJson> Lines { get; set; }

        public string TrackingCategory1Name { get; set; }

        public string TrackingCategory2Name { get; set; }

        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }

        /// <summary>
        /// Header-level expense type. Each line also carries its own ExpenseTypeName, and nothing
        /// here requires the two to match.
        /// </summary>
        public string ExpenseTypeName { get; set; }
        #endregion Properties
    }
}
