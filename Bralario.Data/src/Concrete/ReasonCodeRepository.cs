/*
 * Manages each organisation's reason codes on the shared practice context: it seeds a starter set
 * at onboarding, creates, updates and deletes codes, and reads them by id, by page or as full
 * lists. Each query filters on organisation id as well as on any id it takes. Create and Update
 * keep the default flag on one code per organisation by clearing it on the others. When Update
 * clears the default, it passes the flag to another active code. None of these methods calls a
 * save, so every change stays on the context for the caller to commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.Abstract;

using System.Data.Entity;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ReasonCodeRepository : IReasonCodeRepository
    {
        /// <summary>
        /// Set once by the constructor; every method reads and changes reason codes only through
        /// this context.
        /// </summary>
        private IPracticeDbContext _context;

        public ReasonCodeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - ReasonCodeRepository.Onboard - step 1");

            // Nine codes built from localised strings, all active; only the first sets IsDefault,
            // so a new organisation starts with one default.
            var seedData = new List<ReasonCode>
            {
                 new ReasonCode()
                 {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Code = Strings.ReasonCodeADMN,
                    Description = Strings.Administration,
                    IsDefault = true
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeBADD,
                       Description = Strings.BadDebt
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeOBUG,
                       Description = Strings.OverBudget
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeSCOP,
                       Description = Strings.ScopeCreep
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeUBUG,
                       Description = Strings.UnderBudget
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeINEF,
                       Description = Strings.Ineffective
                },
                new ReasonCode()
                {
                        OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeREWO,
                       Description =  Strings.ReworkRedesign
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeDIFF,
                       Description = Strings.DifficultCustomer
                },
                new ReasonCode()
                {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code = Strings.ReasonCodeRELA,
                       Description = Strings.ClientRelations
                }
            };
            // Rows are only added to the context here; nothing checks for codes the organisation
            // already has.
            foreach (var c in seedData)
            {
                _context.ReasonCodes.Add(c);
            }

            TraceLogger.LogTrace("OnBoarding - ReasonCodeRepository.Onboard - step 2");
        }

        public ReasonCode Create(ReasonCode reasonCode)
        {
            //Incase the Default Flag is ON, turn OFF all other Default Flags belonging to this organization.
            if (reasonCode.IsDefault)
            {
                     _context.ReasonCodes.Where(t => t.OrganisationId == reasonCode.OrganisationId && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }
            return _context.ReasonCodes.Add(reasonCode);
        }

        public ReasonCode Update(ReasonCode reasonCode)
        {
            // Looking up by organisation and id together means an id from another organisation
            // counts as not found.
            var reasonCodeToUpdate = _context.ReasonCodes.SingleOrDefault(x => x.OrganisationId == reasonCode.OrganisationId && x.Id == reasonCode.Id);

            if (reasonCodeToUpdate == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // The stored flag is kept before anything changes so the branches below can tell
            // whether this code was the default.
            bool oldDefault = reasonCodeToUpdate.IsDefault;
            // An inactive code cannot stay default; forcing the flag off here sends a deactivated
            // default into the branch that hands the flag on.
            if (reasonCode.IsActive == false)
            {
                reasonCode.IsDefault = false;
            }

            reasonCodeToUpdate.Code = reasonCode.Code;
            reasonCodeToUpdate.Description = reasonCode.Description;
            reasonCodeToUpdate.IsActive = reasonCode.IsActive;

            // Losing the default: every other code of the organisation, active or not, is cleared,
            // and the active one first by Code takes the flag. Example: if "ADMN" is deactivated
            // and the other active codes are "BADD" and "DIFF", "BADD" becomes default. If no
            // other code is active, the organisation has no default.
            if (reasonCode.IsDefault == false && oldDefault == true)
            {
                reasonCodeToUpdate.IsDefault = false;

                var others = _context.ReasonCodes.Where(t => t.OrganisationId == reasonCode.OrganisationId && t.Id != reasonCode.Id).ToList();
                others.ForEach(t => t.IsDefault = false);

                var firstActiveWithCodeOrderLevel = others.Where(t => t.IsActive == true).OrderBy(x => x.Code).FirstOrDefault();

                if (firstActiveWithCodeOrderLevel != null)
                {
                    firstActiveWithCodeOrderLevel.IsDefault = true;
                }
            }
            else if (reasonCode.IsDefault == true && reasonCodeToUpdate.IsDefault == false)
            {
                reasonCodeToUpdate.IsDefault = true;

                _context.ReasonCodes.Where(t => t.OrganisationId == reasonCode.OrganisationId && t.Id != reasonCode.Id && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }

            reasonCodeToUpdate.IsActive = reasonCode.IsActive;
            return reasonCodeToUpdate;
        }

        public void Delete(long organisationId, long id)
        {
            var reasonCode = _context.ReasonCodes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (reasonCode != null)
            {
                _context.ReasonCodes.Remove(reasonCode);
            }
        }

        /// <summary>
        /// Returns a new object holding six copied fields rather than the entity the context
        /// loaded, so changes to the result do not reach the context.
        /// </summary>
        public ReasonCode GetbyId(long organisationId, long id)
        {
            IQueryable<ReasonCode> ReasonCodes = _context.ReasonCodes.AsQueryable<ReasonCode>().Where(i => i.OrganisationId == organisationId && i.Id == id);
            var ReasonCode = ReasonCodes.FirstOrDefault();

            if (ReasonCode != null)
            {
                return new ReasonCode()
                {
                    Id = ReasonCode.Id,
                    Code = ReasonCode.Code,
                    IsActive = ReasonCode.IsActive,
                    IsDefault = ReasonCode.IsDefault,
                    Description = ReasonCode.Description,
                    OrganisationId = ReasonCode.OrganisationId
                };
            }
            return null;
        }

        public IPagingList<ReasonCode> GetPaged(long organisationId, FilterCriteria criteria)
        {
            // Filters build up on one query and run only when ToPagingList runs, ordered by
            // Description first.
            var ReasonCodes = _context.ReasonCodes.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                ReasonCodes = ReasonCodes.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as Active, so by default only active codes are listed.
            // InActive lists only inactive ones, and any other value applies neither filter.
            if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
            {
                ReasonCodes = ReasonCodes.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
            {
                ReasonCodes = ReasonCodes.Where(x => x.IsActive == false);
            }

            ReasonCodes = ReasonCodes.OrderBy(x => x.Description);

            return ReasonCodes.ToPagingList(criteria, true);
        }

        public bool IsUniqueCode(long organisationId, long id, string code)
        {
            // The record's own id is left out, so an edit that keeps its code still passes. An id
            // that matches no row checks against all of the organisation's codes.
            return _context.ReasonCodes.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Code == code).FirstOrDefault() == null;
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            return _context.ReasonCodes.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault() == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            // An id of 0 returns false without querying transactions.
            if (id == 0)
            {
                return false;
            }

            //Is ReasonCode used anywhere
            if (_context.Transactions.Any(x => x.OrganisationId == organisationId && x.ReasonCodeId == id))
            {
                return true;
            }

            return false;
        }

        public bool IsReasonCodeEmpty(long orgId)
        {
            // Only active codes count; an organisation with only inactive codes is reported as
            // empty.
            return !_context.ReasonCodes
                .Any(x => x.OrganisationId == orgId && x.IsActive);
        }

        public IList<ReasonCode> GetAllActive(long organisationId)
        {
            // Both list methods sort by Description; this one also drops inactive codes.
            return _context.ReasonCodes.Where(c => c.OrganisationId == organisationId).Where(c => c.IsActive).OrderBy(c => c.Description).ToList();
        }

        public IList<ReasonCode> GetAll(long organisationId)
        {
            return _context.ReasonCodes.Where(c => c.OrganisationId == organisationId).OrderBy(c => c.Description).ToList();
        }
    }
}
