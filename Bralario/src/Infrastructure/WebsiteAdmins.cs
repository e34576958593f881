/*
 * Keeps a fixed map of website admins keyed by name, plus a constant default profile id of 1.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Infrastructure
{
    public static class WebsiteAdmins
    {
        static Dictionary<string, ListItemString> _admins;

        public const int DefaultProfileId = 1;

        /// <summary>
        /// The map is built on the first call and returned as the same instance afterwards, so any
        /// change a caller makes is seen by all later callers.
        /// </summary>
        public static Dictionary<string, ListItemString> GetAdmins()
        {
            if (_admins == null)
            {
                _admins = new Dictionary<string, ListItemString>();
                _admins.Add("Synergy", new ListItemString { Value = "<admin-password>", Text = "developer@company.example" });
            }
            return _admins;
        }
    }
}
