/*
 * Page position, page size, and string sort field and order for list queries.
 */
namespace Bralario.Infrastructure.Abstract
{
    public interface IPagingCriteria
    {
        int PageIndex { get; set; }

        int PageSize { get; set; }

        string SortField { get; set; }

        string SortOrder { get; set; }
    }
}
