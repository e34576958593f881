/*
 * Contract exposing a single parameterless Run call.
 */
namespace Bralario.Business.Admin.Abstract
{
    public interface IPulseService
    {
        void Run();
    }
}
