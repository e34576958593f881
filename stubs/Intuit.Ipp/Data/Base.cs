// Stand-in for the QuickBooks Online SDK's data model (Intuit.Ipp.Data, not served here): the
// base of the entities, the references, addresses and lines, with the names the service's JSON
// uses. A property X with an XSpecified flag is sent only when the flag is set.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.Data
{
    public interface IEntity
    {
    }

    /// <summary>
    /// Reads and writes the service's JSON: enumerations as their codes, empty values left out.
    /// </summary>
    public static class IntuitJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatString = "yyyy-MM-ddTHH:mm:ssK",
            Converters = { new StringEnumConverter() }
        };

        public static JsonSerializer Serializer
        {
            get { return JsonSerializer.Create(Settings); }
        }
    }

    public abstract class IntuitEntity : IEntity
    {
        public string Id { get; set; }
        public string SyncToken { get; set; }
        public string domain { get; set; }
        public bool sparse { get; set; }
        [JsonIgnore]
        public bool sparseSpecified { get; set; }
    }

    public class ReferenceType
    {
        [JsonProperty("name")]
        public string name { get; set; }
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class PhysicalAddress
    {
        public string Id { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
        public string Line5 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string CountrySubDivisionCode { get; set; }
        public string PostalCode { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
    }

    public class TelephoneNumber
    {
        public string FreeFormNumber { get; set; }
    }

    public class WebSiteAddress
    {
        public string URI { get; set; }
    }

    public class MemoRef
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class LinkedTxn
    {
        public string TxnId { get; set; }
        public string TxnType { get; set; }
        public string TxnLineId { get; set; }
    }

    public class TxnTaxDetail
    {
        public ReferenceType TxnTaxCodeRef { get; set; }
        public decimal TotalTax { get; set; }
        [JsonIgnore]
        public bool TotalTaxSpecified { get; set; }
        public Line[] TaxLine { get; set; }
    }

    public enum LineDetailTypeEnum
    {
        PaymentLineDetail,
        DiscountLineDetail,
        TaxLineDetail,
        SalesItemLineDetail,
        DescriptionOnly,
        ItemBasedExpenseLineDetail,
        AccountBasedExpenseLineDetail,
        SubTotalLineDetail,
        GroupLineDetail
    }

    /// <summary>
    /// Which value a line detail's AnyIntuitObject holds.
    /// </summary>
    public enum ItemChoiceType
    {
        MarkupInfo,
        PriceLevelRef,
        RatePercent,
        UnitPrice
    }

    /// <summary>
    /// One line of a transaction. The detail in AnyIntuitObject goes to and comes from the JSON
    /// member named by DetailType (e.g. "SalesItemLineDetail").
    /// </summary>
    public class Line
    {
        private static readonly Dictionary<LineDetailTypeEnum, Type> DetailTypes = new Dictionary<LineDetailTypeEnum, Type>
        {
            { LineDetailTypeEnum.SalesItemLineDetail, typeof(SalesItemLineDetail) },
            { LineDetailTypeEnum.ItemBasedExpenseLineDetail, typeof(ItemBasedExpenseLineDetail) },
            { LineDetailTypeEnum.TaxLineDetail, typeof(TaxLineDetail) }
        };

        public string Id { get; set; }
        public string LineNum { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        [JsonIgnore]
        public bool AmountSpecified { get; set; }
        public LinkedTxn[] LinkedTxn { get; set; }
        public LineDetailTypeEnum DetailType { get; set; }
        [JsonIgnore]
        public bool DetailTypeSpecified { get; set; }
        [JsonIgnore]
        public object AnyIntuitObject { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> extra = new Dictionary<string, JToken>();

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            extra.Clear();
            if (AnyIntuitObject != null && DetailType != LineDetailTypeEnum.DescriptionOnly)
            {
                extra[DetailType.ToString()] = JToken.FromObject(AnyIntuitObject, IntuitJson.Serializer);
            }
        }

        /// <summary>
        /// In this stub only SalesItemLineDetail, ItemBasedExpenseLineDetail and TaxLineDetail are
        /// read back as typed objects. A detail of any other type, such as a discount, payment,
        /// subtotal or group line, stays in AnyIntuitObject as a raw JToken. The SDK gives each of
        /// those its own detail class.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            JToken detail;
            Type type;
            if (extra.TryGetValue(DetailType.ToString(), out detail) && DetailTypes.TryGetValue(DetailType, out type))
            {
                AnyIntuitObject = detail.ToObject(type, IntuitJson.Serializer);
            }
            else if (extra.TryGetValue(DetailType.ToString(), out detail))
            {
                AnyIntuitObject = detail;
            }
            DetailTypeSpecified = true;
        }
    }

    /// <summary>
    /// Base of the item line details: AnyIntuitObject holds the value named by ItemElementName
    /// (UnitPrice, RatePercent, …).
    /// </summary>
    public abstract class ItemLineDetailBase
    {
        public ReferenceType ItemRef { get; set; }
        public ReferenceType ClassRef { get; set; }
        public ReferenceType TaxCodeRef { get; set; }
        public decimal Qty { get; set; }
        [JsonIgnore]
        public bool QtySpecified { get; set; }
        [JsonIgnore]
        public object AnyIntuitObject { get; set; }
        [JsonIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> extra = new Dictionary<string, JToken>();

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            extra.Clear();
            if (AnyIntuitObject != null)
            {
                extra[ItemElementName.ToString()] = JToken.FromObject(AnyIntuitObject, IntuitJson.Serializer);
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // This stub reads back only UnitPrice and RatePercent. A MarkupInfo or PriceLevelRef
            // member in the JSON is ignored, which leaves AnyIntuitObject null and ItemElementName
            // at its default. The SDK reads those two choices as well.
            foreach (ItemChoiceType choice in new[] { ItemChoiceType.UnitPrice, ItemChoiceType.RatePercent })
            {
                JToken value;
                if (extra.TryGetValue(choice.ToString(), out value))
                {
                    ItemElementName = choice;
                    AnyIntuitObject = value.ToObject<decimal>();
                    return;
                }
            }
        }
    }

    public class SalesItemLineDetail : ItemLineDetailBase
    {
        public DateTime ServiceDate { get; set; }
        [JsonIgnore]
        public bool ServiceDateSpecified { get; set; }
    }

    public class ItemBasedExpenseLineDetail : ItemLineDetailBase
    {
        public ReferenceType CustomerRef { get; set; }
    }

    public class TaxLineDetail
    {
        public ReferenceType TaxRateRef { get; set; }
        public bool PercentBased { get; set; }
        [JsonIgnore]
        public bool PercentBasedSpecified { get; set; }
        public decimal TaxPercent { get; set; }
        [JsonIgnore]
        public bool TaxPercentSpecified { get; set; }
        public decimal NetAmountTaxable { get; set; }
        [JsonIgnore]
        public bool NetAmountTaxableSpecified { get; set; }
    }

    public enum OperationEnum
    {
        create,
        delete,
        query,
        report,
        update
    }

    public enum objectNameEnumType
    {
        Account,
        Bill,
        Class,
        CompanyInfo,
        CreditMemo,
        Customer,
        Invoice,
        Item,
        Payment,
        PaymentMethod,
        TaxCode,
        TaxRate,
        Term,
        Vendor
    }
}
