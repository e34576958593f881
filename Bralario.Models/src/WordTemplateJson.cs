/*
 * Portable copy of a Word template's descriptive fields and its bookmarks. It holds the security
 * level as a string instead of the entity's numeric id, and has no ids, organisation or audit
 * fields.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Bralario.Models
{
    public class WordTemplateJson
    {
        /// <summary>
        /// Starts with an empty bookmark list, so bookmarks can be appended without a null check.
        /// </summary>
        public WordTemplateJson()
        {
            WordTemplateBookmarks = new List<WordTemplateBookmarkJson>();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string DocumentType { get; set; }
        public string DefaultName { get; set; }
        public string DefaultFolder { get; set; }
        public string SecurityLevel { get; set; }
        public DateTime? LatestVersion { get; set; }
        public string LastVersionBy { get; set; }
        public long Versions { get; set; }
        public bool Active { get; set; }
        public bool IsDefault { get; set; }
        public bool CopyOnNew { get; set; }
        public bool IsDraft { get; set; }
        public DateTime? LastUsed { get; set; }
        public string LastUsedBy { get; set; }
        public string FileName { get; set; }
        public IList<WordTemplateBookmarkJson> WordTemplateBookmarks { get; set; }
    }
}
