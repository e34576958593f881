/*
 * Shapes an invoice attachment for the client, including a relative download link built from the
 * document, and pairs an invoice id with an organisation id for attachment requests.
 */
namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceAttachmentDocumentJson
    {

        public long DocumentId { get; set; }

        public string DocumentName { get; set; }

        public string DownloadUrl { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// DownloadUrl is plain string concatenation; for slug "acme" and ProjectId 7 it starts
        /// "/Project/acme/7/Documents/Download?containerName=", followed by the container and id
        /// query values.
        /// </summary>
        public static InvoiceAttachmentDocumentJson ConvertToJson(Document document, string slug)
        {
            return new InvoiceAttachmentDocumentJson
            {
                DocumentId = document.Id,
                DocumentName = document.FileNameWithExtension,
                DownloadUrl = "/Project/" + slug + "/" + document.ProjectId + "/Documents/Download?containerName=" + document.BlobContainerName + "&documentId=" + document.Id + "&currentVersionId=" + document.CurrentVersionId + "&fileName=" + document.CurrentVersion + "&FolderId=" + document.FolderId,
                FileSize = document.FileSize,
            };
        }
    }

    public class InvoiceAttachmentsJson
    {

        public long InvoiceId { get; set; }

        public long OrganisationId { get; set; }
    }
}
