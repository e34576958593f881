using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Template ids are strings, unlike most entity ids in these services.
    /// </summary>
    public interface ITemplateService
    {
        IList<Template> GetTemplates(TemplatesCriteria criteria);
        Template GetTemplate(string id);
        Template Create(Template template);
        void Update(Template template);

        /// <summary>
        /// Converts the stored template to Razor form and returns the converted template.
        /// </summary>
        Template ConvertTemplateToRazor(string id);

        /// <summary>
        /// Used in merge document picker
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        IList<ListItemString> GetTemplatesList(TemplatesCriteria criteria);

        /// <summary>
        /// Displays the list of classes for a given type that can be referenced in a template as well as ther properties
        /// ChargeRates
        ///     Code
        ///     Name
        ///     GroupCode
        ///     ....
        /// </summary>
        /// <param name="templateTypeId"></param>
        /// <returns></returns>
        IList<ListItemString> GetTemplateFields(long templateTypeId);
    }
}
