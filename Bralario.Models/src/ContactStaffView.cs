using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A staff contact of an organisation as listed for administration: name, login and whether
    /// they own or administer it.
    /// </summary>
    public class ContactStaffView
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public long Id { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsOwner { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
    }
}
