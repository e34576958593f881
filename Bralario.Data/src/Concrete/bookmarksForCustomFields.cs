/*
 * Builds Word-template bookmarks from an organisation's active custom fields, turns a bookmark
 * back into a formatted value for one parent record, and filters stage ids by custom field
 * criteria. Available writes each field into a bookmark Source of the form prefix|name|id.
 * GetBookmarkValue reads the id back from the third segment, so the two formats must stay in step.
 * GetStageIdsBasedUponCustomFields runs each filter through GetByCustomFieldIdAndParentIds or
 * GetByCustomFieldOptionIds and unions the matching parent ids. All queries share the one context
 * created in the constructor.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using ParentTypes = Bralario.Infrastructure.CustomFieldParentType;

namespace Bralario.Data.Concrete
{
    class bookmarksForCustomFields
    {
        private IPracticeDbContext _db;
        /// <summary>
        /// Prefix is the first segment of each bookmark Source and, with its spaces turned into
        /// underscores, the start of each bookmark Name.
        /// </summary>
        public string Prefix { get; set; }
        public bookmarksForCustomFields()
        {
            Prefix = "Custom fields";
            _db = new PracticeDbContext();
        }

        /// <summary>
        /// Reads only the active fields of the given organisation and parent type, ordered by Sort
        /// then Name. Example: a field named "Due date" with Id 42 gives Source "Custom fields|Due
        /// date|42" and Name "Custom_fields_Due date". Only the prefix has its spaces replaced, not
        /// the field name. Returns an empty list when no field matches.
        /// </summary>
        public List<WordTemplateBookmark> Available(long organisationId, int CustomFieldParentType)
        {
            List<WordTemplateBookmark> bookmarks = new List<WordTemplateBookmark>();
            _db.CustomFields.Where(c => c.OrganisationId == organisationId && c.ParentTypeId == CustomFieldParentType && c.IsActive).OrderBy(c => c.Sort).ThenBy(c => c.Name).ToList()
            .ForEach(field =>
            {
                bookmarks.Add(new WordTemplateBookmark
                {
                    Description = field.Name,
                    Source = Prefix + "|" + field.Name + "|" + field.Id.ToString(),
                    Name = String.Format("{0}_{1}", Prefix.Replace(" ", "_"), field.Name),
                    Prefix = Prefix
                });
            }
            );
            return bookmarks;
        }

        /// <summary>
        /// Takes the field id from the third '|' segment of Source, so it expects a Source built by
        /// Available. A missing segment or a non-numeric id makes the parse throw. WasFound is set
        /// true in both branches.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, WordTemplateBookmark wordTemplateBookmark, Contact currentUser, long parentId)
        {
            var result = new WordTemplateBookmarkResult();
            long CustomFieldId = long.Parse(wordTemplateBookmark.Source.Split('|')[2]);
            CustomField CustomField = null;

            // Looks up the stored value for this field and parent record, and uses only the first
            // match.
            CustomFieldValue CustomFieldValue = _db.CustomFieldValues.Where(item => item.CustomFieldId == CustomFieldId && item.ParentId == parentId).FirstOrDefault();
            // With no stored value, the result is the field's name followed by " sample", e.g.
            // "Due date sample". If the field id itself is not found, CustomField stays null and
            // reading Name throws.
            if (CustomFieldValue == null)
            {
                CustomField = _db.CustomFields.Where(item => item.Id == CustomFieldId).FirstOrDefault();
                result.WasFound = true;
                result.Value = CustomField.Name + " sample";
            }
            else
            {
                result.WasFound = true;
                // A data type not listed here leaves Value unset while WasFound stays true.
                switch (CustomFieldValue.CustomField.DataTypeId)
                {
                    case CustomFieldDataTypes.Text:
                        result.Value = CustomFieldValue.Value;
                        break;
                    case CustomFieldDataTypes.Date:
                        // The cast requires DateValue to be set. The date passes through
                        // AsLocalTime with the current user's TimezoneId before short-date
                        // formatting.
                        result.Value = ((DateTime)CustomFieldValue.DateValue).AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                        break;
                    case CustomFieldDataTypes.Currency:
                        // "c" formats as currency using the current culture's symbol and decimal
                        // places.
                        result.Value = CustomFieldValue.NumericValue.ToString("c");
                        break;
                    case CustomFieldDataTypes.Number:
                        // Rounds to the field's DecimalPlaces with halves going away from zero.
                        // For example, 2.345 with 2 places becomes 2.35, and -2.345 becomes -2.35.
                        result.Value = decimal.Round(CustomFieldValue.NumericValue, CustomFieldValue.CustomField.DecimalPlaces, MidpointRounding.AwayFromZero).ToString();
                        break;
                    case CustomFieldDataTypes.DropDown:
                    case CustomFieldDataTypes.MultiSelect:
                        var selected = new List<string>();
                        // Both list types collect the names of every option selected for this
                        // value, in query order, and join them with ToCVSList.
                        _db.CustomFieldValueSelections.Include(f => f.CustomFieldOption).Where(sel => sel.CustomFieldValueId == CustomFieldValue.Id).ToList().ForEach((CustomFieldValueSelection sel) =>
                        {
                            selected.Add(sel.CustomFieldOption.Name);
                        });
                        result.Value = selected.ToCVSList();
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Each filter yields a set of stage ids, and the sets are combined as a union: a stage
        /// that matches any one filter is returned, with duplicates removed at the end. Filter type
        /// and operation are upper-cased before matching, so their case does not matter. An unknown
        /// type or operation adds nothing, and an empty filter list returns an empty list.
        /// </summary>
        public List<long> GetStageIdsBasedUponCustomFields(long organisationId, List<StageCustomFieldFilter> stageCustomFieldFilters, List<long> filteredStageIds)
        {
            var result = new List<long>();
            stageCustomFieldFilters.ForEach((StageCustomFieldFilter filter) =>
            {
                List<CustomFieldValue> CustomFieldValues = new List<CustomFieldValue>();
                var ids = new List<long>();
                switch (filter.FilterType.ToUpper())
                {
                    case "TEXT":
                        CustomFieldValues = GetByCustomFieldIdAndParentIds(organisationId, filter.Id, filteredStageIds, (long)ParentTypes.Stage).ToList();
                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                // The comparison ignores case through ToUpper on both sides, and a
                                // null stored text is treated as empty.
                                ids.AddRange(CustomFieldValues.Where(cfv => ((cfv.Value ?? "").ToUpper() == filter.Value1.ToUpper())).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "DOES NOT EQUAL":
                                ids.AddRange(CustomFieldValues.Where(cfv => ((cfv.Value ?? "").ToUpper() != filter.Value1.ToUpper())).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "CONTAINS":
                                // Unlike EQUALS, CONTAINS compares without changing case, so it is
                                // case sensitive.
                                ids.AddRange(CustomFieldValues.Where(cfv => ((cfv.Value ?? "").Contains(filter.Value1))).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS EMPTY":
                                // A stage counts as empty either when it has no stored value for
                                // the field at all or when its stored text is null or whitespace.
                                ids.AddRange(filteredStageIds.Where(id => !CustomFieldValues.Select(cfv => (cfv.ParentId)).Contains(id)));
                                ids.AddRange(CustomFieldValues.Where(cfv => (String.IsNullOrWhiteSpace(cfv.Value))).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                        }
                        break;
                    case "NUMBER":
                    case "CURRENCY":
                        CustomFieldValues = GetByCustomFieldIdAndParentIds(organisationId, filter.Id, filteredStageIds, (long)ParentTypes.Stage).ToList();
                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                // Only stages with a stored value can match, so stages with no
                                // value for this field are never included by a numeric operation.
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue == filter.Number1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS LESS THAN":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue < filter.Number1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS EQUAL OR LESS THAN":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue <= filter.Number1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS GREATER THAN":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue > filter.Number1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS EQUAL OR GREATER THAN":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue >= filter.Number1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS BETWEEN":
                                // IS BETWEEN includes both ends. For example, Number1 10 and
                                // Number2 20 match 10, 15 and 20.
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.NumericValue >= filter.Number1 && cfv.NumericValue <= filter.Number2)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                        }
                        break;
                    case "DATE":
                        CustomFieldValues = GetByCustomFieldIdAndParentIds(organisationId, filter.Id, filteredStageIds, (long)ParentTypes.Stage).ToList();
                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                // Stored dates go through DateToInt and are compared against the
                                // filter's DateAsInt1 and DateAsInt2.
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.DateValue.DateToInt() == filter.DateAsInt1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS BEFORE":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.DateValue.DateToInt() < filter.DateAsInt1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS AFTER":
                                ids.AddRange(CustomFieldValues.Where(cfv => (cfv.DateValue.DateToInt() > filter.DateAsInt1)).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                            case "IS BETWEEN":
                                // Includes both ends, as the numeric IS BETWEEN does.
                                ids.AddRange(CustomFieldValues.Where(cfv => ((cfv.DateValue.DateToInt() >= filter.DateAsInt1 && cfv.DateValue.DateToInt() <= filter.DateAsInt2))).Select(cfv => (cfv.ParentId)).ToList());
                                break;
                        }
                        break;
                    case "DROP DOWN LIST":
                    case "MULTI SELECT LIST":
                        var options = filter.Ids.Select(item => (long)item.Id).ToList();
                        // The lookup matches by option id across the whole organisation, with no
                        // limit by field, parent type or parent id, so the branches below must
                        // narrow the results.
                        var records = GetByCustomFieldOptionIds(organisationId, options).ToList();
                        switch (filter.Operation.ToUpper())
                        {
                            case "INCLUDES":
                                // Only stage parents within filteredStageIds are kept.
                                ids.AddRange(records.Where(record => record.CustomFieldValue.ParentTypeId == (long)ParentTypes.Stage && filteredStageIds.Contains(record.CustomFieldValue.ParentId)).Select(record => record.CustomFieldValue.ParentId).ToList());
                                break;
                            case "DOES NOT INCLUDE":
                                // Keeps every filtered stage that is not the parent of any
                                // matching selection. It compares ParentId alone, without the
                                // parent type check used by INCLUDES.
                                ids.AddRange(filteredStageIds.Where(id => !records.Select(record => record.CustomFieldValue.ParentId).Contains(id)));
                                break;
                        }
                        break;
                }

                result.AddRange(ids);
            });

            // Distinct removes stages added by more than one filter, or by both IS EMPTY steps.
            return result = result.Distinct().ToList();
        }

        /// <summary>
        /// Loads the values of one field for the given parents and parent type. It eagerly includes
        /// the field, the selections and each selection's option, so callers can read them without
        /// further queries. An empty parentIds list matches no rows.
        /// </summary>
        public IList<CustomFieldValue> GetByCustomFieldIdAndParentIds(long organisationId, long customFieldId, List<long> parentIds, long parentTypeId)
        {
            return _db.CustomFieldValues
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField)
                .Include("CustomFieldValueSelections.CustomFieldOption")
                .Where(f => f.OrganisationId == organisationId && parentIds.Contains(f.ParentId) && f.ParentTypeId == parentTypeId && f.CustomFieldId == customFieldId).ToList();
        }

        /// <summary>
        /// Returns the selections of any of the given options, each with its parent value included,
        /// without filtering by field or parent.
        /// </summary>
        public IList<CustomFieldValueSelection> GetByCustomFieldOptionIds(long organisationId, List<long> customFieldOptionsIds)
        {
            return _db.CustomFieldValueSelections
                .Include(f => f.CustomFieldValue)
                .Where(f => f.OrganisationId == organisationId && customFieldOptionsIds.Contains(f.CustomFieldOptionId)).ToList();
        }
    }
}
