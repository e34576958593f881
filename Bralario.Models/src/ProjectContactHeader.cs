using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A contact on a project as listed with the project: name, role and the flags of the project
    /// contact.
    /// </summary>
    public class ProjectContactHeader
    {
        public Address Address { get; set; }
        public string Email { get; set; }
        public bool HasPortalAccess { get; set; }
        public long Id { get; set; }
        public bool IsCompany { get; set; }
        public bool IsInvoice { get; set; }
        public bool IsManager { get; set; }
        public bool IsPrimary { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public string Salutation { get; set; }
        public string UserName { get; set; }
    }
}
