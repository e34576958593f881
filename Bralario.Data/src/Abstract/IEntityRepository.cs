/*
 * Declares generic read and update of one field on an entity. The entity, its id field, the id
 * value and the updated field are all named by strings, and the new value is also passed as a
 * string.
 */
using Bralario.Models;
using Bralario.Models.Admin;

namespace Bralario.Data.Abstract
{
    public interface IEntityRepository
    {
        EntityData GetEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName);
        void UpdateEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName, string updatedFieldNewValue);
    }
}
