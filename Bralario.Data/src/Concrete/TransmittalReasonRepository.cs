/*
 * Manages an organisation's transmittal reasons in the practice database context: it seeds a
 * standard set on onboarding, creates, updates, deletes, looks up and pages them, and checks
 * description uniqueness and use by transmittals. Changes are only staged on the context, and
 * saving is left to the code that owns it. Every method except Create limits itself to records of
 * the given organisation, and lookups return untracked copies.
 */
namespace Bralario.Data.Concrete
{
    using System.Linq;
    using System.Collections.Generic;
    using Bralario.Models;
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Abstract;
    using Bralario.L10n;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Concrete;

    public class TransmittalReasonRepository : ITransmittalReasonRepository
    {
        /// <summary>
        /// Injected context shared by all methods, so their staged changes share one change
        /// tracker.
        /// </summary>
        IPracticeDbContext _context;
     
        public TransmittalReasonRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Adds the eleven standard reasons, all active, without checking for existing ones, so
        /// calling it again for the same organisation adds the whole set a second time.
        /// </summary>
        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - TransmittalReasonRepository.Onboard - step 1");
            List<TransmittalReason> transmittalReasonList = new List<TransmittalReason>();
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "A", Description = "Approval" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "M", Description = "Comment" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "C", Description = "Construction" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "CC", Description = "Construction Certificate" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "P", Description = "Costing" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "I", Description = "Information" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "PR", Description = "Preliminary" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "R", Description = "Records" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "RI", Description = "Reimburable Issue" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "T", Description = "Tender" });
            transmittalReasonList.Add(new TransmittalReason() { OrganisationId = organisationId, IsActive = true, Code = "U", Description = "Update" });

            foreach (TransmittalReason transmittalReason in transmittalReasonList)
            {
                _context.TransmittalReasons.Add(transmittalReason);
            }
            TraceLogger.LogTrace("OnBoarding - TransmittalReasonRepository.Onboard - step 2");
        }

        /// <summary>
        /// Stages the reason as given, including its organisation id, and returns whatever the
        /// context's Add returns.
        /// </summary>
        public TransmittalReason Create(TransmittalReason transmittalReason)
        {
            return _context.TransmittalReasons.Add(transmittalReason);
        }

        public TransmittalReason Update(TransmittalReason transmittalReason)
        {
            // Matching on both organisation and id makes a reason of another organisation throw as
            // not found.
            TransmittalReason transmittalReasonEdit = _context.TransmittalReasons.SingleOrDefault(x => x.OrganisationId == transmittalReason.OrganisationId && x.Id == transmittalReason.Id);
            if (transmittalReasonEdit == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only Description and IsActive are copied, so the code stays as stored; the caller's
            // object is returned, not the tracked record.
            transmittalReasonEdit.Description = transmittalReason.Description;
            transmittalReasonEdit.IsActive = transmittalReason.IsActive;

            return transmittalReason;
        }
        /// <summary>
        /// Deleting an unknown id, or one that belongs to another organisation, does nothing.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            TransmittalReason transmittalReason = _context.TransmittalReasons.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (transmittalReason != null)
            {
                _context.TransmittalReasons.Remove(transmittalReason);
            }
        }

        /// <summary>
        /// Returns an untracked copy without the code, or null when not found, so edits to it are
        /// not staged.
        /// </summary>
        public TransmittalReason GetbyId(long organisationId, long id)
        {
            TransmittalReason transmittalReason = _context.TransmittalReasons.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();

            if (transmittalReason != null)
            {
                return new TransmittalReason()
                {
                    Id = transmittalReason.Id,
                    OrganisationId = transmittalReason.OrganisationId,
                    IsActive = transmittalReason.IsActive,
                    Description = transmittalReason.Description
                };
            }

            return null;
        }

        public IPagingList<TransmittalReason> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.TransmittalReasons.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (string.IsNullOrWhiteSpace(criteria.Search) == false)
            {
                // Search matches anywhere in the description.
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A missing ActiveId counts as 1: null or 1 lists active reasons, 0 lists inactive
            // ones, and any other value, such as 2, lists both.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            query = query.OrderBy(x => x.Description);

            return query.ToPagingList((PagingCriteria)criteria);
        }

        /// <summary>
        /// True when no other reason of the organisation has exactly this description; id keeps the
        /// edited record from clashing with itself.
        /// </summary>
        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            return _context.TransmittalReasons.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault() == null;
        }

        /// <summary>
        /// A reason is in use while a transmittal of the organisation refers to it.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            return _context.Transmittals.Any(x => x.OrganisationId == organisationId && x.TransmittalReasonId == id);
        }
    }
}
