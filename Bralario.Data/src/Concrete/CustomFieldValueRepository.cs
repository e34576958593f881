/*
 * Reads and changes custom field values, always filtered by organisation id, through the shared
 * context's CustomFieldValues set. Most reads eager-load each value's CustomField, its selections
 * and each selection's CustomFieldOption. Create, Update and Delete only change what the context
 * tracks and never save, so the caller must save the context afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public class CustomFieldValueRepository: ICustomFieldValueRepository
    {
        /// <summary>
        /// One context serves every method, so entities from tracked queries, Create and Update are
        /// all pending in it until the caller saves.
        /// </summary>
        IPracticeDbContext _db;

        public CustomFieldValueRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public IList<CustomFieldValue> All(long organisationId, CustomFieldFilterCriteria criteria)
        {
            var q = _db.CustomFieldValues.Where(f => f.OrganisationId == organisationId);
            // GetValueOrDefault(0) lets both null and 0 skip the parent type filter, so either
            // returns every value of the organisation; a null criteria object throws here.
            if (criteria.ParentTypeId.GetValueOrDefault(0) != 0)
            {
                q = q.Where(f => f.ParentTypeId == criteria.ParentTypeId.Value);
            }
            // Sorting by the related field's name is done in the query, so CustomField does not
            // need to be included.
            q = q.OrderBy(x => x.CustomField.Name);

            return q.ToList();
        }

        public CustomFieldValue Create(long organisationId, Action<CustomFieldValue> onCreated)
        {
            var practice = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

            var createdCustomFieldValue = new CustomFieldValue { OrganisationId = organisationId };
            // The callback runs after OrganisationId is set and before Add, so it can fill the
            // other properties and can also overwrite OrganisationId.
            onCreated(createdCustomFieldValue);

            _db.CustomFieldValues.Add(createdCustomFieldValue);

            return createdCustomFieldValue;
        }

        public CustomFieldValue Update(long organisationId, long id, Action<CustomFieldValue> onUpdating)
        {
            // GetById returns null for an id outside the organisation, and onUpdating then
            // receives null. Otherwise the entity is tracked, so edits made in the callback are
            // saved with the context.
            var existing = GetById(organisationId, id);
            onUpdating(existing);

            return existing;
        }

        public CustomFieldValue GetById(long organisationId, long id)
        {
            // The string path is needed because the option sits behind the selections collection;
            // FirstOrDefault yields null when nothing matches.
            return _db.CustomFieldValues.Where(f => f.OrganisationId == organisationId && f.Id == id)
                .Include(f => f.CustomField).Include(f => f.CustomFieldValueSelections).Include("CustomFieldValueSelections.CustomFieldOption").FirstOrDefault();
        }

        public void Delete(long organisationId, long id)
        {
            // SingleOrDefault throws if more than one row matches, instead of picking one.
            var cfv = _db.CustomFieldValues.Where(x => x.OrganisationId == organisationId && x.Id == id)
                .Include(f => f.CustomFieldValueSelections).SingleOrDefault();
            if (cfv != null)
            {
                if (cfv.CustomFieldValueSelections != null)
                {
                    // The selections are copied with ToList first, so removing each one does not
                    // change the collection being enumerated. They are removed before their parent
                    // value.
                    cfv.CustomFieldValueSelections.ToList()
                        .ForEach(s =>
                        {
                            _db.CustomFieldValueSelections.Remove(s);
                        });

                }
                _db.CustomFieldValues.Remove(cfv);
            }
        }

        public IList<CustomFieldValue> GetByParentId(long organisationId, long parentId, long parentTypeId)
        {
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId && f.ParentId == parentId && f.ParentTypeId == parentTypeId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").ToList();
        }

        public IList<CustomFieldValue> GetByParentIds(long organisationId, List<long> parentIds, long parentTypeId)
        {
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId && parentIds.Contains(f.ParentId) && f.ParentTypeId == parentTypeId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").ToList();
        }

        public CustomFieldValue GetByCustomFieldIdAndParentId(long organisationId, long customFieldId, long parentId,
            long parentTypeId)
        {
            // Same filter and includes as GetByParentAndType, with the custom field id passed in a
            // different position.
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId && f.ParentId == parentId &&
                            f.ParentTypeId == parentTypeId && f.CustomFieldId == customFieldId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").FirstOrDefault();
        }

        public IList<CustomFieldValue> GetByCustomFieldIdAndParentIds(long organisationId, long customFieldId,
            List<long> parentIds, long parentTypeId)
        {
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId && parentIds.Contains(f.ParentId) &&
                            f.ParentTypeId == parentTypeId && f.CustomFieldId == customFieldId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").ToList();
        }

        public IList<CustomFieldValue> GetAll(long organisationId)
        {
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").ToList();
        }

        public IList<CustomFieldValue> GetAllReadOnly(long organisationId)
        {
            // AsNoTracking leaves the results detached, so changes made to them are not saved by
            // the context.
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId)
                .AsNoTracking()
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").ToList();
        }

        public CustomFieldValue GetByParentAndType(long organisationId, long parentId, long customFieldParentTypeId, long customFieldId)
        {
            return _db.CustomFieldValues
                .Where(f => f.OrganisationId == organisationId && f.ParentId == parentId &&
                            f.ParentTypeId == customFieldParentTypeId && f.CustomFieldId == customFieldId)
                .Include(f => f.CustomFieldValueSelections)
                .Include(f => f.CustomField).Include("CustomFieldValueSelections.CustomFieldOption").FirstOrDefault();
        }

        /// <summary>
        /// check if the option is used, usually before deleting it
        /// </summary>
        public bool IsOptionInUse(long organisationId, long customFieldId, string optionName)
        {
            // Value is read as a list joined by comma and space. For optionName "Blue", the value
            // "Blue" matches by equality, "Red, Blue" matches ", Blue" and "Blue, Red" matches
            // "Blue, ". AsNoTracking avoids tracking rows that are only tested.
            return _db.CustomFieldValues.AsNoTracking().Any(x => x.OrganisationId == organisationId && x.CustomFieldId == customFieldId &&
                    (x.Value == optionName || x.Value.Contains(", " + optionName) || x.Value.Contains(optionName + ", ")));
        }
    }
}
