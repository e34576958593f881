/*
 * Converts leave register entries between the domain Leave and a JSON row for display.
 * ConvertToJson flattens the related contact, task and stage into names and turns the status id
 * into a localized word through GetStatus. ConvertFromJson writes back only ids, the comment and
 * dates, taking the dates from the int forms.
 */
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models.Api.v3.Leave
{
    public class StaffLeaveRegisterJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long ContactId { get; set; }
        public string Staffname { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public string Type { get; set; }
        public string Stage { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// ConvertToJson fills StartDate and EndDate, while ConvertFromJson reads StartDateAsInt
        /// and EndDateAsInt. For a round trip, the caller must set the int forms.
        /// </summary>
        public System.DateTime StartDate { get; set; }
        public int StartDateAsInt { get; set; }
        public System.DateTime EndDate { get; set; }
        public int EndDateAsInt { get; set; }
        public string Comment { get; set; }
        public string TypeOfLeave { get; set; }
        public decimal? BusinessDays { get; set; }

        /// <summary>
        /// Contact, Task and Stage must be loaded on the model, since each Name is read and a null
        /// throws.
        /// </summary>
        public static StaffLeaveRegisterJson ConvertToJson(Bralario.Models.Leave model)
        {
            return new StaffLeaveRegisterJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                ContactId = model.ContactId,
                Staffname = model.Contact.Name,
                StageId = model.StageId,
                TaskId = model.TaskId,
                Type = model.Task.Name,
                Stage = model.Stage.Name,
                StatusId = model.StatusId,
                Status = GetStatus(model.StatusId),
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                Comment = model.Comment,
                TypeOfLeave = model.Type.ToString(),
                BusinessDays = model.BusinessDays
            };
        }

        /// <summary>
        /// Names, status text, leave type text and business days are not carried back. Only the
        /// ids, the comment and the two dates from their int forms are used.
        /// </summary>
        public static Bralario.Models.Leave ConvertFromJson(StaffLeaveRegisterJson staffLeaveRegisterJson)
        {
            return new Bralario.Models.Leave
            {
                Id = staffLeaveRegisterJson.Id,
                OrganisationId = staffLeaveRegisterJson.OrganisationId,
                ContactId = staffLeaveRegisterJson.ContactId,
                StageId = staffLeaveRegisterJson.StageId,
                TaskId = staffLeaveRegisterJson.TaskId,
                StatusId = staffLeaveRegisterJson.StatusId,
                StartDate = staffLeaveRegisterJson.StartDateAsInt.IntToDate(),
                EndDate = staffLeaveRegisterJson.EndDateAsInt.IntToDate(),
                Comment = staffLeaveRegisterJson.Comment
            };
        }

        /// <summary>
        /// Maps the four known status ids to their strings from Bralario.L10n.Strings. Any other id
        /// gives an empty string rather than an error.
        /// </summary>
        private static string GetStatus(long Id)
        {
            switch (Id)
            {
                case (long)WellKnownConstants.LeaveStatuses.Approved: return Bralario.L10n.Strings.Approved;
                case (long)WellKnownConstants.LeaveStatuses.Cancelled: return Bralario.L10n.Strings.Cancelled;
                case (long)WellKnownConstants.LeaveStatuses.Declined: return Bralario.L10n.Strings.Declined;
                case (long)WellKnownConstants.LeaveStatuses.Requested: return Bralario.L10n.Strings.Requested;

                default: return string.Empty;

            }
        }
    }
}
