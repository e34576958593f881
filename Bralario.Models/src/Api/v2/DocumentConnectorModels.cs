/*
 * Turns note comments, feed item replies and their attachments into flat objects for the v2 API.
 * The two NoteCommentJson.CopyToJson overloads fill the same shape from either source. They
 * null-check the contact, likes and attachment collections, and pass each attachment through
 * FeedCommentDocument.CopyFromModel into the Documents list that the constructor creates.
 * NoteDocumentJson maps note documents and feed documents the same way. Its file name, size text
 * and image check are worked out on read from its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Comment shown in a feed; built from either a note comment or a feed item reply.
    /// </summary>
    public class NoteCommentJson
    {
        /// <summary>
        /// Documents starts as an empty list, so CopyToJson can add attachments without a null
        /// check and a comment with none returns an empty list rather than null.
        /// </summary>
        public NoteCommentJson()
        {
            Documents = new List<FeedCommentDocument>();
        }

        public long Id { get; set; }

        public string Text { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// CopyToJson fills this from CreatedDate, converted to the server's local time zone and
        /// formatted with the current culture.
        /// </summary>
        public string DateFormatted { get; set; }

        public long ContactId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public long NoteId { get; set; }

        public string ImageUrl { get; set; }

        public bool CanDelete { get; set; }

        public bool IsLiked { get; set; }

        public int LikeCount { get; set; }

        public bool IsActive { get; set; }

        public bool Unread { get; set; }

        /// <summary>
        /// After CopyToJson this equals Documents.Count, or 0 when the source collection is null.
        /// </summary>
        public int AttachmentCount { get; set; }

        public List<FeedCommentDocument> Documents { get; set; }

        public static NoteCommentJson CopyToJson(NoteComment comment)
        {
            // An unloaded Contact gives empty strings, not null, for Email and Name, while
            // ContactId is still copied from the comment itself.
            var commentJson = new NoteCommentJson
            {
                Id = comment.Id,
                NoteId = comment.NoteId,
                Date = comment.CreatedDate,
                DateFormatted = comment.CreatedDate.ToLocalTime().ToString(),
                Email = comment.Contact != null ? comment.Contact.Email : "",
                ContactId = comment.ContactId,
                Name = comment.Contact != null ? comment.Contact.Name : "",
                Text = comment.Text,
                LikeCount = comment.NoteLikes != null ? comment.NoteLikes.Count() : 0,
                IsLiked = comment.IsLiked,
                IsActive = comment.IsActive,
                AttachmentCount = comment.NoteDocuments == null ? 0 : comment.NoteDocuments.Count
            };

            // Attachments keep their source order; a null collection leaves Documents empty,
            // matching AttachmentCount 0.
            if (comment.NoteDocuments != null)
                foreach (var document in comment.NoteDocuments)
                    commentJson.Documents.Add(FeedCommentDocument.CopyFromModel(document));

            return commentJson;
        }

        /// <summary>
        /// Replies carry no IsActive, so it stays false; NoteId holds the feed item id.
        /// </summary>
        public static NoteCommentJson CopyToJson(FeedItemReply reply)
        {
            // Same mapping as the note overload, with ReplyMessage as Text and FeedItemReplyLikes
            // counted as likes.
            var commentJson = new NoteCommentJson
            {
                Id = reply.Id,
                NoteId = reply.FeedItemId,
                Date = reply.CreatedDate,
                DateFormatted = reply.CreatedDate.ToLocalTime().ToString(),
                Email = reply.Contact != null ? reply.Contact.Email : "",
                ContactId = reply.ContactId,
                Name = reply.Contact != null ? reply.Contact.Name : "",
                Text = reply.ReplyMessage,
                LikeCount = reply.FeedItemReplyLikes != null ? reply.FeedItemReplyLikes.Count() : 0,
                IsLiked = reply.IsLiked,
                AttachmentCount = reply.FeedDocuments == null ? 0 : reply.FeedDocuments.Count
            };

            if (reply.FeedDocuments != null)
                foreach (var document in reply.FeedDocuments)
                    commentJson.Documents.Add(FeedCommentDocument.CopyFromModel(document));

            return commentJson;
        }
    }

    /// <summary>
    /// Document attached to a note or feed item, with helpers for file name, size text and image
    /// check.
    /// </summary>
    public class NoteDocumentJson
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Extention { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// Neither CopyToJson sets url or Thumbnail_Small_URL, so both stay null unless a caller
        /// fills them.
        /// </summary>
        public string url { get; set; }

        public string Thumbnail_Small_URL { get; set; }

        public long NoteId { get; set; }

        public DateTime Date { get; set; }

        public string DateFormatted { get; set; }

        public string BlobFileName { get; set; }

        public string FileNameWithExtension
        {
            // Extention must include its leading dot; "plan" and ".pdf" give "plan.pdf".
            get { return string.Format("{0}{1}", Name, Extention); }
        }

        public string FileSizeString
        {
            get
            {
                // Up to 1024 KB shows in KB, above in MB; 1536 bytes gives "1.50 KB", 2097152
                // gives "2.00 MB".
                if ((FileSize / 1024f) <= 1024f)
                    return (FileSize / 1024f).ToString("0.00 KB");
                // Reached only when FileSize is above 1048576 bytes; exactly 1048576 still shows
                // "1024.00 KB".
                return (FileSize / 1024f / 1024f).ToString("0.00 MB");
            }
        }

        public bool IsImage
        {
            get
            {
                // A null Extention throws here.
                switch (Extention.ToLower())
                {
                    // Matching is on the lowercased value, so ".PNG" counts as an image, but "png"
                    // without the dot and ".tiff" return false.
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
        /// Unlike the comment mapping, DateFormatted here is not converted to local time.
        /// LatestVersion must have a value, because .Value throws when it is empty.
        /// </summary>
        public static NoteDocumentJson CopyToJson(NoteDocument document)
        {
            return new NoteDocumentJson
            {
                Id = document.Id,
                NoteId = (long)document.NoteId,
                Date = document.CreatedDate,
                DateFormatted = document.CreatedDate.ToString(),
                Name = document.Name,
                Extention = document.Extension,
                FileSize = document.FileSize,
                BlobFileName = string.Format("{0}-{1}{2}", document.Id, document.LatestVersion.Value.ToString("yyyyMMddHHmmss"), document.Extension)
            };
        }

        /// <summary>
        /// Document and DocumentVersion must be loaded; the blob name comes from the version's
        /// UniqueName.
        /// </summary>
        public static NoteDocumentJson CopyToJson(FeedDocument document)
        {
            // Id, NoteId and Date come from the feed document link, while name, extension and size
            // come from the shared Document it points to.
            return new NoteDocumentJson
            {
                Id = document.Id,
                NoteId = (long)document.FeedItemId,
                Date = document.CreatedDate,
                DateFormatted = document.CreatedDate.ToString(),
                Name = document.Document.Name,
                Extention = document.Document.Extension,
                FileSize = document.Document.FileSize,
                BlobFileName = document.DocumentVersion.UniqueName
            };
        }
    }
}
