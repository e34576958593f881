using Bralario.Infrastructure.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure.Extensions
{
    public static class FilterCriteriaExtensions
    {
        /// <summary>
        /// Converted to a dic to enable sorting
        /// </summary>
        public static string ToOrderedString(IFilterCriteria criteria, IList<string> includedFields = null)
        {
            var dictionary = DictionaryExtensions.ConvertToDictioanry<IFilterCriteria>(criteria);

            var sortedDictionary = dictionary.OrderBy(d => d.Key);

            // With no field list, every key is kept, including null and zero values.
            if (includedFields == null || includedFields.Count == 0)
            {
                return sortedDictionary.ToJson();
            }

            //In filter-list.component.ts the 'FilterCriteria' is not exactly what we filter on in the back end 1-1
            //some fields are still send but not used in filter - view  (like OfficeId etc)
            //This is to cherry pick what fields we want to include
            var returnDic = new Dictionary<string, object>();

            sortedDictionary.ForEach(dic =>
            {
                if (includedFields.Contains(dic.Key))
                {
                    // Only non-empty strings and positive numbers are kept, so 0, null, bool and
                    // nested values drop out. Json.NET reads whole numbers as long and decimals as
                    // double, which is why those two types are checked.
                    if (dic.Value is string && !string.IsNullOrEmpty(((string)dic.Value)))
                    {
                        returnDic.Add(dic.Key, dic.Value);
                    }
                    else if (dic.Value is long && ((long)dic.Value) > 0)
                    {
                        returnDic.Add(dic.Key, dic.Value);
                    }
                    else if (dic.Value is double && ((double)dic.Value) > 0)
                    {
                        returnDic.Add(dic.Key, dic.Value);
                    }
                }
            });

            return returnDic.ToJson();
        }
    }
}
