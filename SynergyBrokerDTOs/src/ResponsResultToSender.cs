/*
 * Adds a Payload string and an IsLastPage flag to the inherited OK, ErrorMessage and
 * OriginalRequestId.
 */
namespace SynergyBrokerDTOs
{
    public class ResponsResultToSender : RequestResultToSender
    {
        public string Payload { get; set; }
        public bool IsLastPage { get; set; }
    }
}
