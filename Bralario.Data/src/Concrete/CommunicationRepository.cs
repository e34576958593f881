/*
 * Reads and writes communications through the shared database context, scoping every query by
 * organisation and project. GetAll starts from one base query and narrows it filter by filter from
 * the criteria. For tags it loads the interim results and continues in memory, and at the end it
 * orders and pages the result. The single-item and list readers eagerly include related contacts,
 * category, organisation and project. Add and Update validate referenced keys first, and none of
 * the writers calls SaveChanges here, so their changes take effect only once the context is saved.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CommunicationRepository : ICommunicationRepository
    {
        readonly IPracticeDbContext _context;
        public string[] StatusList = new string[] {"All", "Draft", "Read", "Sent", "Pending Response", "Overdue Response Required", "Responded", "Complete","Cancelled"};

        public CommunicationRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Each filter only adds a Where, so nothing runs against the database until the tag step
        /// or the final ToList. The full ordered result is loaded before ToPagingList receives it.
        /// </summary>
        public IPagingList<Communication> GetAll(long organisationId, long projectId, CommunicationsCriteria criteria)
        {

            IQueryable<Communication> response = null;

            // A category id narrows the starting set to that category; without one, the starting
            // set is every communication of the project.
            if (criteria.CommunicationCategoryId != null)
            {
                response = _context.Communications.Where(a =>
                    a.OrganisationId == organisationId
                    && a.ProjectId == projectId
                    && a.CommunicationCategoryId == criteria.CommunicationCategoryId
                );
            }
            else
            {
                response = _context.Communications.Where(a =>
                    a.OrganisationId == organisationId
                    && a.ProjectId == projectId
                );
            }

            // A null or empty ActiveId means no status filter; otherwise Status must equal the
            // text exactly, for example "Draft".
            if ((criteria.ActiveId != null)&(criteria.ActiveId!=""))
            {
                response = response.Where(a => a.Status == criteria.ActiveId);
            }

            if ((criteria.CommunicationDirectionId != null) & (criteria.CommunicationDirectionId != ""))
            {
                // The direction arrives as text such as "true" or "false". Convert.ToBoolean turns
                // it into the inbound flag, and other text throws FormatException.
                bool isInbound = Convert.ToBoolean(criteria.CommunicationDirectionId);
                response = response.Where(a => a.IsInbound == isInbound);
            }

            // A "to:" or "from:" marker switches to contact search by name or email; any other
            // text is matched across number, subject, body and recipient names.
            if (criteria.Search != null)
            {
                if (criteria.Search.ToLower().Contains("from:") || criteria.Search.ToLower().Contains("to:"))
                {
                    // "to:" takes precedence when both markers appear. For example, "To:Ann,Bob"
                    // lowers to "to:ann,bob", is stripped to "ann,bob" and splits into "ann" and
                    // "bob". Each item adds its own Where, so a communication must match both.
                    if (criteria.Search.ToLower().Contains("to:"))
                    {
                        //search in recipient

                        criteria.Search.ToLower().Replace("to:", "").Split(',').ToList().ForEach(item =>
                            response = response.Where(a => a.Recipients.Any(b => b.Contact.Name.ToLower().Contains(item) || b.Contact.Email.ToLower().Contains(item))));


                    }
                    else
                    {
                        //search in from
                        criteria.Search.ToLower().Replace("from:", "").Split(',').ToList().ForEach(item =>
                        response = response.Where(a => a.FromContact.Name.ToLower().Contains(item) || a.FromContact.Email.ToLower().Contains(item)));

                    }

                }
                else
                {
                    // Number is compared as given, while subject, text and recipient names are
                    // compared after lowering both sides.
                    response = response
                           .Where(a => a.Number.Contains(criteria.Search)
                           || a.Subject.ToLower().Contains(criteria.Search.ToLower())
                           || a.Text.ToLower().Contains(criteria.Search.ToLower())
                           || a.Recipients.Any(b => (b.Contact.Name.ToLower().Contains(criteria.Search.ToLower()))));
                }
            }
            // Each comma-separated item adds its own condition on the sender contact's lowered
            // name or email, so all items must match. The items themselves are used as given.
            if ((criteria.CommunicationResponder != null) & (criteria.CommunicationResponder != ""))
            {
                criteria.CommunicationResponder.Split(',').ToList().ForEach(item =>
                    response = response.Where(a => a.FromContact.Name.ToLower().Contains(item) || a.FromContact.Email.ToLower().Contains(item)));


            }
            // Each comma-separated item must be found in the lowered name or email of some
            // recipient; several items must all be satisfied.
            if ((criteria.CommunicationSender != null) & (criteria.CommunicationSender != ""))
            {
                criteria.CommunicationSender.Split(',').ToList().ForEach(item =>
                    response = response.Where(a => a.Recipients.Any(b => b.Contact.Name.ToLower().Contains(item) || b.Contact.Email.ToLower().Contains(item))));


            }

            if ((criteria.isOverdue != null) && (criteria.isOverdue != ""))
            {
                // "true" keeps communications whose ResponseRequiredByDate is before today's date,
                // and "false" keeps those for which that comparison is false.
                bool val = Convert.ToBoolean(criteria.isOverdue);
                response = response.Where(a => (a.ResponseRequiredByDate < DateTime.Today) == val);

            }

            // The query so far is loaded, and its ids are used to find communication tags whose
            // trimmed, lowered text contains any requested tag. Only loaded communications owning
            // such a tag are kept. From here response is an in-memory sequence, so ordering and
            // paging run in memory.
            if (!string.IsNullOrEmpty(criteria.Tags))
            {
                string[] tagCol = criteria.Tags.Split(',');
                List<Communication> res = response.ToList();
                Int64[] communicationIds = res.Select(a => a.Id).ToArray();

               // ParentTypeId 3 marks tags that belong to communications.
               var tags= _context.Tags.Where(a => a.ParentTypeId == 3
                            && communicationIds.Contains(a.ParentId) && (tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))));
                // The id list becomes the parents of the matching tags. A communication with
                // several matching tags still appears once, because the filter below runs over
                // res.
                communicationIds = tags.Select(a => a.ParentId).ToArray();

                var taggedCommunications = res.Where(a => communicationIds.Contains(a.Id));

                response = taggedCommunications.AsQueryable();

            }
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {

                response = response.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                // With no requested field, results are ordered by Number descending.
                response = response.OrderByField("Number", false);

            }


            return response.ToList().ToPagingList(criteria);

        }

        /// <summary>
        /// The string Includes load the named related rows in the same query as the communications.
        /// </summary>
        public IList<Communication> GetAllForStage(long organisationId, long projectId, long stageId)
        {
            return _context.Communications
                .Where(q => q.OrganisationId == organisationId && q.ProjectId == projectId && q.StageId == stageId)
                .Include("FromContact")
                .Include("CommunicationCategory")
                .Include("Organisation")
                .Include("Project")
                .ToList();
        }

        public IList<Communication> GetAllForProjectContact(long organisationId, long projectId, long contactId)
        {
            // A communication matches when the contact is its sender or one of its recipients.
            return _context.Communications
                .Where(q => q.OrganisationId == organisationId && q.ProjectId == projectId && (q.Recipients.Any(c => c.ContactId == contactId) || q.FromContactId == contactId))
                .Include("FromContact")
                .Include("Recipients")
                .Include("CommunicationCategory")
                .Include("Organisation")
                .Include("Project")
                .ToList();
        }

        /// <summary>
        /// Returns null when no communication with this id belongs to the given organisation and
        /// project. "Recipients.Contact" also loads each recipient's contact.
        /// </summary>
        public Communication GetById(long organisationId, long projectId, long id)
        {
            return _context.Communications
                .Where(d => d.OrganisationId == organisationId && d.ProjectId == projectId && d.Id == id)
                .Include("FromContact")
                .Include("CommunicationCategory")
                .Include("Organisation")
                .Include("Project")
                .Include(a => a.ChildCommunications)
                .Include(a => a.Recipients)
                .Include("Recipients.Contact")
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns only direct children, those whose ParentCommunicationId equals the given id,
        /// without related data.
        /// </summary>
        public IList<Communication> GetChildCommunications(long organisationId, long projectId, long parentCommunicationId)
        {
            return _context.Communications
                .Where(a => a.OrganisationId == organisationId && a.ProjectId == projectId && a.ParentCommunicationId == parentCommunicationId)
                .ToList();
        }

        public Communication Add(Communication entity)
        {
            // Validation runs first, so an invalid communication throws before it is added to the
            // context.
            ValidateEntity(entity);
            return _context.Communications.Add(entity);
        }

        public Communication Update(Communication entity)
        {
            var itemForUpdate = _context.Communications.AsNoTracking().Where(a => a.Id == entity.Id).SingleOrDefault();

            ValidateEntity(entity);
            // Attaching and marking the entity Modified makes every scalar property be written
            // when the context is saved.
            _context.Communications.Attach(entity);
            _context.Entry(entity).State = EntityState.Modified;
            return entity;
        }

        /// <summary>
        /// Checks run in a fixed order: organisation exists, then project within that organisation,
        /// then stage only when StageId is positive, then a nonzero FromContactId. The first
        /// failure throws ArgumentOutOfRangeException naming the field.
        /// </summary>
        void ValidateEntity(Communication entity)
        {
            if (!_context.Organisations.Any(a => a.Id == entity.OrganisationId))
            {
                throw new ArgumentOutOfRangeException("Communication.OrganisationId");
            }

            if (!_context.Projects.Any(a => a.OrganisationId == entity.OrganisationId && a.Id == entity.ProjectId))
            {
                throw new ArgumentOutOfRangeException("Communication.ProjectId");
            }

            if (entity.StageId > 0)
            {
                if (!_context.Stages.Any(a => a.Id == entity.StageId))
                {
                    throw new ArgumentOutOfRangeException("Communication.StageId");
                }
            }

            if (entity.FromContactId == 0)
            {
                throw new ArgumentOutOfRangeException("Communication.FromContactId");
            }

        }

        public bool Delete(long organisationId, long projectId, long id)
        {
            var itemForDelete = _context.Communications.Where(a => a.OrganisationId == organisationId && a.ProjectId == projectId && a.Id == id).FirstOrDefault();
         
            // Only communications in "Draft" may be deleted; any other status throws with a
            // localized message giving the number and status.
            if (itemForDelete.Status != "Draft")
            {
                throw new ArgumentException(string.Format(L10n.Strings.TheTYPEXYZCannotBeDeletedBecauseStatusIsXX, L10n.Strings.Communication, itemForDelete.Number, itemForDelete.Status));
            }

            // Remove only marks the row deleted in the context; the row disappears once the
            // context is saved.
            _context.Communications.Remove(itemForDelete);
            return true;
        }
    }
}
