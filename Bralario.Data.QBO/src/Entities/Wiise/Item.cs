/*
 * Describes an item with its number, name, type, base unit, category, stock, price, cost and tax
 * group, read from JSON with the etag under "@odata.etag".
 */
using Newtonsoft.Json;
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public class Item : EndpointModelBase
    {

        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }

        public string Id { get; set; }

        public string Number { get; set; }

        public string DisplayName { get; set; }

        public string Type { get; set; }

        public bool Blocked { get; set; }

        public Guid BaseUnitOfMeasureId { get; set; }

        public UnitOfMeasure BaseUnitOfMeasure { get; set; }

        /// <summary>
        /// Gtin and TaxGroupCode are nullable decimals, so a missing value stays null instead of
        /// becoming zero.
        /// </summary>
        public decimal? Gtin { get; set; }

        public ItemCategory ItemCategory { get; set; }

        public decimal Inventory { get; set; }

        public decimal UnitPrice { get; set; }

        public bool PriceIncludesTax { get; set; }

        public decimal UnitCost { get; set; }


        public Guid TaxGroupId { get; set; }

        public decimal? TaxGroupCode { get; set; }

        public DateTime LastModifiedDateTime { get; set; }

    }
}
