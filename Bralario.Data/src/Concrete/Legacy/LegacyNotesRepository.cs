/*
 * Loads three kinds of note records from a tenant schema: notes, the links that tie notes to other
 * records, and comments on notes. Each method builds one query against the schema named by the
 * connection's slug and runs it on the connection's database. It maps every returned row to a
 * model stamped with the connection's timezone. The methods share no state and can be called in
 * any order. If the query yields null the result is an empty list, and a row that throws during
 * mapping is dropped while the loop goes on.
 */
using Bralario.Models.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;
using System.Collections.Generic;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyNotesRepository : BaseLegacyRepository, ILegacyNotesRepository
    {
        /// <summary>
        /// Returns every note, with the id of the employee behind its operator.
        /// </summary>
        public List<Note> FindAll(AccountConnection connection)
        {
            var list = new List<Note>();

            // Notes.dOperatorId is matched to a SecurityAccess counter, whose dEmployeeCounter
            // then finds the employee. Both joins are outer, so a note without a matching operator
            // or employee is still returned, only with no employee counter. The alias keeps the
            // employee's dCounter apart from the note's own dCounter.
            string sql = string.Format("SELECT Notes.*, Employees.dCounter AS EmployeeCounter FROM [{0}].Notes LEFT OUTER JOIN [{0}].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) LEFT OUTER JOIN [{0}].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)", connection.Slug);
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        Note model = new Note();
                        model.Id = row.LongValue("dCounter");
                        model.OperatorId = row.LongValue("dOperatorId");
                        model.ToOperatorId = row.LongValue("dToOperatorId");
                        model.ProjectId = row.LongValue("dProjectCounter");
                        model.ContactId = row.LongValue("dContactCounter");
                        model.PersonnelId = row.LongValue("dPersonnelCounter");
                        model.DisputeCounter = row.LongValue("dDisputeCounter");
                        model.NoteDate = row.DateValue("dNoteDate");
                        model.Notes = row.StringValue("dNotes");
                        model.Notify = row.BooleanValue("dNotify");
                        model.NotifyDate = row.DateValue("dNotifyDate");
                        model.Notified = row.BooleanValue("dNotified");
                        model.IsActive = row.BooleanValue("dActive");
                        model.NoteTypeId = row.IntValue("dNoteTypeCounter");
                        model.NoteLink = row.LongValue("dNoteLink");
                        model.SubProjectId = row.LongValue("dSubProjectCounter");
                        model.ContractId = row.LongValue("dContractCounter");
                        model.ParentId = row.LongValue("dParentCounter");
                        model.NoteText = row.StringValue("dNoteText");
                        model.MeetingPurpose = row.StringValue("dMeetingPurpose");
                        model.MeetingAgenda = row.StringValue("dMeetingAgenda");
                        model.PhoneNumber = row.StringValue("dPhoneNumber");
                        // Comes from the joined Employees row, not from the Notes table.
                        model.EmployeeId = row.LongValue("EmployeeCounter");
                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;
                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns every note link ordered by counter; what the parent id points at depends on the
        /// link's parent type.
        /// </summary>
        public List<NoteLink> FindAllNoteLinks(AccountConnection connection)
        {
            var list = new List<NoteLink>();

            // Each outer join matches for one parent type only: Personnel for type 2, Disputes for
            // type 15 and securityaccess for type 16. Costs is reached through the dispute's
            // dTransactionId, so it only fills in for type 15 links. Links of any other type keep
            // their row, with the joined columns empty.
            string sql = string.Format(@"SELECT 
                    NoteLink.*, Personnel.dIsContact, Personnel.dContactCounter, Costs.dCounter AS TransactionId,
                    securityaccess.dEmployeeCounter as [UserEmployeeCounter]
                FROM 
                    [{0}].NoteLink LEFT JOIN [{0}].Personnel ON (NoteLink.dParentCounter = Personnel.dCounter AND NoteLink.dParentType = 2) 
                    LEFT JOIN [{0}].Disputes ON (NoteLink.dParentCounter = Disputes.dCounter AND NoteLink.dParentType = 15) 
                    LEFT JOIN [{0}].securityaccess on (NoteLink.dParentCounter = securityaccess.dCounter AND NoteLink.dParentType = 16) 
                    LEFT JOIN [{0}].Costs ON (Disputes.dTransactionId = Costs.dCounter) 
                ORDER BY NoteLink.dCounter", connection.Slug);
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        NoteLink model = new NoteLink();
                        model.Id = row.LongValue("dCounter");
                        model.NoteId = row.LongValue("dNoteCounter");
                        model.ParentTypeId = row.IntValue("dParentType");
						// Filled from securityaccess only when the parent type is 16.
						model.UserEmployeeCounter = row.LongValue("UserEmployeeCounter");
						model.ParentId = row.LongValue("dParentCounter");
                        model.Read = row.BooleanValue("dRead");
                        model.Follow = row.BooleanValue("dFollow");
                        // dIsContact and dContactCounter come from Personnel, which only matches
                        // when the parent type is 2.
                        model.IsContact = row.BooleanValue("dIsContact");
                        model.ContactId = row.LongValue("dContactCounter");

                        // For type 15 links the parent id is swapped from the dispute counter to
                        // the Costs counter. For example, a link to dispute 7 whose dTransactionId
                        // is 42 ends up with ParentId 42. This overwrite has to stay after the
                        // plain dParentCounter assignment.
                        if (model.ParentTypeId == 15)
                        {
                            model.ParentId = row.LongValue("TransactionId");
                        }

                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;
                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns every note comment with the employee who wrote it.
        /// </summary>
        public List<NoteComment> FindAllNoteComments(AccountConnection connection)
        {
            var list = new List<NoteComment>();

            // Both joins are inner. A comment is not returned at all if its dSecurityAccessCounter
            // has no SecurityAccess row, or if that access row has no employee. Employees.dCounter
            // is aliased to EmployeeId to keep it apart from the comment's dCounter.
            string sql = string.Format("SELECT NoteComments.*, Employees.dCounter AS EmployeeId FROM [{0}].NoteComments INNER JOIN [{0}].SecurityAccess ON (SecurityAccess.dCounter = NoteComments.dSecurityAccessCounter) INNER JOIN [{0}].Employees ON (SecurityAccess.dEmployeeCounter = Employees.dCounter)", connection.Slug);
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        NoteComment model = new NoteComment();
                        model.Id = row.LongValue("dCounter");
                        model.NoteId = row.LongValue("dNoteCounter");
                        model.StaffId = row.LongValue("EmployeeId");
                        model.Comment = row.StringValue("dComment");
                        model.IsActive = row.BooleanValue("dActive");
                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;
                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }
    }
}
