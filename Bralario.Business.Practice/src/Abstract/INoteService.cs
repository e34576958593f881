/*
 * Declares operations on notes and what hangs off them: comments, chat and contact links, likes,
 * follows and attached documents. Almost every member is scoped by an organisation id;
 * GetNotesCount relies on its criteria, and ProcessNoteNotificationQueue takes no arguments at
 * all. The toggle methods LikeUnlike, LikeUnlikeComment and FollowUnfollow return the updated note
 * or comment. The IsNote... queries report the state for one contact.
 */
using System.Collections.Generic;
using System.IO;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Notes and chats: comments, links, likes, follows and attachments.
    /// </summary>
    public interface INoteService
    {
        IPagingList<Note> GetPaged(long organisationId, NoteCriteria criteria);
        /// <summary>
        /// Returns an int count for each long key, for one project.
        /// </summary>
        Dictionary<long, int> GetTasksNoteCountByProjectId(long organisationId, long projectId);
        Note GetById(long organisationId, long id);
        NoteComment GetCommentById(long organisationId, long id);
        /// <summary>
        /// The contact id is nullable, and a contact name string is passed alongside it.
        /// </summary>
        NoteLink AddChatLink(long organisationId, long chatId, long noteId, long? contactId, string contactName, long userId);
        Note Create(long organisationId, Note note);
        Note CreateWithoutLink(long organisationId, Note note);
        Note Update(long organisationId, Note note);
        Note Delete(long organisationId, long id);
        long GetNotesCount(NoteCriteria criteria);
        NoteComment AddComment(long organisationId, long noteId, string comment, long? contactId, bool isActive);
        NoteComment GetNoteComment(long organisationId, long noteCommentId);
        /// <summary>
        /// The comment id comes before the organisation id here and in DeleteComment, unlike the
        /// rest of the interface.
        /// </summary>
        NoteComment UpdateComment(long id, long organisationId, string comment, bool isActive);
        NoteComment DeleteComment(long id, long organisationId);
        bool UpdateLinkRead(long organisationId, long contactId, long noteId, bool IsRead);
        NoteLink DeleteLink(long organisationId, long noteId, long id, string name);
        /// <summary>
        /// Takes no organisation id and returns nothing.
        /// </summary>
        void ProcessNoteNotificationQueue();
        Note LikeUnlike(long organisationId, long noteId, long? contactId);
        NoteComment LikeUnlikeComment(long organisationId, long noteCommentId, long? contactId);
        /// <summary>
        /// Attachments arrive as a Stream with a file name and an optional content type that
        /// defaults to null. GetAttachment hands back a byte array by document id.
        /// </summary>
        Note AddAttachment(long organisationId, long noteId, string fileName, Stream stream, string contentType = null);
        NoteComment AddCommentAttachment(long organisationId, long noteCommentId, string fileName, Stream stream, string contentType = null);
        NoteDocument DeleteAttachment(long organisationId, long id);
        byte[] GetAttachment(long organisationId, long id);
        NoteDocument GetNoteDocument(long organisationId, long id);
        bool IsNoteLikedByContact(long organisationId, long noteId, long contactId);
        bool IsNoteFollowedByContact(long organisationId, long noteId, long contactId);
        bool IsNoteCommentLikedByContact(long organisationId, long noteCommentId, long contactId);
        Note FollowUnfollow(long organisationId, long noteId, long contactId);
        Note GetMostRecentNote(long organisationId, NoteCriteria criteria);
        /// <summary>
        /// Returns notes grouped under each parent id for one parent type, so notes for many
        /// parents come back from a single call.
        /// </summary>
        Dictionary<long, IEnumerable<Note>> GetNotesForParents(long organisationId, WellKnownConstants.NoteTypes parentTypeId, List<long> parentIds);
        List<Note> GetRecentChats(long organisationId);
    }
}
