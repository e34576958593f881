/*
 * A plain data holder with no logic of its own: every member is a settable property. The two Logo
 * properties are separate objects, so the company logo and the report logo can each be set,
 * replaced or left null without affecting the other.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// The legacy account's company details and its company and report logos.
    /// </summary>
    public class Company : BaseLegacyModel
    {
        public string TradingAs { get; set; }
        public string ACN { get; set; }
        public string ABN { get; set; }
        public string Phone { get; set; }
        public string Work { get; set; }
        public string Other { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        public Logo CompanyLogo { get; set; }
        public Logo ReportLogo { get; set; }
    }
}
