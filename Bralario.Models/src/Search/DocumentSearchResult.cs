/*
 * Search result row for a document, with a read-only type label worked out from which owner id is
 * set.
 */
using System.Collections.Generic;

namespace Bralario.Models.Search
{
    public class DocumentSearchResult : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public string Name { get; set; }
        public long ContactId { get; set; }
        public long StaffId { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string ContainerName { get; set; }
        public string CurrentVersionId { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public List<string> TagArray { get; set; }

        // Calculated field - currently not stored.
        public string DocumentType
        {
            get
            {
                // Later checks override earlier ones, so project outranks staff and staff outranks
                // contact: ContactId 5 with ProjectId 9 gives "PROJECT", and all three ids at 0 or
                // below give an empty string.
                string type = "";
                if (this.ContactId > 0)
                {
                    type = "CONTACT";
                }
                if (this.StaffId > 0)
                {
                    type = "STAFF";
                }
                if (this.ProjectId > 0)
                {
                    type = "PROJECT";
                }
                return type;
            }
        }
        public DocumentSearchResult()
        {
            // Starts with an empty tag list so readers need no null check.
            TagArray = new List<string>();
        }
    }
}
