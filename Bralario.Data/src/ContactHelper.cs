/*
 * Builds a new individual Contact from a required email and optional details, substituting a
 * placeholder user name and a derived first name when those are blank, and defaulting the
 * organisation to 1 when no profile id is given.
 */
using Bralario.Models;
using System;

namespace Bralario.Data
{
    public static class ContactHelper
    {
        public static Contact CreateIndividual(string email, string firstName = null, 
            string lastName = null, string userName = null, int? profileId = null, 
            string salutation = null,
            bool isPublic = true)
        {
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentNullException("email");
            if (string.IsNullOrWhiteSpace(userName))
                userName = "||NOPROFILE";
            // With no first name, the email is used when the user name is the placeholder and the
            // user name otherwise, so Name is never empty.
            if (string.IsNullOrWhiteSpace(firstName))
                firstName = userName == "||NOPROFILE" ? email : userName;
            // Name gets a space and lastName only when lastName is not blank, so first name "Ann"
            // with no last name gives Name "Ann".
            Contact c = new Contact()
            {
                OrganisationId = profileId ?? 1,
                IsPublic = isPublic,
                Name = firstName + (!string.IsNullOrWhiteSpace(lastName) ? " " + lastName : string.Empty),
                UserName = userName,
                FirstName = firstName.ToString(),
                LastName = lastName,
                Email = email,
                IsActive = true,
                ContactTypeId = (long)Bralario.Infrastructure.Models.ContactTypeEnum.Individual
            };
            return c;
        }
    }
}
