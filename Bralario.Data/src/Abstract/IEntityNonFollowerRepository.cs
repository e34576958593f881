/*
 * Declares storage for EntityNonFollower records. Deletion is keyed by username, parent entity id
 * and parent entity type, and lookups go by contact id or by username, each narrowed by parent
 * entity type and a list of entity ids.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IEntityNonFollowerRepository
    {
        EntityNonFollower Create(EntityNonFollower entity);
        EntityNonFollower Get(long Id);
        void Delete(string username, long parentEntityId, long parentEntityType);
        List<EntityNonFollower> GetByContactId(long contactId, long parentEntityType, List<long> entityIds);
        List<EntityNonFollower> GetByUsername(string username, long parentEntityType,List<long> entityIds);
    }
}
