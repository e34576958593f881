using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One named view of a list screen: which columns it shows and in what order. Standard views
    /// are built in code; ParameterValue carries the value a view filters the list by, such as a
    /// rate group id. Columns starts empty, never null.
    /// </summary>
    public class ListView
    {
        public ListView()
        {
            Columns = new List<ListColumn>();
        }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Username { get; set; }
        public string ListName { get; set; }
        public string ListType { get; set; }
        public string Name { get; set; }
        public string GroupName { get; set; }
        public string ToggleLabelName { get; set; }
        public string ParameterValue { get; set; }
        public bool IsDefault { get; set; }
        public bool IsStandard { get; set; }
        public bool IsActive { get; set; }
        public List<ListColumn> Columns { get; set; }
    }
}
