/*
 * Declares merges of a template against a parent record, each returning the resulting document as
 * a byte array.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface ITemplateMergeService
    {
        byte[] GetMergedTemplate(long organisationId, long parentId, long templateId, string type, bool keepBookmarks = false, long? senderContactId = null, long? attnToContactId = null);
        byte[] GetLayout(long organisationId, long id);
        /// <summary>
        /// Takes the id of an existing document, and here keepBookmarks has no default.
        /// </summary>
        byte[] ReMergeDocument(long organisationId, long parentId, long templateId, string type, bool keepBookmarks, long documentId);
    }
}
