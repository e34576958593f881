/*
 * Plain data carriers: a request that names an attachment by id and name along with a token and a
 * service URL, and a result that holds the attachment's bytes or an error text.
 */
namespace Bralario.Data.Office.Entities
{
    public class AttachmentRequest
    {
        public AttachmentRequest(){}

        public string RequestToken { get; set; }
        public string EwsUrl { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ExchangeAttachment
    {
        public ExchangeAttachment()
        {
            // Error starts as an empty string rather than null, so callers can read it without a
            // null check until something sets it.
            Error = string.Empty;
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public byte[] Attachment { get; set; }
        public string Error { get; set; }
    }
}
