/*
 * Declares a single lookup that returns a RateType for a long identifier.
 */
namespace Bralario.Models.Abstract
{
    public interface IBaseRateTypeRepository
    {
        RateType GetById(long id);
    }
}
