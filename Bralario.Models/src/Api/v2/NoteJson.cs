/*
 * Converts notes and feed items into the JSON shapes of the v2 API, and converts notes back.
 * NoteJson.CopyToJson maps a Note or a FeedItem and fills its child lists by handing each link,
 * comment, document and like to that child type's own CopyToJson. NoteLinkJson adds display text
 * and a navigation path, chosen by which id the link points at. CopyFromJson copies scalar fields
 * and links only, so comments, documents and likes are not carried back. ResourcingNoteJson is a
 * reduced form with text, author and resourced staff or rate links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using L10n = Bralario.L10n;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Mirror class for Note model.
    /// </summary>
    public class NoteJson
    {
        /// <summary>
        /// The child lists start empty so the copy methods can call Add without null checks, and a
        /// note with no children carries empty lists rather than null.
        /// </summary>
        public NoteJson()
        {
            Links = new List<NoteLinkJson>();
            Comments = new List<NoteCommentJson>();
            Documents = new List<NoteDocumentJson>();
            Likes = new List<NoteLikeJson>();
            NoteContacts = new List<ContactSelectionJson>();
        }

        public Int64 Id { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// CopyToJson(Note) converts the creation time to UTC here, while CopyToJson(FeedItem)
        /// converts it to local time.
        /// </summary>
        public DateTime Date { get; set; }
        public string DateFormatted { get; set; }
        public Int64 ContactId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string ImageUrl { get; set; }
        public string Tags { get; set; }
        public bool IsNotifyingCurrentUserOfChanges { get; set; }
        public List<NoteLinkJson> Links { get; set; }
        public List<NoteCommentJson> Comments { get; set; }
        public List<NoteDocumentJson> Documents { get; set; }
        public List<NoteLikeJson> Likes { get; set; }
        public List<ContactSelectionJson> NoteContacts { get; set; }
        public bool IsLiked { get; set; }
        /// <summary>
        /// Filled with the number of likes on the source, which matches the count of the Likes list
        /// built alongside it.
        /// </summary>
        public Int32 LikeCount { get; set; }
        public bool HasDocument { get; set; }
        public bool IsRead { get; set; }
        public string TimeFrame { get; set; }
        public bool IsPublic { get; set; }
        /// <summary>
        /// Both CopyToJson overloads set this to false.
        /// </summary>
        public bool LatestComment { get; set; }
        public bool CanRemove { get; set; }
        public bool IsFollowed { get; set; }
        public bool Unread { get; set; }
        public int UnreadReplyCount { get; set; }
        public int AttachmentCount { get; set; }
        public bool OpportunityData { get; set; }
        /// <summary>
        /// CopyToJson(FeedItem) sets this to the fixed value 4; for notes it is copied from the
        /// model.
        /// </summary>
        public int NoteTypeId { get; set; }
        public DateTime? ActivityDate { get; set; }
        /// <summary>
        /// Integer form of ActivityDate produced by DateToInt. CopyFromJson rebuilds the date from
        /// this value and ignores ActivityDate, so a client must send this field to set the
        /// activity date.
        /// </summary>
        public int? ActivityDateAsInt { get; set; }
        public string EmailFromAddress { get; set; }
        public string EmailToAddresses { get; set; }
        public string EmailCCAddresses { get; set; }
        public string EmailBCCAddresses { get; set; }
        public Int64 EmailDocumentVersionId { get; set; }
        public bool HasEML { get; set; }
        public string EMLDownloadLink { get; set; }

        /// <summary>
        /// Get Json from Note
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public static NoteJson CopyToJson(Note from)
        {
            // Author fields fall back to empty strings when Contact is not loaded. HasDocument and
            // AttachmentCount both come from NoteDocuments: three documents give true and 3, and a
            // null collection gives false and 0.
            var note = new NoteJson
            {
                Id = from.Id,
                IsActive = from.IsActive,
                Subject = from.Subject,
                Text = from.Text,
                Date = from.CreatedDate.ToUniversalTime(),
                DateFormatted = from.CreatedDate.ToString(),
                Email = from.Contact != null ? from.Contact.Email : "",
                ContactId = from.ContactId,
                Name = from.Contact != null ? from.Contact.Name : "",
                IsNotifyingCurrentUserOfChanges = from.IsNotifyingCurrentUserOfChanges,
                LikeCount = from.NoteLikes != null ? from.NoteLikes.Count() : 0,
                IsLiked = from.IsLiked,
                HasDocument = from.NoteDocuments != null ? from.NoteDocuments.Count > 0 : false,
                Tags = from.Tags,
                IsPublic = from.IsPublic,
                LatestComment = false,
                AttachmentCount = from.NoteDocuments == null ? 0 : from.NoteDocuments.Count,
                OpportunityData = from.OpportunityData,
                NoteTypeId = from.NoteTypeId,
                ActivityDate = from.ActivityDate,
                ActivityDateAsInt = from.ActivityDate.DateToInt(),
                EmailFromAddress = from.EmailFromAddress,
                EmailToAddresses = from.EmailToAddresses,
                EmailCCAddresses = from.EmailCCAddresses,
                EmailBCCAddresses = from.EmailBCCAddresses,
                EmailDocumentVersionId = from.EmailDocumentVersionId
            };

            // Each link is copied with its display fields. Linked contacts that pass the filter
            // below are also collected into NoteContacts.
            if (from.NoteLinks != null)
            {
                from.NoteLinks.ToList().ForEach(link =>
                {
                    note.Links.Add(NoteLinkJson.CopyToJson(link));

                    // A link qualifies only when ContactId is above zero, its Contact is loaded,
                    // and the contact type is neither Company nor Individual. A link with a null
                    // ContactId reads as 0 and is skipped.
                    if (link.ContactId.GetValueOrDefault(0) > 0 && link.Contact != null && link.Contact.ContactTypeId != Contact.Company && link.Contact.ContactTypeId != Contact.Individual)
                    {
                        note.NoteContacts.Add(new ContactSelectionJson { Id = link.Contact.Id, Name = link.Contact.Name, Email = link.Contact.Email, ContactTypeId = link.Contact.ContactTypeId });
                    }
                });
            }

            // Comments are listed oldest first by creation date.
            if (from.NoteComments != null)
            {
                from.NoteComments.OrderBy(m => m.CreatedDate).ToList().ForEach(c =>
                {
                    note.Comments.Add(NoteCommentJson.CopyToJson(c));
                });
            }

            // Documents are listed newest first, the opposite order to comments.
            if (from.NoteDocuments != null)
            {
                from.NoteDocuments.OrderByDescending(m => m.CreatedDate).ToList().ForEach(c =>
                {
                    note.Documents.Add(NoteDocumentJson.CopyToJson(c));
                });
            }

            // Likes keep the source collection's order.
            if (from.NoteLikes != null)
            {
                from.NoteLikes.ToList().ForEach(l =>
                {
                    note.Likes.Add(NoteLikeJson.CopyToJson(l));
                });
            }

            return note;
        }

        /// <summary>
        /// Maps a feed item into the note shape. Subject, Tags and the email fields stay at their
        /// defaults, and IsPublic is true only when Type is exactly "Announcement", compared
        /// case-sensitively.
        /// </summary>
        public static NoteJson CopyToJson(FeedItem from)
        {
            var note = new NoteJson
            {
                Id = from.Id,
                IsActive = from.IsActive,
                Text = from.Message,
                Date = from.CreatedDate.ToLocalTime(),
                DateFormatted = from.CreatedDate.ToLocalTime().ToString(),
                Email = from.Contact != null ? from.Contact.Email : "",
                ContactId = from.ContactId,
                Name = from.Contact != null ? from.Contact.Name : "",
                LikeCount = from.FeedItemLikes != null ? from.FeedItemLikes.Count() : 0,
                IsLiked = from.IsLiked,
                HasDocument = from.Documents != null ? from.Documents.Count > 0 : false,
                IsPublic = from.Type == "Announcement",
                LatestComment = false,
                AttachmentCount = from.Documents == null ? 0 : from.Documents.Count,
                NoteTypeId = 4
            };

            // Replaces the constructor's list with a single primary link whose PortalId is the
            // feed item's ProjectId. No other link fields are set, and FormatDisplayFields is not
            // run, so its display fields stay null.
            note.Links = new List<NoteLinkJson>();
            note.Links.Add(new NoteLinkJson
            {
                IsPrimary = true,
                PortalId = from.ProjectId
            });

            // Replies are mapped through NoteCommentJson and listed oldest first, as note comments
            // are.
            if (from.Replies != null)
            {
                from.Replies.OrderBy(m => m.CreatedDate).ToList().ForEach(c =>
                {
                    note.Comments.Add(NoteCommentJson.CopyToJson(c));
                });
            }

            if (from.Documents != null)
            {
                // Documents are listed newest first, matching the Note overload.
                from.Documents.OrderByDescending(m => m.CreatedDate).ToList().ForEach(c =>
                {
                    note.Documents.Add(NoteDocumentJson.CopyToJson(c));
                });
            }

            if (from.FeedItemLikes != null)
            {
                // Each like goes through the FeedItemLike overload, which turns null ids into 0.
                from.FeedItemLikes.ToList().ForEach(l =>
                {
                    note.Likes.Add(NoteLikeJson.CopyToJson(l));
                });
            }

            return note;
        }

        /// <summary>
        /// Get Note from Json
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public static Note CopyFromJson(NoteJson from)
        {
            // Builds a Note from the client's data. Id is copied, but ContactId, creation time,
            // comments, documents and likes are not. A null ActivityDateAsInt gives a null
            // ActivityDate; otherwise IntToDate converts it.
            var note = new Note
            {
                Id = from.Id,
                Subject = from.Subject,
                Text = from.Text,
                IsActive = from.IsActive,
                IsNotifyingCurrentUserOfChanges = from.IsNotifyingCurrentUserOfChanges,
                Tags = from.Tags,
                IsPublic = from.IsPublic,
                IsLiked = from.IsLiked,
                NoteTypeId = from.NoteTypeId,
                ActivityDate = from.ActivityDateAsInt == null ? (DateTime?)null : ((int)from.ActivityDateAsInt).IntToDate(),
                OpportunityData = from.OpportunityData,
                EmailFromAddress = from.EmailFromAddress,
                EmailToAddresses = from.EmailToAddresses,
                EmailCCAddresses = from.EmailCCAddresses,
                EmailBCCAddresses = from.EmailBCCAddresses,
                EmailDocumentVersionId = from.EmailDocumentVersionId,
            };

            // Needs from.Links to be non-null and the new Note's NoteLinks to be non-null, since
            // Add is called on it directly. Follow and the display fields are dropped; only ids
            // and IsPrimary are carried over.
            from.Links.ForEach(l =>
            {
                note.NoteLinks.Add(new NoteLink
                {
                    Id = l.Id,
                    StaffId = l.StaffId,
                    ContactId = l.ContactId,
                    ProjectId = l.ProjectId,
                    StageId = l.StageId,
                    TaskId = l.TaskId,
                    InvoiceId = l.InvoiceId,
                    IsPrimary = l.IsPrimary,
                    PortalId = l.PortalId,
                    ChatId = l.ChatId,
                    ShareSetId = l.ShareSetId,
                    ResourcedStaffId = l.ResourcedStaffId,
                    ResourcedRateId = l.ResourcedRateId,
                    PurchaseOrderId = l.PurchaseOrderId
                });
            });

            return note;
        }
    }

    /// <summary>
    /// Mirror class for NoteLink model.
    /// </summary>
    public class NoteLinkJson
    {
        public Int64 Id { get; set; }
        public bool IsPrimary { get; set; }
        public bool Follow { get; set; }
        public Int64? ProjectId { get; set; }
        public Int64? StageId { get; set; }
        public Int64? TaskId { get; set; }
        public Int64? ContactId { get; set; }
        public Int64? ContactTypeId { get; set; }
        public string ContactName { get; set; }
        public string ImageUrl { get; set; }
        public Int64? InvoiceId { get; set; }
        public Int64? StaffId { get; set; }
        public Int64? PortalId { get; set; }
        public Int64? ChatId { get; set; }
        public Int64? ShareSetId { get; set; }
        public Int64? PurchaseOrderId { get; set; }
        public Int64? ResourcedStaffId { get; set; }
        public Int64? ResourcedRateId { get; set; }
        /// <summary>
        /// LinkType and the three fields below are filled by FormatDisplayFields and stay null when
        /// none of its branches match.
        /// </summary>
        public string LinkType { get; set; }
        public string LinkedToHeading { get; set; }
        public string LinkedToSubHeading { get; set; }
        public string NavigationLink { get; set; }


        /// <summary>
        /// Get Json from model
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static NoteLinkJson CopyToJson(NoteLink link)
        {
            // Copies the raw ids and the Follow flag; no navigation objects are read at this step.
            var json = new NoteLinkJson
            {
                Id = link.Id,
                IsPrimary = link.IsPrimary,
                Follow = link.Follow,
                ProjectId = link.ProjectId,
                StageId = link.StageId,
                TaskId = link.TaskId,
                ContactId = link.ContactId,
                InvoiceId = link.InvoiceId,
                StaffId = link.StaffId,
                PortalId = link.PortalId,
                ChatId = link.ChatId,
                ShareSetId = link.ShareSetId,
                PurchaseOrderId = link.PurchaseOrderId,
                ResourcedStaffId = link.ResourcedStaffId,
                ResourcedRateId = link.ResourcedRateId
            };

            // Fills the display fields from the model's loaded navigation objects.
            FormatDisplayFields(link, json);

            return json;
        }

        /// <summary>
        /// Checks in a fixed order: project, stage, task, invoice, contact, staff. The first match
        /// wins, so a link holding both ProjectId and TaskId is shown as a project. Each branch
        /// needs a non-zero id and its object loaded, or it falls through to the next. The doubled
        /// braces yield the literal text "{slug}", so ProjectId 42 gives
        /// "/Project/{slug}/42/Details".
        /// </summary>
        private static void FormatDisplayFields(NoteLink noteLink, NoteLinkJson linkJson)
        {
            if (noteLink.ProjectId.GetValueOrDefault(0) != 0 && noteLink.Project != null)
            {
                linkJson.LinkType = L10n.Strings.Project;
                linkJson.LinkedToHeading = noteLink.Project.Number;
                linkJson.LinkedToSubHeading = noteLink.Project.Name;
                linkJson.NavigationLink = $"/Project/{{slug}}/{noteLink.ProjectId.Value}/Details";
            }
            else if (noteLink.StageId.GetValueOrDefault(0) != 0 && noteLink.Stage != null)
            {
                linkJson.LinkType = L10n.Strings.Stage;
                linkJson.LinkedToHeading = noteLink.Stage.Name;
                // Reads Stage.Project, so the stage's project must be loaded along with the stage.
                linkJson.LinkedToSubHeading = noteLink.Stage.Project.Number;
                linkJson.NavigationLink = $"/Project/{{slug}}/{noteLink.Stage.Project.Id}/WorkBreakdown/Entry#/workbreakdowndefault";
            }
            else if (noteLink.TaskId.GetValueOrDefault(0) != 0 && noteLink.Task != null)
            {
                linkJson.LinkType = L10n.Strings.Task;
                linkJson.LinkedToHeading = noteLink.Task.Name;
                // Reads Task.Project, so the task's project must be loaded along with the task.
                linkJson.LinkedToSubHeading = noteLink.Task.Project.Number;
                linkJson.NavigationLink = $"/Project/{{slug}}/{noteLink.Task.Project.Id}/WorkBreakdown/Entry#/workbreakdowndefault";
            }
            else if (noteLink.InvoiceId.GetValueOrDefault(0) != 0 && noteLink.Invoice != null)
            {
                linkJson.LinkType = L10n.Strings.Invoice;
                linkJson.LinkedToHeading = noteLink.Invoice.InvoiceNumber;
                // The sub-heading shows the status, then the owing amount with tax in the current
                // culture's currency format, then the due date as day/month/year.
                linkJson.LinkedToSubHeading = $"{noteLink.Invoice.StatusDisplay} {noteLink.Invoice.OwingIncTax.ToString("C")} - Due: {noteLink.Invoice.DueDate.ToString("dd/MM/yyyy")}";
                // The path uses the invoice's project id and the invoice id, so Invoice.Project
                // must be loaded.
                linkJson.NavigationLink = $"/Project/{{slug}}/{noteLink.Invoice.Project.Id}/Invoices/Invoice/{noteLink.InvoiceId.Value}";
            }
            else if (noteLink.ContactId.GetValueOrDefault(0) != 0 && noteLink.Contact != null)
            {
                // Default contact display. The checks below can replace the label, path and
                // sub-heading according to ContactTypeId.
                linkJson.LinkType = L10n.Strings.Contact;
                linkJson.LinkedToHeading = noteLink.Contact.Name;
                linkJson.NavigationLink = $"/Contact/{{slug}}/{noteLink.ContactId.Value}";

                if (noteLink.Contact.ContactTypeId == 10)
                {
                    // For ContactTypeId 10, the label becomes Employee, the path uses the Staff
                    // route with the same contact id, and the sub-heading shows the security
                    // level.
                    linkJson.LinkType = L10n.Strings.Employee;
                    linkJson.NavigationLink = $"/Staff/{{slug}}/{noteLink.ContactId.Value}";
                    linkJson.LinkedToSubHeading = noteLink.Contact.SecurityLevelDisplay;
                }
                else if (noteLink.Contact.ContactTypeId == 31 && noteLink.Contact.ParentContact != null)
                {
                    // For ContactTypeId 31, the sub-heading shows the parent contact's name only
                    // when a parent is loaded; otherwise it stays null.
                    linkJson.LinkedToSubHeading = noteLink.Contact.ParentContact.Name;
                }
            }
            else if (noteLink.StaffId.GetValueOrDefault(0) != 0 && noteLink.Note.Contact != null)
            {
                // This branch tests noteLink.Note.Contact, not a staff object, so the link's Note
                // must be loaded. The heading comes from StaffName.
                linkJson.LinkType = L10n.Strings.User;
                linkJson.LinkedToHeading = noteLink.StaffName;
                linkJson.NavigationLink = $"/Staff/{{slug}}/{noteLink.StaffId.Value}";
            }
        }
    }

    /// <summary>
    /// Mirror class for NoteLike model.
    /// </summary>
    public class NoteLikeJson
    {
        public Int64 Id { get; set; }
        public Int64? NoteId { get; set; }
        public Int64? NoteCommentId { get; set; }
        public Int64 ContactId { get; set; }
        public string ContactName { get; set; }
        public string ImageUrl { get; set; }
        public string ContactEmail { get; set; }
        public string ParentContactName { get; set; }

        /// <summary>
        /// Get Json from model
        /// </summary>
        /// <param name="like"></param>
        /// <returns></returns>
        public static NoteLikeJson CopyToJson(NoteLike like)
        {
            // A null ContactId becomes 0, and a missing Contact gives empty name and email. NoteId
            // and NoteCommentId keep their nullable values.
            var json = new NoteLikeJson
            {
                Id = like.Id,
                NoteId = like.NoteId,
                ContactId = like.ContactId.GetValueOrDefault(0),
                ContactName = like.Contact != null ? like.Contact.Name : "",
                ContactEmail = like.Contact != null ? like.Contact.Email : "",
                NoteCommentId = like.NoteCommentId
            };
            // ParentContactName is set only when both the contact and its parent are loaded;
            // otherwise it stays null.
            if (like.Contact != null && like.Contact.ParentContact != null)
            {
                json.ParentContactName = like.Contact.ParentContact.Name;
            }
            return json;
        }

        /// <summary>
        /// The feed item id maps to NoteId and the reply id maps to NoteCommentId. Null ids become
        /// 0 rather than null, so a like on the feed item itself has NoteCommentId 0, whereas a
        /// NoteLike keeps null.
        /// </summary>
        public static NoteLikeJson CopyToJson(FeedItemLike like)
        {
            var json = new NoteLikeJson
            {
                Id = like.Id,
                NoteId = like.FeedItemId.GetValueOrDefault(0),
                ContactId = like.ContactId,
                ContactName = like.Contact != null ? like.Contact.Name : "",
                ContactEmail = like.Contact != null ? like.Contact.Email : "",
                NoteCommentId = like.FeedItemReplyId.GetValueOrDefault(0)
            };
            // Same parent-name rule as the NoteLike overload.
            if (like.Contact != null && like.Contact.ParentContact != null)
            {
                json.ParentContactName = like.Contact.ParentContact.Name;
            }
            return json;
        }
    }

    /// <summary>
    /// Wraps an existing paged list of notes together with the NoteCriteria that produced it,
    /// passing the total, current page, page size and items to the PagingList base.
    /// </summary>
    public class NotesJson : PagingList<NoteJson>
    {
        /// <summary>
        /// Constructs a paged json list using an existing paged list.
        /// </summary>
        /// <param name="pagedList"></param>
        public NotesJson(IPagingList<NoteJson> pagedList, NoteCriteria criteria) : 
            base(pagedList.TotalItems, pagedList.CurrentPage, pagedList.PageSize, pagedList.Items, criteria)
        {
        }
    }

    /// <summary>
    /// A reduced note shape that carries only text, author, creation time and resourced staff or
    /// rate links.
    /// </summary>
    public class ResourcingNoteJson
    {
        /// <summary>
        /// Links starts empty so CopyToJson can Add without a null check.
        /// </summary>
        public ResourcingNoteJson()
        {
            Links = new List<ResourcingNoteLinkJson>();
        }

        public long Id { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
        public string DateFormatted { get; set; }
        public long ContactId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<ResourcingNoteLinkJson> Links { get; set; }

        /// <summary>
        /// Get Json from Note
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public static ResourcingNoteJson CopyToJson(Note from)
        {
            // The creation time is copied as stored, without the UTC conversion NoteJson applies.
            // Author fields fall back to empty strings when Contact is not loaded.
            var note = new ResourcingNoteJson
            {
                Id = from.Id,
                Text = from.Text,
                Date = from.CreatedDate,
                DateFormatted = from.CreatedDate.ToString(),
                Email = from.Contact != null ? from.Contact.Email : "",
                ContactId = from.ContactId,
                Name = from.Contact != null ? from.Contact.Name : "",
            };

            // Each link is reduced to its id and its resourced staff and rate ids.
            if (from.NoteLinks != null)
            {
                from.NoteLinks.ToList().ForEach(link =>
                {
                    note.Links.Add(ResourcingNoteLinkJson.CopyToJson(link));
                });
            }

            return note;
        }

        /// <summary>
        /// Get Note from Json
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public static Note CopyFromJson(ResourcingNoteJson from)
        {
            // IsActive is always set to true, whatever the client sent, and every field not listed
            // keeps its default.
            var note = new Note
            {
                Id = from.Id,
                Text = from.Text,
                IsActive = true
            };

            // Needs from.Links to be non-null. Each link carries only its id and resourced ids, so
            // every other link target is left unset.
            from.Links.ForEach(l =>
            {
                note.NoteLinks.Add(new NoteLink
                {
                    Id = l.Id,
                    ResourcedStaffId = l.ResourcedStaffId,
                    ResourcedRateId = l.ResourcedRateId
                });
            });

            return note;
        }
    }

    /// <summary>
    /// Link form used by ResourcingNoteJson, limited to the resourced staff and rate ids.
    /// </summary>
    public class ResourcingNoteLinkJson
    {
        public long Id { get; set; }
        public long? ResourcedStaffId { get; set; }
        public long? ResourcedRateId { get; set; }

        /// <summary>
        /// Get Json from model
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static ResourcingNoteLinkJson CopyToJson(NoteLink link)
        {
            // Copies the three ids directly; no navigation objects are read.
            return new ResourcingNoteLinkJson
            {
                Id = link.Id,
                ResourcedStaffId = link.ResourcedStaffId,
                ResourcedRateId = link.ResourcedRateId
            };
        }
    }
}
