/*
 * A table row recording one file of a template: its unique id, file name, location, organisation,
 * version number and user name, with TemplateId a string like TemplateRow.Id.
 */
using System;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Models
{
    public class TemplateFileRow: TableObject
    {
        public string TemplateId { get; set; }
        public string FileUniqueId { get; set; }

        public string FileName { get; set; }
        public string Location { get; set; }
        public Int64 OrganisationId { get; set; }

        public Int64 Version { get; set; }
        public String UserName { get; set; }
    }
}
