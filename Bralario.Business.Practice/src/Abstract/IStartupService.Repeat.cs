/*
 * Declares a startup contract with a single parameterless Execute method that returns nothing.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface IStartupService
    {
        void Execute();
    }
}
