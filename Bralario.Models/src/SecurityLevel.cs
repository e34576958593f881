/*
 * Defines a named security level within an organisation, with an admin flag, a base access level,
 * an active flag, a permissions override string, audit fields and the contacts that use it. The
 * static extension method picks a level from an in-memory list by base access level, falling back
 * to level 0.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Bralario.Models
{
    public class SecurityLevel : TBDAddOrganisationID
    {
        /// <summary>
        /// Together with OrganisationId, this forms the composite index IX_SecurityLevel_1, with
        /// OrganisationId first and Id second.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_SecurityLevel_1", 2)]
        public long Id { get; set; }

        [Index("IX_SecurityLevel_1", 1)]
        public long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        public bool IsAdmin { get; set; }

       /// <summary>
       /// Name is capped at 50 characters both for validation through StringLength and for the
       /// column through MaxLength, so the two limits must be changed together.
       /// </summary>
       [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Bralario.L10n.Strings))]
        [Display(Name = "Name", ResourceType = typeof(Bralario.L10n.Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Bralario.L10n.Strings))]
        [MaxLength(50)]
        public string Name { get; set; }

        public long BaseAccessLevel { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// This is free text, and nothing in this class reads or parses it.
        /// </summary>
        public string PermissionsOverride { get; set; }

        #region Navigation Reference

        public virtual ICollection<Contact> Contacts { get; set; }
        #endregion

    }

    public static class SecurityLevelExtensions
    {
        /// <summary>
        /// Returns the first entry whose BaseAccessLevel equals the argument. If there is none, it
        /// returns the first entry with BaseAccessLevel 0, and if there is none of those either, it
        /// returns null. For example, with levels 0 and 5 in the list, asking for 5 gives the 5
        /// entry and asking for 3 gives the 0 entry. Among duplicates, list order decides. A null
        /// list throws ArgumentNullException from LINQ Where.
        /// </summary>
        public static SecurityLevel FindByBaseOrNoAccess(this List<SecurityLevel> list, long baseAddessLevel)
        {
            SecurityLevel result = list.Where(l => l.BaseAccessLevel == baseAddessLevel).FirstOrDefault();
            if (result == null)
            {
                result = list.Where(l => l.BaseAccessLevel == 0).FirstOrDefault();
            }
            return result;
        }
    }
}
