/*
 * Represents a document template with its current file and file history, and maps TemplateRow
 * records into it one at a time or as a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class Template
    {
        /// <summary>
        /// The current file and history start as an empty TemplateFile and an empty list, so Map
        /// results carry these values rather than null.
        /// </summary>
        public Template()
        {
            CurrentTemplateFile = new TemplateFile();
            HistoryTemplateFiles = new List<TemplateFile>();
        }

        public string Id { get; set; }

        public long OrganisationId { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string Description { get; set; }

        [Required(ErrorMessage = "Template Type is Required")]
        [Display( Name = "Template Type" )]
        public long TemplateTypeId { get; set; }

        public string TemplateType { get; set; }

        [Display( Name = "UserName", ResourceType = typeof(Strings) )]
        public string UserName { get; set; }

        [Display( Name = "Date Created" )]
        public DateTime DateCreated { get; set; }

        public long CurrentVersion { get; set; }

        public TemplateFile CurrentTemplateFile { get; set; }

        public IList<TemplateFile> HistoryTemplateFiles { get; set; }

        /// <summary>
        /// Map never sets this, so it stays null until assigned.
        /// </summary>
        public string RazorSyntax { get; set; }

        //Maps
        public static IList<Template> Map(IEnumerable<TemplateRow> rows)
        {
            // Calls the single-row Map for each row and materialises the result into a list; a
            // null rows argument throws from Select.
            return rows.Select(r => Map(r)).ToList();
        }

        public static Practice.Models.Template Map(TemplateRow row)
        {
            // Copies nine fields, with Id taken from the row's UniqueID; RazorSyntax,
            // CurrentTemplateFile and HistoryTemplateFiles keep the values the constructor left.
            return new Practice.Models.Template
            {
                Id = row.UniqueID,
                OrganisationId = row.OrganisationId,
                Name = row.Name,
                DateCreated = row.DateCreated,
                TemplateType = row.TemplateType,
                TemplateTypeId = row.TemplateTypeId,
                Description = row.Description,
                CurrentVersion = row.CurrentVersion,
                UserName = row.UserName
            };
        }
    }
}
