/*
 * Declares a factory that returns an IExportDataBuilderService for a given Export value.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface IExportDataBuilderFactoryService
    {
        IExportDataBuilderService GetBuilder(Export exportBuilderType);
    }
}
