using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One sign-in of a user to an organisation, kept in table storage.
    /// </summary>
    public class UserLoginLog
    {
        public DateTime Date { get; set; }
        public string Id { get; set; }
        public string Slug { get; set; }
        public string UserName { get; set; }
    }
}
