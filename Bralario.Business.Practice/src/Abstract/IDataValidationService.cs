/*
 * Declares one parameterless, void operation that runs data validation.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface IDataValidationService
    {
        void RunDataValidation();
    }
}
