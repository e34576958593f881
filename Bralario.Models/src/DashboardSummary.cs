/*
 * Two counts for a dashboard: active projects and contacts.
 */
namespace Bralario.Models
{
    public class DashboardSummary
    {
        public long TotalActiveProjects { get; set; }
        public long TotalContacts { get; set; }
    }
}
