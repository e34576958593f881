/*
 * Carries a database's name, connection string, Expiry time and IsNew flag; the System import
 * supplies the DateTime type.
 */
using System;

namespace SynergyBrokerDTOs
{
    public class DatabaseCreationResponse
    {
        public string DatabaseName { get; set; }
        public DateTime Expiry { get; set; }
        public bool IsNew { get; set; }
        public string ConnectionString { get; set; }
    }
}
