/*
 * Search result row for a project, carrying its number, name, an office-project flag and tags.
 */
using System.Collections.Generic;

namespace Bralario.Models.Search
{
    public class ProjectSearchResult : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public bool IsOfficeProject { get; set; }
        public List<string> TagArray { get; set; }

        public ProjectSearchResult()
        {
            // The tag list starts empty rather than null.
            TagArray = new List<string>();
        }
    }
}
