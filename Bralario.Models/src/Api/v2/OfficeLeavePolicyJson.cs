/*
 * Mirrors one office leave policy link, which ties an office to a leave policy and leave task with
 * created and updated audit stamps. It converts the link field by field to and from the
 * OfficeLeavePolicy entity.
 */
using System;

namespace Bralario.Models.Api.v2
{
    public class OfficeLeavePolicyJson
    {
        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public long OfficeId { get; set; }

        public long LeavePolicyId { get; set; }

        public long LeaveTaskId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Copies all nine fields explicitly; OfficeJson.CopyToJson calls this once per policy and
        /// then sorts the results by LeaveTaskId.
        /// </summary>
        public static OfficeLeavePolicyJson CopyToJson(OfficeLeavePolicy officeLeavePolicy)
        {
            var json = new OfficeLeavePolicyJson();

            json.Id = officeLeavePolicy.Id;
            json.OrganisationId = officeLeavePolicy.OrganisationId;
            json.OfficeId = officeLeavePolicy.OfficeId;
            json.LeavePolicyId = officeLeavePolicy.LeavePolicyId;
            json.LeaveTaskId = officeLeavePolicy.LeaveTaskId;
            json.CreatedBy = officeLeavePolicy.CreatedBy;
            json.CreatedDate = officeLeavePolicy.CreatedDate;
            json.UpdatedBy = officeLeavePolicy.UpdatedBy;
            json.UpdatedDate = officeLeavePolicy.UpdatedDate;

            return json;
        }

        /// <summary>
        /// Inverse of CopyToJson over the same nine fields, used by OfficeJson.CopyFromJson; the
        /// audit fields are taken from the JSON as given.
        /// </summary>
        public static OfficeLeavePolicy CopyFromJson(OfficeLeavePolicyJson json)
        {
            return new OfficeLeavePolicy
            {
                Id = json.Id,
                OrganisationId = json.OrganisationId,
                OfficeId = json.OfficeId,
                LeavePolicyId = json.LeavePolicyId,
                LeaveTaskId = json.LeaveTaskId,
                CreatedBy = json.CreatedBy,
                CreatedDate = json.CreatedDate,
                UpdatedBy = json.UpdatedBy,
                UpdatedDate = json.UpdatedDate
            };
        }
    }
}
