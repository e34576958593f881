/*
 * Declares tag storage scoped by organisation. Tags attach to a parent given by a parent type id
 * and a parent id, and reads cover one parent, many parents or a whole parent type.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ITagRepository
    {
        Tag GetById(long organisationId, long id);
        Tag Create(long organisationId, Tag tag);
        Tag Delete(long organisationId, long id);
        IList<Tag> AllForOrganisation(long organisationId);
        IList<Tag> AllForParent(long organisationId, long parentTypeId, long parentId);
        IList<Tag> AllForOrganisationAndParentType(long organisationId, long parentTypeId);
        IList<Tag> AllForParents(long organisationId, long parentTypeId, List<long> parentId);
        /// <summary>
        /// The only member without an organisation id, so it reads by parent alone.
        /// </summary>
        IList<Tag> AllForParentsGlobal(long parentTypeId, List<long> parentId);
        void UpdateTagsForParent(long organisationId, long parentTypeId, long parentId, IList<Tag> tags);
    }
}
