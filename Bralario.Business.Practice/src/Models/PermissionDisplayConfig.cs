/*
 * Describes how one permission is shown: its id, a resource key for its name, a customisation flag
 * and a sort position.
 */
using System;
using System.Reflection.Emit;

namespace Bralario.Business.Practice.Models
{
    public class PermissionDisplayConfig
    {
        public String Id { get; set; }
        /// <summary>
        /// Lowercases only the first character, so "ViewContacts" becomes "viewContacts"; a null or
        /// whitespace Id gives an empty string.
        /// </summary>
        public String IdNormalised
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(Id))
                    return Char.ToLower(Id[0]) + Id.Substring(1);
                return String.Empty;
            }
        }

        public String DisplayNameResxKey { get; set; }

        public Boolean AllowsCustomisation { get; set; }

        public Int32 DisplaySequence { get; set; }
    }
}
