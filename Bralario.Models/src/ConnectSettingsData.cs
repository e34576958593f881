/*
 * Plain record of per-organisation settings for a remote provider: company name, an export date as
 * text, a settings string, the last connection time, and a processing flag.
 */
using System;

namespace Bralario.Models
{
    public class ConnectSettingsData
    {
        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public Int64 RemoteProviderId { get; set; }
        public String RemoteCompanyName { get; set; }
        public String ExportDateString { get; set; }
        public String Settings { get; set; }
        public DateTime LastConnected { get; set; }
        public Boolean IsProcessing { get; set; }
    }
}
