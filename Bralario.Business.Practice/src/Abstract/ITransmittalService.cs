/*
 * Declares reads and helpers for transmittals in an organisation: building a file name, getting an
 * invoice PDF URL, finding a project's transmittal folder, paging, listing reasons, fetching by id
 * and setting a zip status.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransmittalService
    {

		string GenerateFileName(long organisationId, long transmittalId);
		string GetInvoiceDocumentPDFUrl(long organisationId, Transmittal transmittal);
        Folder GetTransmittalFolder(long organisationId, long projectId);
        IPagingList<Transmittal> GetPaged(long organisationId, TransmittalPagingCriteria criteria);
        IList<TransmittalReason> GetReasons(long organisationId);
        Transmittal GetById(long organisationId, long transmittalId);
        /// <summary>
        /// status is passed as a plain string, not a typed value.
        /// </summary>
        void UpdateZipStatus(long organisationId, long transmittalId, string status);
    }

}
