/*
 * Records and looks up which users or contacts are marked as not following a parent entity,
 * identified by a type number and an id. Create and Delete only stage changes on the injected
 * context, since nothing here calls SaveChanges. Both list lookups first filter by type and by
 * contact or username, then pass through the private Query helper to keep only the requested
 * parent ids.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class EntityNonFollowerRepository : IEntityNonFollowerRepository
    {
        private IPracticeDbContext _db;

        public EntityNonFollowerRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public EntityNonFollower Create(EntityNonFollower entity)
        {
            // A row counts as a duplicate only if parent id, parent type, contact id and username
            // all match. The query runs against the database, so an entity that has been added but
            // not yet saved is not found.
            var entityNonFollower = _db.EntityNonFollowers.Where(eachNonFollower =>
            eachNonFollower.ParentEntityId == entity.ParentEntityId &&
            eachNonFollower.ParentEntityType == entity.ParentEntityType &&
            eachNonFollower.ContactId == entity.ContactId &&
            eachNonFollower.Username == entity.Username).FirstOrDefault();

            if (entityNonFollower != null)
            {
                return entityNonFollower;
            }

            // Add returns the instance it was given, which is now tracked as Added.
            return _db.EntityNonFollowers.Add(entity);
        }

        public void Delete(string username, long parentEntityType, long parentEntityId)
        {
            // This match ignores ContactId, and only the first matching row is removed. If there
            // is no match, nothing happens.
            var entityNonFollower = _db.EntityNonFollowers.Where(eachNonFollower =>
            eachNonFollower.ParentEntityId == parentEntityId &&
            eachNonFollower.ParentEntityType == parentEntityType &&
            eachNonFollower.Username == username).FirstOrDefault();

            if (entityNonFollower != null)
            {
                _db.EntityNonFollowers.Remove(entityNonFollower);
            }
        }

        public EntityNonFollower Get(long Id)
        {
            // Returns null when no row has this id.
            return _db.EntityNonFollowers.Where(eachNonFollower => eachNonFollower.Id == Id).FirstOrDefault();            
        }

        public List<EntityNonFollower> GetByContactId(long contactId, long parentEntityType, List<long> entityIds)
        {
            var query = _db.EntityNonFollowers.Where(eachNonFollower =>
                eachNonFollower.ContactId == contactId && eachNonFollower.ParentEntityType == parentEntityType);
            
            return Query(query, entityIds).ToList();
        }

        public List<EntityNonFollower> GetByUsername(string username, long parentEntityType, List<long> entityIds)
        {
            var query = _db.EntityNonFollowers.Where(eachNonFollower =>
                eachNonFollower.Username == username && eachNonFollower.ParentEntityType == parentEntityType);
            
            return Query(query, entityIds).ToList();
        }

        private IQueryable<EntityNonFollower> Query(IQueryable<EntityNonFollower> query, List<long> entitiyIds)
        {
            // Contains becomes an IN clause, so an empty id list gives an empty result.
            return query.Where(eachEntityNonFollower => entitiyIds.Contains(eachEntityNonFollower.ParentEntityId) == true);
        }
    }
}
