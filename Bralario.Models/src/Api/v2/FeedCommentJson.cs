/*
 * Builds the comment shapes of an activity feed from two kinds of source: feed items with their
 * replies and documents, and notes with their comments and documents. FeedCommentJson maps the
 * top-level post and calls FeedCommentReply for each reply and FeedCommentDocument for each
 * attachment, so one call yields the whole thread. FeedCommentDocument also derives a display file
 * name, a size string and an image flag from its own fields. The constructors create empty lists
 * so the copy loops can append without checks.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    public class FeedCommentJson
    {
        public FeedCommentJson()
        {
            Replies = new List<FeedCommentReply>();
            Documents = new List<FeedCommentDocument>();
            Links = new List<NoteLinkJson>();
            Likes = new List<NoteLikeJson>();
        }
        
        public long Id { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string DateFormatted { get; set; }
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// LatestComment is set to false by both copy methods, so any other value must come from
        /// the caller.
        /// </summary>
        public bool LatestComment { get; set; }
        public bool IsLiked { get; set; }
        public int LikeCount { get; set; }
        public bool CanRemove { get; set; }
        public bool IsFollowed { get; set; }
        public long ContactId { get; set; }
        public bool Unread { get; set; }
        public int UnreadReplyCount { get; set; }
        public int AttachmentCount { get; set; }
        public List<FeedCommentReply> Replies { get; set; }
        public List<FeedCommentDocument> Documents { get; set; }
        public List<NoteLinkJson> Links { get; set; }
        public List<NoteLikeJson> Likes { get; set; }

        /// <summary>
        /// Dates are converted with ToLocalTime, so they follow the server's time zone, and
        /// DateFormatted uses the current culture's default pattern. ImageUrl, CanRemove,
        /// IsFollowed and the unread fields keep their defaults for the caller to fill.
        /// </summary>
        public static FeedCommentJson CopyFromModel(FeedItem feedItem)
        {
            var result = new FeedCommentJson
            {
                Text = feedItem.Message,
                CreatedBy = feedItem.CreatedBy,
                CreatedDate = feedItem.CreatedDate.ToLocalTime(),
                DateFormatted = feedItem.CreatedDate.ToLocalTime().ToString(),
                Subject = feedItem.Subject,
                Id = feedItem.Id,
                Name = feedItem.Contact != null ? feedItem.Contact.Name : "",
                LatestComment = false,
                LikeCount = feedItem.FeedItemLikes != null ? feedItem.FeedItemLikes.Count() : 0,
                IsLiked = feedItem.IsLiked,
                ContactId = feedItem.ContactId,
                AttachmentCount = feedItem.Documents == null ? 0 : feedItem.Documents.Count
            };

            // Replies, Documents and FeedItemLikes are each enumerated here, so all three must be
            // loaded before the call.
            foreach (var feedItemReply in feedItem.Replies)
            {
                result.Replies.Add(FeedCommentReply.CopyFromModel(feedItemReply));
            }

            foreach (var document in feedItem.Documents)
            {
                result.Documents.Add(FeedCommentDocument.CopyFromModel(document));
            }

            foreach (var like in feedItem.FeedItemLikes)
            {
                result.Likes.Add(NoteLikeJson.CopyToJson(like));
            }

            return result;
        }

        /// <summary>
        /// Mirrors the feed-item overload for notes: NoteComments become replies, NoteDocuments
        /// become attachments and NoteLikes become likes, with the same local-time dates.
        /// </summary>
        public static FeedCommentJson CopyFromModel(Note note)
        {
            var result = new FeedCommentJson
            {
                Text = note.Text,
                CreatedBy = note.CreatedBy,
                CreatedDate = note.CreatedDate.ToLocalTime(),
                DateFormatted = note.CreatedDate.ToLocalTime().ToString(),
                Subject = note.Subject,
                Id = note.Id,
                Name = note.Contact != null ? note.Contact.Name : "",
                LatestComment = false,
                LikeCount = note.NoteLikes != null ? note.NoteLikes.Count() : 0,
                IsLiked = note.IsLiked,
                ContactId = note.ContactId,
                AttachmentCount = note.NoteDocuments == null ? 0 : note.NoteDocuments.Count
            };

            // NoteComments, NoteDocuments and NoteLikes are each enumerated, so all three must be
            // non-null.
            foreach (var noteComment in note.NoteComments)
            {
                result.Replies.Add(FeedCommentReply.CopyFromModel(noteComment));
            }

            foreach (var document in note.NoteDocuments)
            {
                result.Documents.Add(FeedCommentDocument.CopyFromModel(document));
            }

            foreach (var like in note.NoteLikes)
            {
                result.Likes.Add(NoteLikeJson.CopyToJson(like));
            }

            return result;
        }
    }

    /// <summary>
    /// One reply in a thread, built from either a feed-item reply or a note comment.
    /// </summary>
    public class FeedCommentReply
    {
        public long Id { get; set; }
        public string Text { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string DateFormatted { get; set; }
        public string ImageUrl { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public bool IsLiked { get; set; }
        public int LikeCount { get; set; }
        public bool CanDelete { get; set; }
        public long ContactId { get; set; }
        public int ReplyIndex { get; set; }
        public bool Unread { get; set; }
        public int AttachmentCount { get; set; }
        public List<FeedCommentDocument> Documents { get; set; }

        public FeedCommentReply()
        {
            Documents = new List<FeedCommentDocument>();
        }

        /// <summary>
        /// CreatedDate is kept as stored, while DateFormatted is the local-time text. Contact must
        /// be loaded because its name and email are read. AttachmentCount is not set here and stays
        /// 0.
        /// </summary>
        public static FeedCommentReply CopyFromModel(FeedItemReply comment)
        {
            var result = new FeedCommentReply
            {
                CreatedBy = comment.CreatedBy,
                CreatedDate = comment.CreatedDate,
                DateFormatted = comment.CreatedDate.ToLocalTime().ToString(),
                Id = comment.Id,
                Text = comment.ReplyMessage,
                Name = comment.Contact.Name,
                Email = comment.Contact.Email,
                LikeCount = comment.FeedItemReplyLikes != null ? comment.FeedItemReplyLikes.Count() : 0,
                IsLiked = comment.IsLiked,
                ContactId = comment.ContactId
            };

            foreach (var document in comment.FeedDocuments)
            {
                result.Documents.Add(FeedCommentDocument.CopyFromModel(document));
            }

            return result;
        }

        /// <summary>
        /// Same mapping for note comments, except that AttachmentCount comes from NoteDocuments.
        /// The document loop needs NoteDocuments to be non-null.
        /// </summary>
        public static FeedCommentReply CopyFromModel(NoteComment comment)
        {
            var result = new FeedCommentReply
            {
                CreatedBy = comment.CreatedBy,
                CreatedDate = comment.CreatedDate,
                DateFormatted = comment.CreatedDate.ToLocalTime().ToString(),
                Id = comment.Id,
                Text = comment.Text,
                Name = comment.Contact.Name,
                Email = comment.Contact.Email,
                LikeCount = comment.NoteLikes != null ? comment.NoteLikes.Count() : 0,
                IsLiked = comment.IsLiked,
                ContactId = comment.ContactId,
                AttachmentCount = comment.NoteDocuments == null ? 0 : comment.NoteDocuments.Count
            };

            foreach (var document in comment.NoteDocuments)
            {
                result.Documents.Add(FeedCommentDocument.CopyFromModel(document));
            }

            return result;
        }
    }

    /// <summary>
    /// Attachment row. Extention is expected to include its leading dot, because IsImage compares
    /// it with ".jpg" and FileNameWithExtension joins it directly onto Name.
    /// </summary>
    public class FeedCommentDocument
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Extention { get; set; }
        public long FileSize { get; set; }
        public string url { get; set; }
        public string Thumbnail_Small_URL { get; set; }
        /// <summary>
        /// For example, Name "plan" and Extention ".pdf" give "plan.pdf".
        /// </summary>
        public string FileNameWithExtension { get { return string.Format("{0}{1}", Name, Extention); } }

        public string FileSizeString
        {
            get
            {
                // Sizes up to 1024 KB (1,048,576 bytes) show in KB and larger ones in MB, both
                // with two decimals. For example, 524,288 bytes gives "512.00 KB" and 3,145,728
                // bytes gives "3.00 MB". The letters in the format string are copied literally.
                if (FileSize/1024f <= 1024f)
                {
                    return (FileSize/1024f).ToString("0.00 KB");
                }
                return (FileSize/1024f/1024f).ToString("0.00 MB");
            }
        }

        public long NoteId { get; set; }
        public long NoteCommentId { get; set; }
        public DateTime Date { get; set; }
        public string DateFormatted { get; set; }
        public string BlobFileName { get; set; }

        public bool IsImage
        {
            get {
                // The extension is lowercased before the check, so ".JPG" also counts as an image.
                // Extention must be non-null, or ToLower throws.
                switch (Extention.ToLower())
                {
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                    case ".gif":
                    case ".bmp":
                        return true; 
                }
                return false;
            }
        }

        /// <summary>
        /// A missing FeedItemId or FeedItemReplyId becomes 0. Name, extension and size come from
        /// the linked Document, and the blob name comes from DocumentVersion.UniqueName, so both
        /// must be loaded.
        /// </summary>
        public static FeedCommentDocument CopyFromModel(FeedDocument document)
        {
            return new FeedCommentDocument
            {
                Id = document.Id,
                NoteId = document.FeedItemId ?? 0,
                NoteCommentId = document.FeedItemReplyId ?? 0,
                Date = document.CreatedDate,
                DateFormatted = document.CreatedDate.ToString(),
                Name = document.Document.Name,
                Extention = document.Document.Extension, 
                FileSize = document.Document.FileSize,
                BlobFileName = document.DocumentVersion.UniqueName
            };
        }

        /// <summary>
        /// The blob name is rebuilt from the note document as Id, a dash, LatestVersion in
        /// yyyyMMddHHmmss form and the extension. For example, Id 42 with ".pdf" gives "42-"
        /// followed by 14 digits and ".pdf". LatestVersion must have a value.
        /// </summary>
        public static FeedCommentDocument CopyFromModel(NoteDocument document)
        {
            return new FeedCommentDocument
            {
                Id = document.Id,
                NoteId = document.NoteId ?? 0,
                NoteCommentId = document.NoteCommentId ?? 0,
                Date = document.CreatedDate,
                DateFormatted = document.CreatedDate.ToString(),
                Name = document.Name,
                Extention = document.Extension,
                FileSize = document.FileSize,
                BlobFileName = string.Format("{0}-{1}{2}", document.Id, document.LatestVersion.Value.ToString("yyyyMMddHHmmss"), document.Extension)
            };
        }

    }
}
