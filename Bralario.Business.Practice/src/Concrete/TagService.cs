/*
 * Handles an organisation's tags through the unit of work's Tags repository and packs tag texts
 * into comma-joined strings. Read methods either return repository results or reduce them to
 * distinct texts or per-parent strings. Create and UpdatetagsforParent call SaveChanges on the
 * shared unit of work so their staged changes are written. UpdatetagsforParent can skip that call
 * so a caller can save later.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using System;

namespace Bralario.Business.Practice.Concrete
{
    public class TagService : ITagService
    {
        private readonly IDatabaseUnitOfWork _db;

        public TagService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public Bralario.Models.Tag GetbyId(long organisationId, long id)
        {
            return _db.Tags.GetById(organisationId, id);
        }

        public Bralario.Models.Tag Create(long organisationId, Bralario.Models.Tag tag)
        {
            // SaveChanges runs right after staging, so the returned tag comes back already
            // persisted.
            var result = _db.Tags.Create(organisationId, tag);
            _db.SaveChanges();
            return result;
        }

        public Bralario.Models.Tag Delete(long organisationId, long id)
        {
            return _db.Tags.Delete(organisationId, id);
        }
        public string GetUniqueTagsPerOrganisation(long organisationId)
        {
            // Distinct compares the exact text, so "red" and "red " both stay; GetByOrganisationId
            // trims first and would merge them.
            var tags = _db.Tags.AllForOrganisation(organisationId).Select(x => x.Text).Distinct().ToList();
            return string.Join(",", tags.ToArray());
        }

        public IList<string> GetByOrganisationId(long organisationId)
        {
            return _db.Tags.AllForOrganisation(organisationId).Select(x => x.Text.Trim()).Distinct().ToList();
        }

        public IList<Bralario.Models.Tag> AllForOrganisationAndParentType(long organisationId, long parentTypeId)
        {
            return _db.Tags.AllForOrganisationAndParentType(organisationId, parentTypeId);
        }

        public string GetTagsForParent(long organisationId, int parentTypeId, long parentId)
        {
            var results = _db.Tags.AllForParent(organisationId, parentTypeId, parentId)
                .Select(x => x.Text);
            // Joins with ", " here, while the batch methods below join with a bare ",".
            return string.Join(", ", results.ToArray());
        }

        public Dictionary<long, string> GetTagsForParents(long organisationId, int parentTypeId, List<long> parentIds)
        {
            var results = new Dictionary<long, string>();
            IList<Bralario.Models.Tag> tags = _db.Tags.AllForParents(organisationId, parentTypeId, parentIds);

            // The ContainsKey check makes duplicate ids in parentIds harmless, since Add would
            // otherwise throw. Each id gets its tags joined by commas, or "" if it has none. For
            // ids [5,5,7] where 5 has "a" and "b", the result is {5:"a,b", 7:""}.
            parentIds.ForEach(id => {
                if(!results.ContainsKey(id))
                {
                    string tagsForId = string.Join(",", tags.Where(t => t.ParentId == id).Select(t => t.Text).ToArray());
                    results.Add(id, tagsForId);
                }
            });

            return results;
        }

        public Dictionary<long, string> GetTagsForParentsGlobal(int parentTypeId, List<long> parentIds)
        {
            var results = new Dictionary<long, string>();
            IList<Bralario.Models.Tag> tags = _db.Tags.AllForParentsGlobal(parentTypeId, parentIds);

            // Same grouping as GetTagsForParents, but the tags are loaded with no organisation
            // filter.
            parentIds.ForEach(id => {
                if (!results.ContainsKey(id))
                {
                    string tagsForId = string.Join(",", tags.Where(t => t.ParentId == id).Select(t => t.Text).ToArray());
                    results.Add(id, tagsForId);
                }
            });

            return results;
        }

        public void UpdatetagsforParent(long organisationId, int parentTypeId, long parentId, string tags, bool shouldSavechanges = true)
        {
            var tagsList = new List<Tag>();

            if (!string.IsNullOrEmpty(tags))
            {
                // Pieces are not trimmed, so " blue" keeps its leading space.
                var split = tags.Split(',');

                foreach (var s in split)
                {
                    // Skips the empty pieces that ",," or a trailing comma leave, so "red,,blue,"
                    // gives the two tags "red" and "blue".
                    if (!string.IsNullOrEmpty(s))
                    {
                        tagsList.Add(new Tag{OrganisationId = organisationId, ParentTypeId = parentTypeId, ParentId = parentId, Text = s});
                    }

                }
            }

            _db.Tags.UpdateTagsForParent(organisationId, parentTypeId, parentId, tagsList);

            // Passing false leaves the change staged so the caller can save it along with other
            // work.
            if (shouldSavechanges)
            {
                _db.SaveChanges();
            }
        }
    }
}
