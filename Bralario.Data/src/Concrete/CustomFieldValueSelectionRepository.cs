/*
 * Gives organisation-scoped access to CustomFieldValueSelection rows through IPracticeDbContext,
 * and every query filters by organisationId so one organisation never reads another's rows. Create
 * and Delete only stage changes on the context and nothing here saves them, so the caller must
 * save afterwards. Create and Update hand the entity to a callback that fills in or edits its
 * fields.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CustomFieldValueSelectionRepository : ICustomFieldValueSelectionRepository
    {
        private IPracticeDbContext _db;

        #region Methods

        public CustomFieldValueSelectionRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public CustomFieldValueSelection GetById(long organisationId, long id)
        {
            // Returns null when no row matches both the organisation and the id.
            return _db.CustomFieldValueSelections.Where(f => f.OrganisationId == organisationId && f.Id == id).FirstOrDefault();
        }

        public void Delete(long organisationId, long id)
        {
            // SingleOrDefault throws if more than one row matches, while a missing row makes
            // Delete do nothing.
            var entity = _db.CustomFieldValueSelections.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (entity != null)
            {
                _db.CustomFieldValueSelections.Remove(entity);
            }
        }

        public IList<CustomFieldValueSelection> GetByCustomFieldValueId(long organisationId, long id)
        {
            return _db.CustomFieldValueSelections.Where(f => f.OrganisationId == organisationId && f.CustomFieldValueId == id).ToList();
        }

        public IList<CustomFieldValueSelection> GetByCustomFieldOptionIds(long organisationId, List<long> customFieldOptionsIds)
        {
            // The Include loads each selection's CustomFieldValue in the same query, and an empty
            // id list gives an empty result.
            return _db.CustomFieldValueSelections.Where(f => f.OrganisationId == organisationId && customFieldOptionsIds.Contains(f.CustomFieldOptionId)).Include(l => l.CustomFieldValue).ToList();
        }

        public CustomFieldValueSelection Create(long organisationId, Action<CustomFieldValueSelection> onCreated)
        {
            var organisation = _db.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            var CustomFieldValueSelection = new CustomFieldValueSelection
            {
                OrganisationId = organisationId
            };
            // The callback runs before Add, so if it throws, nothing is staged.
            onCreated(CustomFieldValueSelection);
            _db.CustomFieldValueSelections.Add(CustomFieldValueSelection);
            return CustomFieldValueSelection;
        }

        public CustomFieldValueSelection Update(long organisationId, long id, Action<CustomFieldValueSelection> onUpdating)
        {
            var CustomFieldValueSelection = GetById(organisationId, id);
            // If GetById found no row, the callback receives null.
            onUpdating(CustomFieldValueSelection);
            return CustomFieldValueSelection;
        }

        #endregion
    }
}
