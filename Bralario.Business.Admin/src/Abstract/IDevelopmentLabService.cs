/*
 * Contract for a legacy sync test run from an optional start value.
 */
namespace Bralario.Business.Admin.Abstract
{
    public interface IDevelopmentLabService
    {
        void LegacySyncTest(int start = 0);
    }
}
