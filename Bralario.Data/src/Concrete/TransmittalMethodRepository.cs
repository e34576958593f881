/*
 * Manages each organisation's transmittal methods on the shared practice context: it seeds ten
 * standard methods at onboarding, creates, updates and deletes methods, and reads them by id or by
 * page. Each lookup filters on organisation id as well as on any id it takes. Deleting or editing
 * a method is left to the caller to check with IsUsed and IsUniqueDescription. None of these
 * methods calls a save, so every change stays on the context for the caller to commit.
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
    public class TransmittalMethodRepository : ITransmittalMethodRepository
    {
        private IPracticeDbContext _context;

        public TransmittalMethodRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - TransmittalMethodRepository.Onboard - step 1");
            // Codes and descriptions are literal English text, not localised strings. Single
            // letters are used except for Pick Up and Print, which share P and so take PU and PR.
            var seedData = new List<TransmittalMethod>
            {
               
				 new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="C",
                       Description = "Courier"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="D",
                       Description = "Disk"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="E",
                       Description = "Email"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="H",
                       Description = "Hand"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="M",
                       Description = "Mail"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="N",
                       Description = "Negative"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="O",
                       Description = "Original"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="PU",
                       Description = "Pick Up"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="PR",
                       Description = "Print"
                },
				new TransmittalMethod()
                 {
                       OrganisationId = organisationId,
                       IsActive = true,
                       Code="U",
                       Description = "Upload"
                }
            };
            // Every seeded method is active and none has a default flag; rows are added without
            // checking for existing ones.
            foreach (var c in seedData)
            {
                _context.TransmittalMethods.Add(c);
            }

            TraceLogger.LogTrace("OnBoarding - TransmittalMethodRepository.Onboard - step 2");

        }

        /// <summary>
        /// Adds the method as given; no uniqueness check is made here.
        /// </summary>
        public TransmittalMethod Create(TransmittalMethod transmittalMethod)
        {
            return _context.TransmittalMethods.Add(transmittalMethod);
        }

        public TransmittalMethod Update(TransmittalMethod transmittalMethod)
        {
            // Looking up by organisation and id together means an id from another organisation
            // throws the not-found exception.
            var transmittalMethodToUpdate = _context.TransmittalMethods.SingleOrDefault(x => x.OrganisationId == transmittalMethod.OrganisationId && x.Id == transmittalMethod.Id);

            if (transmittalMethodToUpdate == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only Description and IsActive are copied onto the loaded entity; Code keeps its
            // stored value. The caller's object, not the loaded entity, is returned.
            transmittalMethodToUpdate.Description = transmittalMethod.Description;
            transmittalMethodToUpdate.IsActive = transmittalMethod.IsActive;

            return transmittalMethod;
        }

        public void Delete(long organisationId, long id)
        {
            // A missing id is ignored rather than thrown, unlike Update.
            var transmittalMethod = _context.TransmittalMethods.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (transmittalMethod != null)
            {
                _context.TransmittalMethods.Remove(transmittalMethod);
            }
        }

        public TransmittalMethod GetbyId(long organisationId, long id)
        {
            // The copy carries Id, IsActive, Description and OrganisationId; Code is not copied
            // and keeps its default.
            IQueryable<TransmittalMethod> transmittalMethods = _context.TransmittalMethods.AsQueryable<TransmittalMethod>().Where(i => i.OrganisationId == organisationId && i.Id == id);
            var transmittalMethod = transmittalMethods.FirstOrDefault();

            if (transmittalMethod != null)
            {
                return new TransmittalMethod()
                {
                    Id = transmittalMethod.Id,
                    IsActive = transmittalMethod.IsActive,
                    Description = transmittalMethod.Description,
                    OrganisationId = transmittalMethod.OrganisationId
                };
            }
            return null;
        }

        public IPagingList<TransmittalMethod> GetPaged(long organisationId, FilterCriteria criteria)
        {
            // The filters chain on one query and run in ToPagingList, after ordering by
            // Description.
            var transmittalMethods = _context.TransmittalMethods.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                transmittalMethods = transmittalMethods.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as Active. InActive keeps only inactive rows, and any other
            // value applies neither filter.
            if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
            {
                transmittalMethods = transmittalMethods.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
            {
                transmittalMethods = transmittalMethods.Where(x => x.IsActive == false);
            }

            transmittalMethods = transmittalMethods.OrderBy(x => x.Description);

            return transmittalMethods.ToPagingList(criteria, true);
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // The record's own id is left out so saving an unchanged description passes. An id
            // that matches no row compares against every method of the organisation.
            return _context.TransmittalMethods.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault() == null;
        }

        /// <summary>
        /// A method is in use while a transmittal of the organisation lists its code among its
        /// delivery methods.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            // Delivery rows store the method's code rather than its id, so the method is loaded
            // first to get that code. An unknown id gives false. Example: a method with code "E"
            // is used once any delivery row of the organisation has Method "E".
            var method = _context.TransmittalMethods.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            return method != null && _context.TransmittalDeliveryMethod.Any(x => x.OrganisationId == organisationId && x.Method == method.Code);
        }
    }
}
