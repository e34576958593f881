/*
 * Plain data holders for a shared set of documents in the feed: the set itself with its contacts
 * and comments, and one row per shared document with its URLs, version and file details. No
 * mapping code lives here, so callers fill every field.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class FeedSharedSetJson
    {
        /// <summary>
        /// The constructor creates the three lists, so a new instance never starts with null lists.
        /// </summary>
        public FeedSharedSetJson()
        {
            Documents = new List<FeedSharedDocumentJson>();
            Contacts = new List<FeedSharedSetContactJson>();
            Comments = new List<NoteJson>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DateFormatted { get; set; }
        public bool IsSharedWithAll { get; set; }
        public string SharedBy { get; set; }
        public string Download { get; set; }
        public bool Unread { get; set; }
        public List<FeedSharedDocumentJson> Documents { get; set; }
        public List<FeedSharedSetContactJson> Contacts { get; set; }
        public NoteJson MostRecentComment { get; set; }
        public List<NoteJson> Comments { get; set; }
    }

    /// <summary>
    /// Thumbnail URLs come in four sizes. FileSizeString and FileNameWithExtension are plain
    /// settable strings here, unlike the computed properties of FeedCommentDocument.
    /// </summary>
    public class FeedSharedDocumentJson {
        public long Id { get; set; }
        public string Document { get; set; }
        public string Version { get; set; }
        public string Url { get; set; }
        public bool IsImage { get; set; }
        public string Download { get; set; }
        public string Thumbnail_Small_URL { get; set; }
        public string Thumbnail_Medium_URL { get; set; }
        public string Thumbnail_Large_URL { get; set; }
        public string Thumbnail_LightBox_URL { get; set; }
        public long ProjectId { get; set; }
        public string BlobFileName { get; set; }
        public string FileNameWithExtension { get; set; }
        public string FileSizeString { get; set; }
    }
}
