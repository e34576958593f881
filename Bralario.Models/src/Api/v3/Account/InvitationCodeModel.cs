/*
 * Holds the user name, email and staff id for an invitation.
 */
namespace Bralario.Models.Api.v3.Account
{
    public class InvitationCodeModel
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public long StaffId { get; set; }
    }
}
