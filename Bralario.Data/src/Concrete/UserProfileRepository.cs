/*
 * Issues and redeems profile tokens. GetToken stores a ProfileToken with a contact's email, names,
 * time zone and organisation culture and language, and returns its Id as a string. The two check
 * methods parse that string back to a Guid, look the token up and can delete it so it works once.
 * These methods call SaveChanges themselves.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class UserProfileRepository : EfRepository<IPracticeDbContext, ContactRelation>, IUserProfileRepository
    {
        public UserProfileRepository(IPracticeDbContext context)
            : base(context)
        {
        }

        public string GetToken(Contact contact)
        {
            // Clean runs before Email is used, so both the lookup and the stored row use the
            // contact as Clean leaves it.
            contact.Clean();

            // check if profile already exists, return existing token if true
            var profile = Context.ProfileTokens.FirstOrDefault(x => x.Email == contact.Email);
            // The email already has a token, so its Id is reused and no second row is created for
            // that address.
            if (profile != null)
            {
                return profile.Id.ToString();
            }

            var pt = new ProfileToken
            {
                Email = contact.Email,
                FirstName = contact.FirstName,
                LastName = contact.LastName,
                TimeZoneId = contact.TimezoneId,
            };

            // Culture and language stay unset when the contact has no organisation.
            if (contact.Organisation != null)
            {
                pt.CultureId = contact.Organisation.CultureId;
                pt.LanguageId = contact.Organisation.LanguageId;
            }

            Context.ProfileTokens.Add(pt);
            // Saved before returning, so the token row exists for later lookups.
            Context.SaveChanges();

            return pt.Id.ToString();
        }

        public string GetEmailWithCheckToken(string token, bool clearToken)
        {
            Guid gtoken;
            // A token that is not a Guid, such as "abc", or one with no stored row, yields null.
            if (Guid.TryParse(token, out gtoken))
            {
                var pt = Context.ProfileTokens.SingleOrDefault(x => x.Id == gtoken);
                if (pt != null)
                {
                    // Email is read before the optional removal, which makes the token single use
                    // when clearToken is true.
                    var email = pt.Email;

                    if (clearToken)
                    {
                        Context.ProfileTokens.Remove(pt);
                        Context.SaveChanges();
                    }

                    return email.Trim();
                }
            }

            return null;
        }

        public Contact GetContactWithCheckToken(string token, bool clearToken)
        {
            Guid gtoken;
            // Returns an empty Contact rather than null when the token fails to parse or is not
            // found, so callers must check its fields.
            var contact = new Contact();

            if (Guid.TryParse(token, out gtoken))
            {
                var pt = Context.ProfileTokens.SingleOrDefault(x => x.Id == gtoken);
                if (pt != null)
                {
                    contact = new Contact()
                    {
                        Email = pt.Email.Trim(),
                        FirstName = pt.FirstName,
                        LastName = pt.LastName,
                        TimezoneId = pt.TimeZoneId,
                    };


                    if (clearToken)
                    {
                        Context.ProfileTokens.Remove(pt);
                        Context.SaveChanges();
                    }
                }
            }

            return contact;
        }
    }
}
