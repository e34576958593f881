/*
 * Declares management of custom field definitions: listing all or by parent type ids, paging,
 * CRUD, toggling active and required flags, checking whether an option name is used, and
 * reordering.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICustomFieldService
    {
        IEnumerable<CustomField> GetAllByParentTypes(long organisationId, List<int> parentTypeIds);

        IEnumerable<CustomField> GetAll(long organisationId);

        IPagingList<CustomField> GetPaged(long organisationId, CustomFieldFilterCriteria criteria);

        CustomField Get(long organisationId, long customFieldId);

        CustomField Create(CustomField customField);

        CustomField Update(CustomField customField);

        void Delete(long organisationId, long customFieldId);

        CustomField SetActive(long organisationId, long customFieldId, bool isActive);

        CustomField SetRequired(long organisationId, long customFieldId, bool isRequired);

        /// <summary>
        /// Takes the option by its name string, not by an id.
        /// </summary>
        bool IsOptionInUse(long organisationId, long customFieldId, string optionName);

        /// <summary>
        /// Each Tuple pairs a long with an int, and no organisation id is passed.
        /// </summary>
        void UpdateSortOrder(IEnumerable<System.Tuple<long, int>> updatedSortOrder);
    }
}
