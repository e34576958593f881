/*
 * Holds one account record with its managers, country and offices; the constructor sets Offices to
 * an empty list, so a new Account starts with no offices rather than null.
 */
using System.Collections.Generic;
using Bralario.Models.Admin.Legacy;
using Bralario.Models;

namespace Bralario.Models.Legacy
{
    public class Account
    {
        public Account()
        {
            Offices = new List<Bralario.Models.Admin.Legacy.Office>();
        }
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public string V4Slug { get; set; }
        public System.DateTime ExpiresDate { get; set; }
        public bool CanMigrate { get; set; }
        public bool IsActive { get; set; }
        public string AccountManager1 { get; set; }
        public string AccountManager2 { get; set; }
        public List<Bralario.Models.Admin.Legacy.Office> Offices { get; set; }

        public string CountryId { get; set; }
    }
}
