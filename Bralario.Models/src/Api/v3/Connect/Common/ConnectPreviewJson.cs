/*
 * Bundles the state used for a connection preview: settings id, date format, token lifetime in
 * minutes, export data, and connection and settings flags.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectPreviewJson
    {
        public long ConnectSettingsId { get; set; }
        public string DateFormat { get; set; }
        public double TokenExpiryMinutes { get; set; }
        public ExportDataJson ExportData { get; set; }
        public bool IsConnected { get; set; }
        public bool SettingsConfigured { get; set; }
        public bool IsSuccessfulAsyncProcessing { get; set; }
    }
}
