/*
 * Declares deletion of a report share. The id comes before organisationId here, which is the
 * reverse of most repositories in this namespace.
 */
namespace Bralario.Data.Abstract
{
    public interface IReportSharesRepository
    {
        void Delete(long id, long organisationId);
    }
}
