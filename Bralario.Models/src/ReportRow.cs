using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace Bralario.Models {
  public class ReportRow {
    /// <summary>
    /// Starts with an empty cell list at group level 0, so a new row counts as ungrouped detail
    /// data until a grouping level is set.
    /// </summary>
    public ReportRow() {
      Cells = new List<ReportCell>();
      GroupLevel = 0;
    }

    /// <summary>
    /// The original source of the group data (not available outside persistance layer)
    /// </summary>
    [JsonIgnore]
    public DataRow DataRow { get; set; }

    /// <summary>
    /// Indicates the level of grouping for this row. least level of 0 indicates no grouping, each increase
    /// in number indicates the next level of grouping for grouping rollups
    /// </summary>
    public int GroupLevel { get; set; }

    /// <summary>
    /// When the items in this row belong to a specific group, this indicates the value of the group.
    /// 
    /// For example, the first grouping by first name might be "Joe" whereas the second row grouping by last name
    /// may have a value of "Blow" and the final row grouping by city might have a value of "Naples".
    /// 
    /// All grouping columns above those will have a null value.
    /// </summary>
    public string GroupKey { get; set; }

    /// <summary>
    /// When the items in this row belong to a specific group, this indicates the id of the group that
    /// can be used for generating the expand/collapse functionality.
    /// </summary>
    public string GroupId { get; set; }

    /// <summary>
    /// Indicates if this group is currently expanded or not
    /// </summary>
    public bool IsExpanded { get; set; }

    /// <summary>
    /// The list of cells made up by the data and/or a summary of the data
    /// </summary>
    public List<ReportCell> Cells { get; set; }

    /// <summary>
    /// Copies the row so a grouped or summarised variant can be built without touching this one.
    /// Each cell is cloned through its own Clone, so edits to the copy's Cells list or cells leave
    /// the source row alone, but DataRow is shared by reference. Throws if Cells has been set to
    /// null.
    /// </summary>
    public ReportRow Clone() {
      return new ReportRow {
                                   DataRow = DataRow,
                                   GroupLevel = GroupLevel,
                                   GroupKey = GroupKey,
                                   GroupId = GroupId,
                                   IsExpanded = IsExpanded,
                                   Cells = Cells.Select(x => x.Clone()).ToList()
                                 };
    }
  }
}
