/*
 * The result of a document upload: a success flag, a message and the names of missing bookmarks.
 * The constructor starts the bookmark list empty.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class DocumentUploadResponseJson
    {
        public DocumentUploadResponseJson()
        {
            MissingBookmarks = new List<string>();
        }

        public bool Success { get; set; }

        public string Message { get; set; }

        public List<string> MissingBookmarks { get; set; }
    }
}
