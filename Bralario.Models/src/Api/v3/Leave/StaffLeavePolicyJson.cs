/*
 * Maps staff leave-policy assignments between the domain StaffLeavePolicy and JSON. ToJson is the
 * fuller direction and also carries the policy name, the current flag, the end date and the audit
 * fields. FromJson builds only the ids and the effective date, reading the date from
 * EffectiveDateAsInt rather than EffectiveDate. StaffId on the JSON side corresponds to ContactId
 * on the domain side.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v3.Leave
{
    public class StaffLeavePolicyJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public long LeavePolicyId { get; set; }
        public string LeavePolicyName { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public int? EffectiveDateAsInt { get; set; }
        public bool IsCurrent { get; set; }
        public DateTime? EffectiveDateEnd { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// EffectiveDateAsInt must have a value, because Value on a null int? throws
        /// InvalidOperationException. The DateTime EffectiveDate and the other JSON fields are
        /// ignored.
        /// </summary>
        public static StaffLeavePolicy FromJson(StaffLeavePolicyJson staffLeavePolicyJson)
        {
            return new StaffLeavePolicy
            {
                Id = staffLeavePolicyJson.Id,
                OrganisationId = staffLeavePolicyJson.OrganisationId,
                ContactId = staffLeavePolicyJson.StaffId,
                LeavePolicyId = staffLeavePolicyJson.LeavePolicyId,
                EffectiveDate = staffLeavePolicyJson.EffectiveDateAsInt.Value.IntToDate()
            };
        }
        /// <summary>
        /// Needs the LeavePolicy navigation loaded, since its Name is read and a null throws.
        /// </summary>
        public static StaffLeavePolicyJson ToJson(StaffLeavePolicy staffLeavePolicy)
        {
            return new StaffLeavePolicyJson
            {
                Id = staffLeavePolicy.Id,
                OrganisationId = staffLeavePolicy.OrganisationId,
                StaffId = staffLeavePolicy.ContactId,
                LeavePolicyId = staffLeavePolicy.LeavePolicyId,
                LeavePolicyName = staffLeavePolicy.LeavePolicy.Name,
                EffectiveDate = staffLeavePolicy.EffectiveDate,
                IsCurrent = staffLeavePolicy.IsCurrent,
                EffectiveDateEnd = staffLeavePolicy.EffectiveDateEnd,
                CreatedDate = staffLeavePolicy.CreatedDate,
                CreatedBy = staffLeavePolicy.CreatedBy
            };
        }
    }
}
