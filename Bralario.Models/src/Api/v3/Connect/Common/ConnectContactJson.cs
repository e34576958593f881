/*
 * Holds a contact as matched between this system and the accounting provider, keeping the
 * provider's name and unique id beside the local ones.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectContactJson
    {
        public long Id { get; set; }
        public string ABN { get; set; }
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public string UniqueId { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// A single string, unlike the message lists on the bill and invoice classes.
        /// </summary>
        public string Errors { get; set; }
        public string ProviderContactName { get; set; }
        public string ProviderContactUniqueId { get; set; }
        public string Action { get; set; }
    }
}
