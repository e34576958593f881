/*
 * Small Dictionary helpers: an add that skips null values, a lookup that gives null for a missing
 * key, and conversion of any object to a string-keyed dictionary.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Dictionary.Add still throws on a duplicate key; only null values are skipped.
        /// </summary>
        public static void AddIfNotNull<T, U>(this Dictionary<T, U> dic, T key, U value) where U : class
        {
            if (value != null) // we check that the value is not null
                dic.Add(key, value);
        }

        /// <summary>
        /// Round-trips through Json.NET, so numbers come back as long or double and nested objects
        /// as JSON tokens, not their original types.
        /// </summary>
        public static Dictionary<string, object> ConvertToDictioanry<T>(T obj)
        {
            var json = JsonConvert.SerializeObject(obj);
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }

        /// <summary>
        /// A missing key gives null rather than throwing.
        /// </summary>
        public static U GetSafe<T, U>(this Dictionary<T, U> dic, T key) where U : class
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];
            }
            else
                return null;
        }
    }
}
