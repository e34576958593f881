/*
 * Manages an organisation's custom field definitions through one shared database unit of work:
 * reads go straight to its repositories, while each write validates or checks the target, stages
 * its changes and then commits with a single SaveChanges. Create copies the incoming model onto a
 * new repository entity and, for choice and drop-down types, stages one option per supplied option
 * before that one save. SetActive and SetRequired fetch the field by organisation and id, edit it
 * in place and save. The private validate routine guards both Create and Update and throws
 * ValidationException on the first rule broken.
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
    public class CustomFieldService :  ICustomFieldService
    {
        /// <summary>
        /// Shared by every method; writes stage changes through its repositories and reach the
        /// store only when SaveChanges is called.
        /// </summary>
        private readonly IDatabaseUnitOfWork unitOfWork;      
        
        public CustomFieldService(IDatabaseUnitOfWork unitOfWork)            
        {            
            this.unitOfWork = unitOfWork;            
        }
      
        public Infrastructure.Abstract.IPagingList<Bralario.Models.CustomField> GetPaged(long organisationId, CustomFieldFilterCriteria criteria)
        {            
            return unitOfWork.CustomFields.GetPaged(organisationId, criteria);
        }

        public CustomField Get(long organisationId, long customFieldId)
        {            
            return unitOfWork.CustomFields.GetbyId(organisationId, customFieldId);
        }
                
        public CustomField Create(Bralario.Models.CustomField customField)
        {
            // Validation runs before anything is staged, so a rejected field adds nothing to the
            // unit of work.
            validate(customField);

            // Only the listed properties are copied onto the new entity; options are not part of
            // this copy and are staged separately below.
            var newCustomField = unitOfWork.CustomFields.Create(customField.OrganisationId, c =>
            {
                c.Name = customField.Name;
                c.Description = customField.Description;
                c.ParentTypeId = customField.ParentTypeId;
                c.DataTypeId = customField.DataTypeId;
                c.IsActive = customField.IsActive;
                c.IsAlert = customField.IsAlert;
                c.IsMandatory = customField.IsMandatory;
                c.DecimalPlaces = customField.DecimalPlaces;
                c.Sort = customField.Sort;
                c.AlertAfterDays = customField.AlertAfterDays;
                c.AlertMessage = customField.AlertMessage;
                c.AlertBefore = customField.AlertBefore;
                c.AlertBeforeDays = customField.AlertBeforeDays;
                c.AlertBeforeMessage = customField.AlertBeforeMessage;
            });

            // Options are created only for Choice and DropDown fields; options supplied with any
            // other data type are ignored.
            if (customField.DataTypeId == (int)CustomFieldDataTypes.Choice || customField.DataTypeId == (int)CustomFieldDataTypes.DropDown)
            {
                foreach (var option  in customField.CustomFieldOptions)
                {
                    unitOfWork.CustomFieldOptions.Create(customField.OrganisationId, o =>
                    {
                        o.Name = option.Name;
                        o.AccountCode = option.AccountCode;
                        o.Sort = option.Sort;
                        o.IsActive= option.IsActive;
                    });
                }
            }

            // One save commits the new field together with every option staged above.
            unitOfWork.SaveChanges();            
            return newCustomField;
        }

        public CustomField Update(Bralario.Models.CustomField customField)
        {
            validate(customField);

            // Unlike Create, the whole model is handed to the repository, and options get no
            // separate handling here.
            var result = unitOfWork.CustomFields.Update(customField);
            unitOfWork.SaveChanges();

            return result;

        }

        public void Delete(long organisationId, long customFieldId)
        {
            // Usage is checked by field id alone; a field already in use cannot be deleted and has
            // to be deactivated through SetActive instead.
            if (unitOfWork.CustomFields.IsInUse(customFieldId)) {
                throw new ValidationException(string.Format(L10n.Strings.XYZCannotBeDeletedAsItHasBeenUsedXYZShouldBeMadeInactive, L10n.Strings.CustomField));
            }

            unitOfWork.CustomFields.Delete(organisationId, customFieldId);
            unitOfWork.SaveChanges();
        }

        public CustomField SetActive(long organisationId, long customFieldId, bool isActive)
        {
            var customField = unitOfWork.CustomFields.GetbyId(organisationId, customFieldId);

            // The lookup uses both organisation and id, so an id that this organisation does not
            // return is reported as not found.
            if (customField == null)
            {
                throw new ValidationException(L10n.Strings.XYZNotFound.FormatString(L10n.Strings.CustomField));
            }

            // No Update call is made; the change to the fetched entity is persisted only through
            // the following SaveChanges.
            customField.IsActive = isActive;
            unitOfWork.SaveChanges();

            return customField;                        
        }

        public CustomField SetRequired(long organisationId, long customFieldId, bool isRequired)
        {
            var customField = unitOfWork.CustomFields.GetbyId(organisationId, customFieldId);

            if (customField == null)
            {
                throw new ValidationException(L10n.Strings.XYZNotFound.FormatString(L10n.Strings.CustomField));
            }

            // Stage fields can always be made optional; only setting them to required is refused.
            if (customField.ParentTypeId == (int)CustomFieldParentType.Stage && isRequired)
            {
                throw new ValidationException(L10n.Strings.StageCustomFieldCannotBeMarkedAsRequired);
            }

            customField.IsMandatory = isRequired;
            unitOfWork.SaveChanges();

            return customField;
        }

        public IEnumerable<Bralario.Models.CustomField> GetAll(long organisationId)
        {
            // An empty filter criteria is passed, so the organisation's fields come back under
            // whatever defaults that criteria carries.
            return unitOfWork.CustomFields.All(organisationId, new CustomFieldFilterCriteria());
        }

        public IEnumerable<Bralario.Models.CustomField> GetAllByParentTypes(long organisationId, List<int> parentTypeIds)
        {
            var fields = new List<Bralario.Models.CustomField>();
            // One repository query per parent type id, with results appended in list order; an
            // empty list returns no fields, and a repeated id adds the same fields twice.
            parentTypeIds.ForEach(id =>
            {
                fields.AddRange(unitOfWork.CustomFields.All(organisationId, new CustomFieldFilterCriteria() { ParentTypeId = id }));
            });
            return fields;
        }

        private void validate(Bralario.Models.CustomField customField)
        {
            if (customField.OrganisationId <= 0)
            {
                throw new ValidationException(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Organisation));
            }

            if (string.IsNullOrEmpty(customField.Name))
            {
                throw new ValidationException(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Name));
            }

            // The field's own Id is passed so the check can tell the field being saved apart from
            // others with the same name under the same organisation and parent type.
            if (!unitOfWork.CustomFields.IsUnique(customField.OrganisationId, customField.Id, customField.ParentTypeId, customField.Name))
            {
                throw new ValidationException(string.Format(L10n.Strings.XYZAlreadyExists, L10n.Strings.CustomField));
            }

            // Option rules apply only to Choice and DropDown fields: at least one option, none
            // with an empty name, and all names distinct, checked in that order.
            if (customField.DataTypeId == (int)CustomFieldDataTypes.Choice ||
                customField.DataTypeId == (int)CustomFieldDataTypes.DropDown)
            {
                if(customField.CustomFieldOptions.Count == 0 )
                {
                    throw new ValidationException(string.Format(L10n.Strings.AtLeastOneCustomFieldOptionIsRequired, L10n.Strings.CustomFieldOptionNames));
                }

                if (customField.CustomFieldOptions.AreNamesEmpty())
                {
                    throw new ValidationException(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.CustomFieldOptionNames));
                }

                if (!customField.CustomFieldOptions.AreNamesUnique())
                {
                    throw new ValidationException(string.Format(L10n.Strings.XYZMustBeUnique, L10n.Strings.CustomFieldOptionNames));
                }

            }

        }

        public bool IsOptionInUse(long organisationId, long customFieldId, string optionName)
        {
            // The check goes to the custom field values repository and matches the option by name,
            // not by id.
            return unitOfWork.CustomFieldValues.IsOptionInUse(organisationId, customFieldId, optionName);
        }

        public void UpdateSortOrder(IEnumerable<Tuple<long, int>> updatedSortOrder)
        {
            // The whole batch of sort changes is staged and then committed with one save.
            unitOfWork.CustomFields.UpdateSortOrder(updatedSortOrder);
            unitOfWork.SaveChanges();
        }
    }
}
