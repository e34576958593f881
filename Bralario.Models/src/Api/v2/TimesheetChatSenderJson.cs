/*
 * Reduces a contact to the email and name shown beside chat messages. ImageUrl is not filled here
 * and stays null.
 */
using System.Web;

namespace Bralario.Models.Api.v2
{
    public class TimesheetChatSenderJson
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }

        public static TimesheetChatSenderJson Map(Contact contact)
        {
            return new TimesheetChatSenderJson()
            {
                Email = contact.Email,
                Name = contact.Name
            };
        }
    }
}
