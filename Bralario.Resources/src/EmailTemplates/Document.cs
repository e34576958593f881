/*
 * Defines three data holders: a communication notice with an untyped payload, a bulk sharing
 * message carrying a list of Document records, and the Document record itself with order, id,
 * name, organisation id and download link. Constructors set only AdvertURL, plus the empty
 * Documents list for bulk sharing.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class CommunicationNotification
    {
        public CommunicationNotification()
        {
            AdvertURL = string.Empty;
        }

        public string Title { get; set; }
        public string UserName { get; set; }
        public string PromoText { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        /// <summary>
        /// Typed as object, so any value can be stored and whoever reads it must know the actual
        /// type.
        /// </summary>
        public object Communication { get; set; }
        public bool ForPortalAccess { get; set; }
        public string Message { get; set; }
    }

    public class BulkDocumentSharing
    {
        public BulkDocumentSharing()
        {
            AdvertURL = string.Empty;
            // Starts as an empty list so items can be added without a null check; assigning null
            // later is still allowed.
            Documents = new System.Collections.Generic.List<Document>();
        }

        public string Title { get; set; }
        public string UserName { get; set; }
        public string PromoText { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public System.Collections.Generic.List<Document> Documents { get; set; }
        public bool ForPortalAccess { get; set; }
        public string Message { get; set; }
        public string ShareSetTitle { get; set; }
        public string ProjectName { get; set;}
        public string SenderName { get; set; }
        public string SenderFirstName { get; set; }
        public string SenderLastName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string LogoUrl { get; set; }
    }

    public class Document
    {
        public int FileOrder { get; set; }
        public long Id { get; set; }
        public string FileName { get; set; }
        public long OrgansiationId { get; set; }
        public string DownloadURL { get; set; }
    }
}
