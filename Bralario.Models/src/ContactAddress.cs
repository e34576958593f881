using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Link row between a contact and an address, with a string Id built from its parts.
    /// </summary>
    public class ContactAddress : TBDAddOrganisationID
    {
        public ContactAddress()
        {
        }

        /// <summary>
        /// combination of OrganisationId, ContactId, AddressId
        /// </summary>
        [MaxLength(50)]
        public string Id { get; set; }

        /// <summary>
        /// FK - id of related Contact
        /// </summary>
        /// <remarks> NB cannot use [Key] since it is part of a composite key</remarks>
        public long ContactId { get; set; }
        /// <summary>
        /// Virtual so that Entity Framework can lazy-load the navigation.
        /// </summary>
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// FK - id of related Address
        /// </summary>
        public long AddressId { get; set; }
        public virtual Address Address { get; set; }

        /// <summary>
        /// Address type
        /// </summary>
        public long ContactAddressTypeId { get; set; }

        /// <summary>
        /// Ids for ContactAddressTypeId.
        /// </summary>
        public enum ContactAddressType
        {
            Home = 10,
            Work = 20,
            Postal = 30,
            Other = 40
        }
    }
}
