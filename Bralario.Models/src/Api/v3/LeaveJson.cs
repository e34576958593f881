using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a leave. Used to submit leave request 
    /// </summary>
    public class LeaveJson
    {
        /// <summary>
        /// Unique ID for Leaves.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Organization Id of the requestor
        /// </summary>
        public long OrganisationId { get; set; }

        /// <summary>
        /// Contact Id of the requestor
        /// </summary>
        public long ContactId { get; set; }

        /// <summary>
        /// Contact name of the requestor 
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// list of comma seperated Contact Id
        /// </summary>
        public List<long> ContactIds { get; set; }

        /// <summary>
        /// Id of a direct manager
        /// </summary>
        public long LeaveContactReportsToId { get; set; }

        /// <summary>
        /// Id of the logged in contact
        /// </summary>
        public long LoggedInContactId { get; set; }
        /// <summary>
        /// Is the user a Synergy administrator for leave management
        /// </summary>
        public bool IsLeaveAdmin { get; set; }
        /// <summary>
        /// Does the user have permission to request leave. 
        /// </summary>
        public bool IsLeaveCreate { get; set; }
        /// <summary>
        /// Does the user have permission to edit activity (leave) estimate. 
        /// </summary>
        public bool IsLeaveEdit { get; set; }
        /// <summary>
        /// Does the user have any direct reports
        /// </summary>
        public bool HasDirectReports { get; set; }
        /// <summary>
        /// Does the user have permission to approve leave of staff
        /// </summary>
        public bool AvailabilityApprovals { get; set; }
        /// <summary>
        /// Only return availability approval permissions for these offices
        /// </summary>
        public IList<long> OfficeIds { get; set; }
        /// <summary>
        /// Determines whether a user has leave approval permissions, and whether to return a link that returns all staff
        /// </summary>
        public bool IncludeAllStaffLink { get; set; }
        /// <summary>
        /// Determines whether to return a link that returns staff by office
        /// </summary>
        public bool IncludeOfficeLink { get; set; }
        /// <summary>
        /// Determines whether a user with leave approval permissions to return a link that returns [My Staff].For all other users this will return true.
        /// </summary>
        public bool IncludeMyStaffLink { get; set; }

        /// <summary>
        /// Stage Id for whom you are requesting leave. <br />
        /// Pass 0 if it is not for a project. 
        /// </summary>
        public long StageId { get; set; }

        /// <summary>
        /// Task Id for whom you are requesting leave. <br />
        /// Pass 0 if it is not for a project. 
        /// </summary>
        /// <example>345</example>
        public long TaskId { get; set; }

        /// <summary>
        /// Status ID
        /// </summary>
        public long StatusId { get; set; }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTime StartDate { get; set; }
		
        /// <summary>
        /// Start date in integer format.
        /// </summary>
        /// <example>20180501</example>
        public int StartDateAsInt { get; set; }

        /// <summary>
        /// Start date to display. 
        /// </summary>
        public string StartDateDisplay { get; set; }

        /// <summary>
        /// End date.
        /// </summary>
        public DateTime EndDate { get; set; }
		
        /// <summary>
        /// End date in integer format.
        /// </summary>
        /// <example>20180501</example>
        public int EndDateAsInt { get; set; }

        /// <summary>
        /// End date display.
        /// </summary>
        public string EndDateDisplay { get; set; }

        /// <summary>
        /// Any comment from the requestor
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Resourcing Estimate Id no this entry.
        /// </summary>
        public long? ResourcingEstimateId { get; set; }

        /// <summary>
        /// List of leave stages 
        /// </summary>
        public List<LeaveStage> LeaveStages { get; set; }

        /// <summary>
        /// List of leave tasks 
        /// </summary>
        public List<LeaveTask> LeaveTasks { get; set; }

        /// <summary>
        /// List of toggle states 
        /// </summary>
        public List<LeaveToggleState> LeaveToggleStates { get; set; }

        /// <summary>
        /// Set true to make a leave adjustment
        /// </summary>
        public bool IsAdjustment { get; set; }

        /// <summary>
        /// Days requested for leave by requestor
        /// </summary>
        public decimal RequestedDays { get; set; }

        /// <summary>
        /// Indicates the type of leave. 
        /// </summary>
        public WellKnownConstants.LeaveLineTypeOptions Type { get; set; }

        /// <summary>
        /// Leave Details array
        /// </summary>
        public LeaveDetail LeaveDetail { get; set; }
        /// <summary>
        /// BusinessDays Between Start and End date for single line 
        /// </summary>
        public decimal? BusinessDays { get; set; }

        /// <summary>
        /// contact email
        /// </summary>
        public string ContactEmail { get; set; }

        /// <summary>
        /// This has no mapping in either conversion, so its value is never filled from or written
        /// to the stored leave.
        /// </summary>
        public string EHTypeName { get; set; }

        /// <summary>
        /// Creates an instance of the <see cref="LeaveJson"/> model 
        /// </summary>
        public LeaveJson()
        {
            // The lists start out empty so they are never null, even though the conversions below
            // never fill them.
            ContactIds = new List<long>();
            LeaveStages = new List<LeaveStage>();
            LeaveTasks = new List<LeaveTask>();
            LeaveToggleStates = new List<LeaveToggleState>();
        }

        /// <summary>
        /// Converts a <see cref="Leave"/> to an instance of the <see cref="LeaveJson"/> 
        /// </summary>
        /// <param name="model">A <see cref="Leave"/> instance</param>
        /// <param name="cultureInfo">The culture info</param> 
        /// <returns>An instance of the <see cref="LeaveJson"/> class with the <see cref="Leave"/> model properties</returns>
        public static LeaveJson ConvertToJson(Bralario.Models.Leave model, CultureInfo cultureInfo = null)
        {
            if (cultureInfo == null)
            {
                // en-AU is the default culture, so display dates come out day first, such as
                // 1/05/2018.
                cultureInfo = new CultureInfo("en-AU");
            }

            // Without a loaded Contact, the name is empty and the manager id is 0. StartDateAsInt,
            // EndDateAsInt and RequestedDays are not filled here.
            return new LeaveJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                ContactId = model.ContactId,
                ContactName = model.Contact != null ? model.Contact.FirstName + " " + model.Contact.LastName : string.Empty,
                LeaveContactReportsToId = model.Contact != null && model.Contact.ReportsToId.HasValue ? model.Contact.ReportsToId.Value : 0,
                StageId = model.StageId,
                TaskId = model.TaskId,
                StatusId = model.StatusId,
                StartDate = model.StartDate,
                StartDateDisplay = model.StartDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern) ?? "",
                EndDateDisplay = model.EndDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern) ?? "",
                EndDate = model.EndDate,
                Comment = model.Comment,
                ResourcingEstimateId = model.ResourcingEstimateId,
                Type = model.Type,
                BusinessDays = model.BusinessDays
            };
        }

        /// <summary>
        /// Converts a LeaveJson to an instance of the <see cref="Leave"/> 
        /// </summary>
        /// <param name="from">A <see cref="LeaveJson"/> instance</param>
        /// <returns>An instance of the <see cref="Leave"/> class with the <see cref="LeaveJson"/> model properties</returns>
        public static Bralario.Models.Leave ConvertFromJson(LeaveJson from)
        {
            // Only the integer dates are read here, so StartDate and EndDate sent as DateTime are
            // ignored, and display text and permissions are not stored.
            return new Bralario.Models.Leave
            {
                Id = from.Id,
                OrganisationId = from.OrganisationId,
                ContactId = from.ContactId,
                StageId = from.StageId,
                TaskId = from.TaskId,
                StartDate = from.StartDateAsInt.IntToDate(),
                StatusId = from.StatusId,
                EndDate = from.EndDateAsInt.IntToDate(),
                Comment = from.Comment,
                ResourcingEstimateId = from.ResourcingEstimateId,
                RequestedDays = from.RequestedDays,
                Type = from.Type
            };
        }
    }
}
