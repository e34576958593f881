/*
 * Data holder for a submittal message: identifiers, sender, recipient and commenter names, two
 * link and button-label pairs, message text and a list of Document records. Nothing keeps
 * ShowOneButton, ShowTwoButtons and the link and button fields in step; each is stored exactly as
 * given.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class Submittal
    {
        public Submittal()
        {
            AdvertURL = string.Empty;
            // Documents starts as an empty list of the same Document record used for bulk sharing;
            // AdvertURL starts empty and everything else keeps its default.
            Documents = new System.Collections.Generic.List<Document>();
        }

        public long OrganisationId { get; set; }
        public string Slug { get; set; }
        public long ProjectId { get; set; }
        /// <summary>
        /// Nullable, so a submittal without a number is stored as null rather than 0.
        /// </summary>
        public long? Number { get; set; }
        public string Title { get; set; }

        public string SenderFirstName { get; set; }
        public string SenderLastName { get; set; }
        public string SenderName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string RecipientName { get; set; }

        public string RecipientEmail { get; set; }

        public string CommentsByName { get; set; }
        public string CommentsByLastName { get; set; }
        public string CommentsByFullName { get; set; }

        public string PromoText { get; set; }
        public string Url { get; set; }
        public string ButtonText { get; set; }
        public string Url2 { get; set; }
        public string ButtonText2 { get; set; }
        public string AdvertURL { get; set; }
        public string Message { get; set; }
        public string Comments { get; set; }
        public bool ShowOneButton { get; set; }
        public bool ShowTwoButtons { get; set; }
        public System.Collections.Generic.List<Document> Documents { get; set; }
        public string DocumentHeaderText { get; set; }
        public string FooterText { get; set; }

    }
}
