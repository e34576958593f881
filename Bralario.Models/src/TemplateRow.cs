/*
 * A table row for one template in an organisation, holding its name, description, type as both an
 * id and text, body, user name and the number of its current version.
 */
using System;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Models
{    
    public class TemplateRow : TableObject
    {
        public string Id { get; set; }
        public Int64 OrganisationId { get; set; }
        
        public string Name { get; set; }
        public string Description { get; set; }
        public Int64 TemplateTypeId { get; set; }
        public string TemplateType { get; set; }
        public string TemplateBody { get; set; }
        public String UserName { get; set; }
        public Int64 CurrentVersion { get; set; }
    }
}
