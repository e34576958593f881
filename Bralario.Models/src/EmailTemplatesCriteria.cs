/*
 * Search fields for email templates; every property is nullable or a reference, so each one can be
 * left unset.
 */
using System;

namespace Bralario.Models
{
    public class EmailTemplatesCriteria
    {
        public EmailTemplatesCriteria()
        {

        }
        public long? Id { get; set; }

        public bool? IsDefault { get; set; }

        public long? TypeId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
