/*
 * Packs every document attached to a transmittal's feed item into an in-memory zip, stores the zip
 * as a project document in the transmittal folder and attaches it back to the same feed item.
 * Progress goes to two places. The transmittal's ZipStatus moves to PREPARING, then READY or
 * ERROR. The linked user job's percentage climbs from the 25 set by TransmittalQueueService to
 * 100, at which point a download URL for the zip is written as its result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.L10n;
using Bralario.Models;
using SecurityLevel = Bralario.Models.SecurityLevel;

namespace Bralario.Business.Practice.Concrete
{
    public class TransmittalZipFileService:ITransmittalZipFileService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly IFilesService _filesService;
        private readonly IDocumentsService _documentsService;
        private readonly ITransmittalService _transmittalService;

        public TransmittalZipFileService (IDatabaseUnitOfWork unitOfWork,
                            IFilesService filesService,
                            IDocumentsService documentsService,
                            ITransmittalService transmittalService     )
        {
            _unitOfWork = unitOfWork;
            _filesService = filesService;
            _documentsService = documentsService;
            _transmittalService = transmittalService;
        }
        
        public void GenerateTransmittalDocument (long organisationId, long transmittalId)
        {
            Transmittal transmittal = _unitOfWork.Transmittals.GetById(organisationId, transmittalId);
            // A missing transmittal is marked ERROR and reported by throwing. This throw sits
            // outside the try below, so it reaches the caller.
            if (transmittal == null)
            {
                _transmittalService.UpdateZipStatus(organisationId, transmittalId, "ERROR");
                throw new Exception (Strings.RecordNotFound);
            }
            
            try
            {
                _transmittalService.UpdateZipStatus(organisationId, transmittalId, "PREPARING");
                int addedCount = 0;
                string slug = _unitOfWork.Organisations.GetById(organisationId).Slug;
                // When this runs from TransmittalQueueService.ProcessQueueItem, the PDF that
                // method saved onto this feed item is one of these documents.
                ICollection<FeedDocument> feedDocuments = transmittal.FeedItem.Documents;

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Disposing the archive writes the zip's central directory and, with leaveOpen
                    // false, closes memoryStream. MemoryStream.ToArray still works after closing,
                    // which is why the bytes are read after this block.
                    using (ZipArchive zip = new ZipArchive(memoryStream, ZipArchiveMode.Create, leaveOpen: false))
                    {
                        foreach (FeedDocument eachFeedDocument in feedDocuments)
                        {
                            // CreateEntry does not reject a repeated name, so two documents with
                            // the same FileWithExtension become two entries with that name.
                            var fileInZipName = eachFeedDocument.DocumentVersion.FileWithExtension;
                            var zipEntry = zip.CreateEntry(fileInZipName);

                            // Each source file is fetched from the container named by the
                            // organisation's slug, using the version's UniqueName.
                            using (MemoryStream srcMemoryStream = _filesService.GetBlob(slug, eachFeedDocument.DocumentVersion.UniqueName).BlobStream)
                            using (Stream zipEntryStream = zipEntry.Open())
                            {
                                srcMemoryStream.CopyTo(zipEntryStream);
                            }

                            // The pre-increment passes 1 after the first file is copied.
                            DocumentAddedToZip(transmittal, feedDocuments.Count, ++addedCount);
                        }
                    }

                    // The status becomes READY only after the zip is stored and attached, and the
                    // job is marked complete only after that.
                    FeedDocument transmittalZipDocument = CreateTransmittalZipDocument(organisationId, transmittal, memoryStream.ToArray());
                    _transmittalService.UpdateZipStatus(organisationId, transmittalId, "READY");

                    MarkQueuedJobAsComplete(transmittal, transmittalZipDocument);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or storing the zip is logged and turned into ERROR
                // rather than rethrown, so ProcessQueueItem still returns true.
                TraceLogger.LogException(ex);
                _transmittalService.UpdateZipStatus(organisationId, transmittalId, "ERROR");
            }
        }

        
        /// <summary>
        /// Saves the zip as application/zip at the organisation user security level, in the
        /// transmittal folder. It then records the zip's id on the transmittal and attaches the
        /// zip's first version to the feed item, committing both in one SaveChanges.
        /// </summary>
        private FeedDocument CreateTransmittalZipDocument (
            long organisationId, 
            Transmittal transmittal, 
            byte[] fileBytes)
        {
            string orgTimeZoneId = _unitOfWork.Organisations.GetById(organisationId).TimeZoneId;
            DateTime localTime = DateTime.UtcNow.AsLocalTime(orgTimeZoneId);

            Folder transmittalFolder = _transmittalService.GetTransmittalFolder(organisationId, transmittal.ProjectId);
            // The name is generated again here with the current time, so it can differ from the
            // docx and pdf names made earlier.
            string fileName = _transmittalService.GenerateFileName(transmittal.OrganisationId, transmittal.Id) + ".zip";
            SecurityLevel organisationUserSecurityLevel = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
            MemoryStream fileStream = new MemoryStream(fileBytes);

            Document transmittalZipFile = _documentsService.AddDocument(organisationId, transmittal.ProjectId, transmittal.ContactId, null, fileName, null, transmittalFolder.Id, organisationUserSecurityLevel.Id, fileStream, @"application/zip", null, null);

            transmittal.ZipDocumentId = transmittalZipFile.Id;
            
            FeedDocument transmittalZipFeedDocument = _unitOfWork.FeedItems.AttachDocument(organisationId, transmittal.FeedItemId, transmittalZipFile.Id, transmittalZipFile.DocumentVersions.First().Id);
            _unitOfWork.SaveChanges();

            return transmittalZipFeedDocument;
        }

        /// <summary>
        /// Progress is 25 plus the added share of the remaining 75, using integer division. With 3
        /// files it goes 50, 75, 100; with 4 files the first gives 25 + 18 = 43. A total of zero
        /// never reaches here because the loop does not run. Errors are only logged.
        /// </summary>
        private void DocumentAddedToZip (Transmittal transmittal, int totalCount, int addedCount)
        {
            try
            {
                int percentComplete = 25;
                percentComplete = percentComplete + Convert.ToInt32((75 * addedCount) / totalCount);

                IPagingList<UserJobQueue> usersJob = _unitOfWork.UserJobQueue.Get(new UserJobQueueCriteria
                {
                    ParentObjectId = transmittal.Id,
                    ParentObjectType = (long)ParentObjectType.Transmittal
                });
                if (usersJob != null && usersJob.Items != null && usersJob.Items.Count > 0)
                {
                    var userJob = usersJob.Items.First(); // There is one row of data only in UserJobQueue table
                    _unitOfWork.UserJobQueue.Update(userJob.Id, jobRecordToUpdate =>
                    {
                        jobRecordToUpdate.PercentageComplete = percentComplete;
                    });
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Sets the first matching user job to Complete at 100 percent, with a message naming the
        /// display number and a JSON Result whose Url downloads the zip feed document. Errors are
        /// only logged.
        /// </summary>
        private void MarkQueuedJobAsComplete(Transmittal transmittal, FeedDocument zipDocument)
        {
            try
            {
                int percentComplete = 100;

                IPagingList<UserJobQueue> usersJob = _unitOfWork.UserJobQueue.Get(new UserJobQueueCriteria
                {
                    ParentObjectId = transmittal.Id,
                    ParentObjectType = (long)ParentObjectType.Transmittal
                });
                if (usersJob != null && usersJob.Items != null && usersJob.Items.Count > 0)
                {
                    var userJob = usersJob.Items.First(); // There is one row of data only in UserJobQueue table

                    Organisation organisation = _unitOfWork.Organisations.GetById(transmittal.OrganisationId);

                    _unitOfWork.UserJobQueue.Update(userJob.Id, jobRecordToUpdate =>
                    {
                        jobRecordToUpdate.Status = (UserQueueJobStatus)UserQueueJobStatus.Complete;
                        jobRecordToUpdate.PercentageComplete = percentComplete;
                        jobRecordToUpdate.MessageText = "Zip file generated for " + transmittal.DisplayNumber;
                        jobRecordToUpdate.Result = new
                        {
                            Url = $"/Download/{organisation.Slug}/ProjectDocuments/FeedDocument?feedDocumentId={zipDocument.Id}"
                        }.ToJson();
                    });

                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }
    }
}
