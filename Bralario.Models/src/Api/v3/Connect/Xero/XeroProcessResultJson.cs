/*
 * Reports whether a Xero operation succeeded and whether the connection is active.
 */
namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroProcessResultJson
    {
        public bool IsConnected { get; set; }
        public bool Success { get; set; }
    }
}
