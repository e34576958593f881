/*
 * Base of three result types, holding an OK flag, ErrorMessage text and a long OriginalRequestId.
 */
namespace SynergyBrokerDTOs
{
    public class RequestResultToSender
    {
        public bool OK { get; set; }
        public string ErrorMessage { get; set; }
        public long OriginalRequestId { get; set; }
    }
}
