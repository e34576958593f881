namespace Bralario.Models
{
    /// <summary>
    /// a stripped down entity to store data in the API token
    /// </summary>
    public class ContactRoleDTO
    {
        /// <summary>
        /// Stripped-down role link kept small for the API token.
        /// </summary>
        public long ContactId { get; set; }

        public long RoleId { get; set; }

        public string RoleName { get; set; }
    }
}
