/*
 * Creates custom field options through an Action callback named onCreated, and lists all options
 * of an organisation.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICustomFieldOptionRepository
    {
        CustomFieldOption Create(long organisationId, System.Action<CustomFieldOption> onCreated);
        List<CustomFieldOption> GetAll(long organisationId);
    }
}
