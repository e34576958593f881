/*
 * Plain record of an organisation's session with a remote provider: the user name and the last
 * update time.
 */
using System;

namespace Bralario.Models
{
    public class ConnectSessionDetailsData
    {
        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public Int64 RemoteProviderId { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UserName { get; set; }
    }
}
