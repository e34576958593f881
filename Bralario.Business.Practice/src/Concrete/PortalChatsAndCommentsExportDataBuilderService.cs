/*
 * Builds one flat export table of an organisation's portal chats, comments and their replies.
 * GenerateData walks every project, asks GetChatRecords and GetCommentRecords for rows, joins
 * them, and turns the list into one named DataTable. Each chat or comment becomes a row typed CHAT
 * or COMMENT, and each of its replies becomes an extra REPLY row carrying the parent's Id, so a
 * chat with two replies yields three rows sharing one Id. Contact names for authors, repliers and
 * likers all go through Get, which memoises lookups in a per-instance dictionary.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
	/// <summary>
	/// Implements the export builder contract; because the instance holds the contact cache,
	/// reusing one instance keeps lookups from earlier calls.
	/// </summary>
	public class PortalChatsAndCommentsExportDataBuilderService : IExportDataBuilderService
    {
        #region Private Fields

        private readonly IDatabaseUnitOfWork _db;

        /// <summary>
        /// Contact lookups keyed by contact id alone, filled lazily by Get and never cleared, so
        /// entries live as long as this service instance.
        /// </summary>
        private Dictionary<long, Contact> _contactCache = new Dictionary<long, Contact>();

        #endregion Private Fields

        #region Public Constructors

        public PortalChatsAndCommentsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Returns a list holding one table on success. An exception from any project abandons the
        /// whole table: the rows built so far are dropped, AppendErrors is applied for tableName,
        /// and the error is logged with the organisation id.
        /// </summary>
        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var dataTableArray = new List<DataTable>();
            try
            {
                var projects = _db.Projects.All(organisationId);
                var allChats = new List<ChatDataRecrod>();
                // Rows are grouped by project, and within a project all chat rows with their
                // replies come before the comment rows.
                projects.ToList().ForEach(eachProject =>
                {
                    var chats = GetChatRecords(organisationId, eachProject);
                    var comments = GetCommentRecords(organisationId, eachProject);

                    allChats.AddRange(chats);
                    allChats.AddRange(comments);
                });

                var dataTable = allChats.ToDataTable();
                dataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {dataTable.Rows.Count} rows for {dataTable.TableName}");
                dataTableArray.Add(dataTable);
            }
            catch (Exception ex)
            {
                dataTableArray.AppendErrors(tableName);

                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return dataTableArray;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Fetches notes whose PortalId and ChatId both equal the project id, and emits a COMMENT
        /// row for each note followed by one REPLY row per NoteComment.
        /// </summary>
        private List<ChatDataRecrod> GetCommentRecords(long organisationId, Project project)
        {
            var commentRecords = new List<ChatDataRecrod>();

            var comments = _db.Notes.GetPaged(organisationId, new NoteCriteria
            {
                OrganisationId = organisationId,
                PortalId = project.Id,
                ChatId = project.Id,
                PageSize = -1
            });

            // An empty item list returns no rows for this project.
            if (comments?.Items?.Count <= 0)
            {
                return commentRecords;
            }


            comments.Items.ToList().ForEach(eachComment =>
            {
                var eachCommentRecord = new ChatDataRecrod
                {
                    Id = eachComment.Id,
                    Text = eachComment.Text,
                    Subject = eachComment.Subject,
                    CreatedDate = eachComment.CreatedDate.ToString(),
                    CreatedBy = Get(organisationId, eachComment.ContactId).Name,
                    IsActive = eachComment.IsActive,
                    IsPublic = eachComment.IsPublic,
                    ChatLikes = GetContactNamesForLikes(organisationId, eachComment.NoteLikes),
                    Type = "COMMENT",
                    ProjectName = project.Name
                };

                commentRecords.Add(eachCommentRecord);

                if (eachComment.NoteComments == null || eachComment.NoteComments.Count == 0)
                {
                    return;
                }

                var allReplies = eachComment.NoteComments.ToList();
                for (int i = 0; i < allReplies.Count; i++)
                {
                    var eachReply = allReplies[i];

                    // Reply rows reuse the parent comment's Id and leave the parent's text,
                    // subject and author unset; the reply's own data goes into the Reply fields.
                    var chatRecordForReply = new ChatDataRecrod
                    {
                        Id = eachCommentRecord.Id,
                        Type = "REPLY"
                    };

                    FillReplyDetails(organisationId, eachReply, ref chatRecordForReply);

                    commentRecords.Add(chatRecordForReply);
                }
            });

            return commentRecords;
        }

        /// <summary>
        /// Follows the same shape as GetCommentRecords, but filters only by ChatId and also records
        /// the chat's participants as JSON.
        /// </summary>
        private List<ChatDataRecrod> GetChatRecords(long organisationId, Project project)
        {
            var chatRecords = new List<ChatDataRecrod>();

            var chats = _db.Notes.GetPaged(organisationId, new NoteCriteria
            {
                OrganisationId = organisationId,
                ChatId = project.Id,
                PageSize = -1
            });

            // An empty item list yields no rows for this project.
            if (chats != null && chats.Items?.Count <= 0)
            {
                return chatRecords;
            }

            chats.Items.ToList().ForEach(eachChat =>
            {
                var eachChatRecord = new ChatDataRecrod
                {
                    Id = eachChat.Id,
                    Text = eachChat.Text,
                    Subject = eachChat.Subject,
                    CreatedDate = eachChat.CreatedDate.ToString(),
                    CreatedBy=Get(organisationId, eachChat.ContactId).Name,
                    IsActive = eachChat.IsActive,
                    IsPublic = eachChat.IsPublic,

                    ChatParticipants = GetChatParticipantsJson(eachChat, project),
                    ChatLikes = GetContactNamesForLikes(organisationId, eachChat.NoteLikes),

                    Type = "CHAT",

                    ProjectName = project.Name
                };

                chatRecords.Add(eachChatRecord);

                if (eachChat.NoteComments == null || eachChat.NoteComments.Count == 0)
                {
                    return;
                }

                var allReplies = eachChat.NoteComments.ToList();
                for (int i = 0; i < allReplies.Count; i++)
                {
                    var eachReply = allReplies[i];

                    var chatRecordForReply = new ChatDataRecrod
                    {
                        Id = eachChat.Id,
                        Type = "REPLY"
                    };

                    FillReplyDetails(organisationId, eachReply, ref chatRecordForReply);

                    chatRecords.Add(chatRecordForReply);
                }
            });

            return chatRecords;
        }

        /// <summary>
        /// Copies one reply's text, author email, cached author name, date, active flag and liker
        /// names onto a REPLY row whose Id and Type are already set.
        /// </summary>
        private void FillReplyDetails(long organisationId, NoteComment eachReply, ref ChatDataRecrod chatRecordForReply)
        {
            chatRecordForReply.ReplyText = eachReply.Text;
            chatRecordForReply.RepliedByEmail = eachReply.UserEmail;
            chatRecordForReply.RepliedBy = Get(organisationId, eachReply.ContactId).Name;
            chatRecordForReply.RepliedOn = eachReply.CreatedDate.ToString();
            // The reply's active state lands in IsActive, the same column chat and comment rows
            // use.
            chatRecordForReply.IsActive = eachReply.IsActive;
            chatRecordForReply.ChatReplyLikes = GetContactNamesForLikes(organisationId, eachReply.NoteLikes);
        }

        /// <summary>
        /// Row shape handed to ToDataTable. One type covers chats, comments and replies, and which
        /// fields are filled depends on Type.
        /// </summary>
        private class ChatDataRecrod
        {
            public long Id { get; set; }

            public string ProjectName { get; set; }

            public string Text { get; set; }

            public string Subject { get; set; }

            public string CreatedDate { get; set; }

            public string CreatedBy { get; set; }

            public bool IsActive { get; set; }

            public bool IsPublic { get; set; }

            public string ChatParticipants { get; set; }

            public string ReplyText { get; set; }

            public string RepliedByEmail { get; set; }

            public string RepliedBy { get; set; }

            public bool ReplyIsActive { get; set; }

            public string RepliedOn { get; set; }

            public string Type { get; set; }

            public string ChatLikes { get; set; }

            public string ChatReplyLikes { get; set; }
        }

        /// <summary>
        /// Keeps only links that have a chat contact and point at this project, then serialises
        /// those contacts' names as a JSON array, so a chat with no such links gives "[]".
        /// </summary>
        private string GetChatParticipantsJson(Note chat, Project project)
        {
            var links = chat.NoteLinks.Where(eachLink => eachLink.ChatContactId != null && eachLink.ChatId == project.Id).ToList();
            if (links == null)
            {
                return string.Empty;
            }

            var participantNames = links.Select(eachParticipant => eachParticipant.ChatContact.Name).ToList();
            return JsonConvert.SerializeObject(participantNames);
        }

        /// <summary>
        /// Returns string.Empty for null or empty likes, otherwise a JSON array of names. Likes
        /// without a ContactId, and contacts Get cannot resolve, are dropped, so three likes where
        /// one lacks a ContactId give a two-name array.
        /// </summary>
        private string GetContactNamesForLikes(long organisationId, ICollection<NoteLike> likes)
        {
            if (likes == null || likes.Count == 0)
            {
                return string.Empty;
            }

            var namesOfContactsWhoLiked = new List<string>();
            likes.Where(eachLike => eachLike.ContactId != null)
                .Select(eachLike => eachLike.ContactId.Value)
                .ToList().ForEach(eachContactId => {
                    var contact = Get(organisationId, eachContactId);
                    if (contact != null)
                    {
                        namesOfContactsWhoLiked.Add(contact.Name);
                    }
                });

            return JsonConvert.SerializeObject(namesOfContactsWhoLiked);
        }

        /// <summary>
        /// Looks each contact id up once and stores whatever the repository returns, including an
        /// empty result, so repeat calls for the same id never query again. The organisation id
        /// matters only on that first lookup.
        /// </summary>
        private Contact Get(long organisationId, long contactId)
        {
            if (!_contactCache.ContainsKey(contactId))
            {
                var contact = _db.Contacts.GetById(organisationId, contactId);
                _contactCache.Add(contactId, contact);
            }

            return _contactCache[contactId];
        }

        #endregion Private Methods
    }
}
