/*
 * A geolocation result for an IP address, marked as an XML root with an empty namespace so
 * XmlSerializer reads and writes it as a top-level element. Each property just reads and writes
 * its own private backing field, with no checks or conversion. XmlSerializer works through these
 * public read/write properties, not through the private fields. Unset values fall back to type
 * defaults: null strings, zero coordinates and a false RequestSuccess.
 */
using System.Xml.Serialization;

namespace Bralario.Models.FreeGeoIP
{
    /// <summary>
    /// Because XmlRoot names no element, the element name comes from the class name. IsNullable =
    /// false means a null root is not written with xsi:nil.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Response
    {
        /// <summary>
        /// Every backing field maps one-to-one to a property below. The timeZone and requestSuccess
        /// fields lack the Field suffix but work the same way.
        /// </summary>
        private string ipField;
        private string countryCodeField;
        private string countryNameField;
        private string regionCodeField;
        private string regionNameField;
        private string cityField;
        private string zipCodeField;
        /// <summary>
        /// Coordinates are decimals, so values parsed from text keep their exact digits. A default
        /// of zero cannot be told apart from a real position at zero.
        /// </summary>
        private decimal latitudeField;
        private decimal longitudeField;
        /// <summary>
        /// The metro and area codes are strings, so leading zeros and non-digit text are kept as
        /// given.
        /// </summary>
        private string metroCodeField;
        private string areaCodeField;
        private string timeZone;
        private bool requestSuccess;

        public string Ip
        {
            get
            {
                return this.ipField;
            }
            set
            {
                this.ipField = value;
            }
        }

        public string CountryCode
        {
            get
            {
                return this.countryCodeField;
            }
            set
            {
                this.countryCodeField = value;
            }
        }

        public string CountryName
        {
            get
            {
                return this.countryNameField;
            }
            set
            {
                this.countryNameField = value;
            }
        }

        public string RegionCode
        {
            get
            {
                return this.regionCodeField;
            }
            set
            {
                this.regionCodeField = value;
            }
        }

        public string RegionName
        {
            get
            {
                return this.regionNameField;
            }
            set
            {
                this.regionNameField = value;
            }
        }

        public string City
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        public string ZipCode
        {
            get
            {
                return this.zipCodeField;
            }
            set
            {
                this.zipCodeField = value;
            }
        }

        public decimal Latitude
        {
            get
            {
                return this.latitudeField;
            }
            set
            {
                this.latitudeField = value;
            }
        }

        public decimal Longitude
        {
            get
            {
                return this.longitudeField;
            }
            set
            {
                this.longitudeField = value;
            }
        }

        public string MetroCode
        {
            get
            {
                return this.metroCodeField;
            }
            set
            {
                this.metroCodeField = value;
            }
        }

        public string AreaCode
        {
            get
            {
                return this.areaCodeField;
            }
            set
            {
                this.areaCodeField = value;
            }
        }

        public string TimeZone
        {
            get
            {
                return this.timeZone;
            }
            set
            {
                this.timeZone = value;
            }
        }

        /// <summary>
        /// This is false unless it is set, so a Response that was created but never filled reads as
        /// unsuccessful.
        /// </summary>
        public bool RequestSuccess
        {
            get
            {
                return this.requestSuccess;
            }
            set
            {
                this.requestSuccess = value;
            }
        }
    }
}
