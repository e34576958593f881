namespace Bralario.Models.Outlook
{
    /// <summary>
    /// The model sent to the web API from within the Outlook App.
    /// </summary>
    public class RoutingInformationJson
    {
        /// <summary>
        /// Spoke addin AAD user's organisationId.
        /// </summary>
        public string OrganisationId { get; set; }

        /// <summary>
        /// Spoke addin AAD user's selected project.
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Spoke addin AAD user's selected folder.
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// The unique name that identifies a CosmosDB environment.
        /// </summary>
        public string UniqueEnvironmentName { get; set; }

        /// <summary>
        /// Unique identifier generated.
        /// </summary>
        public string RoutingInformationId { get; set; }

        /// <summary>
        /// Date that the selected routing information will expire.
        /// </summary>
        public string ExpiryDate { get; set; }
    }
}
