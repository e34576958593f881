/*
 * Holds a project's document and contact totals as two plain counts.
 */
namespace Bralario.Models
{
    public class ProjectSummary
    {
         public long TotalDocuments { get; set; }
         public long TotalContacts { get; set; }
    }
}
