/*
 * Declares one operation that copies document templates into folders from a queue message.
 */
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentTemplateProcessorService
    {
        void CopyDocumentTemplatesToFolders(DocumentTemplateCopyQueueMessage message);
    }
}
