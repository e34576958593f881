/*
 * Declares deletion of a report template share. The id comes before organisationId, so positional
 * arguments must not be swapped.
 */
namespace Bralario.Data.Abstract
{
    public interface IReportTemplateSharesRepository
    {
        void Delete(long id, long organisationId);
    }
}
