/*
 * Adds a Payload string to the inherited OK flag, ErrorMessage and OriginalRequestId.
 */
namespace SynergyBrokerDTOs
{
    public class RequestResultToAgent : RequestResultToSender
    {
        public string Payload { get; set; }
    }
}
