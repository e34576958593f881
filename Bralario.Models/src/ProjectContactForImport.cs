namespace Bralario.Models
{
    /// <summary>
    /// Represents a <see cref="ProjectContact"/> for import
    /// </summary>
    public class ProjectContactForImport
    {
        /// <summary>
        /// ID of entry's project
        /// </summary>
        public long ProjectId { get; set; }

        /// <summary>
        /// ID of entry's primary contact
        /// </summary>
        public long ContactId { get; set; }

        /// <summary>
        /// ID of entry's personnel contact
        /// </summary>
        public long? PersonnelContactId { get; set; }

        /// <summary>
        /// Is entry primary contact.
        /// </summary>
        public bool IsPrimary { get; set; }
    }
}
