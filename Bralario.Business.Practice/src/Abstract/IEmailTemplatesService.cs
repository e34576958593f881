using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Email templates are always read or deleted within the given organisation.
    /// </summary>
    public interface IEmailTemplatesService
    {
        /// <summary>
        /// Returns all templates based on the filter criteria
        /// </summary>
        IList<EmailTemplate> GetTemplates(long organisationId,EmailTemplatesCriteria criteria);
        
        /// <summary>
        /// Return one templates. 
        /// </summary>
        EmailTemplate GetTemplate(long organisationId,long id);
        
        /// <summary>
        /// update the template
        /// </summary>
        EmailTemplate Update(EmailTemplate template);
        
        /// <summary>
        /// Create the new template.
        /// </summary>
        EmailTemplate Create(EmailTemplate template);

        /// <summary>
        /// Delete the template
        /// </summary>
        EmailTemplate Delete(long organisationId, long id);
    }
}
