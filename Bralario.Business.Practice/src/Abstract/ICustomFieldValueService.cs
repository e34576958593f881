/*
 * Declares reading, saving and validating custom field values for one parent or a list of parents,
 * where a parent is identified by its id together with a parentTypeId.
 */
using System.Collections.Generic;

using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICustomFieldValueService
    {
        List<CustomFieldValue> GetValuesByParentId(long organisationId, long parentId, long parentTypeId);

        List<CustomFieldValue> GetValuesByParentIds(long organisationId, List<long> parentIds, long parentTypeId);

        /// <summary>
        /// excludeNullValues defaults to false, so a caller that omits it does not ask for null
        /// values to be dropped.
        /// </summary>
        List<CustomFieldAndValue> GetFieldsAndValuesByParentId(long organisationId, long parentId, long parentTypeId, bool excludeNullValues = false);

        List<CustomFieldAndValue> GetFieldsAndValuesByParentIds(long organisationId, List<long> parentIds, long parentTypeId, bool excludeNullValues = false);

        void SaveFieldsAndValuesByParentId(long organisationId, long parentId, long parentTypeId, List<CustomFieldAndValue> customFieldsAndValues);

        bool ValidateCustomFieldValues(long organisationId, long parentTypeId, List<CustomFieldAndValue> customFieldsAndValues);
    }
}
