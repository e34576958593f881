/*
 * Maps a key and value setting row to a table with a database-generated id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class SynergyConfiguration : NoOrganisationID
    {
        /// <summary>
        /// Both Index attributes share the name IX_SynergyConfiguration_1, so together they define
        /// one composite index with Id first and Key second; IsUnique is not set, so the index does
        /// not stop two rows sharing a Key.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_SynergyConfiguration_1", 1)]
        public long Id { get; set; }

        [MaxLength(100), Index("IX_SynergyConfiguration_1", 2)]
        public string Key { get; set; }

        [MaxLength(100)]
        public string Value { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
