/*
 * Reads the custom fields defined for one parent type in an organisation and pairs them with the
 * values stored for one or more parent records. It also saves an edited list of field/value pairs
 * back for a single parent and validates such a list against the organisation's field definitions.
 * All data access goes through the unit of work. The save path queues deletes, creates and updates
 * for each pair, builds typed values and display strings in updateCustomFieldValue, and commits
 * everything with one SaveChanges call at the end.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class CustomFieldValueService : ICustomFieldValueService
    {
        /// <summary>
        /// Every repository call in this class goes through this unit of work, so queued deletes
        /// and creates only reach storage when SaveChanges is called on it.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public CustomFieldValueService(IDatabaseUnitOfWork unitOfWork, ICustomFieldValueRepository customFieldValues)
        {
            _unitOfWork = unitOfWork;
        }

        public List<CustomFieldValue> GetValuesByParentId(long organisationId, long parentId, long parentTypeId)
        {
            // ToList materialises the repository result, so callers get a list that is no longer
            // tied to the query.
            return _unitOfWork.CustomFieldValues.GetByParentId(organisationId, parentId, parentTypeId).ToList();
        }

        public List<CustomFieldValue> GetValuesByParentIds(long organisationId, List<long> parentIds, long parentTypeId)
        {
            return _unitOfWork.CustomFieldValues.GetByParentIds(organisationId, parentIds, parentTypeId).ToList();
        }

        /// <summary>
        /// Skips inactive fields and keeps the order of customFields, emitting one pair per stored
        /// value. For example, take active fields A and B, inactive field C, two values for A and
        /// none for B. With excludeNullValues false this yields A/v1, A/v2, B/null. With true it
        /// yields A/v1, A/v2. C never appears.
        /// </summary>
        private List<CustomFieldAndValue> ComposeCustomFieldsAndValues(List<CustomField> customFields, 
            List<CustomFieldValue> customFieldValues, bool excludeNullValues)
        {
            var customFieldAndValues = new List<CustomFieldAndValue>();

            foreach (var field in customFields.Where(f => f.IsActive))
            {
                // This is a deferred query, so Any and the foreach each scan customFieldValues
                // again for this field.
                var values = customFieldValues.Where(v => v.CustomFieldId == field.Id);

                // When there are no values and excludeNullValues is true, control falls to the
                // else branch, whose loop then adds nothing. That is how empty fields are dropped.
                if (!values.Any() && !excludeNullValues)
                {
                    var customFieldAndValue = new CustomFieldAndValue()
                    {
                        CustomField = field,
                        CustomFieldValue = null,
                    };

                    customFieldAndValues.Add(customFieldAndValue);
                }
                else
                {
                    foreach (var value in values)
                    {
                        var customFieldAndValue = new CustomFieldAndValue()
                        {
                            CustomField = field,
                            CustomFieldValue = value,
                        };

                        customFieldAndValues.Add(customFieldAndValue);
                    }
                }
            }

            return customFieldAndValues;
        }

        public List<CustomFieldAndValue> GetFieldsAndValuesByParentId(long organisationId, long parentId, long parentTypeId, 
            bool excludeNullValues = false)
        {
            // Filtering by parent type and ordering by Sort gives the composed result its display
            // order.
            var customFields = _unitOfWork.CustomFields.GetAll(organisationId).Where(c => c.ParentTypeId == parentTypeId)
                .OrderBy(c => c.Sort).ToList();
            var customFieldValues = _unitOfWork.CustomFieldValues.GetByParentId(organisationId, parentId, parentTypeId).ToList();

            return ComposeCustomFieldsAndValues(customFields, customFieldValues, excludeNullValues);
        }

        public List<CustomFieldAndValue> GetFieldsAndValuesByParentIds(long organisationId, List<long> parentIds, 
            long parentTypeId, bool excludeNullValues = false)
        {
            var customFields = _unitOfWork.CustomFields.GetAll(organisationId).Where(c => c.ParentTypeId == parentTypeId)
                .OrderBy(c => c.Sort).ToList();
            // Values for all the listed parents are merged, so one field can appear once per
            // parent that has a value for it.
            var customFieldValues = _unitOfWork.CustomFieldValues.GetByParentIds(organisationId, parentIds, parentTypeId).ToList();

            return ComposeCustomFieldsAndValues(customFields, customFieldValues, excludeNullValues);
        }

        /// <summary>
        /// Each pair is routed by IsSelected and the value's Id. Not selected with a non-zero Id
        /// deletes. Selected with Id 0 creates. Selected with a non-zero Id updates. Any other
        /// combination, such as a null CustomFieldValue or not selected with Id 0, is ignored.
        /// </summary>
        public void SaveFieldsAndValuesByParentId(long organisationId, long parentId, long parentTypeId, 
            List<CustomFieldAndValue> customFieldsAndValues)
        {
            // This list limits create and update to fields of this organisation and parent type. A
            // field id outside it finds no match, so nothing is written for that pair.
            var customFields = _unitOfWork.CustomFields.GetAll(organisationId).Where(c => c.ParentTypeId == parentTypeId)
                .OrderBy(c => c.Sort).ToList();

            customFieldsAndValues.ForEach(customFieldAndValue =>
            {
                TraceLogger.LogTrace(string.Format("custom field and value Id: {0}", customFieldAndValue.CustomFieldValue?.Id));
                TraceLogger.LogTrace(string.Format("custom field and value IsSelected: {0}", customFieldAndValue.IsSelected));
                TraceLogger.LogTrace("custom field and value value: " + customFieldAndValue.CustomFieldValue?.Value);

                //this is for existing custom field possibly with value
                if (!customFieldAndValue.IsSelected && customFieldAndValue.CustomFieldValue != null && customFieldAndValue.CustomFieldValue.Id != 0)
                {
                    // The value is reloaded so the delete only goes ahead when the stored row
                    // belongs to this same parent id and parent type.
                    var existingValue = _unitOfWork.CustomFieldValues.GetById(organisationId, customFieldAndValue.CustomFieldValue.Id);

                    if (existingValue != null && existingValue.ParentId == parentId && existingValue.ParentTypeId == parentTypeId)
                    {
                        _unitOfWork.CustomFieldValues.Delete(organisationId, customFieldAndValue.CustomFieldValue.Id);
                    }
                }

                // this is for custom field not existing previously with value; checkbox is selected
                else if (customFieldAndValue.IsSelected && customFieldAndValue.CustomFieldValue != null && customFieldAndValue.CustomFieldValue.Id == 0)
                {
                    // This looks for any stored value of this field on the parent, so that a
                    // second value is not created for the same field.
                    var customFieldExists =
                        _unitOfWork.CustomFieldValues.GetByParentId(organisationId, parentId, parentTypeId).
                            Where(cfv => cfv.CustomFieldId == customFieldAndValue.CustomField.Id).Any();

                    if (!customFieldExists)
                    {
                        customFields.Where(f => f.Id == customFieldAndValue.CustomField.Id).
                            IfFirstExistsThen(customField =>
                            {
                                TraceLogger.LogTrace("create new custom field value " + customFieldAndValue.CustomFieldValue.Value);

                                // The create callback links the new value to its field and parent
                                // first. updateCustomFieldValue then fills the typed data, which
                                // relies on created.Id still being 0 so that it takes the
                                // new-selection branch.
                                _unitOfWork.CustomFieldValues.Create(organisationId, created =>
                                {
                                    created.CustomField = customField;
                                    created.ParentTypeId = (int)parentTypeId;
                                    created.ParentId = parentId;

                                    updateCustomFieldValue(customFieldAndValue, customField, created); //this is where text and date are set
                                });
                            });
                    }
                }

                else if (customFieldAndValue.IsSelected && customFieldAndValue.CustomFieldValue != null && customFieldAndValue.CustomFieldValue.Id != 0)
                {
                    TraceLogger.LogTrace("update existing custom field value");

                    customFields.Where(f => f.Id == customFieldAndValue.CustomField.Id).
                            IfFirstExistsThen(customField =>
                            {
                                TraceLogger.LogTrace("update existing custom field value " + customFieldAndValue.CustomFieldValue.Value);

                                // The stored value is loaded by id and then overwritten in place
                                // from the submitted pair.
                                var customFieldValue = _unitOfWork.CustomFieldValues.GetById(organisationId, customFieldAndValue.CustomFieldValue.Id);

                                updateCustomFieldValue(customFieldAndValue, customField, customFieldValue);
                            });
                }
            });

            // One commit covers every delete, create and update queued in the loop above.
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Copies the submitted data onto the target according to the field's DataTypeId, then sets
        /// Value as the display string. A data type not listed in the switch leaves the target
        /// unchanged.
        /// </summary>
        private void updateCustomFieldValue(CustomFieldAndValue customFieldAndValue, CustomField customField, CustomFieldValue created)
        {
            switch (customField.DataTypeId)
            {
                case (int)CustomFieldDataTypes.Text:
                    created.Value = customFieldAndValue.CustomFieldValue.Value;
                    break;

                case (int)CustomFieldDataTypes.Dollar:
                    created.NumericValue = customFieldAndValue.CustomFieldValue.NumericValue;
                    // The "C" format uses the current culture. Under en-US, 1234.5 becomes
                    // "$1,234.50".
                    created.Value = created.NumericValue.ToString("C");
                    break;

                case (int)CustomFieldDataTypes.Number:
                    created.NumericValue = customFieldAndValue.CustomFieldValue.NumericValue;
                    // DecimalPlaces sets the precision. With 2 places, 1234.5 becomes "1,234.50"
                    // under en-US.
                    created.Value = created.NumericValue.ToString($"N{customField.DecimalPlaces}");
                    break;

                case (int)CustomFieldDataTypes.Date:
                    // A missing date clears both the stored date and its display text instead of
                    // keeping the old ones.
                    if (customFieldAndValue.CustomFieldValue.DateValue != null)
                    {
                        created.DateValue = customFieldAndValue.CustomFieldValue.DateValue ?? DateTime.Now;
                        created.Value = (created.DateValue ?? DateTime.Now).ToShortDateString();
                    }
                    else
                    {
                        created.DateValue = null;
                        created.Value = "";
                    }
                    break;

                case (int)CustomFieldDataTypes.DropDown:
                case (int)CustomFieldDataTypes.CheckboxList:
                    // A null selection list on the submitted value is replaced with an empty one.
                    // This changes the caller's object, and it means "no selections" removes all
                    // existing ones.
                    if (customFieldAndValue.CustomFieldValue.CustomFieldValueSelections == null)
                    {
                        customFieldAndValue.CustomFieldValue.CustomFieldValueSelections = new List<CustomFieldValueSelection>();
                    }

                    var selected = customFieldAndValue.CustomFieldValue.CustomFieldValueSelections.ToList();
                    var removedIds = new List<long>();

                    // A new value has no stored selections, so every submitted option id is simply
                    // copied into a fresh selection.
                    if (created.Id == 0)
                    {
                        created.CustomFieldValueSelections = new List<CustomFieldValueSelection>();

                        selected.ForEach(s =>
                        {
                            created.CustomFieldValueSelections.Add(new CustomFieldValueSelection
                            {
                                OrganisationId = created.OrganisationId,
                                CustomFieldOptionId = s.CustomFieldOptionId
                            });
                        });
                    }
                    else
                    {
                        if (created.CustomFieldValueSelections == null)
                        {
                            created.CustomFieldValueSelections = new List<CustomFieldValueSelection>();
                        }

                        // delete existing not selected
                        created.CustomFieldValueSelections.ToList().ForEach(existing =>
                        {
                            // A stored selection whose option was not submitted is deleted. Its id
                            // goes into removedIds because it stays in the in-memory collection
                            // until the commit.
                            if (selected.Where(s => s.CustomFieldOptionId == existing.CustomFieldOptionId).FirstOrDefault() == null)
                            {
                                removedIds.Add(existing.Id);
                                _unitOfWork.CustomFieldValueSelections.Delete(existing.OrganisationId, existing.Id);
                            }
                        });

                        // create new selected
                        selected.ForEach(s =>
                        {
                            // Only options not already stored are added. For example, stored
                            // options {1, 2} with submitted {2, 3} deletes 1 and adds 3.
                            if (created.CustomFieldValueSelections.Where(existing => existing.CustomFieldOptionId == s.CustomFieldOptionId).FirstOrDefault() == null)
                            {
                                created.CustomFieldValueSelections.Add(new CustomFieldValueSelection
                                {
                                    OrganisationId = created.OrganisationId,
                                    CustomFieldOptionId = s.CustomFieldOptionId
                                });
                            }
                        });
                    }

                    // re-create value string - only include selections that will be saved after this this selection blitz
                    created.Value = "";
                    // All options of the organisation are loaded once and then matched by id to
                    // the remaining selections.
                    var options = _unitOfWork.CustomFieldOptions.GetAll(created.OrganisationId).ToList();

                    var includedOptions = new List<CustomFieldOption>();

                    // removedIds excludes selections that were just deleted, so the display string
                    // reflects only what will remain after the commit.
                    created.CustomFieldValueSelections.Where(s => !removedIds.Contains(s.Id)).ToList()
                            .ForEach(s =>
                            {
                                options.Where(o => o.Id == s.CustomFieldOptionId).IfFirstExistsThen(option =>
                                {
                                    includedOptions.Add(option);
                                });
                            });

                    // Option names are sorted by Name and appended with AddToCSVList. With the
                    // example above, options 2 and 3 give their names in alphabetical order.
                    includedOptions.OrderBy(o => o.Name).ToList()
                            .ForEach(o =>
                            {
                                created.Value = created.Value.AddToCSVList(o.Name);
                            });

                    if (string.IsNullOrWhiteSpace(created.Value))
                    {
                        // When no option names remain, the display value is " - " rather than
                        // empty.
                        created.Value = " - ";
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks each pair and throws a ValidationException at the first problem. The method never
        /// returns false, so true means every pair passed.
        /// </summary>
        public bool ValidateCustomFieldValues(long organisationId, long parentTypeId, List<CustomFieldAndValue> customFieldsAndValues)
        {
            var customFields = _unitOfWork.CustomFields.GetAll(organisationId).Where(c => c.ParentTypeId == parentTypeId)
                .OrderBy(c => c.Sort).ToList();

            foreach (var item in customFieldsAndValues)
            {
                //the custom field this value is for
                var customField = customFields.Where(f => f.Id == item.CustomField.Id).FirstOrDefault();
                // The referenced field must exist in this organisation and belong to the given
                // parent type.
                if (customField == null) { throw new ValidationException($"Custom field id '{item.CustomField.Id}' not found"); }

                // Only pairs that point at an existing value, with an Id above 0, are checked
                // against storage. New values skip this check.
                if (item.CustomFieldValue != null && item.CustomFieldValue.Id > 0)
                {
                    //the custom field value to update
                    var customFieldValue = _unitOfWork.CustomFieldValues.GetById(organisationId, item.CustomFieldValue.Id);

                    if (customFieldValue == null) 
                    {
                        throw new ValidationException($"Custom field value id '{item.CustomFieldValue.Id}' not found");
                    }

                    // This rejects an existing value id that is being reused under a different
                    // field.
                    if (customField.Id != customFieldValue.CustomFieldId)
                    {
                        throw new ValidationException($"Custom field value id '{item.CustomFieldValue.Id}' is not for custom field id '{customField.Id}'");
                    }
                }

                if (customField.DataTypeId == (long)CustomFieldDataTypes.DropDown)
                {
                    // A missing value or a missing selection list counts as zero selections, so
                    // only two or more selections are rejected.
                    if ((item.CustomFieldValue?.CustomFieldValueSelections?.Count ?? 0) > 1)
                    {
                        throw new ValidationException("Drop down custom fields can only accept one value");
                    }
                }

                if (customField.DataTypeId == (long)CustomFieldDataTypes.DropDown ||
                    customField.DataTypeId == (long)CustomFieldDataTypes.CheckboxList)
                {
                    // Valid option ids come from the field's own CustomFieldOptions, not from all
                    // options in the organisation.
                    var customFieldOptionIds = customField.CustomFieldOptions.Select(opt => opt.Id).ToList();

                    // A null value or a null selection list makes this loop run zero times.
                    foreach (var selection in item.CustomFieldValue?.CustomFieldValueSelections ?? new List<CustomFieldValueSelection>())
                    {
                        if (!customFieldOptionIds.Contains(selection.CustomFieldOptionId))
                        {
                            throw new ValidationException($"Custom field option id '{selection.CustomFieldOptionId}' not valid for '{customField.Name}'");
                        }
                    }
                }
            }

            return true;
        }
    }
}
