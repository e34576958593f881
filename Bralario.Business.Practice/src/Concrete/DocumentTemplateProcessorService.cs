/*
 * Turns a queued copy message into a call that copies document templates into folders. It passes
 * the message's organisation, project, contact and staff ids through to the documents service.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Concrete;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentTemplateProcessorService : IDocumentTemplateProcessorService
    {
        private IDocumentsService _documentsService;
        

         public DocumentTemplateProcessorService(IDocumentsService documentsService)
        {
            _documentsService = documentsService;
        }

        /// <summary>
        /// Any exception from the documents service is left to the caller.
        /// </summary>
        public void CopyDocumentTemplatesToFolders(DocumentTemplateCopyQueueMessage message)          
        {
            _documentsService.CopyDocumentTemplatesToFolders(message.OrganisationId,message.ProjectId,message.ContactId,message.StaffId);
        }
    }
}
