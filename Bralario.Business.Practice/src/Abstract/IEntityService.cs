/*
 * Declares generic entity access in which the entity, its id field, the id value and a field name
 * are all passed as strings, read through GetEntity and written through UpdateEntity with a string
 * new value.
 */
using Bralario.Models;
using Bralario.Models.Admin;

namespace Bralario.Business.Practice.Abstract
{
    public interface IEntityService
    {
        EntityData GetEntity(string entityName,
                             string idFieldName,
                             string idFieldValue,
                             string updatedFieldName);

        void UpdateEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName,
                          string updatedFieldNewValue);
    }
}
