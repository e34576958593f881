/*
 * Base model for a search filter, plus static helpers that carry lists of filters through restore,
 * copy and JSON round trips. Each subclass sets FilterType in its constructors, and each helper
 * switches on that integer rather than on the runtime type. FilterType and the concrete class must
 * therefore match for the casts to succeed. UpdateSelectedStates moves user choices from a saved
 * list onto a reference list, and CopyToNew builds a new list option by option. ConvertToString
 * and ConvertToList turn a list into JSON and rebuild typed objects from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    [DebuggerDisplay("Name: {FilterName}")]
    public class FilterOption
    {
        /// <summary>
        /// Leaves AppliedFilterTags null and the other properties at their defaults. ConvertToList
        /// relies on parameterless constructors like this one when it fills objects from JSON.
        /// </summary>
        public FilterOption() { }
        /// <summary>
        /// Looks up the display name for entityType in WellKnownConstants.FilterEntityNames and
        /// starts with an empty tag list; subclasses call this and then set FilterType.
        /// </summary>
        public FilterOption(int entityType, long minimumProductLevel)
        {
            EntityType = entityType;
            FilterName = Bralario.Infrastructure.WellKnownConstants.FilterEntityNames[entityType];
            AppliedFilterTags = new List<AppliedFilterTag>();
            MinimumProductLevel = minimumProductLevel;
        }

        public int FilterType { get; set; }
        public int EntityType { get; set; }
        public string FilterName { get; set; }
        /// <summary>
        /// Get-only, with no initializer and no assignment in any constructor, so on the base class
        /// it is always false. Each subclass overrides it with its own test for a selection.
        /// </summary>
        public virtual bool HasValue { get; }
        public List<AppliedFilterTag> AppliedFilterTags { get; set; }
        public long MinimumProductLevel { get; set; }

        /// <summary>
        /// Changes and returns the same referenceOptions list. For each reference entry, the first
        /// saved entry with the same EntityType supplies its tags and its type-specific selections.
        /// Reference entries with no match stay as they are, and saved entries matching no
        /// reference entry are ignored.
        /// </summary>
        public static List<FilterOption> UpdateSelectedStates(List<FilterOption> referenceOptions, List<FilterOption> savedOptions)
        {
            foreach (var reference in referenceOptions)
            {
                var saved = savedOptions.FirstOrDefault(s => s.EntityType == reference.EntityType);
                if (saved != null)
                {
                    // Lists are assigned, not cloned, so afterwards both objects share one tag
                    // list; the same holds for the list selections below.
                    reference.AppliedFilterTags = saved.AppliedFilterTags;
                    // Both objects are cast to the class for the reference's FilterType, so the
                    // saved entry must be that class too or an InvalidCastException is thrown. A
                    // FilterType outside these cases copies only the tags.
                    switch (reference.FilterType)
                    {
                        case Constants.FilterTypes.Date:
                            {
                                ((DateFilterOption)reference).Date1 = ((DateFilterOption)saved).Date1;
                                ((DateFilterOption)reference).Date2 = ((DateFilterOption)saved).Date2;
                                ((DateFilterOption)reference).ComparisonType = ((DateFilterOption)saved).ComparisonType;
                                break;
                            }
                        case Constants.FilterTypes.MultiSelect:
                            {
                                ((MultiSelectFilterOption)reference).SelectedIds = ((MultiSelectFilterOption)saved).SelectedIds;
                                ((MultiSelectFilterOption)reference).SelectedValues = ((MultiSelectFilterOption)saved).SelectedValues;
                                break;
                            }
                        case Constants.FilterTypes.Text:
                            {
                                ((TextFilterOption)reference).Value = ((TextFilterOption)saved).Value;
                                break;
                            }
                        case Constants.FilterTypes.TreeSelect:
                            {
                                ((TreeSelectFilterOption)reference).SelectedIds = ((TreeSelectFilterOption)saved).SelectedIds;
                                break;
                            }
                        case Constants.FilterTypes.SingleSelect:
                            {
                                ((SingleSelectFilterOption)reference).SelectedId = ((SingleSelectFilterOption)saved).SelectedId;
                                break;
                            }
                        case Constants.FilterTypes.Boolean:
                            {
                                ((BooleanFilterOption)reference).Value = ((BooleanFilterOption)saved).Value;
                                break;
                            }
                        case Constants.FilterTypes.Value:
                            {
                                ((ValueFilterOption)reference).Min = ((ValueFilterOption)saved).Min;
                                ((ValueFilterOption)reference).Max = ((ValueFilterOption)saved).Max;
                                break;
                            }
                        // Every selection property of a custom field filter is carried over,
                        // whichever data type it uses.
                        case Constants.FilterTypes.CustomField:
                            {
                                ((CustomFieldFilterOption)reference).SelectedId = ((CustomFieldFilterOption)saved).SelectedId;
                                ((CustomFieldFilterOption)reference).SelectedDataTypeId = ((CustomFieldFilterOption)saved).SelectedDataTypeId;
                                ((CustomFieldFilterOption)reference).SelectedTextValue = ((CustomFieldFilterOption)saved).SelectedTextValue;
                                ((CustomFieldFilterOption)reference).SelectedNumberValueMin = ((CustomFieldFilterOption)saved).SelectedNumberValueMin;
                                ((CustomFieldFilterOption)reference).SelectedNumberValueMax = ((CustomFieldFilterOption)saved).SelectedNumberValueMax;
                                ((CustomFieldFilterOption)reference).SelectedDateValueStart = ((CustomFieldFilterOption)saved).SelectedDateValueStart;
                                ((CustomFieldFilterOption)reference).SelectedDateValueEnd = ((CustomFieldFilterOption)saved).SelectedDateValueEnd;
                                ((CustomFieldFilterOption)reference).SelectedOptionId = ((CustomFieldFilterOption)saved).SelectedOptionId;
                                ((CustomFieldFilterOption)reference).SelectedMultiSelectIds = ((CustomFieldFilterOption)saved).SelectedMultiSelectIds;
                                break;
                            }
                    }
                }
            }
            return referenceOptions;
        }

        /// <summary>
        /// Builds a new list by passing each option through the generic CopyToNew for its class.
        /// Options whose FilterType matches no case are dropped, so a list of three with one
        /// unknown type gives two entries.
        /// </summary>
        public static List<FilterOption> CopyToNew(List<FilterOption> filterOptions)
        {
            var newList = new List<FilterOption>();
            foreach (var option in filterOptions)
            {
                switch (option.FilterType)
                {
                    case Constants.FilterTypes.Date:
                        {
                            newList.Add(option.CopyToNew<DateFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.MultiSelect:
                        {
                            newList.Add(option.CopyToNew<MultiSelectFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.Text:
                        {
                            newList.Add(option.CopyToNew<TextFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.TreeSelect:
                        {
                            newList.Add(option.CopyToNew<TreeSelectFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.SingleSelect:
                        {
                            newList.Add(option.CopyToNew<SingleSelectFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.Boolean:
                        {
                            newList.Add(option.CopyToNew<BooleanFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.Value:
                        {
                            newList.Add(option.CopyToNew<ValueFilterOption>());
                            break;
                        }
                    case Constants.FilterTypes.CustomField:
                        {
                            newList.Add(option.CopyToNew<CustomFieldFilterOption>());
                            break;
                        }
                }
            }

            return newList;
        }

        /// <summary>
        /// TypeNameHandling.Auto writes a $type entry for each element whose runtime class differs
        /// from the declared FilterOption.
        /// </summary>
        public static string ConvertToString(List<FilterOption> items)
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            };
            return JsonConvert.SerializeObject(items, settings);
        }
        /// <summary>
        /// The class of each element is chosen from its own FilterType field through
        /// GetFilterOptionType.
        /// </summary>
        public static List<FilterOption> ConvertToList(string json)
        {
            var items = JsonConvert.DeserializeObject<JArray>(json);
            // JSON text of null gives null here, so the method returns null rather than an empty
            // list.
            if (items == null)
            {
                return null;
            }

            var list = new List<FilterOption>();
            foreach (var item in items)
            {
                // Null elements are kept as null entries, so positions match the serialized list.
                if (item.Type == JTokenType.Null)
                {
                    list.Add(null);
                    continue;
                }
                // A missing or null FilterType reads as 0, which falls to the default branch
                // unless one of the constants is 0.
                var filterType = (int?)item["FilterType"] ?? 0;
                list.Add((FilterOption)item.ToObject(GetFilterOptionType(filterType)));
            }
            return list;
        }

        /// <summary>
        /// Maps each known FilterType constant to its class; any other value gives the base
        /// FilterOption, whose HasValue is always false.
        /// </summary>
        private static Type GetFilterOptionType(int filterType)
        {
            switch (filterType)
            {
                case Constants.FilterTypes.MultiSelect: return typeof(MultiSelectFilterOption);
                case Constants.FilterTypes.TreeSelect: return typeof(TreeSelectFilterOption);
                case Constants.FilterTypes.Date: return typeof(DateFilterOption);
                case Constants.FilterTypes.Text: return typeof(TextFilterOption);
                case Constants.FilterTypes.SingleSelect: return typeof(SingleSelectFilterOption);
                case Constants.FilterTypes.Boolean: return typeof(BooleanFilterOption);
                case Constants.FilterTypes.Value: return typeof(ValueFilterOption);
                case Constants.FilterTypes.CustomField: return typeof(CustomFieldFilterOption);
                default: return typeof(FilterOption);
            }
        }
    }
}
