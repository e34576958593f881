/*
 * Declares no members, so it carries only the inherited OK, ErrorMessage and OriginalRequestId.
 */
namespace SynergyBrokerDTOs
{
    public class ResponsResultToAgent : RequestResultToSender
    {
    }
}
