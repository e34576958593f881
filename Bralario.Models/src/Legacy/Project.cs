/*
 * Holds one legacy project row as plain settable properties, with no calculation between related
 * values such as the number parts, the construction costs or the currency fields.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy project with its number, address, status, construction cost and currency.
    /// </summary>
    public class Project : BaseLegacyModel
    {
        public string Prefix { get; set; }
        public long Number { get; set; }
        /// <summary>
        /// Kept alongside Prefix and Number; nothing here builds this string from them.
        /// </summary>
        public string ProjectNumber { get; set; }
        public string Title { get; set; }
        public string Reference { get; set; }
        public string ClientNumber { get; set; }
        public string Scope { get; set; }
        public bool UsePhases { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public bool Active { get; set; }
        public string ArchiveLocation { get; set; }
        public long ManagerID { get; set; }
        public long StatusID { get; set; }
        public long StatusTypeID { get; set; }
        /// <summary>
        /// These four construction cost values are stored as they are given, so the total is never
        /// recomputed from the others here.
        /// </summary>
        public decimal ConstructionCostTotal { get; set; }
        public decimal ConstructionCostVariations { get; set; }
        public decimal ConstructionCostPercent { get; set; }
        public decimal ConstructionCost { get; set; }
        public long OfficeId { get; set; }
        /// <summary>
        /// The currency id and code are both held; nothing here checks that they agree.
        /// </summary>
        public long CurrencyId { get; set; }
        public int CurrencyContract { get; set; }
        /// <summary>
        /// A decimal, so it reads 0 when it is never set, not 1.
        /// </summary>
        public decimal CurrencyExchangeRate { get; set; }
        public string CurrencyCode { get; set; }
    }
}
