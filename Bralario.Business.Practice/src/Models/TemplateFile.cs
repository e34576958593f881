/*
 * Represents one versioned template file and maps TemplateFileRow records into it one at a time or
 * as a list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class TemplateFile
    {
        public string Id { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Validation requires this field, yet Map never fills it, so a mapped file has a null body
        /// until it is set.
        /// </summary>
        [Required(ErrorMessage = "Template Body is Required")]
        [Display( Name = "Template Body" )]
        public string TemplateBody { get; set; }

        public string FileUniqueId { get; set; }

        public string Location { get; set; }

        public long OrganisationId { get; set; }

        public long Version { get; set; }

        public string UserName { get; set; }

        //Maps
        public static IList<TemplateFile> Map(IEnumerable<TemplateFileRow> rows)
        {
            // Passes each row through the single-row Map and returns a list; a null rows argument
            // throws from Select.
            return rows.Select(r => Map(r)).ToList();
        }

        public static Practice.Models.TemplateFile Map(TemplateFileRow row)
        {
            // Copies seven fields, with Id taken from UniqueID.
            return new Practice.Models.TemplateFile
            {
                Id = row.UniqueID,
                FileName = row.FileName,
                FileUniqueId = row.FileUniqueId,
                Version = row.Version,
                Location = row.Location,
                OrganisationId = row.OrganisationId,
                UserName = row.UserName
            };
        }
    }
}
