/*
 * Summarises a document with its number, title, revision, folder and access flags, plus validation
 * results for revision uploads. The constructor creates an empty validation list and sets
 * IsAccessibleFolder to null explicitly.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentSummaryJson
    {
        public DocumentSummaryJson()
        {
            DocumentRevisionUploadValidations = new List<DocumentRevisionUploadValidation>();
            IsAccessibleFolder = null;
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Title { get; set; }
        public string Revision { get; set; }
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? FolderId { get; set; }
        public string FolderName { get; set; }
        public string FolderPath { get; set; }
        public bool IsLocked { get; set; }
        public bool IsCheckedOut { get; set; }
        public long? SecurityLevelId { get; set; }
        public bool IsAccessible { get; set; }
        /// <summary>
        /// Three-state: null means folder access has not been set, unlike the plain bool
        /// IsAccessible.
        /// </summary>
        public bool? IsAccessibleFolder { get; set; }
        public List<DocumentRevisionUploadValidation> DocumentRevisionUploadValidations { get; set; }
    }
}
