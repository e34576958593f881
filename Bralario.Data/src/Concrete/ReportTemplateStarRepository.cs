/*
 * Keeps per-contact stars on report templates for an organisation, working directly on the
 * context's ReportTemplateStars set. Every query filters by organisation id, so ids from another
 * organisation match nothing. Delete and Update only add or remove entities on the context; none
 * of these methods saves it.
 */
using System.Linq;

using Bralario.Data.Abstract;

using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

using Bralario.Models;

using Bralario.Resources;

namespace Bralario.Data.Concrete
{ public class ReportTemplateStarRepository : EfRepository<IPracticeDbContext, ReportTemplateStar>, IReportTemplateStarRepository
    { private IDatabaseUnitOfWork _databaseUnitOfWork;

      public ReportTemplateStarRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context)
        { _databaseUnitOfWork = databaseUnitOfWork;
        }

      /// <summary>
      /// A missing id, or one from another organisation, is ignored without error.
      /// </summary>
      public void Delete(long id, long organisationId)
        { ReportTemplateStar relevant = Context.ReportTemplateStars.Where( a => a.Id == id && a.OrganisationId == organisationId ).FirstOrDefault();
          if (relevant != null)
            { Context.ReportTemplateStars.Remove(relevant);
            }
        }

      public System.Collections.Generic.IList<ReportTemplateStar> All(long organisationId, long contactId)
        { return Context.ReportTemplateStars.Where( a => a.OrganisationId == organisationId && a.ContactId == contactId).ToList();
        }

      /// <summary>
      /// Brings the star in line with isStarred: removes an existing entry when unstarring, adds
      /// one when starring, and does nothing when the state already matches, so repeated calls
      /// never create duplicates.
      /// </summary>
      public void Update(long organisationId, long contactId, long reportTemplateId, bool isStarred)
        { ReportTemplateStar entry = Context.ReportTemplateStars.Where( a => a.OrganisationId == organisationId && a.ReportTemplateId == reportTemplateId && a.ContactId == contactId).FirstOrDefault();
          if (entry != null && !isStarred)
            { Context.ReportTemplateStars.Remove(entry);
            }
          else if (entry == null && isStarred)
            { entry = new ReportTemplateStar { OrganisationId = organisationId, ContactId = contactId, ReportTemplateId = reportTemplateId };
              Context.ReportTemplateStars.Add(entry);
            }
        }
    }
}
