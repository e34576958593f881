    /*
     * Plain data holder for a security level: id, owning organisation, admin flag, name, base
     * access level, active flag and a permissions override string.
     */
    namespace Bralario.Models.Api.v3
    {
        public class SecurityLevelJson
        {
            public long Id { get; set; }
            public long OrganisationId { get; set; }
            public bool IsAdmin { get; set; }
            public string Name { get; set; }
            public long BaseAccessLevel { get; set; }
            public bool IsActive { get; set; }
            public string PermissionsOverride { get; set; }
        }

    }
