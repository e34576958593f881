/*
 * Pairs a header with body text describing one connection error.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectErrorJson
    {
        public string Header { get; set; }
        public string Text { get; set; }
    }
}
