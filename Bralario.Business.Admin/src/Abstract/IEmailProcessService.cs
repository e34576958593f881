/*
 * Contract exposing one parameterless Process call for email handling.
 */
namespace Bralario.Business.Admin.Abstract
{
    public interface IEmailProcessService
    {
        void Process();
    }
}
