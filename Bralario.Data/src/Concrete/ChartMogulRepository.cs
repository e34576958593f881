/*
 * Answers whether a two-letter region code is in a fixed, in-memory table of countries and, if it
 * is, returns that table's entry. Both public methods start by calling the private builder, which
 * creates a fresh list of 215 Country objects, and then filter it by exact string equality on the
 * code. One method returns the first match or null, and the other returns only whether any match
 * exists, so they differ in result type but accept the same codes. The class has no fields, so
 * calls share no state and need no particular order or setup.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Holds a fixed, hard-coded set of countries that the analytics service accepts, and answers
    /// lookups against it by two-letter code. Nothing is read from a database or the network, so
    /// the answers change only when this list is edited.
    /// </summary>
    public class ChartMogulRepository: IChartMogulRepository
    {
        /// <summary>
        /// Builds a new list with new Country objects on every call. Each lookup therefore
        /// allocates the whole table, but callers never share instances. Changing a returned
        /// Country cannot affect later lookups or other callers.
        /// </summary>
        private List<Country> SupportedCountries(){
            // Entries are added in ascending order of code. Lookups do not depend on this order,
            // since they scan the whole list. Order matters only if a code is duplicated, or if a
            // caller ever receives the list and shows it as is.
            List<Country> model = new List<Country>();
            // Codes are written as two upper-case letters. A new entry must use exactly the
            // spelling callers send, because matching is exact. Name is display text only and is
            // never compared, so editing a name cannot change which codes are supported.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AD", Name = "Andorra" });
            // Each line creates its own Country through an object initializer that sets only the
            // code and Name. The fully qualified type name refers to the same Country as the
            // imported namespace, so writing the short form instead would change nothing. A lookup
            // for "AE" compares against AD first, fails, and matches here on the second
            // comparison.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AE", Name = "United Arab Emirates" });
            model.Add(new Bralario.Infrastructure.Models.Country{ TwoLetterISORegionName = "AF", Name = "Afghanistan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AI", Name = "Anguilla" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AL", Name = "Albania" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AM", Name = "Armenia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AN", Name = "Netherlands Antilles" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AO", Name = "Angola" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AR", Name = "Argentina" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AS", Name = "American Samoa" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AT", Name = "Austria" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AU", Name = "Australia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "AZ", Name = "Azerbaijan" });
            // Names are stored with exactly the capitalisation written here, such as the capital
            // "And". Both lookups hand back the object as built, so the Name text on these lines
            // is what any caller that shows the result will display.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BA", Name = "Bosnia And Herzegovina" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BB", Name = "Barbados" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BD", Name = "Bangladesh" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BE", Name = "Belgium" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BF", Name = "Burkina Faso" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BG", Name = "Bulgaria" });
            // The table covers only the codes written on these lines, not every two-letter pair. A
            // code that is absent here, however it is spelled, makes GetSupportedCountryByIsoCode
            // return null and CountrySupportedBychartMogul return false.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BH", Name = "Bahrain" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BI", Name = "Burundi" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BJ", Name = "Benin" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BM", Name = "Bermuda" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BN", Name = "Brunei" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BO", Name = "Bolivia" });
            // The list is created with no initial capacity, so as entries are added it reallocates
            // its internal array, growing from 4 slots by doubling up to 256. With 215 entries,
            // each call pays for those seven array copies on top of allocating every Country
            // object.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BR", Name = "Brazil" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BS", Name = "Bahamas" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BT", Name = "Bhutan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BW", Name = "Botswana" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BY", Name = "Belarus" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "BZ", Name = "Belize" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CA", Name = "Canada" });
            // Name may contain parentheses and lower-case words, as here. Nothing normalises or
            // checks Name, so it is returned exactly as typed.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CC", Name = "Cocos (keeling) Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CD", Name = "DR Congo" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CF", Name = "Central African Republic" });
            // CD and CG have overlapping names but different codes. Matching reads only the code,
            // so "CG" returns this object and "CD" returns the one two lines above, never each
            // other.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CG", Name = "Congo" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CH", Name = "Switzerland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CI", Name = "Ivory Coast" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CL", Name = "Chile" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CM", Name = "Cameroon" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CN", Name = "China" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CO", Name = "Colombia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CR", Name = "Costa Rica" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CU", Name = "Cuba" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CV", Name = "Cape Verde" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CX", Name = "Christmas Island" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CY", Name = "Cyprus" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "CZ", Name = "Czech Republic" });
            // Passing a Name where a code is expected, such as "Germany", matches nothing, because
            // the filter compares the argument only with TwoLetterISORegionName. The result is
            // null or false, not an exception.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DE", Name = "Germany" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DJ", Name = "Djibouti" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DK", Name = "Denmark" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DM", Name = "Dominica" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DO", Name = "Dominican Republic" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "DZ", Name = "Algeria" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "EC", Name = "Ecuador" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "EE", Name = "Estonia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "EG", Name = "Egypt" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "EH", Name = "Western Sahara" });
            // To add an entry, insert one such line where its code falls alphabetically; a code
            // between ER and ES, for example, would go directly below this line. Lookups would
            // find it wherever it was placed, but keeping the order makes a repeated code easy to
            // spot by eye.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ER", Name = "Eritrea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ES", Name = "Spain" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ET", Name = "Ethiopia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "FI", Name = "Finland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "FJ", Name = "Fiji" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "FK", Name = "Falkland Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "FO", Name = "Faroe Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "FR", Name = "France" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GA", Name = "Gabon" });
            // "GB" is the code listed for United Kingdom. A caller that sends "UK" gets null and
            // false, because no line has that code and nothing maps one code to another.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GB", Name = "United Kingdom" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GD", Name = "Grenada" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GE", Name = "Georgia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GF", Name = "French Guiana" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GH", Name = "Ghana" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GI", Name = "Gibraltar" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GL", Name = "Greenland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GM", Name = "Gambia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GN", Name = "Guinea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GP", Name = "Guadeloupe" });
            // Checked line by line, every code from AD through ZW appears once and none is
            // repeated. The first-match rule in GetSupportedCountryByIsoCode therefore never has
            // to choose between entries, and each listed code has exactly one possible result.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GQ", Name = "Equatorial Guinea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GR", Name = "Greece" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GS", Name = "South Georgia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GT", Name = "Guatemala" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GU", Name = "Guam" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GW", Name = "Guinea-bissau" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "GY", Name = "Guyana" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "HK", Name = "Hong Kong" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "HN", Name = "Honduras" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "HR", Name = "Croatia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "HT", Name = "Haiti" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "HU", Name = "Hungary" });
            // Removing a line takes effect on the next call to either method: that code then
            // yields null and false. Callers already have to handle null for unlisted codes, and a
            // removed code simply joins that case.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ID", Name = "Indonesia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IE", Name = "Ireland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IL", Name = "Israel" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IN", Name = "India" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IQ", Name = "Iraq" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IR", Name = "Iran" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IS", Name = "Iceland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "IT", Name = "Italy" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "JM", Name = "Jamaica" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "JO", Name = "Jordan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "JP", Name = "Japan" });
            // Concurrent calls each build their own list and their own Country objects. Two
            // threads that look up "KE" at the same time get separate instances and share nothing
            // mutable through this class.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KE", Name = "Kenya" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KG", Name = "Kyrgyzstan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KH", Name = "Cambodia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KM", Name = "Comoros" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KN", Name = "Saint Kitts And Nevis" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KP", Name = "North Korea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KR", Name = "South Korea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KV", Name = "Kosovo" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KW", Name = "Kuwait" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KY", Name = "Cayman Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "KZ", Name = "Kazakstan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LA", Name = "Laos" });
            // How much work a lookup does depends on where its code sits. FirstOrDefault and Any
            // stop at the first match, so "AD" needs one comparison and "ZW" needs 215. Every
            // call, however, builds all the entries first, whatever the position of the code.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LB", Name = "Lebanon" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LC", Name = "Saint Lucia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LI", Name = "Liechtenstein" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LK", Name = "Sri Lanka" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LR", Name = "Liberia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LS", Name = "Lesotho" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LT", Name = "Lithuania" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LU", Name = "Luxembourg" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LV", Name = "Latvia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "LY", Name = "Libya" });
            // Nothing enforces the two-letter length of the codes on these lines. An entry with a
            // longer code would be matched only by callers sending that exact longer string, and
            // it would otherwise behave like any other entry.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MA", Name = "Morocco" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MC", Name = "Monaco" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MD", Name = "Moldova" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ME", Name = "Montenegro" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MG", Name = "Madagascar" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MH", Name = "Marshall Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MK", Name = "Macedonia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ML", Name = "Mali" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MM", Name = "Burma" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MN", Name = "Mongolia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MO", Name = "Macau" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MQ", Name = "Martinique" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MR", Name = "Mauritania" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MT", Name = "Malta" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MU", Name = "Mauritius" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MV", Name = "Maldives" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MW", Name = "Malawi" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MX", Name = "Mexico" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MY", Name = "Malaysia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "MZ", Name = "Mozambique" });
            // Worked example: CountrySupportedBychartMogul("NA") compares against every earlier
            // code, matches here, and Any returns true without looking at the entries that follow.
            // GetSupportedCountryByIsoCode("NA") stops at the same point and returns this object
            // with Name "Namibia".
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NA", Name = "Namibia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NC", Name = "New Caledonia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NE", Name = "Niger" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NG", Name = "Nigeria" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NI", Name = "Nicaragua" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NL", Name = "Netherlands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NO", Name = "Norway" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NP", Name = "Nepal" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NR", Name = "Nauru" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "NZ", Name = "New Zealand" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "OM", Name = "Oman" });
            // The returned object is the same Country model these lines build, so a caller
            // receives the two properties set here and nothing else filled in by this class.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PA", Name = "Panama" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PE", Name = "Peru" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PF", Name = "French Polynesia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PG", Name = "Papua New Guinea" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PH", Name = "Philippines" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PK", Name = "Pakistan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PL", Name = "Poland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PR", Name = "Puerto Rico" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PS", Name = "Palestine" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PT", Name = "Portugal" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PW", Name = "Palau" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "PY", Name = "Paraguay" });
            // QA is the only code here that starts with Q. An unlisted string such as "QB" fails
            // against this entry and every later one, reaches the end of the list, and yields null
            // or false.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "QA", Name = "Qatar" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "RE", Name = "Reunion" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "RO", Name = "Romania" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "RS", Name = "Serbia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "RU", Name = "Russia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "RW", Name = "Rwanda" });
            // Each public method builds the list separately. A caller that first checks
            // CountrySupportedBychartMogul and then calls GetSupportedCountryByIsoCode for the
            // same code builds all 215 entries twice, 430 Country objects in total.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SA", Name = "Saudi Arabia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SB", Name = "Solomon Islands" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SD", Name = "Sudan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SE", Name = "Sweden" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SG", Name = "Singapore" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SH", Name = "Saint Helena" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SI", Name = "Slovenia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SK", Name = "Slovakia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SL", Name = "Sierra Leone" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SN", Name = "Senegal" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SO", Name = "Somalia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SR", Name = "Suriname" });
            // SD and SS are separate entries with separate codes. A lookup for either one returns
            // only its own line, because no prefix or partial match is ever tried; "S" alone
            // matches nothing.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SS", Name = "South Sudan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SV", Name = "El Salvador" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SY", Name = "Syria" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "SZ", Name = "Swaziland" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TD", Name = "Chad" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TG", Name = "Togo" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TH", Name = "Thailand" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TJ", Name = "Tajikistan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TK", Name = "Tokelau" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TM", Name = "Turkmenistan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TN", Name = "Tunisia" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TO", Name = "Tonga" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TP", Name = "East Timor" });
            // Entries are independent of one another. Changing the Name on one line leaves the
            // code and result of every other line unchanged, and changing a code moves only that
            // entry's match.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TR", Name = "Turkey" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TT", Name = "Trinidad And Tobago" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TV", Name = "Tuvalu" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TW", Name = "Taiwan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "TZ", Name = "Tanzania" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "UA", Name = "Ukraine" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "UG", Name = "Uganda" });
            // Worked example: GetSupportedCountryByIsoCode("US") builds all 215 entries, compares
            // "US" with each code in order until it reaches this line, and returns a new Country
            // whose Name is "United States". CountrySupportedBychartMogul("US") returns true after
            // the same comparisons.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "US", Name = "United States" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "UY", Name = "Uruguay" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "UZ", Name = "Uzbekistan" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "VE", Name = "Venezuela" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "VG", Name = "British Virgin Islands" });
            // Name can contain a comma, as here, and it is returned unchanged. Code that splits or
            // joins these names on commas would see this entry as two parts.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "VI", Name = "Virgin Islands, US" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "VN", Name = "Viet Nam" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "WS", Name = "Samoa" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "YE", Name = "Yemen" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ZA", Name = "South Africa" });
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ZM", Name = "Zambia" });
            // This is the last entry, so the returned list holds 215 Countries. A code that sorts
            // after ZW would be added below this line. A lookup that misses compares against every
            // entry, ending with this one, before it returns null or false.
            model.Add(new Bralario.Infrastructure.Models.Country { TwoLetterISORegionName = "ZW", Name = "Zimbabwe" });
            // The list is returned without further processing. No sorting, de-duplication or
            // validation happens, so the entries above are the whole rule set.
            return model;
        }

        /// <summary>
        /// Returns the listed Country whose code equals the argument exactly, or null when the code
        /// is not in the list. If a code were ever added twice, the first entry in list order would
        /// win and the later one would never be returned.
        /// </summary>
        public Bralario.Infrastructure.Models.Country GetSupportedCountryByIsoCode(string TwoLetterISORegionName) {
            // The match uses string ==, which is ordinal and case-sensitive, so "us" or " US"
            // finds nothing even though "US" is listed. A null or empty argument matches no entry,
            // because every entry has a non-null, two-letter code, and the result is then null
            // rather than an exception. Callers must check for null before using the returned
            // Country.
            return SupportedCountries().Where(c => c.TwoLetterISORegionName == TwoLetterISORegionName).FirstOrDefault();
        }

        /// <summary>
        /// Reports whether a code is in the supported list without building a result object for the
        /// caller. Any normalisation, such as trimming or upper-casing, has to happen before the
        /// call, because none is done here.
        /// </summary>
        public bool CountrySupportedBychartMogul(string TwoLetterISORegionName)
        {
            // Uses the same exact, case-sensitive comparison as GetSupportedCountryByIsoCode. The
            // two methods therefore always agree: this returns true exactly when that one returns
            // non-null. Null or empty input returns false.
            return SupportedCountries().Where(c => c.TwoLetterISORegionName == TwoLetterISORegionName).Any();
        }
    }
}
