/*
 * Declares generating the document for one transmittal in an organisation.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransmittalZipFileService
    {
        void GenerateTransmittalDocument(long organisationId, long transmittalId);
    }

}
