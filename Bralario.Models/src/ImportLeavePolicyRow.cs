/*
 * One row of a leave-policy import: four ExcelColumn-tagged text cells for a person's names, leave
 * type and policy name, plus two ids, ContactId and LeaveTaskId, that carry no column tag.
 */
namespace Bralario.Models
{
    public class ImportLeavePolicyRow : ImportRow
    {
        [ExcelColumn("ImportLeavePolicyColumn_FirstName")]
        public string FirstName { get; set; }

        [ExcelColumn("ImportLeavePolicyColumn_LastName")]
        public string LastName { get; set; }

        [ExcelColumn("ImportLeavePolicyColumn_LeaveType")]
        public string LeaveType { get; set; }

        [ExcelColumn("ImportLeavePolicyColumn_PolicyName")]
        public string PolicyName { get; set; }




        public long ContactId { get; set; }
        public long LeaveTaskId { get; set; }
    }
}
