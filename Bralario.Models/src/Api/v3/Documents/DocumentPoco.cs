/*
 * Flat description of a stored document: location, versioning, lock and checkout state, sharing,
 * view flags, email metadata, and flags for special folder roles. The constructor creates an empty
 * SharedContacts list. Two computed properties derive values from stored fields: HasAttachments
 * from EmailAttachmentsCount and FileSizeString from FileSize in bytes.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentPoco
    {
        public DocumentPoco()
        {
            SharedContacts = new List<Contact>();
        }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string FileNameWithExtension { get; set; }
        public long? FolderId { get; set; }
        public string FolderName { get; set; }
        public string FolderPath { get; set; }
        public long Versions { get; set; }
        public bool IsImage { get; set; }
        public bool IsLocked { get; set; }
        public bool IsCarouselImage { get; set; }
        public string BlobContainerName { get; set; }
        public long CurrentVersionId { get; set; }
        public string CurrentVersion { get; set; }
        public string LastUpdated { get; set; }
        public string FileType { get; set; }
        public long FileSize { get; set; }
        /// <summary>
        /// Declared as IList but initialised with a List in the constructor.
        /// </summary>
        public IList<Contact> SharedContacts { get; set; }
        public bool IsSharedWithAll { get; set; }
        public bool HasBeenViewedByUser { get; set; }
        public bool HasBeenViewedByOtherUsers { get; set; }
        public string EmailFromAddress { get; set; }
        public string EmailToAddress { get; set; }
        public string EmailFromDisplayName { get; set; }
        public string EmailToDisplayNames { get; set; }
        public string EmailCcDisplayNames { get; set; }
        public string EmailSubject { get; set; }
        public long? EmailAttachmentsCount { get; set; }
        public bool IsCheckedOut { get; set; }
        public string CheckedOutUserName { get; set; }
        public string CheckedOutUserFullName { get; set; }
        /// <summary>
        /// Nullable, while CheckInDate is not. CheckOutDateString is a separate stored display
        /// value.
        /// </summary>
        public DateTime? CheckOutDate { get; set; }
        public string CheckOutDateString { get; set; }
        public DateTime CheckInDate { get; set; }
        public string Tags { get; set; }
        public bool HasComments { get; set; }

        public bool HasAttachments
        {
            get
            {
                // False when the count is null or zero.
                return EmailAttachmentsCount.HasValue && EmailAttachmentsCount > 0;
            }
        }

        /// <summary>
        /// Divides the byte count by 1024 in single-precision float and reports KB while the result
        /// is at most 1024; otherwise it divides again and reports MB. For example, 512000 bytes
        /// gives 500.00 KB, 1048576 bytes gives exactly 1024 and stays 1024.00 KB, and 2097152
        /// bytes gives 2.00 MB. The current culture supplies the decimal separator.
        /// </summary>
        public string FileSizeString
        {
            get
            {
                if (FileSize / 1024.0f <= 1024)
                {
                    return (FileSize / 1024.0f).ToString("0.00 KB");
                }
                else
                {
                    return (FileSize / 1024.0f / 1024.0f).ToString("0.00 MB");
                }
            }
        }

        public bool IsInBullclip { get; set; }
        public bool IsVersionInBullclip { get; set; }
        public bool IsInInvoiceFolder { get; set; }
        public bool IsInPortalAttachmentFolder { get; set; }
        public bool IsEmail { get; set; }
        public string Revision { get; set; }
    }
}
