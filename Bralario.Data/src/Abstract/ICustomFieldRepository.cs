/*
 * Declares per-organisation custom field definitions. A field is created through an Action
 * callback, looked up by id or by name plus an int parent type id, and listed in full, filtered or
 * paged form.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICustomFieldRepository 
    {
        IPagingList<CustomField> GetPaged(long organisationId, CustomFieldFilterCriteria criteria);
        void Onboard(long organisationId, long industryId, string country);
        CustomField Create(long organisationId, System.Action<CustomField> onCreated);
        CustomField GetbyId(long organisationId, long id);
        CustomField GetbyNameAndParentType(long organisationId, string name, int parentTypeId);

        IList<CustomField> All(long organisationId, CustomFieldFilterCriteria criteria);

        IList<CustomField> GetAll(long organisationId);

        /// <summary>
        /// Uniqueness is checked within one int parentTypeId, for a name together with an id.
        /// </summary>
        bool IsUnique(long organisationId, long id, int parentTypeId, string name);

        /// <summary>
        /// IsInUse takes only the field id, with no organisation id.
        /// </summary>
        bool IsInUse(long id);

        void Delete(long organisationId, long customFieldId);

        CustomField Update(CustomField customField);

        /// <summary>
        /// Takes pairs of a long and an int and no organisation id; the element type is
        /// IEnumerable&lt;Tuple&lt;long, int&gt;&gt;.
        /// </summary>
        void UpdateSortOrder(IEnumerable<Tuple<long, int>> updatedSortOrder);
    }
}
