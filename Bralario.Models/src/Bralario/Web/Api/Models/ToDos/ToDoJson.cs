using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bralario.Web.Api.Models.ToDos
{
    public class ToDoJson
    {
        /// <summary>
        /// The lists start empty so the converters can add to them directly; ConvertFromJson
        /// iterates Links and NotifyContacts, so setting either to null makes it throw.
        /// </summary>
        public ToDoJson()
        {
            Links = new List<ToDoLinkJson>();
            Replies = new List<ToDoReplyJson>();
            NotifyContacts = new List<ToDoNotificationJson>();
        }

        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public String Subject { get; set; }
        public String Text { get; set; }
        public Int64 ContactId { get; set; }
        public String ContactName { get; set; }
        public String ContactEmail { get; set; }
        public String ContactImageUrl { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// The integer date form comes from DateToInt; ConvertFromJson rebuilds DueDate from this
        /// field, not from DueDate itself.
        /// </summary>
        public Int32 DueDateInt { get; set; }
        public String DueDateFormatted { get; set; }
        public String DueDateDisplay { get; set; }
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// 0 means there is no start date; ConvertFromJson turns 0 back into null.
        /// </summary>
        public Int32 StartDateInt { get; set; }
        /// <summary>
        /// Filled from the linked task's start and end dates by ConvertToJson, and copied from the
        /// DTO by ConvertDTOToJson.
        /// </summary>
        public DateTime? MinDueDate { get; set; }
        public DateTime? MaxDueDate { get; set; }
        /// <summary>
        /// 0 stands for no assignee; ConvertFromJson maps 0 back to null. The reviewer id follows
        /// the same rule.
        /// </summary>
        public Int64 AssignedContactId { get; set; }
        public String AssignedContactName { get; set; }
        public String AssignedContactEmail { get; set; }
        public String AssignedContactImageUrl { get; set; }
        public Int64 ReviewerContactId { get; set; }
        public String ReviewerContactName { get; set; }
        public String ReviewerContactEmail { get; set; }
        public String ReviewerContactImageUrl { get; set; }
        public Boolean Completed { get; set; }
        public String Tags { get; set; }
        public Boolean Overdue { get; set; }
        public Int64 ParentId { get; set; }
        public String ParentType { get; set; }
        public String ParentTypeDisplay { get; set; }
        public String ParentDescription { get; set; }
        public Boolean CanDelete { get; set; }
        public DateTime CreatedDate { get; set; }
        public String CreatedDateFormatted { get; set; }

        public List<ToDoLinkJson> Links { get; set; }
        public List<ToDoReplyJson> Replies { get; set; }
        public List<ToDoNotificationJson> NotifyContacts { get; set; }
        public Int64 ToDoStateId { get; set; }
        public Int32 ToDoStateTypeId { get; set; }
        public Boolean OpportunityData { get; set; }

        /// <summary>
        /// Builds the JSON from a flattened DTO, and nullable ids become 0. Unlike ConvertToJson,
        /// it fills DueDateFormatted, ParentId, ParentTypeDisplay and the min/max due dates
        /// straight from the DTO, adds no replies, and always adds exactly one link.
        /// </summary>
        public static ToDoJson ConvertDTOToJson(ToDoDTO model)
        {
            var m = new ToDoJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Subject = model.Subject,
                Text = model.Text,
                ContactId = model.ContactId,
                ContactName = model.ContactName,
                ContactEmail = model.ContactEmail,
                AssignedContactId = model.AssignedContactId ?? 0,
                AssignedContactName = model.AssignedContactName,
                AssignedContactEmail = model.AssignedContactEmail,
                ReviewerContactId = model.ReviewerContactId ?? 0,
                ReviewerContactName = model.ReviewerContactName,
                ReviewerContactEmail = model.ReviewerContactEmail,
                DueDate = model.DueDate,
                DueDateInt = model.DueDate.DateToInt(),
                DueDateFormatted = model.DueDate.ToString(),
                StartDate = model.StartDate,
                StartDateInt = model.StartDate.DateToInt() ?? 0,
                MinDueDate = model.MinDueDate,
                MaxDueDate = model.MaxDueDate,
                Completed = model.Completed,
                Tags = model.Tags,
                CreatedDate = model.CreatedDate,
                ParentId = model.ParentId,
                ParentTypeDisplay = model.ParentTypeDisplay,
                ToDoStateId = model.ToDoStateId ?? 0,
                ToDoStateTypeId = model.ToDoStateTypeId ?? 0
            };

            // The DTO's NotifyContacts must be non-null. Entries for the creator or the assignee
            // are dropped; for example, ContactId 4, AssignedContactId 9 and notifications for 4,
            // 9 and 12 leave only 12.
            model.NotifyContacts.ForEach(nc =>
            {
                if (model.ContactId != nc.ContactId && model.AssignedContactId != nc.ContactId)
                {
                    m.NotifyContacts.Add(ToDoNotificationJson.ConvertDTOToJson(nc));
                }
            });

            m.Links.Add(ToDoLinkJson.ConvertToJson(model.Link));
            // Built from the DTO's project, phase, stage and task fields whatever
            // ParentTypeDisplay says.
            m.ParentDescription = GetParentDescriptionFromDTO(model);

            return m;
        }

        public static ToDoJson ConvertToJson(ToDo model)
        {
            var result = new ToDoJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Subject = model.Subject,
                Text = model.Text,
                ContactId = model.ContactId,
                ContactName = model.Contact == null ? null : model.Contact.Name,
                ContactEmail = model.Contact == null ? null : model.Contact.Email,
                AssignedContactId = model.AssignedContactId == null ? 0 : model.AssignedContactId.Value,
                AssignedContactName = model.AssignedContact == null ? null : model.AssignedContact.Name,
                AssignedContactEmail = model.AssignedContact == null ? null : model.AssignedContact.Email,
                ReviewerContactId = model.ReviewerContactId == null ? 0 : model.ReviewerContactId.Value,
                ReviewerContactName = model.ReviewerContact == null ? null : model.ReviewerContact.Name,
                ReviewerContactEmail = model.ReviewerContact == null ? null : model.ReviewerContact.Email,
                DueDate = model.DueDate,
                DueDateInt = model.DueDate.DateToInt(),
                StartDate = model.StartDate,
                StartDateInt = model.StartDate.DateToInt() ?? 0,
                Completed = model.Completed,
                Tags = model.Tags,
                CreatedDate = model.CreatedDate,
                ToDoStateId = model.ToDoStateId ?? 0,
                ToDoStateTypeId = model.ToDoStateTypeId ?? 0,
                OpportunityData = model.OpportunityData
            };

            if (model.ToDoLinks != null)
            {
                // Every link is added. If several links are primary or carry a task, the last one
                // enumerated sets ParentDescription and the min/max due dates.
                model.ToDoLinks.ToList().ForEach(link =>
                {
                    result.Links.Add(ToDoLinkJson.ConvertToJson(link));
                    if (link.IsPrimary)
                    {
                        // GetParentDescription follows link.Task or link.Project, so those must be
                        // loaded for a primary link.
                        result.ParentDescription = GetParentDescription(link);
                    }
                    if (link.Task != null)
                    {
                        result.MinDueDate = link.Task.StartDate;
                        result.MaxDueDate = link.Task.EndDate;
                    }
                });
            }

            if (model.ToDoReplies != null)
            {
                model.ToDoReplies.ToList().ForEach(reply =>
                {
                    result.Replies.Add(ToDoReplyJson.ConvertToJson(reply));
                });
            }

            if (model.ToDoNotifications != null)
            {
                model.ToDoNotifications.ToList().ForEach(notification =>
                {
                    // AssignedContactId is nullable here, so a to-do with no assignee excludes
                    // only its creator.
                    if (model.ContactId != notification.ContactId && model.AssignedContactId != notification.ContactId)
                    {
                        result.NotifyContacts.Add(ToDoNotificationJson.ConvertToJson(notification));
                    }
                });
            }

            return result;
        }

        public static ToDo ConvertFromJson(ToDoJson from)
        {
            var to = new ToDo
            {
                Id = from.Id,
                Subject = from.Subject,
                Text = from.Text,
                ContactId = from.ContactId,
                AssignedContactId = from.AssignedContactId == 0 ? (Int64?)null : from.AssignedContactId,
                ReviewerContactId = from.ReviewerContactId == 0 ? (Int64?)null : from.ReviewerContactId,
                DueDate = from.DueDateInt.IntToDate(),
                StartDate = from.StartDateInt == 0 ? (DateTime?)null : from.StartDateInt.IntToDate(),
                Completed = from.Completed,
                Tags = from.Tags,
                ToDoStateId = from.ToDoStateId,
                OpportunityData = from.OpportunityData
            };

            foreach (var link in from.Links)
            {
                // Example: ProjectId 7 with TaskId 12 counts 2, so the link is logged and skipped.
                // With no ids set the count is 0, and the target comes from the to-do's parent.
                var linkReferenceCount = GetLinkReferenceCount(link);
                if (linkReferenceCount > 1)
                {
                    TraceLogger.LogError(String.Format("ToDoLink has {0} references to other tables - skipping", linkReferenceCount), null);
                    continue;
                }

                if (linkReferenceCount == 0)
                {
                    var lnk = new ToDoLink
                    {
                        Id = link.Id,
                        ToDoId = link.ToDoId
                    };

                    // Null ParentType is treated as empty and the match ignores case. An empty or
                    // unrecognised type still adds the link, with no target id set.
                    switch ((from.ParentType ?? String.Empty).ToUpper())
                    {
                        case "PROJECT":
                            lnk.ProjectId = from.ParentId;
                            break;
                        case "CONTACT":
                            lnk.ContactId = from.ParentId;
                            break;
                        case "INVOICE":
                            lnk.InvoiceId = from.ParentId;
                            break;
                        case "NOTE":
                            lnk.NoteId = from.ParentId;
                            break;
                        case "STAFF":
                            lnk.StaffId = from.ParentId;
                            break;
                        case "STAGE":
                            lnk.StageId = from.ParentId;
                            break;
                        case "TASK":
                            lnk.TaskId = from.ParentId;
                            break;
                        case "TRANSACTION":
                            lnk.TransactionId = from.ParentId;
                            break;
                    }

                    to.ToDoLinks.Add(lnk);
                }
                else
                {
                    // Exactly one target is set, so every id and IsPrimary are copied through as
                    // posted.
                    var l = new ToDoLink
                    {
                        Id = link.Id,
                        ToDoId = link.ToDoId,
                        IsPrimary = link.IsPrimary,
                        ContactId = link.ContactId,
                        InvoiceId = link.InvoiceId,
                        NoteId = link.NoteId,
                        ProjectId = link.ProjectId,
                        StaffId = link.StaffId,
                        StageId = link.StageId,
                        TaskId = link.TaskId,
                        TransactionId = link.TransactionId
                    };

                    to.ToDoLinks.Add(l);
                }
            }

            // Each posted entry's Id holds the contact id, since both outbound converters put
            // ContactId into Id, so Id is read back into ContactId.
            foreach (var notification in from.NotifyContacts)
            {
                var n = new ToDoNotification()
                {
                    ContactId = notification.Id,
                    ToDoId = notification.ToDoId
                };

                to.ToDoNotifications.Add(n);
            }

            return to;
        }

        /// <summary>
        /// A task link gives "NumberAndName / [Phase / ] Stage / Task", with the phase part only
        /// when the project enables phases. A project link gives NumberAndName, or empty when that
        /// is null; any other link gives empty. A task link needs Task.Project and Task.Stage
        /// loaded, plus Stage.Phase when phases are on, or it throws.
        /// </summary>
        private static String GetParentDescription(ToDoLink link)
        {
            if (link.TaskId.HasValue)
            {
                var phaseName = String.Empty;
                if (link.Task.Project.EnablePhases)
                {
                    phaseName = link.Task.Stage.Phase.Name + " / ";
                }
                return link.Task.Project.NumberAndName + " / " + phaseName + link.Task.Stage.Name + " / " + link.Task.Name;
            }
            else if (link.ProjectId.HasValue)
            {
                return link.Project.NumberAndName ?? "";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Example: ProjectNumber "P1", ProjectName "Site", no phase, StageName "Build" and
        /// TaskName "Wall" give "P1 - Site / Build / Wall"; a non-empty phase adds "Phase / "
        /// before the stage. Null parts concatenate as empty text.
        /// </summary>
        private static String GetParentDescriptionFromDTO(ToDoDTO toDoDTO)
        {
            var t = String.Empty;
            if (!String.IsNullOrEmpty(toDoDTO.PhaseName))
            {
                t = toDoDTO.PhaseName + " / ";
            }

            return toDoDTO.ProjectNumber + " - " + toDoDTO.ProjectName + " / " + t + toDoDTO.StageName + " / " + toDoDTO.TaskName;
        }

        /// <summary>
        /// Counts how many of the eight target ids are positive; a null id fails the &gt; 0 test,
        /// so null and 0 both count as absent.
        /// </summary>
        private static Int32 GetLinkReferenceCount(ToDoLinkJson link)
        {
            Int32 referenceCount = 0;

            if (link.ContactId > 0) referenceCount++;
            if (link.InvoiceId > 0) referenceCount++;
            if (link.NoteId > 0) referenceCount++;
            if (link.ProjectId > 0) referenceCount++;
            if (link.StaffId > 0) referenceCount++;
            if (link.StageId > 0) referenceCount++;
            if (link.TaskId > 0) referenceCount++;
            if (link.TransactionId > 0) referenceCount++;

            return referenceCount;
        }
    }

    /// <summary>
    /// Link in wire form. ConvertFromJson keeps a posted link only when at most one of the target
    /// ids is positive.
    /// </summary>
    public class ToDoLinkJson
    {
        public Int64 Id { get; set; }
        public Int64 ToDoId { get; set; }
        public Int64? ProjectId { get; set; }
        public Int64? StageId { get; set; }
        public Int64? TaskId { get; set; }
        public Int64? NoteId { get; set; }
        public Int64? ContactId { get; set; }
        public Int64? ContactTypeId { get; set; }
        public String ContactName { get; set; }
        public String ContactImageUrl { get; set; }
        public Int64? StaffId { get; set; }
        public Int64? StaffName { get; set; }
        public String StaffImageUrl { get; set; }
        public Int64? InvoiceId { get; set; }
        public Int64? TransactionId { get; set; }
        public Boolean IsPrimary { get; set; }

        /// <summary>
        /// Copies the ids and IsPrimary only; the name, type and image fields stay unset.
        /// </summary>
        public static ToDoLinkJson ConvertToJson(ToDoLink model)
        {
            return new ToDoLinkJson
            {
                Id = model.Id,
                ToDoId = model.ToDoId,
                ProjectId = model.ProjectId,
                StageId = model.StageId,
                TaskId = model.TaskId,
                NoteId = model.NoteId,
                ContactId = model.ContactId,
                StaffId = model.StaffId,
                InvoiceId = model.InvoiceId,
                TransactionId = model.TransactionId,
                IsPrimary = model.IsPrimary
            };
        }
    }

    /// <summary>
    /// Id carries the notified contact's id, not a notification row id; neither converter sets
    /// ContactId, so it stays 0.
    /// </summary>
    public class ToDoNotificationJson
    {
        public ToDoNotificationJson()
        {

        }

        public Int64 Id { get; set; }
        public Int64 ContactId { get; set; }
        public String Name { get; set; }
        public Int64 ToDoId { get; set; }

        /// <summary>
        /// Name is null when Contact isn't loaded.
        /// </summary>
        public static ToDoNotificationJson ConvertToJson(ToDoNotification notification)
        {
            return new ToDoNotificationJson
            {
                ToDoId = notification.ToDoId,
                Id = notification.ContactId,
                Name = notification.Contact == null ? null : notification.Contact.Name
            };
        }

        public static ToDoNotificationJson ConvertDTOToJson(ToDoNotificationDTO notification)
        {
            return new ToDoNotificationJson
            {
                ToDoId = notification.ToDoId,
                Id = notification.ContactId,
                Name = notification.Name
            };
        }
    }

    public class ToDoReplyJson
    {
        public Int64 Id { get; set; }
        public Int64 ToDoId { get; set; }
        public String Text { get; set; }
        public DateTime Date { get; set; }
        public String DateFormatted { get; set; }
        public Int64 ContactId { get; set; }
        public String ContactName { get; set; }
        public String ContactEmail { get; set; }
        public String ImageUrl { get; set; }
        public Boolean CanDelete { get; set; }

        /// <summary>
        /// A missing Contact gives empty strings rather than nulls for the name and email;
        /// DateFormatted, ImageUrl and CanDelete stay unset.
        /// </summary>
        public static ToDoReplyJson ConvertToJson(ToDoReply reply)
        {
            return new ToDoReplyJson
            {
                Id = reply.Id,
                ToDoId = reply.ToDoId,
                Date = reply.CreatedDate,
                ContactEmail = reply.Contact != null ? reply.Contact.Email : "",
                ContactId = reply.ContactId,
                ContactName = reply.Contact != null ? reply.Contact.Name : "",
                Text = reply.Text
            };
        }

        /// <summary>
        /// Only the ids, text and contact id go back; the date is not taken from the JSON.
        /// </summary>
        public static ToDoReply ConvertFromJson(ToDoReplyJson replyJson)
        {
            return new ToDoReply
            {
                Id = replyJson.Id,
                ToDoId = replyJson.ToDoId,
                Text = replyJson.Text,
                ContactId = replyJson.ContactId
            };
        }
    }
}
