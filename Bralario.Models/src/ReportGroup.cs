using System.Collections.Generic;
using System.Linq;


namespace Bralario.Models
{

    /// <summary>
    /// Node in the grouped result tree; the root holds top-level groups and, once flattened, the
    /// display rows.
    /// </summary>
    public class ReportGroup
    {
        public ReportGroup()
        {
            Rows = new List<ReportRow>(); //list of rows
            Groups = new List<ReportGroup>();//list of nested groups
            Row = new ReportRow();//header row
            Level = 0;//level of group
        }
        public List<ReportGroup> Groups { get; set; }
        public int Level { get; set; }

        //if any groupings exist, this will be true
        public bool IsGrouped { get; set; }

        //key of group e.g. "2017-10" "active", or actual id
        public string GroupKey { get; set; }
        public string GroupId { get; set; }

        //heading (i.e. Name of client type)
        public string GroupHeading { get; set; }

        //the header row (i.e. total fields)
        public ReportRow Row { get; set; }

        //the actual report rows in this group
        public List<ReportRow> Rows { get; set; }

        //if true, this group will contain a total row
        public bool HasTotals { get; set; }

        public bool IsExpanded { get; set; }

        //clone method for pagination purposes
        public ReportGroup Clone()
        {
            var newGrp = new ReportGroup();
            newGrp.GroupHeading = GroupHeading;
            newGrp.GroupKey = GroupKey;
            newGrp.GroupId=GroupId;
            newGrp.IsExpanded = IsExpanded;
            newGrp.Level = Level;
            newGrp.IsGrouped = IsGrouped;
            newGrp.Row = Row.Clone();
            newGrp.Groups = Groups.Select(g => g.Clone()).ToList();
            newGrp.Rows = Rows.Select(r => r.Clone()).ToList();
            newGrp.HasTotals = HasTotals;
            return newGrp;
        }

        /// <summary>
        /// Replaces Rows with a depth-first listing of all groups; with no groups, Rows is left as
        /// is.
        /// </summary>
        public void Flatten(List<ReportGroupToggle> overrideGroupExpansion, bool excludeGroupHeaders = false)
        {
            if (Groups.Count > 0)
            {
                var list = new List<ReportRow>();
                Groups.ForEach(g =>
                {
                    list.AddRange(g.GetGroupRows(g, overrideGroupExpansion, excludeGroupHeaders));
                });
                Rows = list.ToList();
            }
        }
        /// <summary>
        /// Emits the header row, then, if expanded, nested groups and then the group's own rows.
        /// </summary>
        public List<ReportRow> GetGroupRows(ReportGroup group, List<ReportGroupToggle> toggles, bool excludeGroupHeaders = false)
        {
            var result = new List<ReportRow>();

            var groupHeader = group.Row.Clone();
            groupHeader.GroupLevel = group.Level;
            groupHeader.GroupKey = group.GroupKey;
            groupHeader.GroupId = group.GroupId;
            groupHeader.IsExpanded = group.IsExpanded;
            // A toggle must match key, level and id; only the first match is applied, and without
            // one the group keeps its own state.
            toggles.Where(t=>t.Key==group.GroupKey && t.Level==group.Level && t.GroupId == group.GroupId).ToList().TeeFirst(t =>
            {
                groupHeader.IsExpanded = t.Expanded;
            });
            if (!excludeGroupHeaders)
            {
                //this row is used within the UI for rendering Grouped header for collapse/expanding groups
                result.Add(groupHeader);
            }
            // Collapsed groups contribute only their header, or nothing when headers are excluded.
            if (groupHeader.IsExpanded)
            {
                //go through extra group levels if defined
                group.Groups.ForEach(g => result.AddRange(GetGroupRows(g, toggles, excludeGroupHeaders)));
                result.AddRange(group.Rows.Select(r => r.Clone()).ToList());

            }
            return result;

        }
    }
}
