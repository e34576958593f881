/*
 * Address value type stored inline in whatever entity owns it, with formatted views built on
 * demand from its six text parts. A private join helper drops blank parts and glues the rest with
 * a chosen separator, and most of the string properties go through it. Each property is recomputed
 * on every read and nothing is cached, so changing a field changes every view at once. CopyFrom
 * makes a field-by-field copy of the persisted values.
 */
namespace Bralario.Infrastructure.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using Bralario.L10n;

    /// <summary>
    /// ComplexType makes EF store these properties as columns of the owning entity's table, and the
    /// Column attributes give each of them a plain column name there.
    /// </summary>
    [ComplexType]
    public class Address
    {
        /// <summary>
        /// Display names are looked up in the Strings resource class by the Name key, so the labels
        /// follow the current culture.
        /// </summary>
        [Column("Address1")]
        [MaxLength(100)]
        [Display(Name = "Street", ResourceType = typeof(Strings))]
        public string Address1 { get; set; }

        [Column("Address2")]
        [MaxLength(100)]
        [Display(Name = "Street2", ResourceType = typeof(Strings))]
        public string Address2 { get; set; }

        [Column("Town")]
        [MaxLength(50)]
        [Display(Name = "SuburbTown", ResourceType = typeof(Strings))]
        public string Town { get; set; }

        [Column("State")]
        [MaxLength(50)]
        [Display(Name = "State", ResourceType = typeof(Strings))]
        public string State { get; set; }

        [Column("ZipCode")]
        [MaxLength(20)]
        [Display(Name = "PostCode", ResourceType = typeof(Strings))]
        public string ZipCode { get; set; }

        [Column("Country")]
        [MaxLength(50)]
        [Display(Name = "Country", ResourceType = typeof(Strings))]
        public string Country { get; set; }

        /// <summary>
        /// Latitude and Longitude are non-nullable decimals that are 0 until set, and none of the
        /// presence checks below looks at them.
        /// </summary>
        [Column("Latitude")]
        [Display(Name = "Latitude", ResourceType = typeof(Strings))]
        public decimal Latitude { get; set; }

        [Column("Longitude")]
        [Display(Name = "Longitude", ResourceType = typeof(Strings))]
        public decimal Longitude { get; set; }

        /// <summary>
        /// Returns true when any of the first five text fields is non-empty, and Country is
        /// ignored. It uses IsNullOrEmpty, so a field holding only spaces counts here, unlike in
        /// HasArea.
        /// </summary>
        public bool HasAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(Address1))
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(Address2))
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(Town))
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(State))
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(ZipCode))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Joins street, town, state and post code with "+" and skips blank parts. For example,
        /// Address1 "1 Main St" and Town "Springfield" give "1 Main St+Springfield". Spaces inside
        /// a part are kept, and Country is left out.
        /// </summary>
        public string GoogleAddress
        {
            get
            {
                return JoinStringBydelimeter("+", new[] { Address1, Address2, Town, State, ZipCode });
            }
        }

        /// <summary>
        /// If Address1 is blank, Address2 is returned as it is, even if it is null or whitespace.
        /// If only Address2 is blank, Address1 is returned, and if both are set they become
        /// "Address1, Address2".
        /// </summary>
        public string AddressLines
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Address1))
                {
                    return Address2;
                }
                else if (string.IsNullOrWhiteSpace(Address2))
                {
                    return Address1;
                }
                else
                {
                    return JoinString(Address1, Address2);
                }
            }
        }

        /// <summary>
        /// Town "Springfield", State null and ZipCode "12345" give "Springfield 12345".
        /// </summary>
        public string AddressArea
        {
            get
            {
                return JoinStringBydelimeter(" ", new[] { Town, State, ZipCode });
            }
        }

        public bool HasLines
        {
            get
            {
                return !string.IsNullOrWhiteSpace(AddressLines);
            }
        }

        /// <summary>
        /// True exactly when AddressArea would be non-empty.
        /// </summary>
        public bool HasArea
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Town) || !string.IsNullOrWhiteSpace(State) || !string.IsNullOrWhiteSpace(ZipCode);
            }
        }

        /// <summary>
        /// Builds a new list on every read, mapping each country's Id to Value and its Name to
        /// Text.
        /// </summary>
        public IList<ListItem> CountryItems
        {
            get
            {
                return WellKnownData.Countries.Select(x => new ListItem { Value = x.Id, Text = x.Name }).ToList();
            }
        }

         /// <summary>
         /// Returns an empty string whenever Country is null, even if the other fields are filled.
         /// An empty-string Country passes this check and is then dropped by the join.
         /// </summary>
         public string Singleline
        {
            get
            {
                if (this.Country == null)
                {
                    return string.Empty;
                }

                // Street "1 Main St", Town "Springfield" and Country "US" give "1 Main St,
                // Springfield, US".
                string formattedAddress = this.JoinString(this.Address1, this.Address2, this.Town, this.State, this.ZipCode, this.Country);

                return formattedAddress;
            }
        }

        /// <summary>
        /// Uses the same join as Singleline but without the Country null check, so a missing
        /// country is simply left out of the text.
        /// </summary>
        public string SinglelineOptionalCountry
        {
            get
            {
              string optionalformattedAddress = this.JoinString(this.Address1, this.Address2, this.Town, this.State, this.ZipCode, this.Country);

                return optionalformattedAddress;
            }
        }

        private string JoinString(params string[] arr)
        {
            return JoinStringBydelimeter(", ", arr);
        }

        /// <summary>
        /// Null, empty and whitespace-only parts are dropped before joining, so no doubled
        /// separators appear, and all-blank input gives an empty string.
        /// </summary>
        private string JoinStringBydelimeter(string delimeter, params string[] arr)
        {
            return string.Join(delimeter, arr.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Copies the eight persisted values into a new instance and leaves OrganisationCountry
        /// unset. A null argument throws NullReferenceException.
        /// </summary>
        public static Address CopyFrom(Address address)
        {
            return new Address()
            {
                Address1 = address.Address1,
                Address2 = address.Address2,
                Country = address.Country,
                State = address.State,
                Town = address.Town,
                ZipCode = address.ZipCode,
                Latitude = address.Latitude,
                Longitude = address.Longitude
            };
        }

        /// <summary>
        /// Not mapped to a column, so it is never saved or loaded with the address.
        /// </summary>
        [NotMapped]
        public string OrganisationCountry { get; set; }

        /// <summary>
        /// Gives Singleline, which is empty when Country is null.
        /// </summary>
        public override string ToString()
        {
            return this.Singleline;
        }
    }
}
