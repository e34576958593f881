/*
 * Custom field definitions are stored per organisation, together with their options. Reads filter
 * by organisation, parent type and active status, and build queries step by step before running
 * them once. The Create, Update, Delete and UpdateSortOrder methods only change entities tracked
 * by the shared context and never save, so the caller must commit the changes. Options are
 * reconciled only for select and multi-select fields.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CustomFieldRepository : ICustomFieldRepository
    {
        private IPracticeDbContext _db;

        #region Methods

        public CustomFieldRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public IPagingList<CustomField> GetPaged(long organisationId, CustomFieldFilterCriteria criteria)
        {
            IQueryable<CustomField> customFields = _db.CustomFields.Where(f => f.OrganisationId == organisationId)
                .Include(c => c.CustomFieldOptions);

            // A null ParentTypeId is read as the int default and compared with None. Any other
            // value limits the list to that parent type.
            if (criteria.ParentTypeId.GetValueOrDefault() != (int)CustomFieldParentType.None)
            {
                customFields = customFields.Where(f => f.ParentTypeId == criteria.ParentTypeId.Value);
            }

            // A null or 1 ActiveId shows only active fields and 0 shows only inactive ones. Any
            // other value applies no status filter, so both are returned.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                customFields = customFields.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                customFields = customFields.Where(x => x.IsActive == false);
            }

            if (!string.IsNullOrEmpty(criteria.Search))
            {
                customFields = customFields.Where(d => d.Name.Contains(criteria.Search));
            }

            // Sorting by name before paging keeps page boundaries stable between requests.
            customFields = customFields.OrderBy(x => x.Name);
            return customFields.ToPagingList(criteria);
        }

        /// <summary>
        /// Uses the same filters as GetPaged, except that search is ignored and every match is
        /// returned without paging.
        /// </summary>
        public IList<CustomField> All(long organisationId, CustomFieldFilterCriteria criteria)
        {
            IQueryable<CustomField> customFields = _db.CustomFields.Where(f => f.OrganisationId == organisationId).Include(f => f.CustomFieldOptions);

            if (criteria.ParentTypeId.GetValueOrDefault() != (int)CustomFieldParentType.None)
            {
                customFields = customFields.Where(f => f.ParentTypeId == criteria.ParentTypeId.Value);
            }

            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                customFields = customFields.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                customFields = customFields.Where(x => x.IsActive == false);
            }

            customFields = customFields.OrderBy(x => x.Name);

            return customFields.ToList();
        }

        /// <summary>
        /// The onCreated callback runs before the entity is added, so the caller can fill in its
        /// fields. The new field always starts active and is not saved here.
        /// </summary>
        public CustomField Create(long organisationId, Action<CustomField> onCreated)
        {
            var organisation = _db.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            var CustomField = new CustomField
            {
                OrganisationId = organisationId,
                IsActive = true
            };
            onCreated(CustomField);
            _db.CustomFields.Add(CustomField);
            return CustomField;
        }

        public CustomField GetbyId(long organisationId, long id)
        {
            var obj = _db.CustomFields.Where(f => f.OrganisationId == organisationId && f.Id == id).Include(f => f.CustomFieldOptions).FirstOrDefault();
            if (obj != null)
            {
                // Only select and multi-select fields have their options put in Sort order. Other
                // types keep the order the options were loaded in.
                if (obj.DataTypeId == (int)CustomFieldDataTypes.Select || obj.DataTypeId == (int)CustomFieldDataTypes.MultiSelect)
                {
                    obj.CustomFieldOptions = obj.CustomFieldOptions.OrderBy(o => o.Sort).ToList();
                }
            }
            return obj;
        }

        public CustomField GetbyNameAndParentType(long organisationId, string name, int parentTypeId)
        {
            return _db.CustomFields.Where(f => f.OrganisationId == organisationId && f.Name == name && f.ParentTypeId == parentTypeId).Include(f => f.CustomFieldOptions).FirstOrDefault();
        }

        public IList<CustomField> GetAll(long organisationId)
        {
            return _db.CustomFields.Where(c => c.OrganisationId == organisationId).Include(c => c.CustomFieldOptions).OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Excluding the field's own id lets an edit keep its name. For example, if field 5 is
        /// named "Region", checking id 5 with "Region" returns true, while checking id 6 returns
        /// false. Names only clash within the same organisation and parent type.
        /// </summary>
        public bool IsUnique(long organisationId, long id, int parentTypeId, string name)
        {
            return _db.CustomFields.Where(r => r.OrganisationId == organisationId && r.ParentTypeId == parentTypeId && r.Id != id && r.Name == name).FirstOrDefault() == null;
        }

        /// <summary>
        /// Any stored value for this field counts as use, whatever entity it belongs to.
        /// </summary>
        public bool IsInUse(long id)
        {
            return _db.CustomFieldValues.Where(x => x.CustomFieldId == id).Count() > 0;
        }

        public void Delete(long organisationId, long customFieldId)
        {
            var entity = _db.CustomFields.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == customFieldId);
            if (entity != null)
            {
                // The options are removed before the field itself, and both removals are only
                // marked on the context.
                foreach (CustomFieldOption option in _db.CustomFieldOptions.Where(x => x.CustomFieldId == entity.Id))
                {
                    _db.CustomFieldOptions.Remove(option);
                }
                _db.CustomFields.Remove(entity);
            }
        }

        public CustomField Update(CustomField customField)
        {
            // The field is looked up by id alone, and a missing id throws KeyNotFoundException
            // instead of returning null.
            var entity = _db.CustomFields.SingleOrDefault(x => x.Id == customField.Id);

            if (entity == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            entity.Name = customField.Name;
            entity.Description = customField.Description;
            entity.ParentTypeId = customField.ParentTypeId;
            entity.DataTypeId = customField.DataTypeId;
            entity.IsActive = customField.IsActive;
            entity.IsAlert = customField.IsAlert;
            entity.IsMandatory = customField.IsMandatory;
            entity.DecimalPlaces = customField.DecimalPlaces;
            entity.Sort = customField.Sort;
            entity.AlertAfterDays = customField.AlertAfterDays;
            entity.AlertMessage = customField.AlertMessage;
            entity.AlertBefore = customField.AlertBefore;
            entity.AlertBeforeDays = customField.AlertBeforeDays;
            entity.AlertBeforeMessage = customField.AlertBeforeMessage;

            // For other data types the stored options are left untouched.
            if (entity.DataTypeId == (int)CustomFieldDataTypes.Select || entity.DataTypeId == (int)CustomFieldDataTypes.MultiSelect)
            {
                // This is a query, so each lookup in the loop and the removal pass below read from
                // the database.
                var customFieldOptionList = _db.CustomFieldOptions.Where(x => x.CustomFieldId == entity.Id);
                foreach (var option in customField.CustomFieldOptions)
                {
                    // Save the new or update the existing information.
                    var customFieldOption = customFieldOptionList.Where(x => x.Id == option.Id).FirstOrDefault();
                    // An incoming option whose id matches no stored option is treated as new and
                    // added through the field's collection.
                    if (customFieldOption == null)
                    {
                        // New entity
                        if (entity.CustomFieldOptions == null)
                        {
                            entity.CustomFieldOptions = new List<CustomFieldOption>();
                        }

                        entity.CustomFieldOptions.Add(
                            new CustomFieldOption
                            {
                                OrganisationId = option.OrganisationId,
                                CustomFieldId = option.CustomFieldId,
                                Name = option.Name,
                                AccountCode = option.AccountCode,
                                Sort = option.Sort,
                                IsActive = option.IsActive
                            });                       
                    }
                    else 
                    {
                        // Update current entity
                        customFieldOption.Name = option.Name;
                        customFieldOption.AccountCode = option.AccountCode;
                        customFieldOption.Sort = option.Sort;
                        customFieldOption.IsActive = option.IsActive;
                    }
                }                

                // Remove items that do not exist anymore.
                foreach (var option in customFieldOptionList)
                {
                    // Stored options are matched against the incoming list by name, not by id. For
                    // example, with Red (id 1) and Blue (id 2) stored and Red (id 1) and Green (id
                    // 0) sent, Red is updated, Green is added and Blue is removed.
                    if (!customField.CustomFieldOptions.Select(x => x.Name).Contains(option.Name))
                    {
                        _db.CustomFieldOptions.Remove(option);
                    }
                }
            }

            return entity;
        }

        public void UpdateSortOrder(IEnumerable<Tuple<long, int>> updatedSortOrder)
        {
            // Item1 is the field id and Item2 the new sort value. Ids that are not found are
            // skipped without an error.
            foreach (Tuple<long, int> newSortOrderInfo in updatedSortOrder)
            {
                {
                    var customField = _db.CustomFields.Where(x => x.Id == newSortOrderInfo.Item1).FirstOrDefault();
                    if (customField != null)
                    {
                        customField.Sort = newSortOrderInfo.Item2;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Not used: onboarding seeds no custom fields (no caller asks for it).
        /// </summary>
        public void Onboard(long organisationId, long industryId, string country)
        {
            throw new NotImplementedException();
        }
    }
}
