/*
 * Extends FilterCriteria with a single organisation id.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
	public class ReportTemplateCriteria : FilterCriteria
	{
		public long OrganisationId
		{
			get;
			set;
		}
	}
}
