/*
 * Reads and updates transmittals for the current user, guarding GetById and UpdateZipStatus with
 * CanAccessTransmittal. That check admits the two service user names, staff contacts holding
 * TransmittalRead, and contacts who are recipients on the transmittal's feed item. The class also
 * supplies the project's transmittal folder (created on demand), the timestamped base file name
 * for generated documents, a filtered list of transmittal reasons and a download link for the
 * transmittal's PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Concrete
{
    public class TransmittalService : ITransmittalService
    {
        private IDatabaseUnitOfWork _unitOfWork;
        private IProjectContactService _projectContactService;
        private IFilesService _filesService;
        private ISecurityService _securityService;
        /// <summary>
        /// GetReasons returns only reasons whose Code is in this set.
        /// </summary>
        private string[] UsedReasonCodes = new string[] { "I", "T", "R", "C" };

        public TransmittalService (IDatabaseUnitOfWork unitOfWork,
                            IProjectContactService projectContactService,
                            IFilesService filesService,
                            ISecurityService securityService)
        {
            _unitOfWork = unitOfWork;
            _projectContactService = projectContactService;
            _filesService = filesService;
            _securityService = securityService;
        }

        public IPagingList<Transmittal> GetPaged (long organisationId, TransmittalPagingCriteria criteria)
        {
            return _unitOfWork.Transmittals.GetPaged(organisationId, criteria);
        }

        public IList<TransmittalReason> GetReasons (long organisationId)
        {
            IPagingList<TransmittalReason> list = _unitOfWork.TransmittalReasons.GetPaged(organisationId, new FilterCriteria() { PageSize = 0, Page = 1 });

            // Filtering happens in memory after a paged query with PageSize 0 and Page 1. Array
            // Contains compares strings case-sensitively, so a code of lowercase i would not
            // match.
            return list.Items.Where(eachReasonCode => UsedReasonCodes.Contains(eachReasonCode.Code)).ToList();
        }

        /// <summary>
        /// Throws UnauthorizedAccessException when CanAccessTransmittal refuses. For the two
        /// service users the loaded value is returned with no further check.
        /// </summary>
        public Transmittal GetById (long organisationId, long transmittalId)
        {
            Transmittal transmittal = _unitOfWork.Transmittals.GetById(organisationId, transmittalId);

            if (!CanAccessTransmittal(transmittal))
            {
                throw new UnauthorizedAccessException();
            }
            return transmittal;
        }

        /// <summary>
        /// Overwrites ZipStatus and saves at once. TransmittalZipFileService moves it through
        /// PREPARING, READY and ERROR, and the same access check applies to the user running that
        /// job.
        /// </summary>
        public void UpdateZipStatus (long organisationId, long transmittalId, string status)
        {
            Transmittal transmittal = _unitOfWork.Transmittals.GetById(organisationId, transmittalId);

            if (!CanAccessTransmittal(transmittal))
            {
                throw new UnauthorizedAccessException();
            }

            transmittal.ZipStatus = status;
            _unitOfWork.SaveChanges();
        }

        public Folder GetTransmittalFolder (long organisationId, long projectId)
        {
            Folder transmittalFolder = _unitOfWork.Folders.GetTransmittalFolderByProjectId(organisationId, projectId);
            if (transmittalFolder == null)
            {
                return _unitOfWork.Folders.CreateTransmittalFolder(organisationId, projectId);
            }
            return transmittalFolder;
        }

        /// <summary>
        /// Returns a relative download path for the latest version of the transmittal's PDF. It
        /// returns an empty string when there is no version, when the blob is absent, or when
        /// anything throws, including PdfDocumentId having no value.
        /// </summary>
        public string GetInvoiceDocumentPDFUrl(long organisationId, Transmittal transmittal)
        {
            string invoiceDocumentUrl = string.Empty;
            try
            {

                DocumentVersion pdfDocumentVersion = _unitOfWork.DocumentVersions.GetLatestByDocumentId(organisationId, transmittal.PdfDocumentId.Value);

                if(pdfDocumentVersion != null)
                {
                    string documentFileName = pdfDocumentVersion.UniqueName;
                    // The blob container is the slug of the organisation that owns the document;
                    // HasFile is checked there before any URL is built.
                    string containerName = pdfDocumentVersion.Document.Organisation.Slug;

                    if(_filesService.HasFile(containerName, documentFileName))
                    {
                        invoiceDocumentUrl =    $"/Project/{transmittal.Project.Organisation.Slug}/{transmittal.ProjectId}/Documents/Download?containerName={transmittal.Project.Organisation.Slug}&" +
                                                $"documentId={pdfDocumentVersion.Document.Id}&currentVersionId={pdfDocumentVersion.Id}&fileName={pdfDocumentVersion.UniqueName}&" +
                                                $"FolderId={pdfDocumentVersion.Document.FolderId}";
                    }
                }
                return invoiceDocumentUrl;
            }
            catch (Exception)
            {
                return "";
            }
        }
        
        private bool CanAccessTransmittal (Transmittal tx)
        {
            // Users named System or the worker-role user pass without further lookups.
            if (_unitOfWork.CurrentUser.UserName == "System" || _unitOfWork.CurrentUser.UserName == Bralario.Data.Concrete.Jobs.JobCurrentUser.WORKER_ROLE_USER_NAME)
            {
                return true;
            }

            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserName(tx.OrganisationId, _unitOfWork.CurrentUser.UserName);
            if (loggedInUserContact == null)
            {
                return false;
            }

            // A staff contact passes if it has TransmittalRead for its organisation. Otherwise
            // access is granted only when one of the feed item's FeedContacts has a ProjectContact
            // whose PersonnelContactId equals the user's contact Id.
            if (loggedInUserContact.IsStaff && _securityService.FindForOrganisationForCurrentUser(loggedInUserContact.Organisation.Slug).TransmittalRead)
            {
                return true;
            }
            //if no 'manage' permission, check that the tx is 'to' that contact
            if (_unitOfWork.FeedItems.GetById(tx.OrganisationId, tx.FeedItemId).FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContact.PersonnelContactId == loggedInUserContact.Id).Any())
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Used for the docx, pdf and zip names, so it carries GetById's access check.
        /// </summary>
        public string GenerateFileName(long organisationId, long transmittalId)
        {
            Transmittal transmittalToGenerate = GetById(organisationId, transmittalId);

            DateTime today = DateTime.UtcNow.AsLocalTime(transmittalToGenerate.Organisation.TimeZoneId);
            // Joins project number, display number and the organisation's local time, shown on a
            // 12-hour clock with hyphens. For project P12 and transmittal T3 at 15:05:09 this
            // gives P12-T3 sent yyyy-MM-dd at 03-05-09 PM, with tt rendered by the current
            // culture.
            return string.Concat(transmittalToGenerate.Project.Number, "-", transmittalToGenerate.DisplayNumber, " sent ", today.ToString("yyyy-MM-dd 'at' hh-mm-ss tt"));
        }
    }



}
