namespace Bralario.Business.Admin.Abstract
{
    public interface IDocumentTemplateMigrator
    {
        /// <summary>
        /// Moves the template.
        /// </summary>
        /// <param name="fromOrganisationId"></param>
        /// <param name="toOrganisationId"></param>
        /// <param name="templateId"></param>
        bool MoveTemplateToOrganisation(long fromOrganisationId, long toOrganisationId, long templateId);
    }
}
