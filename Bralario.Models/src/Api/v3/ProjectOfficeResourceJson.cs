namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a project. Used to break down a project in the REST API.
    /// </summary>
    public class ProjectOfficeResourceJson
    {
        /// <summary>
        /// The Id of the project
        /// </summary>
        public long ProjectId { get; set; }

        /// <summary>
        /// The name of the project office for this project.
        /// </summary>
        /// <example>Brisbane</example>
        public string ProjectOfficeName { get; set; }
    }
}
