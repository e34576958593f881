/*
 * Copies one organisation's legacy attributes into custom fields, custom field options, custom
 * field values and list selections, in dependency order. Attributes become custom fields first.
 * Their legacy-to-new key translations are then loaded and used to attach list options, then
 * string, date and number values, and finally list selections. The parent records for values and
 * selections are found through the translation tables for projects, contacts, personnel, project
 * details, contracts and employees. Each pass hands its rows to migrateMissingRows with a table
 * name and a lambda that creates the new record, saves it with timestamp updates suppressed,
 * writes the new Id into the supplied key and returns it. The customFields and customFieldOptions
 * dictionaries are shared across passes and rebuilt by the callbacks given to those passes.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Concrete.Legacy;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Runs the whole attribute migration for one legacy connection into organisationId. The
        /// passes have to stay in this order, because each later pass reads translation tables or
        /// dictionaries that only hold records once earlier passes have created them.
        /// </summary>
        private void migrateAttributes(AccountConnection connection, long organisationId)
        {
            // All legacy attribute definitions are read up front and passed under the table name
            // "attributes", the same name later used to read their key translations back.
            var attributes = _legacyUnitOfWork.Attributes.FindAll(connection);

            // The lambda receives a legacy row and a key translation, fills KeylongValue with the
            // new custom field Id and returns that key; the empty callback means this pass has no
            // cached state to rebuild.
            migrateMissingRows(attributes, connection, "attributes", (item, key) =>
            {
                // Timestamp updates are switched off around the create and save, and switched back
                // on only after SaveChanges returns.
                _unitOfWork.SuppressTimestampUpdate = true;

                var attribute = _unitOfWork.CustomFields.Create(organisationId, model =>
                {
                    model.OrganisationId = organisationId;
                    // The legacy Description fills both Name and Description of the new field.
                    model.Name = item.Description;
                    model.Description = item.Description;
                    model.IsMandatory = item.IsMandatory;
                    model.IsAlert = item.IsAlert;
                    model.IsActive = item.IsActive;
                    model.DecimalPlaces = item.DecimalPlaces;
                    model.Sort = item.Sort;
                    model.AlertAfterDays = item.AlertAfterDays;
                    model.AlertMessage = item.AlertMessage;
                    model.AlertBefore = item.AlertBefore;
                    model.AlertBeforeDays = item.AlertBeforeDays;
                    model.AlertBeforeMessage = item.AlertBeforeMessage;

                    // Legacy parent codes 1 to 6 map to the new parent types; any other code
                    // matches no case and leaves ParentTypeId at the value the new model starts
                    // with.
                    switch (item.ParentTypeId)
                    {
                        case 1:
                            model.ParentTypeId = CustomFieldParentTypes.Project;
                            break;
                        case 2: 
                            model.ParentTypeId = CustomFieldParentTypes.Contact;
                            break;
                        case 3:
                            model.ParentTypeId = CustomFieldParentTypes.Personnel;
                            break;
                        case 4:
                            model.ParentTypeId = CustomFieldParentTypes.Stage;
                            // This overrides the IsMandatory copied above, so a mandatory legacy
                            // stage attribute arrives as optional.
                            model.IsMandatory = false;
                            break;
                        case 5:
                            model.ParentTypeId = CustomFieldParentTypes.Contract;
                            break;
                        case 6:
                            model.ParentTypeId = CustomFieldParentTypes.Staff;
                            break;
                    }

                    // Legacy data type codes are matched exactly; for example 1000000003 becomes
                    // Date. Any unlisted code, zero included, falls back to Memo, the same result
                    // as 1000000001.
                    switch (item.DataTypeId)
                    {
                        case 1000000000:
                            model.DataTypeId = CustomFieldDataTypes.TextLine;
                            break;
                        case 1000000001:
                            model.DataTypeId = CustomFieldDataTypes.Memo;
                            break;
                        case 1000000002:
                            model.DataTypeId = CustomFieldDataTypes.List;
                            break;
                        case 1000000003:
                            model.DataTypeId = CustomFieldDataTypes.Date;
                            break;
                        case 1000000004:
                            model.DataTypeId = CustomFieldDataTypes.Yes;
                            break;
                        case 1000000005:
                            model.DataTypeId = CustomFieldDataTypes.Number;
                            break;
                        default:
                            model.DataTypeId = CustomFieldDataTypes.Memo;
                            break;
                    }
                });

                // Saved before the Id is read, so the key below stores the database Id of the new
                // field.
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;
                // The translation now maps the legacy attribute id to the new custom field Id,
                // which is how every later pass resolves an attribute.
                key.KeylongValue = attribute.Id;
                return key;
            }, () => { });


            // Read only after the attribute pass and keyed by legacy id; ToDictionary throws if
            // two translations share a LegacyId. Any attribute left without a translation makes
            // every later row that refers to it throw.
            var attributeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("attributes", organisationId).ToDictionary(x => x.LegacyId, x => x);

            // Progress text is reported against the subscription before each following pass.
            updateStatus(connection.SubscriptionId, "Importing Custom Field List");
            var listItems = _legacyUnitOfWork.Attributes.FindAllOptions(connection);

            migrateMissingRows(listItems, connection, "attributelist", (item, key) =>
            {
                // The option's legacy AttributeId resolves to the translation written by the
                // attribute pass, whose KeylongValue is the new custom field Id this option
                // belongs to.
                var attribute = GetKeyTranslationFromDictionary(attributeKeys, item.AttributeId);

                if (attribute == null)
                {
                    // An option whose attribute has no translation stops the pass with an
                    // exception rather than creating an option with no field.
                    throw new Exception(string.Format("Attribute List: Attribute not found -> {0}", item.AttributeId));
                }

                _unitOfWork.SuppressTimestampUpdate = true;

                var model = _unitOfWork.CustomFieldOptions.Create(organisationId, newOption =>
                {
                    newOption.CustomFieldId = attribute.KeylongValue;
                    newOption.Name = item.Description;
                    // The legacy AccountName is carried into AccountCode.
                    newOption.AccountCode = item.AccountName;
                    newOption.IsActive = item.IsActive;
                    newOption.Sort = item.Sort;
                });

                // Audit fields are copied from the legacy row after Create and before the save,
                // which runs with timestamp updates suppressed.
                model.CreatedDate = item.CreatedUTC;
                model.CreatedBy = item.CreatedBy;
                model.UpdatedDate = item.UpdatedUTC;
                model.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The "attributelist" translation maps the legacy option id to the new option Id;
                // the list-selection pass reads these back.
                key.KeylongValue = model.Id;
                return key;
            }, () => { });


            // Parent translations per entity kind, keyed by legacy id; the value passes pick one
            // by the custom field's parent type, with "projectdetails" serving stage parents and
            // "employees" serving staff parents.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var personnelKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("personnel", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var contractKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contracts", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToDictionary(x => x.LegacyId, x => x);

            // New custom fields keyed by their own Id, so a translated attribute's KeylongValue
            // can be looked up directly; loaded after the attribute pass so it includes the fields
            // that pass saved.
            var customFields = _unitOfWork.CustomFields.GetAll(organisationId).ToDictionary(x => x.Id, x => x);

            updateStatus(connection.SubscriptionId, "Importing Custom Field Strings");
            var stringLinks = _legacyUnitOfWork.Attributes.FindAllStringLinks(connection);

            // Each string value must resolve its attribute, then its custom field, then its
            // parent, in that order.
            migrateMissingRows(stringLinks, connection, "attributestringlink", (item, key) =>
            {
                var attributeKey = GetKeyTranslationFromDictionary(attributeKeys, item.AttributeId);

                if (attributeKey == null)
                {
                    throw new Exception(string.Format("Attribute String Link: Attribute not found -> {0}", item.AttributeId));
                }

                // A missing Id yields null instead of a KeyNotFoundException, so the check below
                // can throw with a message naming the Id.
                var customField = customFields.ContainsKey(attributeKey.KeylongValue) ? customFields[attributeKey.KeylongValue] : null;

                if (customField == null)
                {
                    throw new Exception(string.Format("Attribute String Link: Custom field not found -> {0}", attributeKey.KeylongValue));
                }

                KeyTranslation parentKey = null;

                // The parent type stored on the new custom field, not anything on the legacy row,
                // decides which translation table ParentId is looked up in; a type outside 1 to 6
                // leaves parentKey null.
                switch (customField.ParentTypeId)
                {
                    case 2://contact
                        parentKey = GetKeyTranslationFromDictionary(contactKeys, item.ParentId);
                        break;
                    case 5://contract
                        parentKey = GetKeyTranslationFromDictionary(contractKeys, item.ParentId);
                        break;
                    case 3://personnel
                        parentKey = GetKeyTranslationFromDictionary(personnelKeys, item.ParentId);
                        break;
                    case 1://project
                        parentKey = GetKeyTranslationFromDictionary(projectKeys, item.ParentId);
                        break;
                    case 6://staff
                        parentKey = GetKeyTranslationFromDictionary(staffKeys, item.ParentId);
                        break;
                    case 4://stage
                        parentKey = GetKeyTranslationFromDictionary(stageKeys, item.ParentId);
                        break;
                }

                // A value whose parent has no translation, or whose parent type matched no case,
                // is not created, and null is returned in place of a key.
                if (parentKey == null)
                {
                    return null;
                }

                _unitOfWork.SuppressTimestampUpdate = true;

                var model = _unitOfWork.CustomFieldValues.Create(organisationId, newStringLink =>
                {
                    // CustomFieldId is the translated attribute Id and ParentTypeId is copied from
                    // the field, so the value is stored under the same parent type that was used
                    // to find its parent.
                    newStringLink.CustomFieldId = attributeKey.KeylongValue;
                    newStringLink.ParentId = parentKey.KeylongValue;
                    newStringLink.ParentTypeId = customField.ParentTypeId;
                    // The legacy Text goes into Value.
                    newStringLink.Value = item.Text;
                });

                model.CreatedDate = item.CreatedUTC;
                model.CreatedBy = item.CreatedBy;
                model.UpdatedDate = item.UpdatedUTC;
                model.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                key.KeylongValue = model.Id;
                return key;
            }, () => {
                // Rebuilds customFields from the store so lookups after it runs see the fields as
                // currently saved; migrateMissingRows decides when it is invoked.
                customFields = _unitOfWork.CustomFields.GetAll(organisationId).ToDictionary(x => x.Id, x => x);
            });

            var dateLinks = _legacyUnitOfWork.Attributes.FindAllDateLinks(connection);
            updateStatus(connection.SubscriptionId, "Importing Custom Field Dates");

            // Date values follow the same resolution steps as string values; only the copied
            // payload differs.
            migrateMissingRows(dateLinks, connection, "attributedatelink", (item, key) =>
            {
                var attributeKey = GetKeyTranslationFromDictionary(attributeKeys, item.AttributeId);

                if (attributeKey == null)
                {
                    throw new Exception(string.Format("Attribute Date Link: Attribute not found -> {0}", item.AttributeId));
                }

                var customField = customFields.ContainsKey(attributeKey.KeylongValue) ? customFields[attributeKey.KeylongValue] : null;

                if (customField == null)
                {
                    throw new Exception(string.Format("Attribute Date Link: Custom field not found -> {0}", attributeKey.KeylongValue));
                }

                KeyTranslation parentKey = null;

                switch (customField.ParentTypeId)
                {
                    case 2://contact
                        parentKey = GetKeyTranslationFromDictionary(contactKeys, item.ParentId);
                        break;
                    case 5://contract
                        parentKey = GetKeyTranslationFromDictionary(contractKeys, item.ParentId);
                        break;
                    case 3://personnel
                        parentKey = GetKeyTranslationFromDictionary(personnelKeys, item.ParentId);
                        break;
                    case 1://project
                        parentKey = GetKeyTranslationFromDictionary(projectKeys, item.ParentId);
                        break;
                    case 6://staff
                        parentKey = GetKeyTranslationFromDictionary(staffKeys, item.ParentId);
                        break;
                    case 4://stage
                        parentKey = GetKeyTranslationFromDictionary(stageKeys, item.ParentId);
                        break;
                }

                if (parentKey == null)
                {
                    return null;
                }

                _unitOfWork.SuppressTimestampUpdate = true;

                var model = _unitOfWork.CustomFieldValues.Create(organisationId, newDateLink =>
                {
                    newDateLink.CustomFieldId = attributeKey.KeylongValue;
                    newDateLink.ParentId = parentKey.KeylongValue;
                    newDateLink.ParentTypeId = customField.ParentTypeId;
                    // Besides the date, the legacy alert flag and who cleared the alert and when
                    // are carried onto the value.
                    newDateLink.DateValue = item.DateValue;
                    newDateLink.AlertActive = item.AlertActive;
                    newDateLink.AlertClearedBy = item.AlertClearedBy;
                    newDateLink.AlertClearedDate = item.AlertClearedDate;
                });

                model.CreatedDate = item.CreatedUTC;
                model.CreatedBy = item.CreatedBy;
                model.UpdatedDate = item.UpdatedUTC;
                model.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                key.KeylongValue = model.Id;
                return key;
            }, () => {
                customFields = _unitOfWork.CustomFields.GetAll(organisationId).ToDictionary(x => x.Id, x => x);
            });

            var numberLinks = _legacyUnitOfWork.Attributes.FindAllNumberLinks(connection);
            updateStatus(connection.SubscriptionId, "Importing Custom Field Numbers");

            // Number values repeat the same steps, storing the legacy NumberValue as NumericValue.
            migrateMissingRows(numberLinks, connection, "attributenumberlink", (item, key) =>
            {
                var attributeKey = GetKeyTranslationFromDictionary(attributeKeys, item.AttributeId);

                if (attributeKey == null)
                {
                    throw new Exception(string.Format("Attribute Number Link: Attribute not found -> {0}", item.AttributeId));
                }

                var customField = customFields.ContainsKey(attributeKey.KeylongValue) ? customFields[attributeKey.KeylongValue] : null;

                if (customField == null)
                {
                    throw new Exception(string.Format("Attribute Number Link: Custom field not found -> {0}", attributeKey.KeylongValue));
                }

                KeyTranslation parentKey = null;

                switch (customField.ParentTypeId)
                {
                    case 2://contact
                        parentKey = GetKeyTranslationFromDictionary(contactKeys, item.ParentId);
                        break;
                    case 5://contract
                        parentKey = GetKeyTranslationFromDictionary(contractKeys, item.ParentId);
                        break;
                    case 3://personnel
                        parentKey = GetKeyTranslationFromDictionary(personnelKeys, item.ParentId);
                        break;
                    case 1://project
                        parentKey = GetKeyTranslationFromDictionary(projectKeys, item.ParentId);
                        break;
                    case 6://staff
                        parentKey = GetKeyTranslationFromDictionary(staffKeys, item.ParentId);
                        break;
                    case 4://stage
                        parentKey = GetKeyTranslationFromDictionary(stageKeys, item.ParentId);
                        break;
                }

                if (parentKey == null)
                {
                    return null;
                }

                _unitOfWork.SuppressTimestampUpdate = true;

                var model = _unitOfWork.CustomFieldValues.Create(organisationId, newNumberLink =>
                {
                    newNumberLink.CustomFieldId = attributeKey.KeylongValue;
                    newNumberLink.ParentId = parentKey.KeylongValue;
                    newNumberLink.ParentTypeId = customField.ParentTypeId;
                    newNumberLink.NumericValue = item.NumberValue;
                });

                model.CreatedDate = item.CreatedUTC;
                model.CreatedBy = item.CreatedBy;
                model.UpdatedDate = item.UpdatedUTC;
                model.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                key.KeylongValue = model.Id;
                return key;
            }, () => {
                customFields = _unitOfWork.CustomFields.GetAll(organisationId).ToDictionary(x => x.Id, x => x);
            });

            // Read after all earlier passes, so attributeListKeys can include the translations the
            // option pass wrote and customFieldOptions the options it saved.
            var listLinks = _legacyUnitOfWork.Attributes.FindAllListLinks(connection);
            var attributeListKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("attributelist", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var customFieldOptions = _unitOfWork.CustomFieldOptions.GetAll(organisationId).ToDictionary(x => x.Id, x => x);

            updateStatus(connection.SubscriptionId, "Importing Custom Field List Values");
            migrateMissingRows(listLinks, connection, "attributelistlink", (item, key) => {

                // A list link is resolved by its legacy option id, not its attribute id; the
                // option then gives both the custom field and, through CustomField, the parent
                // type.
                var attributeListKey = GetKeyTranslationFromDictionary(attributeListKeys, item.AttributeListId);

                if (attributeListKey == null)
                {
                    throw new Exception(string.Format("Attribute List Link: Attribute List Item not found -> {0}", item.AttributeListId));
                }

                var customFieldOption = customFieldOptions.ContainsKey(attributeListKey.KeylongValue) ? customFieldOptions[attributeListKey.KeylongValue] : null;

                if (customFieldOption == null)
                {
                    throw new Exception(string.Format("Attribute List Link: Custom field option not found -> {0}", attributeListKey.KeylongValue));
                }


                KeyTranslation parentKey = null;

                // The parent type comes through the option's CustomField reference rather than
                // from the customFields dictionary.
                switch (customFieldOption.CustomField.ParentTypeId)
                {
                    case 2://contact
                        parentKey = GetKeyTranslationFromDictionary(contactKeys, item.ParentId);
                        break;
                    case 5://contract
                        parentKey = GetKeyTranslationFromDictionary(contractKeys, item.ParentId);
                        break;
                    case 3://personnel
                        parentKey = GetKeyTranslationFromDictionary(personnelKeys, item.ParentId);
                        break;
                    case 1://project
                        parentKey = GetKeyTranslationFromDictionary(projectKeys, item.ParentId);
                        break;
                    case 6://staff
                        parentKey = GetKeyTranslationFromDictionary(staffKeys, item.ParentId);
                        break;
                    case 4://stage
                        parentKey = GetKeyTranslationFromDictionary(stageKeys, item.ParentId);
                        break;
                }

                if (parentKey == null)
                {
                    return null;
                }

                //Custom Field List Values are joined by comma in attribute lists.
                var customFieldValue = _unitOfWork.CustomFieldValues.GetByParentAndType(organisationId, parentKey.KeylongValue, customFieldOption.CustomField.ParentTypeId, customFieldOption.CustomFieldId);
                // Options selected for one parent and field share a single value row. For example,
                // a link for option Red creates the value "Red"; a later link for Blue on the same
                // parent finds it and appends, giving "Red, Blue". string.Concat treats a null
                // Value as empty, which would give ", Blue".
                if (customFieldValue != null)
                {
                    customFieldValue.Value = string.Concat(customFieldValue.Value, ", ", customFieldOption.Name);
                }
                else
                {
                    _unitOfWork.SuppressTimestampUpdate = true;

                    // Here the audit fields are set inside the initializer rather than after
                    // Create, and Value starts as the option Name.
                    customFieldValue = _unitOfWork.CustomFieldValues.Create(organisationId, newFieldValue =>
                                                       {
                                                           newFieldValue.CustomFieldId = customFieldOption.CustomFieldId;
                                                           newFieldValue.ParentId = parentKey.KeylongValue;
                                                           newFieldValue.ParentTypeId = customFieldOption.CustomField.ParentTypeId;
                                                           newFieldValue.Value = customFieldOption.Name;
                                                           newFieldValue.CreatedDate = item.CreatedUTC;
                                                           newFieldValue.CreatedBy = item.CreatedBy;
                                                           newFieldValue.UpdatedDate = item.UpdatedUTC;
                                                           newFieldValue.UpdatedBy = item.UpdatedBy;
                                                       });

                    // Saved before the Id is read, so the selection stores the database key of
                    // the new value.
                    _unitOfWork.SaveChanges();
                }

                // Set again because the append branch reaches this point without having set it.
                _unitOfWork.SuppressTimestampUpdate = true;

                // Each legacy list link becomes one selection row tying its option to the shared
                // value, so the value's text and its selections list the same options.
                var model = _unitOfWork.CustomFieldValueSelections.Create(organisationId, newListSelection =>
                {
                    newListSelection.CustomFieldOptionId = customFieldOption.Id;
                    newListSelection.CustomFieldValueId = customFieldValue.Id;
                });

                model.CreatedDate = item.CreatedUTC;
                model.CreatedBy = item.CreatedBy;
                model.UpdatedDate = item.UpdatedUTC;
                model.UpdatedBy = item.UpdatedBy;

                // This save stores the appended value, if any, together with the selection that
                // refers to it by Id.
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The "attributelistlink" translation points at the selection Id, not the value
                // Id, since several links can share one value.
                key.KeylongValue = model.Id;
                return key;
            }, () => {
                // Rebuilds customFieldOptions from the store; migrateMissingRows decides when this
                // runs.
                customFieldOptions = _unitOfWork.CustomFieldOptions.GetAll(organisationId).ToDictionary(x => x.Id, x => x);
            });
        }
    }
}
