/*
 * Declares the operations on document templates. These cover paged listing and create, read,
 * update and delete, uploading and reading a layout as bytes, and managing the bookmarks and
 * tables placed in a layout. It also produces filled documents for invoices, proposals,
 * transmittals, projects, contacts and staff as byte arrays, and exports or imports a template as
 * an archive. SerializeTemplateLayoutJson, SerializeTemplateDocument and SerialiseTableBookmarks
 * return the byte[], byte[] and tuple list that GenerateTemplateArchive takes as layout, document
 * and tables.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using System.IO;

namespace Bralario.Business.Practice.Abstract
{
    public interface IWordTemplateService
    {
        byte[] GetTransmittal(long organisationId, long transmittalId, long templateId, string templateType, bool keepBookmarks);

        IPagingList<WordTemplate> GetPaged(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId);
        WordTemplate Get(long organisationId, long id);
        WordTemplate GetReadOnly(long organisationId, long id);

        WordTemplateBookmark GetBookmark(long organisationId, long id);

        WordTemplate Update(WordTemplate wordTemplate);

        WordTemplate Create(WordTemplate wordTemplate);
        /// <summary>
        /// Differs from Create by taking the layout bytes in the same call.
        /// </summary>
        WordTemplate CreateWithLayout(WordTemplate wordTemplate, byte[] layout);

        /// <summary>
        /// Takes the id of an existing template to copy from alongside the new template object.
        /// </summary>
        WordTemplate CreateFromTemplate(WordTemplate wordTemplate, long copyFromTemplateId);

        void Delete(long organisationId, long id);

        byte[] GetLayout(long organisationId, long id);
        /// <summary>
        /// Takes a fileName in addition to the layout bytes.
        /// </summary>
        void UploadLayout(long organisationId, long id, byte[] layout, string fileName);

        IList<WordTemplateBookmark> AvailableBookmarks(long organisationId, long id);
        /// <summary>
        /// Looks up bookmarks by a document template type string rather than by a template id.
        /// </summary>
        IList<WordTemplateBookmark> AvailableBookmarksByType(long organisationId, string documentTemplateType);

        IList<WordTemplateBookmark> CurrentBookmarks(long organisationId, long id);

        void UpdateBookmarks(long organisationId, long id, IList<WordTemplateBookmark> bookmarks);

        WordTable GetTable(WordTemplateBookmark bookmark, long organisationId);
        /// <summary>
        /// Overload that adds a documentType string and templateId to the bookmark and organisation
        /// arguments.
        /// </summary>
        WordTable GetTable(WordTemplateBookmark bookmark, long organisationId, string documentType, long templateId);

        void SaveTable(WordTemplateBookmark bookmark, WordTable table);

        byte[] GetInvoice(long organisationId, long invoiceId, long templateId, string templateType, bool keepBookmarks);

        /// <summary>
        /// Takes a documentId in addition to the parameters of GetInvoice.
        /// </summary>
        byte[] RegenerateInvoice(long organisationId, long invoiceId, long templateId, long documentId, string templateType, bool keepBookmarks);

        byte[] GetProposal(long organisationId, long proposalId, long templateId);

        IList<WordTemplate> GetAllActiveByDocumentTemplateType(long organisationId, string type);

        int GetCountByDocumentTemplateType(long organisationId, string type);

        IList<string> GetDefaultNamesByDocumentTemplateType(string templateType);

        /// <summary>
        /// useSampleData defaults to true. C# compiles default parameter values into each call
        /// site, so changing the default here only takes effect in callers once they are rebuilt.
        /// </summary>
        DocumentPreview GetDocumentPreview(long organisationId, long documentId, bool useSampleData = true);

        bool RegenerateDocumentPreview(long organisationId, long documentId);

        /// <summary>
        /// Compares two byte arrays and returns a list of strings, with no organisation or template
        /// id.
        /// </summary>
        List<string> CompareBookmarks(byte[] template, byte[] upload);

        void RegenerateTemplates(long organisationId);

        void UpdateDocumentTemplateVideoDismissed(bool docTemplateVideoDismissed);

        WordTable PreviewTable(long organisationId, WordTable tableLayout, string templateType, WordTemplateBookmark bookmark);

        /// <summary>
        /// missingBookmarks is passed by ref, so callers must hand in an assigned
        /// List&lt;string&gt; variable. The method takes the new layout as a Stream rather than
        /// bytes.
        /// </summary>
        bool DoBookmarksMatchTemplate(long organisationId, long id, Stream newLayout, ref List<string> missingBookmarks);

        byte[] ConvertTemplateToHTML(long organisationId, long parentId, long templateId, string templateType);

        byte[] GetProjectDocument(long organisationId, long projectId, long templateId);

        /// <summary>
        /// Adds sender and attn-to contact ids to the project document parameters.
        /// GetContactLetterDocument below takes only a sender contact id.
        /// </summary>
        byte[] GetProjectLetterDocument(long organisationId, long projectId, long templateId, long senderContactId, long attnToContactId);

        byte[] GetContactDocument(long organisationId, long projectId, long templateId);

        byte[] GetContactLetterDocument(long organisationId, long projectId, long templateId, long senderContactId);

        byte[] GetStaffDocument(long organisationId, long staffId, long templateId);

        void RegenerateAllPreviews(long organisationId);

        byte[] SerializeTemplateLayoutJson(long organisationId, long id);

        byte[] SerializeTemplateDocument(long organisationId, long id);

        // Item1 is the Content Control Title
        List<System.Tuple<string, byte[]>> SerialiseTableBookmarks(long organisationId, long id);

        /// <summary>
        /// Combines the three serialized parts with a template name and returns FileDetails rather
        /// than raw bytes.
        /// </summary>
        FileDetails GenerateTemplateArchive(long organisationId, byte[] layout, byte[] document, List<System.Tuple<string, byte[]>> tables, string templateName);

        IList<TemplateInfo> GetTemplateNamesAndIds(long organisationId, bool includeInactive);

        /// <summary>
        /// Takes the archive bytes and returns a string.
        /// </summary>
        string ImportDocumentTemplate(long organisationId, byte[] importFileData);
    }
}
