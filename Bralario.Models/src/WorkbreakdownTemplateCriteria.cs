/*
 * Adds nothing to FilterCriteria; its constructor only calls the base constructor.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class WorkbreakdownTemplateCriteria : FilterCriteria
    {
        public WorkbreakdownTemplateCriteria() : base()
        {

        }
    }
}
