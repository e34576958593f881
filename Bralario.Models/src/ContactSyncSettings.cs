/*
 * Options for contact syncing: a name shortening flag, two id prefixes and a master flag.
 */
using Bralario.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ContactSyncSettings
    {
        public ContactSyncSettings()
        {
            // Both flags are set false, the same as the bool default, while the two prefixes stay
            // null.
            ContactNameTruncated = false;
            SynergyIsMaster = false;
        }

        [Display(Name = "Shorten contact name when necessary")]        
        public bool ContactNameTruncated { get; set; }

        [Display(Name = "Prefix for supplier unique id")]
        public string SupplierUniqueIdPrefix { get; set; }

        [Display(Name = "Prefix for employee unique id")]
        public string StaffUniqueIdPrefix { get; set; }

        public bool SynergyIsMaster { get; set; }
    }
}
