/*
 * Plain record tying an organisation and remote provider to a company name, raw connect data, who
 * processed it, and two sync times held as strings.
 */
using System;

namespace Bralario.Models
{
    public class ConnectHistoryData
    {
        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public Int64 RemoteProviderId { get; set; }
        public String RemoteCompanyName { get; set; }
        public String ConnectData { get; set; }
        public String ProcessedBy { get; set; }
        public String SyncDateTime { get; set; }
        public String UserSyncDateTime { get; set; }
    }
}
