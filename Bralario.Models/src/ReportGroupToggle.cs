/*
 * Matched against a group by Key, Level and GroupId to override whether that group is shown
 * expanded.
 */
namespace Bralario.Models
{
    public class ReportGroupToggle
    {
        public int Level { get; set; }
        public string Key { get; set; }
        public bool Expanded { get; set; }
        public string GroupId { get; set; }
    }
}
