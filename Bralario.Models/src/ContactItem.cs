/*
 * Carries a contact's names, email and address, together with a numeric Value and a Text string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ContactItem
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public long Value { get; set; }

        public string Text { get; set; }

        public Address Address { get; set; }
    }
}
