/*
 * Declares storage for custom field values, scoped by organisation. Values are created and updated
 * through Action callbacks. They are located by a parent id with a long parent type id, and
 * optionally a custom field id. Batch forms take a List<long> of parent ids.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICustomFieldValueRepository
    {
        CustomFieldValue Create(long organisationId, System.Action<CustomFieldValue> onCreated);
        CustomFieldValue Update(long organisationId, long id, System.Action<CustomFieldValue> onUpdating);
        CustomFieldValue GetById(long organisationId, long id);

        void Delete(long organisationId, long id);
        IList<CustomFieldValue> All(long organisationId, CustomFieldFilterCriteria criteria);

        /// <summary>
        /// parentTypeId is a long here, while ICustomFieldRepository.GetbyNameAndParentType and
        /// IsUnique take an int parent type id.
        /// </summary>
        IList<CustomFieldValue> GetByParentId(long organisationId, long parentId,long parentTypeId);

        IList<CustomFieldValue> GetByParentIds(long organisationId, List<long> parentIds, long parentTypeId);

        IList<CustomFieldValue> GetAll(long organisationId);

        IList<CustomFieldValue> GetAllReadOnly(long organisationId);

        /// <summary>
        /// This method and GetByCustomFieldIdAndParentId take the same four ids, but in a different
        /// order: here the parent id comes before the custom field id. Arguments must follow each
        /// method's own order.
        /// </summary>
        CustomFieldValue GetByParentAndType(long organisationId, long parentId, long customFieldParentTypeId, long customFieldId);

        CustomFieldValue GetByCustomFieldIdAndParentId(long organisationId, long customFieldId, long parentId, long parentTypeId);

        /// <summary>
        /// Finds an option by its name string, not by an option id.
        /// </summary>
        bool IsOptionInUse(long organisationId, long customFieldId, string optionName);

        IList<CustomFieldValue> GetByCustomFieldIdAndParentIds(long organisationId, long customFieldId, List<long> parentIds, long parentTypeId);
    }
}
