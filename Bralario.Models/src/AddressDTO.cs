/*
 * Holds a postal address copied to and from the Address entity, and builds display strings from
 * its parts. CopyFrom and CopyTo copy the same eight fields in each direction. Id, AddressTypeId,
 * Formatted and OrganisationCountry are not copied, so they keep their defaults after either call.
 * The joined-string properties go through JoinStringBydelimeter, which drops null, empty and
 * whitespace-only parts, so missing parts never leave doubled delimiters. Nothing is cached: each
 * read rebuilds its string from the current field values.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Models
{
    /// <summary>
    /// Clone models are to be clones of an equivalent data entitty model
    /// </summary>
    public class AddressDTO
    {
        #region Clone Methods

        /// <summary>
        /// A null address throws NullReferenceException on the first field read.
        /// </summary>
        public static AddressDTO CopyFrom (Address address )
        {
            AddressDTO dto = new AddressDTO() ;
            dto.Address1 = address.Address1 ;
            dto.Address2 = address.Address2 ;
            dto.Country = address.Country ;
            dto.State = address.State ;
            dto.Town = address.Town ;
            dto.ZipCode = address.ZipCode;
            dto.Latitude = address.Latitude;
            dto.Longitude = address.Longitude;
            return dto ;
        }
        /// <summary>
        /// Builds a new entity from the DTO; its Id and type fields are left at their defaults.
        /// </summary>
        public static Address CopyTo(AddressDTO address)
        {
            Address dto = new Address();
            dto.Address1 = address.Address1;
            dto.Address2 = address.Address2;
            dto.Country = address.Country;
            dto.State = address.State;
            dto.Town = address.Town;
            dto.ZipCode = address.ZipCode;
            dto.Latitude = address.Latitude;
            dto.Longitude = address.Longitude;
            return dto;
        }
        #endregion

        public long Id { get; set; }
        public long AddressTypeId { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }

        /// <summary>
        /// Checks the five text parts only, so Country, Latitude and Longitude never make this
        /// true. It uses IsNullOrEmpty, so a whitespace-only part counts as present here but not in
        /// HasArea.
        /// </summary>
        public bool HasAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(Address1)) return true;
                if (!string.IsNullOrEmpty(Address2)) return true;
                if (!string.IsNullOrEmpty(Town)) return true;
                if (!string.IsNullOrEmpty(State)) return true;
                if (!string.IsNullOrEmpty(ZipCode)) return true;
                return false;
            }
        }


        public string GoogleAddress
        {
            get
            {
                // Parts are joined with "+" and inner spaces are left as they are. For example, "1
                // High St", "Leeds" and "LS1" give "1 High St+Leeds+LS1". Country is not included.
                return JoinStringBydelimeter("+", Address1, Address2, Town, State, ZipCode);
            }
        }


        public string AddressLines
        {
            get
            {
                // When Address1 is blank, Address2 is returned as is, which may itself be null or
                // whitespace.
                if (string.IsNullOrWhiteSpace(Address1))
                {
                    return Address2;
                }
                if (string.IsNullOrWhiteSpace(Address2))
                {
                    return Address1;
                }

                // Reached only when both lines have text, giving "line1, line2".
                return JoinString( Address1, Address2);
            }
        }

        public string AddressArea
        {
            get
            {
                // Joined with single spaces. For example, Town "Leeds", an empty State and ZipCode
                // "LS1" give "Leeds LS1".
                return JoinStringBydelimeter(" ", Town, State, ZipCode);
            }
        }
        
        public bool HasLines
        {
            get
            {
                // True when either line has non-whitespace text, because AddressLines falls back
                // to the other line.
                return !string.IsNullOrWhiteSpace(AddressLines);
            }
        }

        public bool HasArea
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Town) || !string.IsNullOrWhiteSpace(State) || !string.IsNullOrWhiteSpace(ZipCode);
            }
        }

        /// <summary>
        /// Builds a new list from WellKnownData.Countries on every read, mapping Id to Value and
        /// Name to Text.
        /// </summary>
        public IList<ListItem> CountryItems { get { return WellKnownData.Countries.Select(x => new ListItem() { Value = x.Id, Text = x.Name }).ToList(); } }

        public string Singleline
        {
            get
            {
                // Uses ", " between parts and includes Country. ToString returns this value.
                return JoinString(Address1, Address2, Town, State, ZipCode, Country);
            }
        }

        public string Block
        {
            get
            {
                // Each present part goes on its own line through AppendLine. The result ends with
                // a newline, or is "" when every part is empty.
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
                // State and ZipCode share one line as "State, ZipCode" when both are present;
                // otherwise whichever one exists is written alone.
                if (!string.IsNullOrEmpty(State) && !string.IsNullOrEmpty(ZipCode))
                {
                    a.AppendLine(State + ", " + ZipCode);
                }
                else if (!string.IsNullOrEmpty(State))
                {
                    a.AppendLine(State );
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

        public string SinglelineOptionalCountry
        {
            get
            {
                // Builds exactly the same string as Singleline, with Country included.
                return JoinString(Address1, Address2, Town, State, ZipCode, Country);
            }
        }

        public string Formatted { get; set; }

        private string JoinString(params string[] arr)
        {
            return JoinStringBydelimeter(", ", arr);
        }
        private string JoinStringBydelimeter(string delimeter, params string[] arr)
        {
            // Filters with IsNullOrWhiteSpace, so blank parts and null arrays elements are skipped
            // before string.Join.
            return string.Join(delimeter, arr.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public string OrganisationCountry { get; set; }

        public override string ToString()
        {
            return Singleline;
        }
    }

}
