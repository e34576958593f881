/*
 * Plain transfer object for one contact, holding company and person name fields side by side with
 * nested address and phone objects; it has no logic of its own.
 */
namespace Bralario.Models
{
    public class ConnectContactDTO
    {
        public long Id { get; set; }

        public string ABN { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CardId { get; set; }
        public string StaffId { get; set; }

        public long ContactTypeId { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Only a flag; nothing here picks between the two addresses below.
        /// </summary>
        public bool UseAddress2 { get; set; }

        public string Email { get; set; }
        public string Website { get; set; }

        public bool IsCompany { get; set; }

        public AddressDTO AddressPostal { get; set; }
        public AddressDTO AddressHome { get; set; }

        public PhonesDTO Phones { get; set; }
    }
}
