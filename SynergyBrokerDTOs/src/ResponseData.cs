/*
 * Groups a long OriginalRequestId, Identifier and Payload strings, and an IsLastPage flag, all
 * settable.
 */
namespace SynergyBrokerDTOs
{
    public class ResponseData
    {
        public long OriginalRequestId { get; set; }
        public string Identifier { get; set; }
        public string Payload { get; set; }
        public bool IsLastPage { get; set; }
    }
}
