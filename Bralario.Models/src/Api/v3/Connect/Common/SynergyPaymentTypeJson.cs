/*
 * Pairs a payment type id with its description for the API.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class SynergyPaymentTypeJson
    {
        public long Id { get; set; }

        public string Description { get; set; }
    }
}
