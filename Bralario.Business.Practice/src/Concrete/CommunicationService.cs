/*
 * Handles the project communications of an organisation: listing, creating, replying to, updating
 * and deleting them, and fetching them by id or for one project contact. Record changes go through
 * the database unit of work, and each write is followed by a save. Create, reply, update and
 * delete also write audit rows through the table unit of work after the save, so those rows can
 * use the stored record's id. Create adds any recipient who is not yet a project contact as a new
 * contact, and it writes the communication's tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class CommunicationService : BaseService, ICommunicationService
    {
        /// <summary>
        /// Set by the constructor but not read here. The methods use the inherited CurrentUser for
        /// user names.
        /// </summary>
        private readonly ICurrentUser _currentUser;
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly ITagService _tagsService;
        private readonly IProjectContactService _projectContactService;

        public CommunicationService(ICurrentUser currentUser, IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, ITagService tagService, IProjectContactService projectContactService) : base(currentUser)
        {
            _currentUser = currentUser;
            _unitOfWork = unitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _tagsService = tagService;
            _projectContactService = projectContactService;
        }

        /// <summary>
        /// Passes the paging and filter criteria straight to the repository. This method adds no
        /// filtering of its own.
        /// </summary>
        public IPagingList<Communication> GetAllCommunicationsByProjectId(long organisationID, long projectId, CommunicationsCriteria criteria)
        {
            return _unitOfWork.Communication.GetAll(organisationID, projectId, criteria);
        }

        public Communication Create(long organisationId, long projectId, Communication item)
        {
            try
            {
                // If the organisation has no default "Communication" numbering rule, NumberingId
                // becomes 0. Number is still taken from GetCommunicationNumber.
                item.NumberingId = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Communication") != null ? _unitOfWork.Numberings.GetDefaultRule(organisationId, "Communication").Id : 0;
                item.Number = _unitOfWork.Numberings.GetCommunicationNumber(organisationId, "Communication");
                item.OrganisationId = organisationId;
                item.ProjectId = projectId;
                item.CreatedDate = DateTime.Now;
                item.CreatedBy = CurrentUser.UserName;
                // The first save is needed before the loop below. It stores the communication so
                // that later steps can use its Project, its Recipients and its Id.
                var newCommunication = _unitOfWork.Communication.Add(item);
                _unitOfWork.SaveChanges();
                var projectContacts = newCommunication.Project.ProjectContacts.ToList();
                // Any recipient whose ContactId is not among the project's contacts becomes a new
                // project contact with portal access, and is neither invoice nor primary. For
                // example, if the project has contacts {5, 7} and the recipients are {7, 9}, only
                // contact 9 is created.
                newCommunication.Recipients.ToList().ForEach(a =>
                    {
                        if (!projectContacts.Any(pc => pc.ContactId == a.ContactId))
                        {
                            _projectContactService.Create(new ProjectContact
                            {
                                OrganisationId = organisationId,
                                ProjectId = projectId,
                                ContactId = a.ContactId,
                                IsInvoice = false,
                                IsPrimary = false,
                                HasPortalAccess = true
                            });
                        }
                    }
                );
                // Commits the project contacts created in the loop above.
                _unitOfWork.SaveChanges();
                // The final true argument is passed through to the tag service. Tags come from the
                // incoming item, not from the stored entity.
                _tagsService.UpdatetagsforParent(organisationId, (int)WellKnownConstants.TagParentType.Communication, newCommunication.Id, item.Tags, true);
                // An audit failure here is only logged and then ignored, so the communication is
                // still returned once it has been saved.
                try
                {
                    _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, newCommunication.Id, CurrentUser.UserName, CurrentUser.UserName, String.Format("Communication {0} was first added to the database", newCommunication.Id));
                    var audit = new ObjectAuditer();
                    // The comparison is against a freshly constructed Communication, so the audit
                    // text records the listed fields as they differ from a new object's defaults.
                    audit.Audit(new Communication(), newCommunication, new List<string> { "Number", "OrganisationId", "ProjectId", "ParentCommunicationId", "IssuedDate", "ResponseRequiredByDate", "CommunicationCategoryId", "FromContactId", "IsInbound", "Subject", "Text", "ReferenceNumber", "Status" });
                    _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, newCommunication.Id, CurrentUser.UserName, CurrentUser.UserName, audit.ToString());
                }
                catch (Exception ex)
                {
                    var sLog = new SynergyLogger(typeof(CommunicationService));
                    sLog.Error(ex.Message);
                }

                return newCommunication;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Unable to Create {0} due to service issue. {1}", Strings.Communication, ex.Message));
            }
        }

        public Communication GenerateCommunicationReply(long organisationId, long projectId, Communication parentCommunication, Contact fromContact, string responseText, List<CommunicationRecipient> recipients = null)
        {
            // The reply starts as a copy made by Communication's copy constructor from the parent,
            // then gets its own numbering.
            var newReplyCommunication = new Communication(parentCommunication);
            newReplyCommunication.NumberingId = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Communication") != null ? _unitOfWork.Numberings.GetDefaultRule(organisationId, "Communication").Id : 0;
            newReplyCommunication.Number = _unitOfWork.Numberings.GetCommunicationNumber(organisationId, "Communication");
            // With no explicit recipients, the reply goes to the copied recipients minus the
            // replying contact, plus the parent's sender. SingleOrDefault throws if the replying
            // contact appears more than once among the copied recipients.
            if (recipients == null)
            {
                var originalSender = newReplyCommunication.Recipients.SingleOrDefault(a => a.ContactId == fromContact.Id);
                if (originalSender != null)
                {
                    newReplyCommunication.Recipients.Remove(originalSender);
                }
                newReplyCommunication.Recipients.Add(new CommunicationRecipient { ContactId = parentCommunication.FromContactId });  //add reply to the original sender
            }
            else
            {
                // Explicit recipients are added to the copied list and do not replace it. A
                // ContactId that is already present is skipped, so no contact is listed twice.
                recipients.ForEach(a => { if (!newReplyCommunication.Recipients.Any(b => b.ContactId == a.ContactId)) { newReplyCommunication.Recipients.Add(new CommunicationRecipient { ContactId = a.ContactId }); } });
            }
            newReplyCommunication.FromContactId = fromContact.Id;
            // A new reply is always given the status "Saved", whatever the parent's status was.
            newReplyCommunication.Status = "Saved";
            newReplyCommunication.Text = responseText;
            newReplyCommunication.CreatedBy = CurrentUser.UserName;
            var newCommunication = _unitOfWork.Communication.Add(newReplyCommunication);
            _unitOfWork.SaveChanges();
            var audit = new ObjectAuditer();
            // Two audit rows are written with the same diff between the parent and the stored
            // reply. One is filed under the parent's id and the other under the reply's id, so the
            // link shows up in both histories.
            audit.Audit(parentCommunication, newCommunication, new List<string> { "NumberingId", "Number", "OrganisationId", "ProjectId", "ParentCommunicationId", "IssuedDate", "ResponseRequiredByDate", "CommunicationCategoryId", "FromContactId", "IsInbound", "Subject", "Text", "ReferenceNumber", "StageId", "Status", "Recipients" });
            _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, parentCommunication.Id, CurrentUser.UserName, CurrentUser.UserName, "Reply was created: " + audit.ToString());
            audit = new ObjectAuditer();
            audit.Audit(parentCommunication, newCommunication, new List<string> { "NumberingId", "Number", "OrganisationId", "ProjectId", "ParentCommunicationId", "IssuedDate", "ResponseRequiredByDate", "CommunicationCategoryId", "FromContactId", "IsInbound", "Subject", "Text", "ReferenceNumber", "StageId", "Status", "Recipients" });
            _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, newCommunication.Id, CurrentUser.UserName, CurrentUser.UserName, "New Communication was created From Original Reply: " + audit.ToString());
            // Returns the object that was passed to Add, not the value that Add returned.
            return newReplyCommunication;
        }

        public void Update(long organisationId, long projectId, Communication item)
        {
            // The stored record is loaded, and the incoming values are copied onto it field by
            // field. Fields that are not assigned below keep their stored values.
            var originalCommunicationItem = _unitOfWork.Communication.GetById(organisationId, projectId, item.Id);
            var audit = new ObjectAuditer();
            // The audit is taken before the assignments below, so it records the incoming item
            // against the values still stored.
            audit.Audit(item, originalCommunicationItem, new List<string> { "ParentCommunicationId", "IssuedDate", "ResponseRequiredByDate", "FromContactId", "IsInbound", "Subject", "Text", "ReferenceNumber", "StageId", "Status" });

            originalCommunicationItem.CommunicationCategoryId = item.CommunicationCategoryId;
            originalCommunicationItem.CommunicationOrder = item.CommunicationOrder;
            originalCommunicationItem.ContractId = item.ContractId;
            originalCommunicationItem.FileCount = item.FileCount;
            originalCommunicationItem.FromContactId = item.FromContactId;
            originalCommunicationItem.UpdatedBy = CurrentUser.UserName;
            originalCommunicationItem.UpdatedDate = DateTime.Now;
            originalCommunicationItem.Subject = item.Subject;
            originalCommunicationItem.Text = item.Text;
            originalCommunicationItem.Status = item.Status;
            originalCommunicationItem.StageId = item.StageId;
            originalCommunicationItem.ReferenceNumber = item.ReferenceNumber;
            originalCommunicationItem.OrganisationId = organisationId;
            originalCommunicationItem.ProjectId = projectId;
            originalCommunicationItem.LatestResponseDate = item.LatestResponseDate;
            originalCommunicationItem.ResponseRequiredByDate = item.ResponseRequiredByDate;
            //update the recipients
            originalCommunicationItem.Recipients.ToList().ForEach(a => { if (!item.Recipients.Where(i => i.ContactId == a.ContactId).Any()) { originalCommunicationItem.Recipients.Remove(a); } });
            item.Recipients.ToList().ForEach(a => { if (!originalCommunicationItem.Recipients.Where(i => i.ContactId == a.ContactId).Any()) { originalCommunicationItem.Recipients.Add(a); } });

            // The audit row uses the id of the entity returned by Update.
            var result = _unitOfWork.Communication.Update(originalCommunicationItem);
            _unitOfWork.SaveChanges();

            _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, result.Id, CurrentUser.UserName, CurrentUser.UserName, "Communication Had Values Changes: " + audit.ToString());
        }

        public IList<Communication> GetCommunicationsForProjectContact(long organisationId, long projectId, string userName)
        {
            // Finds the first project contact whose UserName matches. If none is found, the method
            // returns an empty list instead of null.
            var projectContact = _unitOfWork.ProjectContacts.GetContacts(projectId, false).Where(a => a.UserName == userName).FirstOrDefault();
            if (projectContact != null)
            {
                // Hides communications whose status is "Draft" or "Sending" from the project
                // contact.
                return _unitOfWork.Communication.GetAllForProjectContact(organisationId, projectId, projectContact.Id).Where(a => a.Status != "Draft" && a.Status != "Sending").ToList();
            }
            return new List<Communication>();
        }

        /// <summary>
        /// Only item.Id is used for the delete. Subject is read from the passed object afterwards,
        /// for the audit message.
        /// </summary>
        public void Delete(long organisationId, long projectId, Communication item)
        {
            _unitOfWork.Communication.Delete(organisationId, projectId, item.Id);
            _unitOfWork.SaveChanges();

            _tableUnitOfWork.CommunicationAudits.Add(organisationId, projectId, item.Id, CurrentUser.UserName, CurrentUser.UserName, String.Format(Strings.XYZWasDeleted, Strings.Communication + " - " + item.Subject));
        }

        /// <summary>
        /// Looks up a single record, scoped to the given organisation and project.
        /// </summary>
        public Communication GetCommunicationById(long organisationId, long projectId, long Id)
        {
            return _unitOfWork.Communication.GetById(organisationId, projectId, Id);
        }
    }
}
