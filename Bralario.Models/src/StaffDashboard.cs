/*
 * A plain holder for a staff contact's id, name, contact type, email and user name.
 */
namespace Bralario.Models
{
    public class StaffDashboard
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long ContactTypeId { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
    }
}
