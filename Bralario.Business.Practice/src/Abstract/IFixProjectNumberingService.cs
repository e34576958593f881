/*
 * Declares a single void method that takes an organisation id, for project numbering.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface IFixProjectNumberingService
    {
        void FixNumberingsForProjects(long organisationId);
    }
}
