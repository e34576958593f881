/*
 * Interface for fetching an ExchangeAttachment described by an AttachmentRequest.
 */
using Bralario.Data.Office.Entities;

namespace Bralario.Data.Office.Abstract
{
    public interface IExchangeDataProxy
    {
       ExchangeAttachment GetAtttachmentFromExchangeServer(AttachmentRequest request);
    }
}
