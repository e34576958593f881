/*
 * Declares storage operations for project templates: listing an organisation's templates, fetching
 * one by string id, creating, updating, and setting which template is the default.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Project Template Repository Contract.
    /// </summary>
    public interface IProjectTemplateRepository {
        IList<ProjectTemplate> GetProjectTemplates(long organisationId);

        ProjectTemplate GetProjectTemplate(string id);

        void Create(ProjectTemplate template);

        /// <summary>
        /// Works on every template of an organisation, while UpdateAsDefault below targets one
        /// template by its string id.
        /// </summary>
        void UpdateAllAsNoDefault(long organisationId);
        void UpdateAsDefault(string id, bool isDefault);

        void Update(ProjectTemplate template);
    }
}
