/*
 * Json.NET converter that turns each filter option in incoming JSON into the concrete class named
 * by its filterType number. It populates that object from the same JSON, then derives the DateTime
 * fields that the client sends only as integers. Together with FilterCriteriaConverter, it lets a
 * criteria object arrive with a mixed list of option types. Writing is not supported, so output
 * uses default serialization.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;

namespace Bralario.Models {

    public class FilterOptionConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return (typeof(FilterOption).IsAssignableFrom(objectType));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JObject json = JObject.Load(reader);
            // Zero is the value left when neither casing of the key is present.
            int filterType = 0;
            if (json["filterType"] != null) {
                // The cast throws if the token cannot be converted to an integer.
                filterType = (int)json["filterType"];
            }
            else if (json["FilterType"] != null) {
                filterType = (int)json["FilterType"];
            }
            FilterOption target = null;
            // Each case creates the matching subclass through its parameterless constructor, which
            // also sets FilterType, before the JSON values are copied in.
            switch (filterType) {
            case Constants.FilterTypes.Date:
                target = new DateFilterOption();
                break;
            case Constants.FilterTypes.MultiSelect:
                target = new MultiSelectFilterOption();
                break;
            case Constants.FilterTypes.Text:
                target = new TextFilterOption();
                break;
            case Constants.FilterTypes.TreeSelect:
                target = new TreeSelectFilterOption();
                break;
            case Constants.FilterTypes.SingleSelect:
                target = new SingleSelectFilterOption();
                break;
            case Constants.FilterTypes.Boolean:
                target = new BooleanFilterOption();
                break;
            case Constants.FilterTypes.Value:
                target = new ValueFilterOption();
                break;
            case Constants.FilterTypes.CustomField:
                target = new CustomFieldFilterOption();
                break;
            }
            // Choosing the class before populating lets properties that only a subclass has, such
            // as SelectedIds or Date1AsInt, be read from the JSON.
            serializer.Populate(json.CreateReader(), target);

            // Only date options need a follow-up step; every other case returns the populated
            // object unchanged.
            switch (filterType) {
            case Constants.FilterTypes.Date:
                var dateFO = (DateFilterOption)target;
                // A null integer compares as false here, so only a positive value is converted
                // through the IntToDate extension. For example, if Date1AsInt is null and Date1
                // was sent, Date1 keeps the value that was sent.
                if (dateFO.Date1AsInt > 0) {
                    dateFO.Date1 = dateFO.Date1AsInt.IntToDate();
                }
                if (dateFO.Date2AsInt > 0) {
                    dateFO.Date2 = dateFO.Date2AsInt.IntToDate();
                }
                break;
            case Constants.FilterTypes.MultiSelect:
                break;
            case Constants.FilterTypes.Text:
                break;
            case Constants.FilterTypes.TreeSelect:
                break;
            case Constants.FilterTypes.SingleSelect:
                break;
            case Constants.FilterTypes.Boolean:
                break;
            case Constants.FilterTypes.Value:
                break;
            case Constants.FilterTypes.CustomField:
                break;
            }
            return target;
        }

        public override bool CanWrite {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }
    }
}
