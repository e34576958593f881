/*
 * Declares report template operations keyed by template id alone; the only organisation id is the
 * destination in Copy. Publish and Update take a ReportDesign along with the template, and
 * RollbackToLayout takes a layout id.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IReportTemplatesService
	{
		IPagingList<ReportTemplate> Get(ReportTemplateCriteria criteria);
		ReportTemplate GetById(long id);
		ReportTemplate Publish(ReportTemplate reportTemplate, ReportDesign design);
		ReportTemplate Update(long id, ReportTemplate reportTemplate, ReportDesign design);
		ReportTemplate Delete(long id);
		ReportTemplate Copy(long id, long destinationOrganisationId);
		ReportTemplate SetActive(long id, bool active);
		ReportTemplate SetPopular(long id, bool popular);
		ReportTemplate RollbackToLayout(long id, long reportTemplateLayoutId);

	}
}
