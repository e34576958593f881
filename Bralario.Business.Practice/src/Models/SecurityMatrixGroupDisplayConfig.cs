/*
 * Holds a named permission group with its permissions, and sorts groups by where their names
 * appear in a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace Bralario.Business.Practice.Models
{
    /// <summary>
    /// CompareTo subtracts the indexes of the two names in the list, so a negative result puts this
    /// group first. Names not in the list get index -1 and so sort before every listed name.
    /// </summary>
    public class SecurityMatrixGroupDisplayConfig : IComparable<SecurityMatrixGroupDisplayConfig>
    {
        /// <summary>
        /// Must match a list entry exactly, because Array.IndexOf uses ordinal string equality; any
        /// case or spacing difference drops the group to -1.
        /// </summary>
        public String GroupName { get; set; }

        // der... I originally wanted to use 'GetEnumValues<PermissionId>()' and rely on int enum to provide display sequence. 
        // but PermissionId is pretty chaotic, 
        // so end up using express block to construct this collection by myself. ^.^ 
        public List<Practice.Models.PermissionDisplayConfig> Permissions { get; set; }

        /// <summary>
        /// This is an instance field, so each object holds its own copy. For example "Contacts" is
        /// at index 0 and "Invoices" at index 3, so comparing them gives 0 - 3 = -3 and Contacts
        /// sorts first.
        /// </summary>
        private readonly String[] groupDisplaySequence = new String[]
        {
            "Contacts",
            "Projects",
            "Project contact",
            "Invoices",
            "Rates",
            "Document templates",
            "Project folder templates",
            "Contact folder templates",
            "Staff folder templates",
            "Subscription",
            "Roles",
            "Titles",
            "Contact status",
            "RFI/Instruction categories",
            "Cost centres",
            "Disciplines",
            "Expense types",
            "Project types",
            "Payment terms",
            "Payment types",
            "Proposal success factors",
            "Reason codes",
            "Timesheet (office)",
            "Timesheets (project)",
            "Tax",
            "Overtime",
            "Document security",
            "Contact documents",
            "Project documents",
            "Staff documents",
            "Office projects",
            "Office project documents",
            "Folder template security",
            "Submittals",
            "Reports",
            "Notes",
            "Custom fields",
            "Imports"
        };

        // for sorting.
        public int CompareTo(Practice.Models.SecurityMatrixGroupDisplayConfig other)
        {
            // Eww - substraction. LOL 
            return Array.IndexOf(groupDisplaySequence, this.GroupName) - Array.IndexOf(groupDisplaySequence, other.GroupName);
        }
    }
}
