/*
 * A flat, logic-free contact record in which every member is a settable property with no
 * initialiser. Address, Phones, Roles and the strings stay null until assigned, and the numeric
 * and flag members start at zero or false.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    /// <summary>
    /// The main details of one contact, for lists and notifications: names, type, contact details
    /// and roles.
    /// </summary>
    public class ContactHeader
    {
        public string ABN { get; set; }
        public Address Address { get; set; }
        public string CardId { get; set; }
        public long ContactTypeId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public long Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsStaff { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public long OrganisationId { get; set; }
        public long ParentId { get; set; }
        public Phones Phones { get; set; }
        /// <summary>
        /// Any IEnumerable of ListItem can be assigned here, and it is not copied into a list, so
        /// readers enumerate exactly what was assigned.
        /// </summary>
        public IEnumerable<ListItem> Roles { get; set; }
        public string UserName { get; set; }
    }
}
