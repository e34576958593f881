/*
 * Stores, reads and prices an organisation's billing rates and their dated variations, using an
 * Entity Framework context plus a unit of work that supplies projects, stages, rate groups,
 * financial controls and variation lookups. Write methods such as onboarding, Create, Delete and
 * CreateSystemRate only add entities to the context or remove them from it and do not call
 * SaveChanges, so their effect lands when the caller commits. Paged reads first build an
 * organisation-scoped, filtered and ordered rate query and cut one page from it. They then load
 * every non-deleted variation of that page in a single query and work out each rate's current,
 * standard, project and stage values in memory. A per-instance cache holds one organisation's
 * rates for cached lookups, and the calculation methods pick the variation in effect on a date to
 * derive unit values, units and totals.
 */
using Unity;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete
{
    public class RateRepository : EfRepository<IPracticeDbContext, Rate>, IRateRepository
    {
        /// <summary>
        /// The same context instance that is handed to the base class; Create(Action) and
        /// CreateSystemRate add rates through it, and the group variations in Create(RateEntry) are
        /// added through it too, while the other methods use the inherited Context property.
        /// </summary>
        IPracticeDbContext _context;
        /// <summary>
        /// Gives access to the other repositories (industries, projects, stages, rate groups,
        /// financial controls, rate variations, contacts), so this repository can resolve related
        /// data without querying those tables itself.
        /// </summary>
        IDatabaseUnitOfWork unitOfWork;

        /// <summary>
        /// Rates, with their variations, for the single organisation held in _cacheOrganisationId;
        /// null means nothing has been loaded yet for that organisation.
        /// </summary>
        List<Rate> _cache;
        /// <summary>
        /// Organisation that _cache belongs to. It starts at 0, so the first Cache call with any
        /// other id clears and reloads, and a first call with 0 loads because _cache is still null.
        /// </summary>
        long _cacheOrganisationId;

        /// <summary>
        /// Both dependencies are kept for the lifetime of the repository, and the cache lives as
        /// long as the instance does.
        /// </summary>
        public RateRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            _context = context;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns the cached list for one organisation and loads it at most once per switch of
        /// organisation. For example, Cache(5) queries, a second Cache(5) returns the same list,
        /// Cache(7) drops it and queries again, and a later Cache(5) queries a third time. Writes
        /// made through this repository do not refresh the list, so entities returned from it can
        /// lag behind the context.
        /// </summary>
        public List<Rate> Cache(long organisationId)
        {
            // different cache then what we have? invalidate
            if (_cacheOrganisationId != organisationId)
            {
                // Only one organisation is cached at a time, so moving to another one throws away
                // the earlier list rather than keeping both.
                _cache = null;
                _cacheOrganisationId = organisationId;
            }

            // lazy load cache
            if (_cache == null)
            {
                // Variations are included so that callers of GetByIdCached can read them from the
                // cached entity without another query.
                _cache = Context.Rates.AsQueryable()
                    .Where(c => c.OrganisationId == organisationId)
                    .Include(v => v.Variations)
                    .ToList();
            }

            return _cache;
        }

        /// <summary>
        /// Seeds a new organisation with default rates. It first builds a list of items shared by
        /// every industry, then appends further items from the industry blocks, and finally turns
        /// each item into a Rate with one open-ended variation. The blocks are separate if
        /// statements rather than else-if, so an organisation can match more than one of them, and
        /// a name can appear twice under different rate types; Engineer, for instance, is added
        /// with type 30 in the shared list and again with type 1 for industry 3.
        /// </summary>
        public void Onboard(long organisationId, long industryId)
        {

            // Trace markers surround the method so the onboarding log shows when this step started
            // and ended.
            TraceLogger.LogTrace("OnBoarding - RateRepository.Onboard - step 1");

            // A missing industry gives a null name through the null-conditional operator, and then
            // only the numeric industry id checks decide which blocks are added.
            var industry_name = unitOfWork.Industries.GetById(industryId)?.Name;

            var onBoardItems = new List<RateOnboardItem>();
            // ChargeOrMarkup is copied into either the variation's Markup or its Value, depending
            // on the rate type's IsMarkup flag, so the same field holds a percentage for markup
            // types and an amount for the others. Items that do not set Cost keep
            // RateOnboardItem's default Cost.
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Parking, RateTypeId = 6, ChargeOrMarkup = 10 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Meals, RateTypeId = 6, ChargeOrMarkup = 0 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Miscellaneous, RateTypeId = 6, ChargeOrMarkup = 0 });

            // These items set both a charge and a Cost; for example the first one charges 6
            // against a cost of 4.80, and both values end up on the single variation created for
            // it.
            onBoardItems.Add(new RateOnboardItem { Name = Strings.PrintingColourA3, RateTypeId = 40, ChargeOrMarkup = 6, Cost = 4.80M });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.PrintingColourA4, RateTypeId = 40, ChargeOrMarkup = 3, Cost = 2.40M });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.AdministrationCharge, RateTypeId = 40, ChargeOrMarkup = 75, Cost = 40 });

            // The rate named Strings.Administration is the one Default(organisationId) prefers
            // later, so onboarding normally guarantees that Default finds it.
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Administration, RateTypeId = 1, ChargeOrMarkup = 70 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Director, RateTypeId = 1, ChargeOrMarkup = 250 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.ProjectManager, RateTypeId = 1, ChargeOrMarkup = 200 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Associate, RateTypeId = 1, ChargeOrMarkup = 220 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Graduate, RateTypeId = 1, ChargeOrMarkup = 90 });

            onBoardItems.Add(new RateOnboardItem { Name = Strings.Builder, RateTypeId = 30, ChargeOrMarkup = 10 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.Engineer, RateTypeId = 30, ChargeOrMarkup = 0 });

            onBoardItems.Add(new RateOnboardItem { Name = Strings.Travel, RateTypeId = 20, ChargeOrMarkup = 10 });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.AuthorityFees, RateTypeId = 20, ChargeOrMarkup = 0 });

            onBoardItems.Add(new RateOnboardItem { Name = Strings.Mileage, RateTypeId = 7, ChargeOrMarkup = 1, Cost = 0.66M });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.RoadMotorwayToll, RateTypeId = 7, ChargeOrMarkup = 3.50M, Cost = 3.50M });
            onBoardItems.Add(new RateOnboardItem { Name = Strings.PerDiemsDailyRate, RateTypeId = 7, ChargeOrMarkup = 160, Cost = 160.00M });

            // The lump sum and forecast contingency rates are seeded for every industry;
            // GetLumpSum and GetForecastContingency find them later by rate type rather than by
            // name.
            onBoardItems.Add(new RateOnboardItem { Name = Strings.LumpSum, RateTypeId = 50, ChargeOrMarkup = 0.00M });

            onBoardItems.Add(new RateOnboardItem { Name = Strings.ForecastContingency, RateTypeId = 51, ChargeOrMarkup = 0.00M });

            // Extra items for industry id 3. The check is on the id only.
            if (industryId == 3) // SURVEYING INDUSTRY
            {
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyDayRate, RateTypeId = 2, ChargeOrMarkup = 1600, Cost = 1280.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SlabInspection, RateTypeId = 2, ChargeOrMarkup = 450, Cost = 360.00M });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Draftsperson, RateTypeId = 1, ChargeOrMarkup = 100 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Engineer, RateTypeId = 1, ChargeOrMarkup = 150 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SeniorEngineer, RateTypeId = 1, ChargeOrMarkup = 200 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.ProjectEngineer, RateTypeId = 1, ChargeOrMarkup = 150 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Planner, RateTypeId = 1, ChargeOrMarkup = 170 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Surveyor, RateTypeId = 1, ChargeOrMarkup = 130 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.CADTechnician, RateTypeId = 1, ChargeOrMarkup = 110 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorRegistered, RateTypeId = 1, ChargeOrMarkup = 160 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorsAssistant, RateTypeId = 1, ChargeOrMarkup = 70 });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.PCEquipment, RateTypeId = 20, ChargeOrMarkup = 15 });
            }

            // This block matches industry id 2 or one of three industry names, so an industry with
            // a different id but one of those names gets it as well, and an industry with id 3 and
            // such a name gets both this block and the one above.
            if (industryId == 2 || industry_name == "Building design" || industry_name == "Interior design" || industry_name == "Landscape design") // INTERIOR INDUSTRY
            {

                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyDayRate, RateTypeId = 2, ChargeOrMarkup = 1600, Cost = 1280.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SlabInspection, RateTypeId = 2, ChargeOrMarkup = 450, Cost = 360.00M });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 1, ChargeOrMarkup = 150 });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.InteriorDesigner, RateTypeId = 1, ChargeOrMarkup = 170 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.ProjectArchitect, RateTypeId = 1, ChargeOrMarkup = 200 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SeniorArchitect, RateTypeId = 1, ChargeOrMarkup = 200 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.LandscapeDesigner, RateTypeId = 1, ChargeOrMarkup = 140 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Planner, RateTypeId = 1, ChargeOrMarkup = 170 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.CADTechnician, RateTypeId = 1, ChargeOrMarkup = 110 });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.PCEquipment, RateTypeId = 20, ChargeOrMarkup = 15 });

            }

            // Extra items for industry id 4, again matched on the id only.
            if (industryId == 4) // CIVIL INDUSTRY
            {

                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyDayRate, RateTypeId = 2, ChargeOrMarkup = 1600, Cost = 1280.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SlabInspection, RateTypeId = 2, ChargeOrMarkup = 450, Cost = 360.00M });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Engineer, RateTypeId = 1, ChargeOrMarkup = 150 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SeniorEngineer, RateTypeId = 1, ChargeOrMarkup = 200 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Surveyor, RateTypeId = 1, ChargeOrMarkup = 130 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.CADTechnician, RateTypeId = 1, ChargeOrMarkup = 110 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorRegistered, RateTypeId = 1, ChargeOrMarkup = 160 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorsAssistant, RateTypeId = 1, ChargeOrMarkup = 70 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.PCEquipment, RateTypeId = 20, ChargeOrMarkup = 15 });

            }

            // Extra items for industry id 5; it adds one site visit, a planner and an architect.
            if (industryId == 5) // GEO-SPATIAL INDUSTRY
            {

                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Planner, RateTypeId = 1, ChargeOrMarkup = 170 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });

            }

            // Extra items for industry id 6; unlike most other blocks it adds no item of rate type
            // 2.
            if (industryId == 6) // INFRASTRUCTURE
            {
                onBoardItems.Add(new RateOnboardItem { Name = Strings.LandscapeDesigner, RateTypeId = 1, ChargeOrMarkup = 140 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Planner, RateTypeId = 1, ChargeOrMarkup = 170 });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Surveyor, RateTypeId = 1, ChargeOrMarkup = 130 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.CADTechnician, RateTypeId = 1, ChargeOrMarkup = 110 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorRegistered, RateTypeId = 1, ChargeOrMarkup = 160 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorsAssistant, RateTypeId = 1, ChargeOrMarkup = 70 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });

            }

            // Extra items for industry id 7.
            if (industryId == 7) // TOWN PLANNING INDUSTRY
            {
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });

                onBoardItems.Add(new RateOnboardItem { Name = Strings.Planner, RateTypeId = 1, ChargeOrMarkup = 170 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });

            }

            // Extra items for industry id 8.
            if (industryId == 8) // CONSTRUCTIONS FIRMS INDUSTRY
            {

                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyDayRate, RateTypeId = 2, ChargeOrMarkup = 1600, Cost = 1280.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SlabInspection, RateTypeId = 2, ChargeOrMarkup = 450, Cost = 360.00M });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.Surveyor, RateTypeId = 1, ChargeOrMarkup = 130 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.CADTechnician, RateTypeId = 1, ChargeOrMarkup = 110 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorRegistered, RateTypeId = 1, ChargeOrMarkup = 160 });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SurveyorsAssistant, RateTypeId = 1, ChargeOrMarkup = 70 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });


                onBoardItems.Add(new RateOnboardItem { Name = Strings.PCEquipment, RateTypeId = 20, ChargeOrMarkup = 15 });

            }

            // Extra items for industry id 1: a site visit and an architect only, on top of the
            // shared list.
            if (industryId == 1) // ARCHITECT INDUSTRY
            {
                onBoardItems.Add(new RateOnboardItem { Name = Strings.SiteVisit, RateTypeId = 2, ChargeOrMarkup = 300, Cost = 240.00M });
                onBoardItems.Add(new RateOnboardItem { Name = Strings.Architect, RateTypeId = 30, ChargeOrMarkup = 5 });
            }

            // Rate types are looked up through a separate repository that is created here without
            // the context, once per call, and reused for every item.
            var rateTypeRepository = new RateTypeRepository();

            foreach (var onBoardItem in onBoardItems)
            {
                // The rate type is used below without a null check, so every RateTypeId in the
                // list must resolve; an unknown id would throw a NullReferenceException at the
                // IsMarkup test.
                var rateType = rateTypeRepository.GetById(onBoardItem.RateTypeId);

                // The Rate is not added to a set directly; adding the variation whose Rate
                // navigation points at it makes Entity Framework add the rate as part of the same
                // graph.
                var rate = new Rate
                {

                    TypeId = onBoardItem.RateTypeId,
                    Name = onBoardItem.Name,
                    IsActive = true,
                    IsSyncToConnect = true,
                    OrganisationId = organisationId,
                    Sort = 0
                };

                var variation = new RateVariation
                {
                    Rate = rate
                };
                // Example: if the rate type of an item with ChargeOrMarkup 10 is a markup type,
                // Markup becomes 10 and Value keeps its default; otherwise Value becomes 10 and
                // Markup keeps its default.
                if (rateType.IsMarkup)
                {
                    variation.Markup = onBoardItem.ChargeOrMarkup;
                }
                else
                {
                    variation.Value = onBoardItem.ChargeOrMarkup;
                }

                // The variation carries the organisation id itself, because later queries filter
                // variations by their own OrganisationId and not through the rate.
                variation.OrganisationId = organisationId;
                variation.Cost = onBoardItem.Cost;


                // forever until end of days!
                variation.Start = 19010101;
                variation.End = 99999999;

                // Each item contributes exactly one rate and one variation, with RateGroupId,
                // ProjectId, StageId and ContactId left at their defaults.
                Context.RateVariations.Add(variation);
            }

            TraceLogger.LogTrace("OnBoarding - RateRepository.Onboard - step 2");
        }

        /// <summary>
        /// Seeds only the lump sum and forecast contingency rates, using the same item-to-variation
        /// conversion as Onboard. Onboard already adds these two items, so calling both methods for
        /// one organisation adds each of them twice.
        /// </summary>
        public void OnboardForMigration(long organisationId)
        {
            // The list holds two items, one each of rate type 50 and rate type 51, both with a
            // ChargeOrMarkup of zero.
            var onBoardItems = new List<RateOnboardItem>();

            onBoardItems.Add(new RateOnboardItem { Name = Strings.LumpSum, RateTypeId = 50, ChargeOrMarkup = 0.00M });

            onBoardItems.Add(new RateOnboardItem { Name = Strings.ForecastContingency, RateTypeId = 51, ChargeOrMarkup = 0.00M });

            var rateTypeRepository = new RateTypeRepository();

            foreach (var onBoardItem in onBoardItems)
            {
                // As in Onboard, both rate types must resolve, because IsMarkup is read without a
                // null check.
                var rateType = rateTypeRepository.GetById(onBoardItem.RateTypeId);

                // The rate is new and unsaved; it enters the context through the variation's Rate
                // navigation when the variation is added.
                var rate = new Rate
                {

                    TypeId = onBoardItem.RateTypeId,
                    Name = onBoardItem.Name,
                    IsActive = true,
                    IsSyncToConnect = true,
                    OrganisationId = organisationId,
                    Sort = 0
                };

                var variation = new RateVariation
                {
                    Rate = rate
                };
                // With ChargeOrMarkup zero for both items, either branch stores 0 in the chosen
                // field.
                if (rateType.IsMarkup)
                {
                    variation.Markup = onBoardItem.ChargeOrMarkup;
                }
                else
                {
                    variation.Value = onBoardItem.ChargeOrMarkup;
                }

                variation.OrganisationId = organisationId;
                variation.Cost = onBoardItem.Cost;


                // forever until end of days!
                variation.Start = 19010101;
                variation.End = 99999999;

                // Nothing is saved here; the caller's commit persists both rates and their
                // variations.
                Context.RateVariations.Add(variation);
            }
        }

        /// <summary>
        /// Lists one page of an organisation's rates for a project or stage view. The rate group
        /// comes from the project's default group and is overridden by the stage's group when a
        /// stage is given. After paging, each rate is enriched from the page's variations in effect
        /// on criteria.VariationDate: the group baseline value, the project value, the stage value,
        /// the count and variations tied to the project or its stages, and min/max. When a rate
        /// group is in play, Active is finally replaced by the group's own active list.
        /// </summary>
        public IPagingList<RateSummary> GetPagedProjectRates(long organisationId, RatesSummaryCriteria criteria)
        {
            var query = Context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId);

            // Zero means the organisation's standard rates; a non-zero value selects variation
            // rows of that rate group in the later filters.
            long rateGroupId = 0;
            if (criteria.ProjectId != 0)
            {
                var project = unitOfWork.Projects.GetById(organisationId, criteria.ProjectId, false, false, false);
                rateGroupId = project.DefaultRateGroupId;
            }
            // Checked after the project, so when both ids are set the stage's rate group wins over
            // the project's default.
            if (criteria.StageId != 0)
            {
                var stage = unitOfWork.Stages.GetById(organisationId, criteria.StageId);
                rateGroupId = stage.RateGroupId;
            }

            // Substring match on the rate name; within the Entity Framework query this becomes a
            // SQL LIKE, so case sensitivity follows the database collation.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Name.Contains(criteria.Search));
            }

            // A null ActiveId counts as 1 and keeps only active rates, 0 keeps only inactive
            // rates, and any other value, such as 2, applies no active filter. Whether a rate
            // counts as active depends on rateGroupId; see AppendIsActiveClause.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = AppendIsActiveClause(query, rateGroupId, true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = AppendIsActiveClause(query, rateGroupId, false);
            }

            if (criteria.TypeId.HasValue)
            {
                query = query.Where(x => x.TypeId == criteria.TypeId);
            }

            // TypeOptions must not be null. Each option's Value is converted with ToLong and the
            // rates are limited to those type ids, on top of any single TypeId filter above.
            if (criteria.TypeOptions.Count > 0)
            {
                var types = criteria.TypeOptions.Select(t => t.Value.ToLong()).ToList();
                query = query.Where(x => types.Contains(x.TypeId));
            }

            // Ordering before paging keeps page boundaries stable between requests: by type id
            // first, then by name.
            query = query.OrderBy(x => x.TypeId).ThenBy(x => x.Name);

            // The projection leaves Current, Min, Max and VariationCount at zero; they are filled
            // in below, and only for the rates on this page.
            var ratePage = query.Select((r) => new RateSummary()
            {
                Id = r.Id,
                Active = r.IsActive,
                Current = 0,
                Name = r.Name,
                Max = 0,
                Min = 0,
                RateTypeId = r.TypeId,
                VariationCount = 0
            }).ToPagingList(criteria, true);

            // Fetch all the rates variations in one hit

            var rateIds = ratePage.Items.Select(r => r.Id).ToList();
            // A single query loads the non-deleted variations of every rate on the page, so the
            // loop below works in memory instead of running one query per rate.
            var allRateVariations = Context.RateVariations.Where(v => v.OrganisationId == organisationId && rateIds.Contains(v.RateId) && v.IsDeleted == false).ToList();

            // calculate 'friendly' data
            var rateTypeRepository = new RateTypeRepository();

            // Ids of all stages of the project, used below so that variations attached to any of
            // its stages are counted as the project's variations.
            var stageIds = unitOfWork.Stages.GetAllForProject(organisationId, criteria.ProjectId).Select(s => s.Id).ToList();
            // The current financial controls are passed to each RateVariationSummary built below.
            var financialControls = unitOfWork.FinancialControls.Current(organisationId);

            foreach (var rate in ratePage.Items)
            {
                // friendly rate type
                var rateType = rateTypeRepository.GetById(rate.RateTypeId);
                // When the rate type is unknown, RateType, IsMarkup and HasCost keep their
                // defaults and the rate is treated as a value rate. HasCost is true only for types
                // that are neither charge-only nor markup.
                if (rateType != null)
                {
                    rate.RateType = rateType.Name;
                    rate.IsMarkup = rateType.IsMarkup;
                    rate.HasCost = !rateType.IsChargeOnly && !rateType.IsMarkup;
                }

                // The baseline for the selected rate group: a variation in effect on VariationDate
                // with no project, stage, contact, cost center, discipline or staff scope. There
                // is no ordering, so if several such variations overlap, the first one in the
                // loaded list is taken.
                RateVariation current =
                    allRateVariations.Where(v => v.RateId == rate.Id && criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End && v.RateGroupId == rateGroupId && v.ProjectId == 0 && v.StageId == 0
                        && v.ContactId == 0 && v.CostCenterId == 0 && v.DisciplineId == 0 && v.StaffId == 0)
                        .FirstOrDefault();

                // The standard variation in effect on the date, used as the reference inside every
                // RateVariationSummary made for this rate; it may be null.
                RateVariation standardVariation =
                    allRateVariations.Where(v => v.RateId == rate.Id && criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End && v.IsStandard == true)
                        .FirstOrDefault();

                // When a rate has no standard variation for the date, the trace records every
                // variation loaded for the page, not only this rate's, which helps to see which
                // ranges or flags were missing.
                if (standardVariation == null)
                {
                    var trace = new StringBuilder();
                    trace.Append(string.Format("Standard variation null for -> {0}/{1}", rate.Id, rate.Name));
                    if (allRateVariations != null)
                    {
                        allRateVariations.ForEach((eachV) =>
                        {
                            trace.Append(string.Format(" .Variations -> START-{0}/END-{1}/V-{2}/ISSTD-{3}/PJ-{4}/RG-{5}/STG-{6}", eachV.Start, eachV.End, eachV.Value, eachV.IsStandard, eachV.ProjectId, eachV.RateGroupId, eachV.StageId));
                        });
                    }
                    TraceLogger.LogTrace(trace.ToString());
                }

                if (current != null)
                {
                    // Markups are stored as percentages and shown as fractions, so a Markup of 15
                    // gives a Current of 0.15, while value rates use Value unchanged. The equality
                    // test only short-circuits zero, which would divide to zero anyway.
                    rate.Current = rate.IsMarkup ? (current.Markup == 0 ? 0 : current.Markup / 100) : current.Value;
                    rate.CurrentStandardVariation = new RateVariationSummary(current, standardVariation, rateType, financialControls);
                }

                // project
                RateVariation currentProject =
                            allRateVariations.Where(v => v.RateId == rate.Id && v.ProjectId == criteria.ProjectId && criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End)
                        .FirstOrDefault();
                if (currentProject != null)
                {
                    rate.CurrentProject = rate.IsMarkup ? (currentProject.Markup == 0 ? 0 : currentProject.Markup / 100) : currentProject.Value;
                    rate.CurrentProjectVariation = new RateVariationSummary(currentProject, standardVariation, rateType, financialControls);
                }

                // stage
                if (criteria.StageId != 0)
                {
                    RateVariation currentStage =
                            allRateVariations.Where(v => v.RateId == rate.Id && v.StageId == criteria.StageId && criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End)
                            .FirstOrDefault();

                    if (currentStage != null)
                    {
                        // Same fraction conversion as above without the zero short-circuit; 0 /
                        // 100 is still 0, so the result is the same.
                        rate.CurrentStage = rate.IsMarkup ? (currentStage.Markup / 100) : currentStage.Value;
                        rate.CurrentStageVariation = new RateVariationSummary(currentStage, standardVariation, rateType, financialControls);
                    }
                }

                // Get all variations (project or stage specific)
                List<RateVariation> variations = null;
                // Variations tied to the project or to any of its stages. With ProjectId 0, rows
                // without a project match as well, so organisation-level variations are counted
                // too.
                variations =
                    allRateVariations.Where(v => v.RateId == rate.Id
                                                 && (v.ProjectId == criteria.ProjectId || stageIds.Contains(v.StageId))
                                                 && !v.IsDeleted)
                        .ToList();

                // VariationCount and Variations come from the same filtered list, so they always
                // agree.
                rate.VariationCount = variations.Count();
                rate.Variations = variations.Select(rv => new RateVariationSummary(rv, standardVariation, rateType, financialControls)).ToList();

                if (rate.VariationCount > 0)
                {
                    // Min and Max use the same fraction conversion as Current; for example,
                    // markups of 10 and 25 give a Min of 0.10 and a Max of 0.25. They are only
                    // computed when the list is non-empty, because Min and Max throw on an empty
                    // sequence.
                    rate.Min = variations.Where(v => v.RateId == rate.Id).Min(v => rate.IsMarkup ? v.Markup == 0 ? 0 : v.Markup / 100 : v.Value);
                    rate.Max = variations.Where(v => v.RateId == rate.Id).Max(v => rate.IsMarkup ? v.Markup == 0 ? 0 : v.Markup / 100 : v.Value);
                }
            }


            // Add the "Active" flag for "Copy from Company rates" task option
            if (rateGroupId != 0)
            {
                // Just use the existing data we have ("ratePage")
                List<long> groupRateIds = ratePage.Items.Select(r => r.Id).ToList();
                // For a rate group, being active is decided by the group rather than by the rate
                // row, so Active is replaced using the ids the group reports as active.
                List<long> activeRatesForRateGroup = unitOfWork.RateGroups.GetActiveRateList(organisationId, rateGroupId, groupRateIds);
                // ToList builds a new list, but its elements are the same RateSummary objects the
                // page holds, so setting Active here changes the returned page.
                ratePage.Items.ToList().ForEach((r) =>
                    {
                        r.Active = activeRatesForRateGroup.Contains(r.Id);
                    });
            }

            return ratePage;
        }

        /// <summary>
        /// Builds the organisation-scoped rate query for plain rate listing. A null criteria gives
        /// every rate of the organisation in the default order. Active filtering always uses the
        /// rate's own IsActive flag, because rate group 0 is passed.
        /// </summary>
        private IQueryable<Rate> GetFilteredQuery(long organisationId, RatesCriteria criteria)
        {
            IQueryable<Rate> query = Context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (criteria != null)
            {
                if (!string.IsNullOrWhiteSpace(criteria.Search))
                {
                    // Substring search on the name, whereas the Name criterion below requires an
                    // exact match; both can apply together.
                    query = query.Where(x => x.Name.Contains(criteria.Search));
                }

                if (!string.IsNullOrWhiteSpace(criteria.Name))
                {
                    query = query.Where(x => x.Name == criteria.Name);
                }

                // Null ActiveId counts as 1 (active only), 0 selects inactive only, and any other
                // value leaves the active state unfiltered.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = AppendIsActiveClause(query, 0, true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = AppendIsActiveClause(query, 0, false);
                }

                if (criteria.TypeId.HasValue)
                {
                    query = query.Where(x => x.TypeId == criteria.TypeId);
                }

                // Tag filtering materialises the query so far, looks up the tags of those rates
                // whose text contains any comma-separated term, ignoring case and surrounding
                // spaces, and keeps only the rates that have such a tag. For example, "Urgent,
                // site" matches a tag "Site visit". From here on the query is LINQ over an
                // in-memory list, so the CreatedBy, UpdatedBy and date filters that follow run in
                // .NET with its string comparison instead of in SQL.
                if (!string.IsNullOrEmpty(criteria.Tags))
                {
                    var tagCol = criteria.Tags.Split(',');
                    var itemsAsList = query.ToList();
                    var rateIds = itemsAsList.Select(a => a.Id).ToArray();
                    var matchedTags = Context.Tags.Where(a => a.ParentTypeId == (long)TagParentType.Rates &&
                            rateIds.Contains(a.ParentId) &&
                            tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))
                        );
                    // The ids are replaced by the parents of the matching tags; a rate with
                    // several matching tags appears more than once in this array, but the Contains
                    // test below still keeps it only once.
                    rateIds = matchedTags.Select(a => a.ParentId).ToArray();
                    query = itemsAsList.Where(a => rateIds.Contains(a.Id)).AsQueryable();
                }

                if (!string.IsNullOrWhiteSpace(criteria.CreatedBy))
                {
                    // Substring match on the creator's name; the UpdatedBy criterion below works
                    // the same way.
                    query = query.Where(d => d.CreatedBy.Contains(criteria.CreatedBy));
                }

                if (criteria.CreatedDate.HasValue)
                {
                    // Inclusive lower bound: rates created at or after the given instant are kept.
                    // UpdatedDate below is applied the same way.
                    query = query.Where(x => x.CreatedDate >= criteria.CreatedDate.Value);
                }

                if (!string.IsNullOrWhiteSpace(criteria.UpdatedBy))
                {
                    query = query.Where(d => d.UpdatedBy.Contains(criteria.UpdatedBy));
                }

                if (criteria.UpdatedDate.HasValue)
                {
                    query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDate.Value);
                }
            }

            // default order
            query = query.OrderBy(x => x.TypeId).ThenBy(x => x.Name);

            return query;
        }

        /// <summary>
        /// Builds the organisation-scoped query for summary views and reports through rateGroupId
        /// which rate group the view refers to. The group comes from parsing criteria.ViewName; it
        /// is 0 for standard rates or when the name is not a number. Besides the shared filters it
        /// can require a variation for a contact, a project or the rate group, and it applies the
        /// tag filter last.
        /// </summary>
        private IQueryable<Rate> GetFilteredQuery(long organisationId, RatesSummaryCriteria criteria, out long rateGroupId)
        {
            IQueryable<Rate> query = Context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId);
            rateGroupId = 0; // this will be 0 for standard rates.

            if (criteria != null)
            {
                // A ViewName such as "12" selects rate group 12, while a non-numeric name like
                // "Standard" fails to parse and leaves rateGroupId at 0.
                long.TryParse(criteria.ViewName, out rateGroupId);

                if (!string.IsNullOrWhiteSpace(criteria.Search))
                {
                    query = query.Where(x => x.Name.Contains(criteria.Search));
                }

                if (!string.IsNullOrWhiteSpace(criteria.Name))
                {
                    query = query.Where(x => x.Name == criteria.Name);
                }

                // Active filtering uses the parsed group id, so for a group view a rate counts as
                // active or inactive according to its group variations rather than its own flag.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = AppendIsActiveClause(query, rateGroupId, true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = AppendIsActiveClause(query, rateGroupId, false);
                }

                if (criteria.TypeId.HasValue)
                {
                    query = query.Where(x => x.TypeId == criteria.TypeId);
                }

                // Keeps rates that have at least one non-deleted variation for that contact. The
                // project filter below works the same way with the project id.
                if (criteria.ContactId > 0)
                {
                    query = query.Where(x => x.Variations.Where(a => a.ContactId == criteria.ContactId && a.IsDeleted == false).Any());
                }

                if (criteria.ProjectId > 0)
                {
                    query = query.Where(x => x.Variations.Where(a => a.ProjectId == criteria.ProjectId && a.IsDeleted == false).Any());
                }

                // TypeOptions must not be null; the option values are converted with ToLong and
                // used as an allowed list of type ids.
                if (criteria.TypeOptions.Count > 0)
                {
                    var types = criteria.TypeOptions.Select(t => t.Value.ToLong()).ToList();
                    query = query.Where(x => types.Contains(x.TypeId));
                }

                if (rateGroupId != 0)
                {
                    // The group is looked up within the organisation and its Id is then read
                    // without a null check, so the parsed id must exist for this organisation.
                    RateGroup rateGroup = unitOfWork.RateGroups.GetById(organisationId, rateGroupId);
                    rateGroupId = rateGroup.Id; // To check other Rate group variation rows with DefaultRate = true , we will use this Id to filter them
                    // Only rates with at least one variation row in this rate group remain,
                    // whether that row is deleted or not.
                    query = query.Where(x => x.Variations.Where(rv => rv.RateGroupId == rateGroup.Id).Any());
                }

                // The same in-memory tag filter as in the other overload; it runs after the rate
                // group filter, so only rates already in the group are materialised.
                if (!string.IsNullOrEmpty(criteria.Tags))
                {
                    var tagCol = criteria.Tags.Split(',');
                    var itemsAsList = query.ToList();
                    var rateIds = itemsAsList.Select(a => a.Id).ToArray();
                    var matchedTags = Context.Tags.Where(a => a.ParentTypeId == (long)TagParentType.Rates &&
                            rateIds.Contains(a.ParentId) &&
                            tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))
                        );
                    rateIds = matchedTags.Select(a => a.ParentId).ToArray();
                    query = itemsAsList.Where(a => rateIds.Contains(a.Id)).AsQueryable();
                }
            }

            // default order
            query = query.OrderBy(x => x.TypeId).ThenBy(x => x.Name);

            return query;
        }
        /// <summary>
        /// Pages rate summaries for the standard list, a rate group view, a contact or a project.
        /// Each rate gets its current variation, meaning the group baseline for the contact (or
        /// with no contact), then the variations that the criteria put in focus, and min/max across
        /// them. As in GetPagedProjectRates, a group view replaces Active with the group's active
        /// list.
        /// </summary>
        public IPagingList<RateSummary> GetPagedSummary(long organisationId, RatesSummaryCriteria criteria)
        {
            long rateGroupId;
            // rateGroupId comes back from the filter method, parsed from criteria.ViewName, and
            // then drives the choice of current variation and the final Active override.
            var query = GetFilteredQuery(organisationId, criteria, out rateGroupId);

            var ratePage = query.Select((r) => new RateSummary()
            {
                Id = r.Id,
                Active = r.IsActive,
                Current = 0,
                Name = r.Name,
                Max = 0,
                Min = 0,
                RateTypeId = r.TypeId,
                VariationCount = 0
            }).ToPagingList(criteria, true);

            // Fetch all the rates variations in one hit

            var rateIds = ratePage.Items.Select(r => r.Id).ToList();
            // One query for all non-deleted variations of the rates on the page; everything below
            // filters this in-memory list.
            var allRateVariations = Context.RateVariations.Where(v => v.OrganisationId == organisationId && v.IsDeleted == false && rateIds.Contains(v.RateId)).ToList();

            var financialControls = unitOfWork.FinancialControls.Current(organisationId);

            // calculate 'friendly' data
            var rateTypeRepository = new RateTypeRepository();

            foreach (var rate in ratePage.Items)
            {
                // friendly rate type
                var rateType = rateTypeRepository.GetById(rate.RateTypeId);
                if (rateType != null)
                {
                    rate.RateType = rateType.Name;
                    rate.IsMarkup = rateType.IsMarkup;
                    rate.HasCost = !rateType.IsChargeOnly && !rateType.IsMarkup;
                }

                // Candidates for the current value: variations of the view's rate group without
                // stage, cost center, discipline or project scope, whose contact equals
                // criteria.ContactId. A ContactId of 0 therefore means rows with no contact.
                var current = allRateVariations.Where(v => v.RateId == rate.Id && v.RateGroupId == rateGroupId && v.StageId == 0 && v.CostCenterId == 0 && v.DisciplineId == 0 &&
                            v.ProjectId == 0 && v.ContactId == criteria.ContactId);

                var standardVariations = allRateVariations.Where(v => v.RateId == rate.Id && v.IsStandard);
                // A VariationDate of 0 or less skips the date window, so every candidate competes
                // and the one with the latest End wins below.
                if (criteria.VariationDate > 0)
                {
                    current = current.Where(v => criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End);
                    standardVariations = standardVariations.Where(v => criteria.VariationDate >= v.Start && criteria.VariationDate <= v.End);
                }

                // Picks the candidate that ends last. For example, with ranges ending 20191231 and
                // 99999999 and no date given, the open-ended variation becomes current.
                var currentVariation = current.OrderByDescending(r => r.End).FirstOrDefault();
                var standardVar = standardVariations.OrderByDescending(r => r.End).FirstOrDefault();

                if (currentVariation != null)
                {
                    // Converts a stored markup percentage to a fraction, for example 12 becomes
                    // 0.12, while value rates use Value as stored.
                    rate.Current = rate.IsMarkup ? (currentVariation.Markup == 0 ? 0 : currentVariation.Markup / 100) : currentVariation.Value;
                    rate.CurrentStandardVariation = new RateVariationSummary(currentVariation, standardVar, rateType, financialControls);
                }

                if (criteria.ContactId != 0 && currentVariation != null)
                {
                    rate.Current = rate.IsMarkup ? (currentVariation.Markup == 0 ? 0 : currentVariation.Markup / 100) : currentVariation.Value;
                }


                List<RateVariation> variations = null;
                // The variation list has one scope, in this order of precedence: the contact if
                // one is given, otherwise the project, otherwise every non-deleted variation of
                // the rate.
                if (criteria.ContactId != 0)
                {
                    variations = allRateVariations.Where(v => v.RateId == rate.Id && v.ContactId == criteria.ContactId && !v.IsDeleted).ToList();
                }
                else if (criteria.ProjectId != 0)
                {
                    variations = allRateVariations.Where(v => v.RateId == rate.Id && v.ProjectId == criteria.ProjectId && !v.IsDeleted).ToList();
                }
                else
                {
                    variations = allRateVariations.Where(v => v.RateId == rate.Id && !v.IsDeleted).ToList();
                }


                rate.VariationCount = variations.Count();

                // Only the ids, amounts and the StartAsInt/EndAsInt dates are copied here, unlike
                // the other summary methods, which also pass the standard variation, rate type and
                // financial controls.
                rate.Variations = variations.Select(a => new RateVariationSummary()
                {
                    ContactId = a.ContactId,
                    Cost = a.Cost,
                    StartAsInt = a.Start,
                    EndAsInt = a.End,
                    Id = a.Id,
                    Value = a.Value,
                    Markup = a.Markup,
                    ProjectId = a.ProjectId
                }).ToList();

                if (rate.VariationCount > 0)
                {
                    // The same percentage-to-fraction conversion as Current, written with
                    // different grouping but giving the same result; Min and Max are computed only
                    // when at least one variation exists.
                    rate.Min = variations.Where(v => v.RateId == rate.Id).Min(v => rate.IsMarkup ? (v.Markup == 0 ? 0 : v.Markup) / 100 : v.Value);
                    rate.Max = variations.Where(v => v.RateId == rate.Id).Max(v => rate.IsMarkup ? (v.Markup == 0 ? 0 : v.Markup) / 100 : v.Value);
                }

            }


            if (rateGroupId != 0)
            {
                // Just use the existing data we have ("ratePage")
                List<long> groupRateIds = ratePage.Items.Select(r => r.Id).ToList();
                // Group activity overrides the rate's own flag for every rate on the page, in the
                // same way as in GetPagedProjectRates.
                List<long> activeRatesForRateGroup = unitOfWork.RateGroups.GetActiveRateList(organisationId, rateGroupId, groupRateIds);
                ratePage.Items.ToList().ForEach((r) =>
                {
                    r.Active = activeRatesForRateGroup.Contains(r.Id);
                });
            }

            return ratePage;
        }

        /// <summary>
        /// Every rate of the organisation, loaded without variations and without ordering.
        /// </summary>
        public IList<Rate> All(long organisationId)
        {
            return Context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Pages the filtered and ordered query from the RatesCriteria overload; paging happens in
        /// the query unless a tag filter has already moved it into memory.
        /// </summary>
        public IPagingList<Rate> GetPaged(long organisationId, RatesCriteria criteria)
        {
            return GetFilteredQuery(organisationId, criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// Builds one rate's detail summary for the given rate group (0 meaning standard rates). It
        /// loads the rate with all its variations, takes the group baseline as Current, and lists
        /// the baseline rows together with any variation that the two caller-supplied filters or a
        /// contact or cost center scope select. It then fills in contact, project and stage names
        /// with one query per kind. The two filters are delegates run in memory over the loaded
        /// variations, so they can contain any logic the caller needs. A missing rate returns null.
        /// </summary>
        public RateSummary GetSummaryById(long organisationId, long Id, Func<long, bool> projectRateVariationFilter, Func<long, bool> stageRateVariationFilter, long groupId = 0)
        {
            var query = Context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId);
            var financialControl = unitOfWork.FinancialControls.Current(organisationId);

            // Variations are included because all the selection below works on rate.Variations in
            // memory.
            var rate = Context.Rates.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id == Id)
                .Include(r => r.Variations)
                .FirstOrDefault();

            if (rate == null)
            {
                return null;
            }

            // get supporting variations
            var rateTypeRepository = new RateTypeRepository();


            var rateSummary = new RateSummary
            {
                Id = rate.Id,
                Active = rate.IsActive,
                Current = 0,
                Name = rate.Name,
                Max = 0,
                Min = 0,
                RateTypeId = rate.TypeId,
                VariationCount = 0,
                IsSyncToConnect = rate.IsSyncToConnect
            };

            // friendly rate type
            var rateType = rateTypeRepository.GetById(rateSummary.RateTypeId);
            if (rateType != null)
            {
                rateSummary.RateType = rateType.Name;
                rateSummary.IsMarkup = rateType.IsMarkup;
                rateSummary.HasCost = !rateType.IsChargeOnly && !rateType.IsMarkup;
            }

            // required in staff rate lookup
            if (groupId != 0)
            {
                // A real group is looked up for the staff rate lookup; for group 0 a placeholder
                // group with Id 0 and the localised standard description is used instead, so
                // RateGroup is never left unset.
                rateSummary.RateGroup = unitOfWork.RateGroups.GetById(organisationId, groupId);
            }
            else
            {
                rateSummary.RateGroup = new RateGroup { Id = 0, Description = Strings.StandardRateGroup };
            }


            // set standard variation
            var current = rate.Variations.Where(v => v.IsStandard && !v.IsDeleted).OrderByDescending(r => r.End).FirstOrDefault();

            // set other baseline variations
            var ctx = rate.Variations.Where(v => v.RateGroupId == groupId && !v.IsDeleted
                && v.RateGroupId == groupId && v.ProjectId == 0 && v.StageId == 0 && v.ContactId == 0)
                .OrderByDescending(r => r.End).FirstOrDefault();

            if (ctx != null)
            {
                // Markup percentages become fractions, so a Markup of 8 gives a Current of 0.08.
                rateSummary.Current = rateSummary.IsMarkup ? (ctx.Markup == 0 ? 0 : ctx.Markup / 100) : ctx.Value;
                rateSummary.CurrentStandardVariation = new RateVariationSummary(ctx, current, rateType, financialControl);
            }


            // set project specific var count
            rateSummary.VariationCount = rate.Variations
                .Where(v => !v.IsDeleted && v.RateGroupId == groupId && v.ProjectId == 0 && v.StageId == 0 && v.ContactId == 0)
                .Count(); 
            if (rateSummary.VariationCount > 0)
            {
                // Guarded by the count, because Min and Max throw on an empty sequence. The guard
                // only checks the baseline rows, but the rate then has at least one non-deleted
                // variation, so the sequence is never empty.
                rateSummary.Min = rate.Variations.Where(v => v.RateId == rate.Id && !v.IsDeleted).Min(v => rateSummary.IsMarkup ? (v.Markup == 0 ? 0 : v.Markup) / 100 : v.Value);
                rateSummary.Max = rate.Variations.Where(v => v.RateId == rate.Id && !v.IsDeleted).Max(v => rateSummary.IsMarkup ? (v.Markup == 0 ? 0 : v.Markup) / 100 : v.Value);
            }

            // for standard rates show organisation level rates + any variations added to any project/stage.
            rate.Variations.Where(v => v.RateGroupId == groupId && v.ProjectId == 0 && v.StageId == 0 && v.ContactId == 0 && !v.IsDeleted)
                .Union(rate.Variations
                    .Where(specificVariation => !specificVariation.IsDeleted &&
                        (projectRateVariationFilter(specificVariation.ProjectId)
                        || stageRateVariationFilter(specificVariation.StageId)
                        || specificVariation.ContactId != 0
                        || specificVariation.CostCenterId != 0)
                    ))
                .OrderBy(v => v.ProjectId).ThenBy(v => v.ContactId).ThenByDescending(v => v.Start)
                .ToList().ForEach(v =>
                    rateSummary.Variations.Add(new RateVariationSummary(v, current, rateType, financialControl))
                );


            // Contact display names: companies use Name, and people use first and last name joined
            // with a space and trimmed, so a person with only a first name shows just that name.
            var contactIds = rateSummary.Variations.Where(v => v.ContactId != 0).Select(v => v.ContactId).ToList();
            if (contactIds.Count > 0)
            {
                var contacts = Context.Contacts.AsQueryable().Where(c => contactIds.Contains(c.Id) && c.OrganisationId == organisationId)
                    .ToList();
                contacts.ForEach(c =>
                    rateSummary.Variations.Where(v => v.ContactId == c.Id).ToList().ForEach(v => v.Contact = c.IsCompany ? c.Name : string.Format("{0} {1}", c.FirstName, c.LastName).Trim())
                );
            }

            // One query fetches all the referenced projects of the organisation; each variation
            // tied to a project then gets its name and number.
            var projectIds = rateSummary.Variations.Where(v => v.ProjectId != 0).Select(v => v.ProjectId).ToList();
            if (projectIds.Count > 0)
            {
                var projects = Context.Projects.AsQueryable().Where(p => projectIds.Contains(p.Id) && p.OrganisationId == organisationId)
                    .ToList();
                projects.ForEach(p =>
                    rateSummary.Variations.Where(v => v.ProjectId == p.Id).ToList()
                        .ForEach(v =>
                        {
                            v.Project = p.Name;
                            v.ProjectNumber = p.Number;
                        })
                );
            }

            // Stage names are filled the same way with one query; the variable named projects
            // holds stages in this block.
            var stageIds = rateSummary.Variations.Where(v => v.StageId != 0).Select(v => v.StageId).ToList();
            if (stageIds.Count > 0)
            {
                var projects = Context.Stages.AsQueryable().Where(s => stageIds.Contains(s.Id) && s.OrganisationId == organisationId)
                    .ToList();
                projects.ForEach(s =>
                    rateSummary.Variations.Where(v => v.StageId == s.Id).ToList()
                        .ForEach(v => v.StageName = s.Name)
                );
            }

            // For a group, a null active list counts as active, and otherwise the rate is active
            // only when the group lists its id.
            if (groupId != 0)
            {
                List<long> activeRatesForRateGroup = unitOfWork.RateGroups
                    .GetActiveRateList(organisationId, groupId, new List<long> { rateSummary.Id });
                rateSummary.Active = activeRatesForRateGroup == null || activeRatesForRateGroup.Contains(rateSummary.Id);
            }

            return rateSummary;
        }

        /// <summary>
        /// Loads one rate of the organisation with its variations, or null when none matches.
        /// </summary>
        public Rate GetById(long organisationId, long Id)
        {
            return Context.Rates.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == Id)
                .Include(r => r.Variations)
                .FirstOrDefault();
        }

        /// <summary>
        /// Finds the organisation's rate by its lump-sum type rather than by name, with variations;
        /// if several exist, whichever the database returns first is used.
        /// </summary>
        public Rate GetLumpSum(long organisationId)
        {
            return Context.Rates.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.TypeId == (long)WellKnownConstants.RateType.LumpSum)
                .Include(r => r.Variations)
                .FirstOrDefault();
        }

        /// <summary>
        /// Looks up the rate of the fixed-contingency type, which onboarding seeds under
        /// Strings.ForecastContingency, together with its variations.
        /// </summary>
        public Rate GetForecastContingency(long organisationId)
        {
            return Context.Rates.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.TypeId == (long)WellKnownConstants.RateType.FixedContingency)
                .Include(r => r.Variations)
                .FirstOrDefault();
        }

        /// <summary>
        /// Serves the lookup from the per-organisation cache. The entity returned is the one held
        /// in the cache and may not reflect changes made since it was loaded.
        /// </summary>
        public Rate GetByIdCached(long organisationId, long Id)
        {
            return Cache(organisationId)
                .Where(i => i.Id == Id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Creates a rate from an entry with a base variation that has no rate group and is
        /// open-ended. It also adds one variation per rate group of the organisation, skipping Id
        /// 0, each with a value adjusted by the group's method and initial percentage, and active
        /// only when the entry lists that group. For example, with groups 0, 4 and 9 and
        /// RateGroupIds {4}, the rate gets the base variation plus variations for group 4 (active)
        /// and group 9 (inactive). Nothing is saved, and the returned rate has no database id until
        /// the caller commits.
        /// </summary>
        public Rate Create(long organisationId, RateEntry rateEntry)
        {
            var rate = new Rate
            {
                TypeId = rateEntry.TypeId,
                Name = rateEntry.Name,
                IsActive = rateEntry.IsActive,
                IsSyncToConnect = rateEntry.IsSyncToConnect,
                Sort = rateEntry.Sort,
                ColorAslong = rateEntry.Color,
                OrganisationId = organisationId
            };

            // The base variation keeps the default RateGroupId, which makes it the standard
            // baseline that group-0 lookups elsewhere select.
            var variation = new RateVariation { Rate = rate };

            variation.OrganisationId = organisationId;
            variation.Value = rateEntry.Value;
            variation.Cost = rateEntry.Cost;
            variation.OverheadCost = rateEntry.OHCost;
            variation.Markup = rateEntry.Markup;

            // forever until end of days!
            variation.Start = 19010101;
            variation.End = 99999999;
            variation.IsActive = true;

            // The second argument is passed as false; the returned groups may include one with Id
            // 0, which is skipped below.
            var rateGroups = unitOfWork.RateGroups.GetAllRateGroups(organisationId, false);
            if (rateGroups != null)
            {
                rateGroups.ForEach(rg =>
                {
                    // return inside the lambda only skips this group, because ForEach calls the
                    // lambda once per group.
                    if (rg.Id == 0)
                        return;

                    // A null RateGroupIds means the rate is in no group: each group still gets a
                    // variation, but it is inactive and its value is adjusted with isRateInGroup
                    // false.
                    var isRateInGroup = (rateEntry.RateGroupIds != null && rateEntry.RateGroupIds.Contains(rg.Id));

                    // Only Value is adjusted; Cost, OverheadCost and Markup are copied from the
                    // entry unchanged.
                    var adjustedValue = unitOfWork.RateGroups.GetAdjustedValue(rg.AdjustmentMethod, rg.InitalPercent,
                        rateEntry.Value, rateEntry.TypeId, isRateInGroup);

                    var variationRateGroup = new RateVariation { Rate = rate }; // Variation to use current Rate ( Added above)
                    variationRateGroup.OrganisationId = organisationId;
                    variationRateGroup.Value = adjustedValue;
                    variationRateGroup.Cost = rateEntry.Cost;
                    variationRateGroup.OverheadCost = rateEntry.OHCost;
                    variationRateGroup.Markup = rateEntry.Markup;
                    // forever until end of days!
                    variationRateGroup.Start = 19010101;
                    variationRateGroup.End = 99999999;
                    // The group variation is active only for groups the entry selected, which is
                    // the flag AppendIsActiveClause reads when a group view filters on activity.
                    variationRateGroup.IsActive = isRateInGroup;
                    variationRateGroup.RateGroupId = rg.Id;

                    _context.RateVariations.Add(variationRateGroup);
                });
            }

            // A contact or project scope is applied only to the base variation and only for
            // positive ids; group variations stay unscoped.
            if (rateEntry.ContactId > 0) variation.ContactId = rateEntry.ContactId;
            if (rateEntry.ProjectId > 0) variation.ProjectId = rateEntry.ProjectId;

            // Adding the base variation, whose Rate navigation points at the new rate, also adds
            // the rate through the object graph.
            Context.RateVariations.Add(variation);

            return rate;
        }


        /// <summary>
        /// Creates an empty rate for the organisation, lets the callback fill it in, and only then
        /// adds it to the context, so the callback sees the entity before tracking starts.
        /// </summary>
        public Rate Create(long organisationId, Action<Rate> onCreated)
        {
            var rate = new Rate { OrganisationId = organisationId };
            onCreated.Invoke(rate);
            _context.Rates.Add(rate);
            return rate;
        }

        /// <summary>
        /// Derives a cost from a standard staff variation by removing the organisation's target
        /// profit, taken from the financial controls in effect on the variation's start date. For
        /// example, a Value of 250 with a TargetProfit of 25 gives 250 / 1.25 = 200.00, and a Value
        /// of 100 with a TargetProfit of 30 gives 76.92. Any other case returns zero: no financial
        /// record, a zero target profit, an unknown or non-staff rate type, or a non-standard
        /// variation.
        /// </summary>
        public decimal ComputeStandardCost(long organisationId, Rate rate, RateVariation variation)
        {
            // Start is stored as an integer date, so it is converted with IntToDate before the
            // financial controls are looked up.
            int date = variation.Start;
            var financialRecord = unitOfWork.FinancialControls.GetByDate(organisationId, date.IntToDate());

            var rateType = unitOfWork.RateTypes.GetById(rate.TypeId);

            var cost = decimal.Zero;
            if (financialRecord != null
                && financialRecord.TargetProfit != decimal.Zero
                && rateType != null
                && rateType.IsStaff
                && variation.IsStandard)
            {
                // Rounded to two places with midpoint values rounded away from zero. Target profit
                // must be non-zero here; 1 + TargetProfit/100 only becomes zero at a target profit
                // of -100.
                cost = Math.Round(variation.Value / (1 + (financialRecord.TargetProfit / 100)), 2,
                    MidpointRounding.AwayFromZero);
            }
            return cost;
        }

        public List<RateGroup> GetAllRateGroups(long organisationId)
        {
            // Returns only the organisation's active rate groups, sorted by description; the sort
            // is written before the filter, but the database applies both in one query.
            return Context.RateGroups
                .OrderBy(rg => rg.Description)
                .Where(rg => rg.IsActive == true && rg.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// Copies only Name and IsActive onto the tracked rate found by id; every other field of
        /// the argument is ignored. A missing id throws KeyNotFoundException with the localised
        /// not-found message, and the tracked entity is returned for the caller to save.
        /// </summary>
        public Rate Update(Rate rate)
        {
            var rateForUpdate = Context.Rates.SingleOrDefault(x => x.Id == rate.Id);

            if (rateForUpdate == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            rateForUpdate.Name = rate.Name;
            rateForUpdate.IsActive = rate.IsActive;

            return rateForUpdate;
        }

        /// <summary>
        /// Removes every variation of the rate within the organisation, including ones flagged as
        /// deleted, and then the rate itself. A rate that does not exist is not an error: any
        /// variations found are still removed and nothing else happens.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            // remove variations
            foreach (var variation in Context.RateVariations.Where(x => x.OrganisationId == organisationId && x.RateId == id).ToList())
            {
                Context.RateVariations.Remove(variation);
            }

            // Looked up after the variations have been marked for removal, so when the caller
            // commits, the rate and its variations go in the same save.
            var rate = Context.Rates.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (rate != null)
            {
                Context.Rates.Remove(rate);
            }
        }

        /// <summary>
        /// True when no other rate of the organisation has the same name and type; uniqueness is
        /// per type, so the same name may exist under another type. Pass id 0 for a new rate. For
        /// example, checking id 0 with type 20 and the name of an existing type-20 rate returns
        /// false.
        /// </summary>
        public bool IsUnique(long organisationId, long id, long typeId, string name)
        {
            var existing = Context.Rates.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Name == name
                    && r.TypeId == typeId).FirstOrDefault();
            return existing == null;
        }

        /// <summary>
        /// Reports whether anything references the rate, checking in turn transactions in their
        /// cost, charge and invoice roles, task rate staff rows and staff rates, and returning true
        /// at the first hit so later checks are skipped.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            // cost rate
            if (Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.CostRateVariation.RateId == id).Count() > 0)
            {
                return true;
            }

            // charge rate
            if (Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.RateVariation.RateId == id).Count() > 0)
            {
                return true;
            }

            // invoice rate
            if (Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.InvoiceRateVariation.RateId == id).Count() > 0)
            {
                return true;
            }

            // staffing
            if (Context.TaskRateStaff.AsQueryable().Where(t => t.RateId == id).Count() > 0)
            {
                return true;
            }

            if (Context.StaffRates.Where(sr => sr.OrganisationId == organisationId && sr.RateId == id).Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any staff member in the organisation has this rate as the default in their
        /// staff rate link.
        /// </summary>
        public bool IsPrimaryForStaff(long organisationId, long rateId)
        {

            return Context.StaffRates.Where(sr => sr.OrganisationId == organisationId && sr.RateId == rateId && sr.IsDefault == true).Any();

        }

        /// <summary>
        /// Gathers usage counts for one rate: variations, staff links, transactions, budget tasks
        /// and budget templates. The last three come from raw SQL counts, so they do not depend on
        /// what the context has loaded. A rate that does not exist gives null.
        /// </summary>
        public RateUsage GetRateUsage(long organisationId, long rateId)
        {
            var rate = GetById(organisationId, rateId);
            if (rate == null)
            {
                return null;
            }

            var rateUsage = new RateUsage { Id = rate.Id, Rate = rate.Name };

            if (rate.Variations.Where(v => !v.IsDeleted).ToList().Count > 0)
            {
                rateUsage.Variations = rate.Variations.Count;
            }
            // Staff is set only when the StaffRates collection is available on the loaded entity;
            // otherwise the count keeps RateUsage's default.
            if (rate.StaffRates != null)
            {
                rateUsage.Staff = rate.StaffRates.Count;
            }

            rateUsage.Transactions = getRateTransactionCount(organisationId, rateId);
            rateUsage.Budgets = getRateTasksCount(organisationId, rateId);
            rateUsage.BudgetTemplates = getRateTaskTemplateCount(organisationId, rateId);

            return rateUsage;
        }

        private int getRateTransactionCount(long organisationId, long rateId)
        {
            // Choose a long query that outperforms EF linq (apx 40% faster)
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@p0", organisationId),
                new SqlParameter("@p1", rateId)
            };


            var query = @"
                SELECT count(*) as [Count] FROM transactions WHERE organisationId = @p0 AND 
                    (rateId = @p1 OR costRateId = @p1 OR invoiceRateId = @p1)";

            // count(*) always returns one row, so the fallback to a new SQLCountResult only
            // matters if no row is materialised.
            var results = Context.Database.SqlQuery<SQLCountResult>(query, parameters.ToArray()).ToList().FirstOrDefault() ?? new SQLCountResult();
            return results.Count;
        }

        /// <summary>
        /// Counts taskRates rows for the rate. Unlike the other two counts, any failure is logged
        /// and reported as 0, so GetRateUsage still returns when this query fails.
        /// </summary>
        private int getRateTasksCount(long organisationId, long rateId)
        {
            try
            {
                // Choose a long query that outperforms EF linq (apx 40% faster)
                var parameters = new List<SqlParameter>
                {
                    new SqlParameter("@p0", organisationId),
                    new SqlParameter("@p1", rateId)
                };


                var query = @"
                SELECT count(*) as [Count]  FROM taskRates WHERE organisationId = @p0 AND rateId = @p1";

                var results = Context.Database.SqlQuery<SQLCountResult>(query, parameters.ToArray()).ToList().FirstOrDefault() ?? new SQLCountResult();
                return results.Count;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Counts the budget templates that use the rate, in the same way as the transaction count;
        /// here exceptions are not caught, so they reach the caller.
        /// </summary>
        private int getRateTaskTemplateCount(long organisationId, long rateId)
        {
            // Choose a long query that outperforms EF linq (apx 40% faster)
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@p0", organisationId),
                new SqlParameter("@p1", rateId)
            };


            var query = @"
                SELECT count(*) as [Count] FROM workbreakdownTaskTemplates WHERE organisationId = @p0 AND rateId = @p1";

            var results = Context.Database.SqlQuery<SQLCountResult>(query, parameters.ToArray()).ToList().FirstOrDefault() ?? new SQLCountResult();
            return results.Count;
        }

        /// <summary>
        /// Lists project/transaction id pairs for transactions that use the variation in any of the
        /// charge, cost or invoice roles; each transaction appears once, whichever roles match.
        /// </summary>
        public List<ParentIdChildId> FindProjectTransactionsForRateVariation(long organisationId, long rateVariationId)
        {
            // Choose a long query that outperforms EF linq (apx 40% faster)
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@p0", organisationId),
                new SqlParameter("@p1", rateVariationId)
            };


            var query = @"
                SELECT ProjectId as [ParentId], Id as [ChildId] 
                FROM transactions 
                WHERE organisationId = @p0 AND (rateVariationId = @p1 OR costRateVariationId = @p1 OR invoiceRateVariationId = @p1)";

            return Context.Database.SqlQuery<ParentIdChildId>(query, parameters.ToArray()).ToList();
        }

        /// <summary>
        /// Lists project/task id pairs for tasks whose budget uses the variation; only the task's
        /// own rateVariationId column is checked.
        /// </summary>
        public List<ParentIdChildId> FindProjectBudgetForRateVariation(long organisationId, long rateVariationId)
        {
            // Choose a long query that outperforms EF linq (apx 40% faster)
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@p0", organisationId),
                new SqlParameter("@p1", rateVariationId)
            };


            var query = @"
                SELECT ProjectId as [ParentId], Id as [ChildId] 
                FROM Tasks 
                WHERE organisationId = @p0 AND rateVariationId = @p1";

            return Context.Database.SqlQuery<ParentIdChildId>(query, parameters.ToArray()).ToList();

        }

        /// <summary>
        /// Finds the latest rate date of invoiced or draft-invoiced transactions that used the rate
        /// as their invoice rate, narrowed by any non-zero filter for rate group (through the
        /// stages using it), project, contact, staff and stage. When nothing matches, the date for
        /// 19010101 is returned as a sentinel. Only the rate and organisation filters run in SQL;
        /// the six columns are loaded and every other filter runs in memory. For example, with
        /// invoiced rate dates on the 3rd and the 10th of a month, the 10th is returned with its
        /// time part removed.
        /// </summary>
        public DateTime GetRateLastInvoiceDate(long organisationId, long rateId, long projectID, long contactID,
            long staffID, long subProjectID, long rateGroupId)
        {
            RateVariationUsage usage = new RateVariationUsage();

            var transactions =
                Context.Transactions.AsQueryable()
                    .Where(t => t.OrganisationId == organisationId && t.InvoiceRateId == rateId);


            var retrievedData = transactions.Select(tx => new
            {
                tx.StageId,
                tx.ProjectId,
                tx.StaffId,
                tx.ContactId,
                tx.StatusId,
                tx.RateDate
            }).ToList();

            if (rateGroupId != 0)
            {
                // Stages using the rate group, gathered without an organisation filter, so the
                // group id alone decides which transactions remain.
                var stages = Context.Stages.Where(stg => stg.RateGroupId == rateGroupId).Select(stg => stg.Id).ToList();
                retrievedData = retrievedData.Where(t => stages.Contains(t.StageId)).ToList();
            }

            if (projectID != 0)
            {
                retrievedData = retrievedData.Where(t => t.ProjectId == projectID).ToList();
            }

            if (contactID != 0)
            {
                retrievedData = retrievedData.Where(t => t.ContactId == contactID).ToList();
            }

            if (staffID != 0)
            {
                retrievedData = retrievedData.Where(t => t.StaffId == staffID).ToList();
            }

            if (subProjectID != 0)
            {
                retrievedData = retrievedData.Where(t => t.StageId == subProjectID).ToList();
            }

            long invoiceStatusID = TransactionStatus.Invoiced;
            long draftInvoiceStatusId = TransactionStatus.DraftInvoice;
            // Draft invoices count as invoiced here, so a transaction that is only on a draft can
            // still set the last invoice date.
            var invoicesOnly = retrievedData.Where(t => t.StatusId == invoiceStatusID || t.StatusId == draftInvoiceStatusId).ToList();
            if (invoicesOnly.Count() == 0)
            {
                return 19010101.IntToDate();
            }
            var latestRateDate = invoicesOnly.Max(t => t.RateDate);
            return latestRateDate.Date;
        }

        /// <summary>
        /// Describes where one variation applies and how it has been used: a display label, its
        /// date range, the invoiced and work-in-progress transaction counts with their latest
        /// dates, and the budget count with its latest task date. A variation that does not exist
        /// gives an empty usage object rather than null.
        /// </summary>
        public RateVariationUsage GetVariationUsageById(long organisationId, long variationId)
        {
            var usage = new RateVariationUsage();
            var rateVariation = Context.RateVariations.Where(r => r.OrganisationId == organisationId && r.Id == variationId)
                .FirstOrDefault();

            if (rateVariation == null)
                return usage;

            if (rateVariation.Rate != null)
            {
                usage.Rate = rateVariation.Rate.Name;
                usage.Display = "";
                // The label follows a fixed priority: standard, then project, contact, rate group
                // and stage. A variation with several scopes is therefore described only by the
                // first that applies.
                if (rateVariation.IsStandard)
                {
                    usage.Display = Strings.Standard;
                }
                else if (rateVariation.ProjectId != 0)
                {
                    var project = unitOfWork.Projects.GetById(organisationId, rateVariation.ProjectId, false, false, false);
                    usage.Display = project.Name;
                    if (project != null)
                    {
                        usage.Display.AddToCSVList(project.Name);
                    }
                }
                else if (rateVariation.ContactId != 0)
                {
                    var contact = unitOfWork.Contacts.GetById(organisationId, rateVariation.ContactId);
                    usage.Display = contact.Name;
                    if (contact != null)
                    {
                        usage.Display.AddToCSVList(contact.Name);
                    }
                }
                else if (rateVariation.RateGroupId != 0)
                {
                    var group = Context.RateGroups.Where(g => g.OrganisationId == organisationId && g.Id == rateVariation.RateGroupId)
                        .FirstOrDefault();
                    usage.Display = group.Description;
                    if (group != null)
                    {
                        usage.Display.AddToCSVList(group.Description);
                    }
                }
                else if (rateVariation.StageId != 0)
                {
                    var stage = Context.Stages.Where(s => s.OrganisationId == organisationId && s.Id == rateVariation.StageId)
                        .FirstOrDefault();
                    usage.Display = stage.Name;
                    if (stage != null)
                    {
                        usage.Display.AddToCSVList(String.Format("[{0}] {1}", stage.Project.Number, stage.Name));
                    }
                }

                // The bounds used for open-ended variations get words instead of dates: a
                // variation from 19010101 to 99999999 shows as Strings.Start + " - " +
                // Strings.Current, and other bounds appear as short dates.
                if (rateVariation.Start == 19010101)
                {
                    usage.Range = Strings.Start;
                }
                else
                {
                    usage.Range = rateVariation.Start.IntToDate().ToShortDateString();
                }

                usage.Range += " - ";

                if (rateVariation.End == 99999999)
                {
                    usage.Range += Strings.Current;
                }
                else
                {
                    usage.Range += rateVariation.End.IntToDate().ToShortDateString();
                }
            }

            // All transactions that reference the variation in any of the three roles, loaded once
            // and then split in memory.
            var allUsage =
                Context.Transactions.AsQueryable()
                    .Where(t => t.OrganisationId == organisationId && (t.RateVariationId == variationId || t.InvoiceRateVariationId == variationId || t.CostRateVariationId == variationId))
                    .ToList();

            long invoiceStatusID = TransactionStatus.Invoiced;
            long invoiceDraftstatusId = TransactionStatus.DraftInvoice;
            // Invoices count only the charge and invoice roles with invoiced or draft status,
            // while work in progress below counts any role without those statuses. A transaction
            // that uses the variation only as its cost rate and is invoiced therefore falls into
            // neither count.
            var invoices = allUsage.Where(t => (t.RateVariationId == variationId || t.InvoiceRateVariationId == variationId) && (t.StatusId == invoiceStatusID || t.StatusId == invoiceDraftstatusId)).ToList();
            usage.Invoices = invoices.Count();
            // With no invoices, the date for 19010101 stands for "never"; otherwise it is the date
            // part of the latest rate date.
            usage.InvoiceDate = usage.Invoices == 0 ? 19010101.IntToDate() : invoices.Max(t => t.RateDate).Date;

            var wips = allUsage.Where(t => t.StatusId != invoiceStatusID && t.StatusId != invoiceDraftstatusId).ToList();
            usage.WipTransactions = wips.Count();
            usage.WIPDate = usage.WipTransactions == 0 ? 19010101.IntToDate() : wips.Max(t => t.RateDate).Date;

            // Budgets are task rate staff rows that use the variation; each one's date is its
            // task's start date, or its created date when there is no start date.
            var budgets = Context.TaskRateStaff.Where(t => t.Task.OrganisationId == organisationId && t.RateVariationId == variationId).ToList();
            usage.Budgets = budgets.Count();
            usage.BudgetDate = usage.Budgets == 0 ? 19010101.IntToDate() : budgets.Max(t => t.Task.StartDate.GetValueOrDefault(t.Task.CreatedDate)).Date;

            return usage;
        }

        /// <summary>
        /// Output a full rate list for a contact, without stage/cc overrides etc.
        /// </summary>
        public List<RateExportEntry> GetRatesExportList(long organisationId, long contactId = 0, long projectId = 0)
        {
            var types = new Dictionary<int, string>();

            // The join gives one row per matching variation, so a rate appears once for each
            // non-deleted variation with exactly this contact and project. The defaults of 0
            // select rows with neither.
            return (from rate in Context.Rates
                    join variations in Context.RateVariations on rate.Id equals variations.RateId
                    where rate.OrganisationId == organisationId
                       && variations.ContactId == contactId
                       && variations.ProjectId == projectId
                       && variations.IsDeleted == false
                    select new RateExportEntry
                    {
                        // IsStandardRate is true for rows with neither a contact nor a project,
                        // which is always the case for the default call with both ids at 0.
                        RateId = rate.Id,
                        Name = rate.Name,
                        Active = rate.IsActive,
                        RateTypeId = rate.TypeId,
                        StartDate = variations.Start,
                        EndDate = variations.End,
                        Cost = variations.Cost,
                        Value = variations.Value,
                        Markup = variations.Markup,
                        IsStandardRate = (variations.ContactId == 0 && variations.ProjectId == 0)
                    }).ToList();
        }

        /// <summary>
        /// Prices a number of units of a rate on a stage. The project's rate date, when set,
        /// replaces the given date. The variation is chosen for that date through the stage's
        /// project, the stage itself and its rate group. Expense-like types price from the cost
        /// passed in plus the variation's markup, and other types use the variation's value and
        /// cost. A missing stage, rate or variation throws with the not-found message.
        /// </summary>
        public RateCalculation Calculate(long organisationId, long stageId, long rateId, DateTime date, decimal units, decimal value, decimal cost)
        {
            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            if (stage == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            var rate = GetById(organisationId, rateId);
            if (rate == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            var project = unitOfWork.Projects.GetById(organisationId, stage.ProjectId, false, false, false);
            if (project != null)
            {
                if (project.RateDate.HasValue)
                {
                    date = project.RateDate.Value;
                }
            }

            // The two zero arguments leave those two lookup criteria unset, so only the project,
            // stage and rate group narrow the choice.
            var rateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, rateId, date, stage.ProjectId, stageId, 0, 0, stage.RateGroupId);

            if (rateVariation == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            var rateSelection = new RateSelection(rateVariation, date);

            var calculation = new RateCalculation()
            {
                Rate = rateSelection,
                Units = units
            };

            if (calculation.Rate.RateTypeId == Infrastructure.RateTypes.CashExpense || calculation.Rate.RateTypeId == Infrastructure.RateTypes.BillCharge || calculation.Rate.RateTypeId == Infrastructure.RateTypes.BillExpense)
            {
                // Expense types apply the markup to the supplied cost: a cost of 40 with a Markup
                // of 10 gives a UnitValue of 44.00, and 3 units give a Value of 132.00. Cost on
                // the calculation is not set in this branch.
                calculation.UnitValue = Math.Round((1 + (calculation.Rate.Markup / 100)) * cost, 2, MidpointRounding.AwayFromZero);
                calculation.Value = calculation.UnitValue * units;
            }
            else
            {
                // Other types use the variation's own value and cost: a Value of 150 and a Cost of
                // 90 for 2 units give a total value of 300 and a total cost of 180.
                calculation.UnitValue = calculation.Rate.Value;
                calculation.Value = calculation.Rate.Value * units;
                calculation.Cost = calculation.Rate.Cost * units;
            }

            return calculation;
        }

        /// <summary>
        /// Works backwards from a total value, finding the variation the same way as Calculate but
        /// through the cached stage, project and variation lookups. Expense types keep the given
        /// units and derive the unit value, while other types take the unit value from the
        /// variation and derive the units. Either division yields 0 when its divisor or the value
        /// is zero, instead of throwing.
        /// </summary>
        public RateCalculation CalculateUnitsAndUnitValue(long organisationId, long projectId, long stageId, long rateId, DateTime date, decimal value, decimal units)
        {
            var stage = unitOfWork.Stages.GetByIdNoIncludesCache(organisationId, projectId, stageId);
            if (stage == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            var project = unitOfWork.Projects.GetByIdNoIncludesCache(organisationId, projectId);
            if (project != null)
            {
                if (project.RateDate.HasValue)
                {
                    date = project.RateDate.Value;
                }
            }

            var rateVariation = unitOfWork.RateVariations.FindVariationForRateOnDateCached(organisationId, rateId, date, projectId, stageId, 0, 0, stage.RateGroupId);

            if (rateVariation == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            var rateSelection = new RateSelection(rateVariation, date);

            var calculation = new RateCalculation()
            {
                Rate = rateSelection,
                Value = value
            };

            if (calculation.Rate.RateTypeId == Infrastructure.RateTypes.CashExpense || calculation.Rate.RateTypeId == Infrastructure.RateTypes.BillCharge || calculation.Rate.RateTypeId == Infrastructure.RateTypes.BillExpense)
            {
                calculation.Units = units;
                // For example, a value of 100 over 3 units gives a UnitValue of 33.33, rounded to
                // two places with midpoints away from zero.
                calculation.UnitValue = calculation.Units != 0 && calculation.Value != 0 ? Math.Round(calculation.Value / calculation.Units, 2, MidpointRounding.AwayFromZero) : 0;
            }
            else
            {
                calculation.UnitValue = calculation.Rate.Value;
                // For example, a value of 500 at a unit value of 150 gives 3.33 units; because of
                // that rounding, pricing 3.33 units again with Calculate gives 499.50, not 500.
                calculation.Units = calculation.UnitValue != 0 && calculation.Value != 0 ? Math.Round(calculation.Value / calculation.UnitValue, 2, MidpointRounding.AwayFromZero) : 0;// rounding needs to be similar to RateRepository.Calculate
            }

            return calculation;
        }

        /// <summary>
        /// Picks the rate named with the localised administration label that onboarding creates. If
        /// there is none, it takes any rate of the organisation, with no ordering, and returns null
        /// when the organisation has no rates.
        /// </summary>
        public Rate Default(long organisationId)
        {
            var defaultRate = Context.Rates.AsQueryable().Where(o => o.OrganisationId == organisationId && o.Name == Strings.Administration).FirstOrDefault();

            if (defaultRate == null)
            {
                defaultRate = Context.Rates.AsQueryable().Where(o => o.OrganisationId == organisationId).FirstOrDefault();
            }

            return defaultRate;
        }

        /// <summary>
        /// Matches the name exactly within the organisation and returns the first match, loading
        /// variations only when asked to.
        /// </summary>
        public Rate GetRateByName(long organisationId, string rateName, bool includeVariations = false)
        {
            var rate = Context.Rates.Where(r => r.OrganisationId == organisationId && r.Name == rateName);

            if (includeVariations)
            {
                rate = rate.Include(r => r.Variations);
            }

            return rate.FirstOrDefault();
        }

        /// <summary>
        /// Turns an active or inactive filter into a query condition. For standard rates (group 0)
        /// it compares the rate's own IsActive flag. For a rate group it keeps rates having any
        /// variation in that group with the wanted flag. A rate with one active and one inactive
        /// variation in a group therefore passes both the active and the inactive filter.
        /// </summary>
        private IQueryable<Rate> AppendIsActiveClause(IQueryable<Rate> query, long rateGroupId, bool isActive)
        {
            if (rateGroupId == 0)
            {
                return query.Where(r =>
                                    r.IsActive == isActive
                                ); // Standard rates variations are fixed 1901-9999 so don't need to look in variations table
            }
            
            return query.Where(r =>
                                    r.Variations.Where(rv => rv.RateGroupId == rateGroupId && rv.IsActive == isActive).Any()
                                );
            
        }

        /// <summary>
        /// Returns the organisation's rate of type 99, creating it if absent as an inactive rate
        /// named "System" with one open-ended variation. The existence check queries the database,
        /// so a rate added by an earlier call that has not yet been saved is not found, and calling
        /// twice before a commit adds two.
        /// </summary>
        public Rate CreateSystemRate(long organisationId)
        {
            var rate = Context.Rates.AsQueryable()
                .Where(eachRate => eachRate.OrganisationId == organisationId && eachRate.TypeId == 99)
                .FirstOrDefault();

            if (rate != null)
            {
                return rate;
            }

            rate = new Rate
            {
                OrganisationId = organisationId,
                TypeId = 99,
                Sort = 0,
                Name = "System",
                IsActive = false,
                Variations = new List<RateVariation>
                    {
                        new RateVariation {
                            // The single variation sets only the organisation and the open-ended
                            // range; Value, Cost and Markup keep their defaults.
                            OrganisationId = organisationId,
                            Start = 19010101,
                            End = 99999999
                        }}
            };

            // Added through _context; the variation in the Variations collection is added with the
            // rate as part of the same graph.
            _context.Rates.Add(rate);
            return rate;
        }

        /// <summary>
        /// Returns the distinct active rates linked to staff in the organisation, matching
        /// IsDefault exactly. true gives only rates that are some staff member's default, and false
        /// gives only rates linked as non-default, not every linked rate. A rate that is default
        /// for one person and non-default for another appears in both results. The results are not
        /// tracked, so changes made to them are not saved by the context.
        /// </summary>
        public List<Rate> GetActiveStaffRates(long organisationId, bool primaryRatesOnly)
        {
            return  Context.StaffRates.AsNoTracking()
                .Where(r => r.OrganisationId == organisationId && r.IsDefault == primaryRatesOnly && r.Rate.IsActive)
                .Select(r => r.Rate)
                .Distinct()
                .ToList();
        }
    }
}
