using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;

namespace Bralario.Models
{
    /// <summary>
    /// An address row, shared by contacts (through ContactAddress), organisations, offices,
    /// projects and proposals. The read-only members compose the stored parts for display; blank
    /// parts are always skipped, so no doubled or trailing separators appear. AddressDTO is its
    /// detached copy and composes the same way.
    /// </summary>
    public class Address : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public long AddressTypeId { get; set; }

        /// <summary>
        /// Ids for AddressTypeId (see Bralario.Models.AddressType).
        /// </summary>
        public enum AddressType
        {
            Physical = 10
        }

        [MaxLength(100)]
        [Display(Name = "Street", ResourceType = typeof(Strings))]
        public string Address1 { get; set; }

        [MaxLength(100)]
        [Display(Name = "Street2", ResourceType = typeof(Strings))]
        public string Address2 { get; set; }

        [MaxLength(50)]
        [Display(Name = "SuburbTown", ResourceType = typeof(Strings))]
        public string Town { get; set; }

        [MaxLength(50)]
        [Display(Name = "State", ResourceType = typeof(Strings))]
        public string State { get; set; }

        [MaxLength(20)]
        [Display(Name = "PostCode", ResourceType = typeof(Strings))]
        public string ZipCode { get; set; }

        [MaxLength(50)]
        [Display(Name = "Country", ResourceType = typeof(Strings))]
        public string Country { get; set; }

        /// <summary>
        /// Stored with six decimal places.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }

        public virtual ICollection<ContactAddress> ContactAddresses { get; set; }

        /// <summary>
        /// A new (unsaved) address row with the type and parts of the given address.
        /// </summary>
        public static Address CopyFrom(Address address)
        {
            return new Address
            {
                AddressTypeId = address.AddressTypeId,
                Address1 = address.Address1,
                Address2 = address.Address2,
                Town = address.Town,
                State = address.State,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Latitude = address.Latitude,
                Longitude = address.Longitude
            };
        }

        /// <summary>
        /// The address as laid out for a document, filled in by whoever prints it.
        /// </summary>
        [NotMapped]
        public string Formatted { get; set; }

        [NotMapped]
        public string OrganisationCountry { get; set; }

        /// <summary>
        /// Country is left out of this test, so an address holding only a country counts as having
        /// no address.
        /// </summary>
        public bool HasAddress
        {
            get
            {
                return !string.IsNullOrEmpty(Address1) || !string.IsNullOrEmpty(Address2) || !string.IsNullOrEmpty(Town)
                    || !string.IsNullOrEmpty(State) || !string.IsNullOrEmpty(ZipCode);
            }
        }

        /// <summary>
        /// The parts joined with "+" for a map search, e.g. "1 High St+Leeds".
        /// </summary>
        public string GoogleAddress
        {
            get { return JoinStringBydelimeter("+", Address1, Address2, Town, State, ZipCode); }
        }

        /// <summary>
        /// With both lines blank this returns Address2 as it stands.
        /// </summary>
        public string AddressLines
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Address1))
                {
                    return Address2;
                }
                if (string.IsNullOrWhiteSpace(Address2))
                {
                    return Address1;
                }

                return JoinString(Address1, Address2);
            }
        }

        /// <summary>
        /// Town, state and zip joined by spaces, e.g. "Leeds LS1".
        /// </summary>
        public string AddressArea
        {
            get { return JoinStringBydelimeter(" ", Town, State, ZipCode); }
        }

        public bool HasLines
        {
            get { return !string.IsNullOrWhiteSpace(AddressLines); }
        }

        public bool HasArea
        {
            get { return !string.IsNullOrWhiteSpace(Town) || !string.IsNullOrWhiteSpace(State) || !string.IsNullOrWhiteSpace(ZipCode); }
        }

        [NotMapped]
        public IList<ListItem> CountryItems
        {
            get { return WellKnownData.Countries.Select(x => new ListItem() { Value = x.Id, Text = x.Name }).ToList(); }
        }

        /// <summary>
        /// Every part on one line, separated by ", ".
        /// </summary>
        public string Singleline
        {
            get { return JoinString(Address1, Address2, Town, State, ZipCode, Country); }
        }

        public string SinglelineOptionalCountry
        {
            get { return JoinString(Address1, Address2, Town, State, ZipCode, Country); }
        }

        /// <summary>
        /// One line per non-empty part, each ending in a newline; state and zip share a line as
        /// "State, Zip" when both are present.
        /// </summary>
        public string Block
        {
            get
            {
                StringBuilder a = new StringBuilder();
                if (!string.IsNullOrEmpty(Address1))
                {
                    a.AppendLine(Address1);
                }
                if (!string.IsNullOrEmpty(Address2))
                {
                    a.AppendLine(Address2);
                }
                if (!string.IsNullOrEmpty(Town))
                {
                    a.AppendLine(Town);
                }
                if (!string.IsNullOrEmpty(State) && !string.IsNullOrEmpty(ZipCode))
                {
                    a.AppendLine(State + ", " + ZipCode);
                }
                else if (!string.IsNullOrEmpty(State))
                {
                    a.AppendLine(State);
                }
                else if (!string.IsNullOrEmpty(ZipCode))
                {
                    a.AppendLine(ZipCode);
                }
                if (!string.IsNullOrEmpty(Country))
                {
                    a.AppendLine(Country);
                }
                return a.ToString();
            }
        }

        private string JoinString(params string[] arr)
        {
            return JoinStringBydelimeter(", ", arr);
        }

        private string JoinStringBydelimeter(string delimeter, params string[] arr)
        {
            return string.Join(delimeter, arr.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public override string ToString()
        {
            return Singleline;
        }
    }
}
