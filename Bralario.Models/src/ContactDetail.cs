using Bralario.Infrastructure.Models;
using Bralario.L10n;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ContactDetail
    {
        /// <summary>
        /// Every nested object is created up front, so views can read their members without null
        /// checks.
        /// </summary>
        public ContactDetail()
        {
            // Keeps ProjectCategory non-null before a value is loaded.
            this.ProjectCategory = new ListItem();

            // HORRIBLE HACK
            // cannot make Address & PostalAddress nullable because if new validation messes up
            // need to set the values here so the fields display a blank name!!!
            this.Address = new Address();
            this.PostalAddress = new Address();
        }

        public long Id { get; set; }

        public long RelationId { get; set; }

        public long ProjectId { get; set; }

        public bool IsCompany { get; set; }

        public string CompanyName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string UserName { get; set; }

        public string CardId { get; set; }

        /// <summary>
        /// email address
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// the user type of the linked user 
        /// </summary>
        public long ContactTypeId { get; set; }

        /// <summary>
        /// the level that this contact task can be viewed at
        /// </summary>
        public long? LevelId { get; set; }

        public string LevelName { get; set; }

        /// <summary>
        /// the level that contact data can be viewed at
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Project Category of Contact when Project related
        /// </summary>
        [Display(Name = "Role", ResourceType = typeof(Strings))]
        public long? CategoryId { get; set; }
        /// <summary>
        /// Value of the Project Category of Contact when Project related
        /// </summary>
        public ListItem ProjectCategory { get; set; }

        /// <summary>
        /// used for drop down list
        /// </summary>
        [Display(Name = "Roles", ResourceType = typeof(Strings))]
        public IEnumerable<ListItem> Categories { get; set; }

        /// <summary>
        /// Physical address
        /// </summary>
        public Address Address { get; set; }

        /// <summary>
        /// Postal address
        /// </summary>
        public Address PostalAddress { get; set; }

        /// <summary>
        /// CompanyName is used whenever it has text. A person without a first name falls back to
        /// Email.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CompanyName))
                {
                    return CompanyName;
                }
                else if (IsCompany)
                {
                    return CompanyName;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(FirstName))
                    {
                        return Email;
                    }
                    else
                    {
                        // A null LastName leaves a trailing space.
                        return FirstName + " " + LastName;
                    }
                }
            }
        }
    }
}
