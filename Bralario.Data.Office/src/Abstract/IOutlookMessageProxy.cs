/*
 * Interface for reading message files given by path or as bytes: extracting details, checking for
 * recipients, and pulling out attachments.
 */
using Bralario.Data.Office.Entities;
using System.Collections.Generic;

namespace Bralario.Data.Office.Abstract
{
    public interface IOutlookMessageProxy
    {
        OutlookMessageDetailsModel ExtractEmailDetails(string msgFilePath);
        bool EmailHasRecipients(string msgFilePath);
        OutlookMessageDetailsModel ExtractEmailDetailsFromBytes(byte[] msgAsBytes);
        /// <summary>
        /// Byte input returns attachments in memory; path overloads write them under destination
        /// instead.
        /// </summary>
        List<byte[]> ExtractEmailAttachments(byte[] msgAsBytes);
        void ExtractEmailAttachments(string msgFilePath, string destination);
        void ExtractEmailAttachment(string msgFilePath, string destination, string name);
    }
}
