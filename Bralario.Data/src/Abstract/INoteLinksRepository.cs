/*
 * Declares storage for NoteLink records, which join a note id to a nullable project, staff or
 * contact id. The parent kind is a WellKnownConstants.NoteTypes value, and lookups take lists of
 * parent ids so many parents are read at once.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure;
using System;

namespace Bralario.Data.Abstract
{
    public interface INoteLinksRepository
    {
        IList<NoteLink> AllForParents( long organisationId, WellKnownConstants.NoteTypes parentTypeId, List<long>  parentId );
        /// <summary>
        /// Returns notes grouped per parent id, as a Dictionary from long to
        /// IEnumerable&lt;Note&gt;.
        /// </summary>
        Dictionary<long, IEnumerable<Note>> GetNotesForParents(long organisationId, WellKnownConstants.NoteTypes parentTypeId, List<long> parentIds);
        IList<NoteLink> AllForOrganisation(long organisationId);
        /// <summary>
        /// projectId, staffId and contactId are nullable, and NoteLinkExists takes the same set.
        /// </summary>
        void CreateNoteLink(long organisationId, long noteId, long? projectId, long? staffId, long? contactId);
        bool NoteLinkExists(long organisationId, long noteId, long? projectId, long? staffId, long? contactId);
        /// <summary>
        /// Delete and DeleteNoteComment take id before organisationId, the reverse of AllForParents
        /// and CreateNoteLink. Both are longs, so swapped arguments still compile.
        /// </summary>
        void Delete(long id, long organisationId);
        void DeleteNoteComment(long id, long organisationId, long noteId);
        List<NoteLink> GetNoteLinksByNoteId(long noteId, long organisationId, string ExcludeType, long ExcludeId);
        /// <summary>
        /// Takes a callback in addition to the IsRead flag and returns the NoteLink.
        /// </summary>
        NoteLink SetNoteLinksRead(long noteLinkId, long organisationId, long excludeId, bool IsRead, Action<NoteLink> onUpdate);
        NoteLink Create(long organisationId, Action<NoteLink> onCreated);
    }
}
