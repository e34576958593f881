/*
 * Reads and changes tag records scoped by organisation, and by a parent type and parent id that
 * tie each tag to some owning record. Every lookup filters the context's Tags set by these keys.
 * Create, Delete and UpdateTagsForParent only add or remove entities on the injected context, and
 * no save is called here. UpdateTagsForParent reuses Create, so new tags always get the
 * organisation passed to it.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class TagRepository : ITagRepository
    {
        /// <summary>
        /// Shared context that all queries and staged adds and removes go through.
        /// </summary>
        private IPracticeDbContext _context;

        public TagRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public Tag GetById(long organisationId, long id)
        {
            // Returns null when no tag has this id within the organisation, so an id from another
            // organisation is not found.
            return _context.Tags.AsQueryable().Where(i => 
                i.OrganisationId == organisationId &&
                i.Id == id).FirstOrDefault();
        }

        public Tag Create(long organisationId, Tag tag)
        {
            // Overwrites whatever organisation the caller set, and returns the same instance it
            // was given.
            tag.OrganisationId = organisationId;

            _context.Tags.Add(tag);

            return tag;
        }

        public Tag Delete(long organisationId, long id)
        {
            Tag savedRec = _context.Tags.AsQueryable()
                .Where(i => 
                    i.OrganisationId == organisationId &&
                    i.Id == id)
                .FirstOrDefault();

            // A missing or foreign id removes nothing and returns null.
            if(!(savedRec == null))
                _context.Tags.Remove(savedRec);

            return savedRec;
        }

        public IList<Tag> AllForOrganisation(long organisationId)
        {
            // AsNoTracking means edits to these tags are not picked up by the context, unlike the
            // results of the other list methods.
            return _context.Tags.AsQueryable()
                .Where(c => c.OrganisationId == organisationId)
                .AsNoTracking()
                .ToList();
        }

        public IList<Tag> AllForOrganisationAndParentType(long organisationId, long parentTypeId)
        {
            return _context.Tags.AsQueryable()
                .Where(a => a.OrganisationId == organisationId && a.ParentTypeId == parentTypeId)
                .ToList();
        }

        public IList<Tag> AllForParent(long organisationId, long parentTypeId, long parentId)
        {
            return _context.Tags.AsQueryable()
                .Where(c => c.OrganisationId == organisationId && c.ParentTypeId == parentTypeId && c.ParentId == parentId).ToList();

        }

        public IList<Tag> AllForParents(long organisationId, long parentTypeId, List<long> parentId)
        {
            // Duplicate ids are dropped before Contains becomes an IN list; an empty list matches
            // no tags.
            var listOfIds = parentId.Distinct().ToList();
            return _context.Tags.AsQueryable()
                .Where(c => c.OrganisationId == organisationId && c.ParentTypeId == parentTypeId && listOfIds.Contains(c.ParentId)).ToList();

        }

        /// <summary>
        /// Has no organisation filter, so it returns matching tags across all organisations.
        /// </summary>
        public IList<Tag> AllForParentsGlobal(long parentTypeId, List<long> parentId)
        {
            var listOfIds = parentId.Distinct().ToList();
            return _context.Tags.AsQueryable()
                .Where(c => c.ParentTypeId == parentTypeId && listOfIds.Contains(c.ParentId)).ToList();

        }

        public void UpdateTagsForParent(long organisationId, long parentTypeId, long parentId, IList<Tag> tags)
        {
            // Deferred query: it runs once here and again for every incoming tag checked in the
            // second loop.
            var currentTagsForParent = _context.Tags.AsQueryable()
                .Where(c => c.OrganisationId == organisationId && c.ParentTypeId == parentTypeId && c.ParentId == parentId);

            // Removes each stored tag whose Id is absent from the incoming list, e.g. stored
            // {1,2,3} with incoming {2,0} removes 1 and 3.
            currentTagsForParent.ToList().ForEach(b =>
            {
                if (tags.Where(n => n.Id == b.Id).FirstOrDefault() == null)
                    _context.Tags.Remove(b);
            });

            tags.ToList().ForEach(b =>
            {
                // Adds incoming tags that are new (Id 0) or not among the stored ones; matching
                // tags such as 2 are left as stored, so their changed fields are not copied.
                if (b.Id == 0 || currentTagsForParent.Where(n => n.Id == b.Id).FirstOrDefault() == null)
                    Create(organisationId, b);
            });
        }


    }
}
