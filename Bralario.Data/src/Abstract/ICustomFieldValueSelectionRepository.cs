/*
 * Declares storage for selections attached to custom field values, scoped by organisation.
 * Selections are created and updated through Action callbacks. They can be listed for one custom
 * field value id or for a list of custom field option ids.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICustomFieldValueSelectionRepository
    {
        CustomFieldValueSelection GetById(long organisationId, long id);
        CustomFieldValueSelection Create(long organisationId, System.Action<CustomFieldValueSelection> onCreated);
        CustomFieldValueSelection Update(long organisationId, long id, System.Action<CustomFieldValueSelection> onUpdating);
        IList<CustomFieldValueSelection> GetByCustomFieldValueId(long organisationId, long id);
        void Delete(long organisationId, long id);

        IList<CustomFieldValueSelection> GetByCustomFieldOptionIds(long organisationId, List<long> customFieldOptionsIds);
    }
}
