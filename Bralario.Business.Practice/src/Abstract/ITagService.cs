/*
 * Declares tag operations scoped by organisation: creating, fetching and deleting single tags,
 * listing tag names, and reading or replacing the tags attached to a parent identified by a parent
 * type id and parent id. Tags for one parent are read and written as a single string, not a list.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITagService
    {
        Tag Create(long organisationId, Tag tag);
        Tag GetbyId(long organisationId, long id);
        Tag Delete(long organisationId, long id);
        IList<string> GetByOrganisationId(long organisationId);
        string GetUniqueTagsPerOrganisation(long organisationId);
        string GetTagsForParent(long organisationId, int parentTypeId, long parentId);
        IList<Tag> AllForOrganisationAndParentType(long organisationId, long parentTypeId);

        /// <summary>
        /// shouldSavechanges is optional and defaults to true.
        /// </summary>
        void UpdatetagsforParent(long organisationId, int parentTypeId, long parentId,
            string tags, bool shouldSavechanges=true);

        /// <summary>
        /// Both variants key the result by parent id; the Global form takes no organisation id.
        /// </summary>
        Dictionary<long, string> GetTagsForParents(long organisationId, int parentTypeId, List<long> parentIds);
        Dictionary<long, string> GetTagsForParentsGlobal(int parentTypeId, List<long> parentIds);
    }
}
