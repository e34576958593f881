/*
 * Links a legacy project to a contact and, through PersonnelID, to a person of that contact, with
 * the contact's role id and several flags.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A contact (company or person) on a legacy project, with its role and flags.
    /// </summary>
    public class ProjectContact : BaseLegacyModel
    {
        public long ProjectID { get; set; }
        public long ContactID { get; set; }
        public long PersonnelID { get; set; }
        public bool IsContact { get; set; }
        public string RefName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The three Personnel flags are separate bools, so nothing here stops more than one of
        /// them from being true at once.
        /// </summary>
        public bool PersonnelIsCompany { get; set; }
        public bool PersonnelIsContact { get; set; }
        public bool PersonnelIsPerson { get; set; }
        public long RoleID { get; set; }
        public bool Active { get; set; }
        public bool Primary { get; set; }
        public bool Invoice { get; set; }
        public bool IsBrokenPersonnel { get; set; }
        public bool PersonnelNameSameAsContact { get; set; }
    }
}
