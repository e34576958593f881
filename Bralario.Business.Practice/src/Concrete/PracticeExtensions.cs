/*
 * Builds a profile token from a contact's trimmed email, name and its organisation's time zone,
 * culture and language, saves it at once and returns the token's id as a string.
 */
using Bralario.Data.Abstract;
using System.Web;

namespace Bralario.Business.Practice.Concrete
{
    public static class PracticeExtensions
    {        
        public static string GetToken(this IPracticeDbContext context, Bralario.Models.Contact contact)
        {
           var token = new Bralario.Models.ProfileToken
           {
               Email = contact.Email.Trim(),
               FirstName = contact.FirstName,
               LastName = contact.LastName,
               TimeZoneId = contact.Organisation.TimeZoneId,
               CultureId = contact.Organisation.CultureId,
               LanguageId = contact.Organisation.LanguageId
           };

            context.ProfileTokens.Add(token);

            context.SaveChanges();
            return token.Id.ToString();
        }
    }
}
