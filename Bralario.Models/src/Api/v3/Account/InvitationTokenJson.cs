/*
 * Pairs an invitation URL with its token for the API.
 */
namespace Bralario.Models.Api.v3.Account
{
    public class InvitationTokenJson
    {
        public string Url { get; set; }

        public string Token { get; set; }
    }
}
