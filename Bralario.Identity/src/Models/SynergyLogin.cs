/*
 * Entity Framework entity for one login method of a user, either local or through an external
 * provider, with indexes on user name and claim email and a validity flag with its token.
 * SynergyLoginModel carries the provider, key, name, email and primary flag without the id or the
 * validation fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Identity.Models
{
    public class SynergyLogin
    {
        public long Id { get; set; }

        [MaxLength(100)]
        [Index("IX_SynergyLogin_1", 1)]
        public string UserName { get; set; }

        [MaxLength(200)]
        [Index("IX_SynergyLogin_2", 1)]
        public string ClaimEmail { get; set; }

        [MaxLength(100)]
        public string LoginProvider { get; set; }

        [MaxLength(200)]
        public string ProviderKey { get; set; }

        public bool IsExternal { get; set; }
        public bool IsPrimary { get; set; }

        public bool Valid { get; set; }

        [MaxLength(200)]
        public string ValidationToken { get; set; }
    }

    public class SynergyLoginModel
    {
        public string LoginProvider { get; set; }
        public string ProviderKey { get; set; }
        public string UserName { get; set; }
        public string ClaimEmail { get; set; }
        public bool IsPrimary { get; set; }
    }
}
