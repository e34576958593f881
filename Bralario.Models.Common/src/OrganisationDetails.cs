/*
 * Carries an organisation's slug, expiry and alternate connection string as plain settable
 * properties.
 */
using System;
namespace Bralario.Models.Common
{
    public class OrganisationDetails
    {
        public string AlternateConnectionString { get; set; }
        public string Slug { get; set; }
        public DateTime Expiry { get; set; }
    }
}
