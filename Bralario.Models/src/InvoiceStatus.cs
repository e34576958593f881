/*
 * Lookup record pairing an id with a code and description; it carries no attributes or behaviour.
 */
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace Bralario.Models
{
    public class InvoiceStatus
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
