using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Saves the attachments of one queued Outlook message as documents.
    /// </summary>
    public interface IOutlookAttachmentProcessorService
    {
        bool SaveAttachment(OutlookAttachmentQueueMessage message);
    }
}
