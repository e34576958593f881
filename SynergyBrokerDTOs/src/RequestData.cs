/*
 * Pairs an Identifier string with a Payload string; both properties are settable.
 */
namespace SynergyBrokerDTOs
{
    public class RequestData
    {
        public string Identifier { get; set; }
        public string Payload { get; set; }
    }
}
