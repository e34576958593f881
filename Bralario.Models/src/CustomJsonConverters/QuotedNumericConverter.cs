using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Bralario.Models.CustomJsonConverters
{
    /// <summary>
    /// Used to convert numeric values encoded as strings in JSON, and to write them back as strings.
    /// </summary>
    public class QuotedNumericConverter : JsonConverter
    {
        /// <summary>
        /// Only these numeric types are handled; nullable forms of them fall outside this check.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal) || objectType == typeof(double) || objectType == typeof(float) 
                || objectType == typeof(Int32) || objectType == typeof(Int64) || objectType == typeof(short) || objectType == typeof(byte);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is returned as null without looking at the target type.
            if (reader.TokenType == JsonToken.Null) return null;            

            if (reader.TokenType == JsonToken.String)
            {
                var val = (string)reader.Value;
                decimal i;

                // Parses with the invariant culture, so "1.5" reads the same in every locale;
                // the value is parsed as decimal first and then converted, e.g. "42" becomes 42m
                // and then the int 42.
                if (decimal.TryParse(val, NumberStyles.Number, CultureInfo.InvariantCulture, out i))
                {
                    // ChangeType throws OverflowException when the value does not fit, e.g. "300"
                    // for a byte.
                    return Convert.ChangeType(i, objectType);
                }

                throw new JsonSerializationException("Unable to parse value " + val + " as " + objectType.Name + ".");
            }

            if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float)
            {
                return Convert.ChangeType(reader.Value, objectType);
            }

            // Never reached, because null tokens already returned above.
            if (reader.TokenType == JsonToken.Null && Nullable.GetUnderlyingType(objectType) != null)
            {
                return null;
            }

            throw new JsonSerializationException(string.Format("Unexpected token {0} when deserializing {1}.", reader.TokenType, objectType.Name));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Every value is written as a quoted string, using the invariant culture's number
            // format.
            writer.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", value));
        }
    }
}
