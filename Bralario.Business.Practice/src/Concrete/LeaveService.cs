/*
 * Manages leave records: creating leave for one or many staff, updating it, changing its status,
 * deleting it and listing it. Leave in Pending status is paired with a resourcing estimate that
 * books the staff member's hours against the leave stage. Moving to any other status deletes that
 * estimate, and moving back to Pending creates a new one. Each write that changes leave saves with
 * SuppressAPITasks set, sends a notification message and then clears the flag. Notification
 * failures are logged and swallowed, so they never undo a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Notifications;
using Bralario.Business.Common.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class LeaveService : ILeaveService
    {
        /// <summary>
        /// Pending is the only status under which leave holds a resourcing estimate. Requested is
        /// given to a user's own leave when approvals apply. Approved leave is never switched to
        /// Requested by Update.
        /// </summary>
        private const long PendingLeaveStatusId = 1;
        private const long ApprovedLeaveStatusId = 2;
        private const long RequestedLeaveStatusId = 5;

        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly ITaskService _taskService;
        private readonly IStaffService _staffService;
        private readonly IOfficeService _officeService;
        private readonly INotificationProcessorService _notificationProcessorService;

        public LeaveService(
            IOfficeService officeService,
            IStaffService staffService,
            ITaskService taskService,
            IDatabaseUnitOfWork unitOfWork,
            ITableUnitOfWork tableUnitOfWork,
            INotificationProcessorService notificationProcessorService)
        {
            _officeService = officeService;
            _staffService = staffService;
            _taskService = taskService;
            _unitOfWork = unitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _notificationProcessorService = notificationProcessorService;
        }

        public Leave GetById(long organisationId, long id)
        {
            // Missing records raise a ValidationException, unlike Delete, which returns null.
            var leave = _unitOfWork.Leave.GetById(organisationId, id);
            
            if (leave == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            return leave;
        }

        public Leave GetByResourceEstimateId(long organisationId, long resourceEstimateId)
        {
            var leave = _unitOfWork.Leave.GetByResourceEstimateId(organisationId, resourceEstimateId);
            
            if (leave == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            return leave;
        }

        /// <summary>
        /// The flags expand contactIds in place, so the caller's list gains the added ids. When no
        /// flag is set, the list is used as given, duplicates included, and each entry gets its own
        /// leave record.
        /// </summary>
        public List<Leave> Create(long organisationId, long currentUserContactId, Leave leave, List<long> contactIds, List<long> officeIds, bool includeAllStaffLink = false, bool includeOfficeLink = false, bool includeMyStaffLink = false, bool IsReportToOthers = false)
        {
            var createdLeaveList = new List<Leave>();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);

            //Get Default Leave Task
            var defaultLeaveStageTask = _taskService.GetForStage(organisationId, leave.StageId, false).FirstOrDefault();

            if (includeAllStaffLink || includeOfficeLink || includeMyStaffLink)
            {
                if (includeAllStaffLink)
                {
                    // Only active staff are added for the all-staff link.
                    var contacts = _staffService.GetAll(organisationId).Where(s => s.IsActive).ToList();
                    contactIds.AddRange(contacts.Select(s => s.Id));
                }

                if (includeOfficeLink)
                {
                    // officeIds must be non-null whenever includeOfficeLink is true.
                    foreach (var officeId in officeIds)
                    {
                        var officeStaffList = _staffService.GetAllActiveStaffForPrimaryOffice(organisationId, officeId);
                        contactIds.AddRange(officeStaffList.Select(s => s.Id));
                    }
                }

                if (includeMyStaffLink)
                {
                    var staffList = _staffService.GetAllActiveStaffReportingTo(organisationId, currentUserContactId);
                    // The current user is left out of their own reports. They still get leave if
                    // the caller put their id in contactIds.
                    contactIds.AddRange(staffList.Where(s => s.Id != currentUserContactId).Select(s => s.Id));
                }

                //Ensure there's no duplicate Contacts
                contactIds = contactIds.Distinct().ToList();
            }


            // Counts records created so far, used to save in batches of 50.
            int processedCount = 0;
            foreach (var leaveContactId in contactIds)
            {
                //Update the request status
                var leaveStatusId = PendingLeaveStatusId;

                //Check if need to update status if user is a manager and availability approvals is on
                if (organisation.AvailabilityApprovals && currentUserContactId == leaveContactId && IsReportToOthers)
                {
                    // Example: a manager books leave for themselves and two reports with approvals
                    // on and IsReportToOthers true. Their own record becomes Requested with no
                    // estimate, and the other two become Pending with estimates.
                    leaveStatusId = RequestedLeaveStatusId;
                }

                ResourcingEstimate createdResourcingEstimate = null;

                if (leaveStatusId == PendingLeaveStatusId)
                {
                    // This can still return null when the contact has no default staff rate,
                    // leaving Pending leave without an estimate.
                    createdResourcingEstimate = CreateResourcingEstimate(organisationId, leave, leaveContactId);
                }

                var createdLeave = _unitOfWork.Leave.Create(organisationId, (newLeave) =>
                {
                    newLeave.ContactId = leaveContactId;
                    newLeave.StageId = leave.StageId;
                    // The task comes from the first task of the leave stage, not from the incoming
                    // leave.
                    newLeave.TaskId = defaultLeaveStageTask.Id;
                    newLeave.StatusId = leaveStatusId;
                    newLeave.StartDate = leave.StartDate;
                    newLeave.EndDate = leave.EndDate;
                    newLeave.Comment = leave.Comment;
                    // The new estimate is linked through the navigation property, and the id is
                    // left null, so the key is filled in when the graph is saved.
                    newLeave.ResourcingEstimate = createdResourcingEstimate;
                    newLeave.ResourcingEstimateId = null;
                });
                // Validation runs after the entity is added but before saving. A throw here leaves
                // earlier batches already saved, while this batch is not.
                validateLeaveDates(createdLeave);

                createdLeaveList.Add(createdLeave);
                processedCount++;

                // Example: with 120 contacts, saves run after the 50th and 100th records and clear
                // the context with Reset. The final 20 are stored by the save below.
                // createdLeaveList keeps every record, so one notification covers all 120.
                if (processedCount % 50 == 0)
                {
                    _unitOfWork.SuppressAPITasks = true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.Reset();
                    _unitOfWork.SuppressAPITasks = false;
                }
            }


            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.SaveChanges();

            // If contactIds was empty, the list is empty, and building the notification fails
            // inside its try block and is only logged.
            SendLeaveNotification(organisationId, createdLeaveList, "LEAVE_REQUESTED");

            _unitOfWork.SuppressAPITasks = false;

            return createdLeaveList;
        }

        /// <summary>
        /// Returns null when the contact has no default staff rate. Otherwise it books the whole
        /// leave period at 100 percent on the stage's project.
        /// </summary>
        private ResourcingEstimate CreateResourcingEstimate(long organisationId, Leave leave, long leaveContactId)
        {
            ResourcingEstimate createdResourcingEstimate = null;

            var defaultStaffRate = _unitOfWork.Contacts.GetDefaultStaffRate(organisationId, leaveContactId);

            if (defaultStaffRate != null)
            {
                var numberOfStaffHoursPerDay = _unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, defaultStaffRate.Id, leaveContactId);
                // Example: if hours per day is 7.5 and BusinessDaysUntil gives 5, the estimate
                // holds 37.5 hours.
                var numberOfStaffHoursOnLeave = numberOfStaffHoursPerDay * leave.StartDate.BusinessDaysUntil(leave.EndDate);

                // The stage's Project must be loaded for its Id to be read below.
                var project = _unitOfWork.Stages.GetById(organisationId, leave.StageId).Project;

                createdResourcingEstimate = _unitOfWork.ResourcingEstimates.Create(organisationId, (newResourceEstimate) =>
                {
                    newResourceEstimate.StaffId = leaveContactId;
                    newResourceEstimate.ProjectId = project.Id;
                    newResourceEstimate.StageId = leave.StageId;
                    newResourceEstimate.RateId = defaultStaffRate.Id;
                    newResourceEstimate.StartDate = leave.StartDate;
                    newResourceEstimate.EndDate = leave.EndDate;
                    newResourceEstimate.Percent = 1.00M;
                    newResourceEstimate.Hours = numberOfStaffHoursOnLeave;
                    newResourceEstimate.StaffPercent = 1.00M;
                    newResourceEstimate.StaffHoursPerDay = numberOfStaffHoursPerDay;
                });
            }

            return createdResourcingEstimate;
        }

        public Leave Update(long organisationId, bool isOwnLeave , bool IsReportToOthers, Leave leave)
        {
            var updatedStatusId = leave.StatusId;

            //Check if need to update status if user is a manager and availability approvals is on
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // Example: an own leave edit by a manager with approvals on turns a Pending status
            // into Requested. Leave already Approved keeps its status.
            if (isOwnLeave && IsReportToOthers && organisation.AvailabilityApprovals && leave.StatusId != ApprovedLeaveStatusId)
            {
                updatedStatusId = RequestedLeaveStatusId;
            }

            //If changing to status Pending create a new Resourcing Estimate, and if change to any other status delete an existing Resourcing Estimate that had been created when it was previously Pending
            ResourcingEstimate createdResourcingEstimate = null;
            ResourcingEstimate updatedResourcingEstimate = null;
            if (updatedStatusId == PendingLeaveStatusId)
            {
                // A new estimate is created only when none is linked. It is attached through the
                // navigation property, so ResourcingEstimateId stays null and the recalculation
                // block below is skipped for it.
                if (leave.ResourcingEstimateId == null)
                {
                    createdResourcingEstimate = CreateResourcingEstimate(organisationId, leave, leave.ContactId);
                    leave.ResourcingEstimate = createdResourcingEstimate;
                }
            }
            else
            {
                if (leave.ResourcingEstimateId != null)
                {
                    // Clearing the id after deleting keeps the recalculation block below from
                    // touching the removed estimate.
                    _unitOfWork.ResourcingEstimates.Delete(organisationId, leave.ResourcingEstimateId.Value);
                    leave.ResourcingEstimateId = null;
                }
            }
            
            //If currently using a Resourcing Estimate for this leave , update the resourcing estimate
            if (leave.ResourcingEstimateId != null)
            {
                // An existing estimate's hours are recalculated from the current dates and today's
                // hours per day, so date edits change the booked hours.
                var defaultStaffRate = _unitOfWork.Contacts.GetDefaultStaffRate(organisationId, leave.ContactId);
                var numberOfStaffHoursPerDay = _unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, defaultStaffRate.Id, leave.ContactId);
                var numberOfStaffHoursOnLeave = numberOfStaffHoursPerDay * leave.StartDate.BusinessDaysUntil(leave.EndDate);

                updatedResourcingEstimate = _unitOfWork.ResourcingEstimates.Update(organisationId, leave.ResourcingEstimateId.Value, (updatedResourceEstimate) =>
                {
                    updatedResourceEstimate.StageId = leave.StageId;
                    updatedResourceEstimate.StartDate = leave.StartDate;
                    updatedResourceEstimate.EndDate = leave.EndDate;
                    updatedResourceEstimate.Hours = numberOfStaffHoursOnLeave;
                    updatedResourceEstimate.StaffHoursPerDay = numberOfStaffHoursPerDay;
                });
            }

            // Captured inside the callback, so it holds the stored status before this update. It
            // is compared below to choose the notification type.
            long originalStatusId = 0;
            var updatedLeave = _unitOfWork.Leave.Update(organisationId, leave.Id, (update) =>
            {
                originalStatusId = update.StatusId;
                // A freshly created estimate takes precedence, otherwise the id of the updated one
                // is used.
                long? updatedResourcingEstimateId = createdResourcingEstimate?.Id ?? updatedResourcingEstimate?.Id;

                // Fields are written only if something differs. The expected estimate link is the
                // estimate id for Pending and null otherwise, and a newly created estimate always
                // forces the write.
                if (update.StageId != leave.StageId ||
                update.ContactId != leave.ContactId ||
                createdResourcingEstimate != null ||
                update.ResourcingEstimateId != ((updatedStatusId == PendingLeaveStatusId) ? updatedResourcingEstimateId : null) ||
                update.TaskId != leave.TaskId ||
                update.StartDate.CompareTo(leave.StartDate) != 0 ||
                update.EndDate.CompareTo(leave.EndDate) != 0 ||
                update.Comment != leave.Comment ||
                update.StatusId != updatedStatusId  )
                {
                    update.StatusId = updatedStatusId;
                    update.ContactId = leave.ContactId;
                    update.StageId = leave.StageId;
                    update.TaskId = leave.TaskId;
                    update.StartDate = leave.StartDate;
                    update.EndDate = leave.EndDate;
                    update.Comment = leave.Comment;
                    // Any non-Pending status clears the link, matching the deletion above.
                    update.ResourcingEstimateId = (updatedStatusId == PendingLeaveStatusId) ? updatedResourcingEstimateId : null;
                }
            });
            // Runs before SaveChanges, so an end date before the start date throws and nothing
            // from this call is saved.
            validateLeaveDates(updatedLeave);

            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.SaveChanges();

            var leaveAction = "LEAVE_UPDATED";
            // Example: a Pending to Requested change sends LEAVE_CHANGE_STATUS, while an edit to
            // the dates alone sends LEAVE_UPDATED.
            if (updatedStatusId != originalStatusId)
            {
                leaveAction = "LEAVE_CHANGE_STATUS";
            }
 
            SendLeaveNotification(organisationId, new List<Leave> { updatedLeave }, leaveAction);

            _unitOfWork.SuppressAPITasks = false;

            return updatedLeave;
        }

        private void validateLeaveDates(Leave leave)
        {
            if (leave.EndDate < leave.StartDate)
            {
                throw new ValidationException(Strings.EndDateCannotBeEarlierThanStartDate);
            }
        }

        /// <summary>
        /// Sets the status directly, without the approval rules Update applies, and then brings the
        /// resourcing estimate in line with the new status. It always sends LEAVE_CHANGE_STATUS,
        /// even if the status did not change.
        /// </summary>
        public Leave SetStatus(long organisationId, long leaveId, long leaveRequestStatus)
        {
            var updatedLeave = _unitOfWork.Leave.Update(organisationId, leaveId, (update) =>
            {
                update.StatusId = leaveRequestStatus;
            });

            //If new status isn't Pending then ensure the resourcing estimate is deleted
            if (leaveRequestStatus != PendingLeaveStatusId)
            {
                if (updatedLeave.ResourcingEstimateId != null)
                {
                    // The estimate is removed and unlinked in memory. Both changes are stored by
                    // the SaveChanges below.
                    _unitOfWork.ResourcingEstimates.Delete(organisationId, updatedLeave.ResourcingEstimateId.Value);
                    updatedLeave.ResourcingEstimateId = null;
                }

            }
            
            //If change to Pending then create a new Resourcing Estimate if needed.
            if (leaveRequestStatus == PendingLeaveStatusId)
            {
                //Create a new one if needed
                if (updatedLeave.ResourcingEstimateId == null)
                {
                    // The estimate uses the stored leave's dates and stage. When the contact has
                    // no default staff rate, no estimate is attached.
                    var createdResourceEstimate = CreateResourcingEstimate(organisationId, updatedLeave, updatedLeave.ContactId);
                    updatedLeave.ResourcingEstimate = createdResourceEstimate;
                }
            }


            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.SaveChanges();

            SendLeaveNotification(organisationId, new List<Leave> { updatedLeave }, "LEAVE_CHANGE_STATUS");

            _unitOfWork.SuppressAPITasks = false;

            return updatedLeave;
        }

        /// <summary>
        /// Returns null for a missing record instead of throwing, and sends no notification.
        /// </summary>
        public Leave Delete(long organisationId, long id)
        {
            var leave = _unitOfWork.Leave.GetById(organisationId, id);
            if (leave != null)
            {
                _unitOfWork.Leave.Delete(organisationId, id);
                _unitOfWork.SaveChanges();
            }

            return leave;
        }


        public IPagingList<Leave> GetPagedStaffLeaveRegisters(LeaveCriteria criteria)
        {
            return _unitOfWork.Leave.GetPagedLeave(criteria);
        }

        /// <summary>
        /// Leave types are the active stages of the project returned by Projects.GetOffice, sorted
        /// by name. An empty list is returned when there is no such project or it has no stages.
        /// </summary>
        public IList<StageSummary> GetLeaveTypes(long organisationId)
        {
            var stages = new List<StageSummary>();

            var office = _unitOfWork.Projects.GetOffice(organisationId);
            if (office != null && office.Stages != null)
            {
                stages = office.Stages.Where(x => x.IsActive == true)
                    .Select(s => new StageSummary()
                    {
                        Id = s.Id,
                        Name = s.Name
                    }).ToList();
            }
            return stages.OrderBy(s => s.Name).ToList();
        }

        private void SendLeaveNotification(long organisationId, List<Leave> leaveList, string leaveType)
        {
            try
            {
                // The leave ids are joined into a single string attribute by ToCVSList.
                var leaveIds = leaveList.Select(l => l.Id).ToCVSList();
                // The organisation id is read from the first leave, not from the parameter. An
                // empty list makes this throw into the catch below.
                var leaveOrganisationId = leaveList.FirstOrDefault().OrganisationId;
                // The requester is found from the current user's name. If no contact matches, the
                // failure is caught and logged below.
                var contact = _unitOfWork.Contacts.GetContactByUserName(organisationId, _unitOfWork.CurrentUser.UserName);
                var notification = new NotificationMessage
                {
                    MessageType = leaveType,
                    Attributes = new Dictionary<string, string>()
                    {
                        {"LeaveIds", leaveIds},
                        {"Organisation.Id", leaveOrganisationId.ToString(CultureInfo.InvariantCulture)},
                        {"BaseUrl", _unitOfWork.CurrentUser.BaseUrl},
                        {"RequestedByContact.Id", contact.Id.ToString(CultureInfo.InvariantCulture)}
                    }
                };

                _notificationProcessorService.New(notification);
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the caller's saved changes stand even
                // if no notification is sent.
                TraceLogger.LogTrace("Error sending leave request notification -> " + e.Message);
                TraceLogger.LogException(e);
            }
        }

        public List<Leave> GetLeaveRecordsByDateAndStaffIds(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            return _unitOfWork.Leave.GetLeaveRecordsByDateAndStaffIds(organisationId, startDate, endDate, staffIds);
        }
    }
}
