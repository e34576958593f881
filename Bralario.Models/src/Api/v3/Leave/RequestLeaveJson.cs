/*
 * Request body asking for leave for one staff member, with the start and end dates sent as ints.
 */
namespace Bralario.Models.Api.v3.Leave
{
    public class RequestLeaveJson
    {
        public long StaffId { get; set; }
        public int StartDateAsInt { get; set; }
        public int EndDateAsInt { get; set; }
    }
}
