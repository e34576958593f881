/*
 * A search hit shaped for display, holding mostly strings plus ids and a logo flag. Only the tags
 * carry logic: Tags is created empty with the object and cannot be replaced, and TagArray hands
 * back that same list.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A contact found by the site search, with its organisation and address for display.
    /// </summary>
    public class ContactSearchResult
    {
        /// <summary>
        /// Address is a separate string from Address1 and Address2, and nothing here builds one
        /// from the others, so each must be set on its own.
        /// </summary>
        public string Address { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string CardID { get; set; }
        public string Contact { get; set; }
        public long ContactID { get; set; }
        public long ContactTypeId { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string FormatTitle { get; set; }
        public bool HasLogo { get; set; }
        public long Id { get; set; }
        public string Logo { get; set; }
        public string Name { get; set; }
        public string Organisation { get; set; }
        public long OrganisationId { get; set; }
        public string ParentCardID { get; set; }
        public string ParentContact { get; set; }
        public long ParentContactID { get; set; }
        public string ParentName { get; set; }
        public string Phone { get; set; }
        public string Roles { get; set; }
        public string Slug { get; set; }
        public string State { get; set; }
        public string Town { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// WebSite and Website are two independent properties differing only by case; setting one
        /// leaves the other unchanged.
        /// </summary>
        public string Website { get; set; }
        public string Zipcode { get; set; }

        /// <summary>
        /// The contact's tags; TagArray is the same list.
        /// </summary>
        public List<string> Tags { get; } = new List<string>();
        /// <summary>
        /// Returns the same list instance as Tags, not a copy, so adding to either one shows in
        /// both.
        /// </summary>
        public List<string> TagArray
        {
            get { return Tags; }
        }
    }
}
