/*
 * Handles storage and lookup of an organisation's disciplines through the practice database
 * context, scoping every query and change by organisation id. When an organisation is onboarded,
 * it seeds a starter list chosen by industry, with one entry marked as the default in each list.
 * Create, Update and Delete also reset the IsDefault flag on the organisation's other disciplines
 * so that normally only one default remains. The listing methods share one private filter that
 * applies the active-state filter and the text search, then sorts by name. Entities are only added
 * to, changed in or removed from the context here, and none of these methods saves them.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Database access comes from the EfRepository base, which exposes Context, ReadQuery and Add.
    /// The unit of work is used only to look up industries during onboarding.
    /// </summary>
    public class DisciplineRepository : EfRepository<IPracticeDbContext, Discipline>, IDisciplineRepository
    {
        /// <summary>
        /// Used only by Onboard, to read the industry's name from its id.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;

        /// <summary>
        /// The context goes to the base repository, and the unit of work is kept for industry
        /// lookups.
        /// </summary>
        public DisciplineRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Builds the discipline list for the given industry and adds each item to the context
        /// under the organisation. Ids 1 to 8 each select one built-in list. Any other id whose
        /// industry name matches none of the architecture names adds nothing. The checks are
        /// separate ifs, not else-ifs, so an id from 1 to 8 whose industry name is also one of the
        /// three design names gets both that list and the architecture list. In that case, two
        /// entries arrive with IsDefault set. No existing defaults are cleared here.
        /// </summary>
        public void Onboard(long organisationId, long industryId)
        {
            TraceLogger.LogTrace("OnBoarding - DisciplineRepository.Onboard - step 1");

            // The lookup can return null, and the null-conditional then leaves the name null. In
            // that case, only the numeric id checks below can match.
            string industryName = unitOfWork.Industries.GetById(industryId)?.Name;
            // Collects the seeds from every matching branch. It stays empty when no branch
            // matches, and the loop below then adds nothing.
            List<Discipline> codes = new List<Discipline>();

            if (industryId == 1)
                codes.AddRange(getGeneralDisciplineCodes());

            // Besides id 2, industries whose name exactly equals one of these three strings also
            // get the architecture list. The comparison is ordinal and case-sensitive, so
            // "building design" would not match.
            if (industryId == 2 || industryName == "Building design" || industryName == "Interior design" || industryName == "Landscape design")
                codes.AddRange(getArchitectureDisciplineCodes());

            if (industryId == 3)
                codes.AddRange(getEngineeringDisciplineCodes());

            if (industryId == 4)
                codes.AddRange(getConstructionDisciplineCodes());

            if (industryId == 5)
                codes.AddRange(getEnvironmentalDisciplineCodes());

            if (industryId == 6)
                codes.AddRange(getUrbanDisciplineCodes());

            if (industryId == 7)
                codes.AddRange(getProjectManagementDisciplineCodes());

            if (industryId == 8)
                codes.AddRange(getSurveyDisciplineCodes());

            // Each seed gets the organisation id before it is attached, because the built-in lists
            // leave OrganisationId unset. The lists are built fresh on every call, so onboarding
            // twice never attaches the same instances twice.
            codes.ForEach(delegate (Discipline d)
            {
                d.OrganisationId = organisationId;
                Context.Disciplines.Add(d);
            });

            TraceLogger.LogTrace("OnBoarding - DisciplineRepository.Onboard - step 2");
        }

        /// <summary>
        /// Adds a new discipline. When it arrives flagged as the default, every discipline in its
        /// organisation that is currently the default is first loaded and unflagged. The new record
        /// then becomes the only default once the changes are saved.
        /// </summary>
        public Discipline Create(Discipline discipline)
        {
            // ensure only one default at any given time
            if (discipline.IsDefault)
                Context.Disciplines.Where(t => t.OrganisationId == discipline.OrganisationId && t.IsDefault == true).ToList().ForEach(delegate (Discipline t) { t.IsDefault = false; });

            // The clearing above runs before this Add, so the new discipline is not yet in the
            // queried set and keeps its own IsDefault value.
            return Context.Disciplines.Add(discipline);
        }


        /// <summary>
        /// Copies the editable fields from the incoming discipline onto the tracked row and returns
        /// that row, not the argument. IsDefault is never copied directly. It changes only when the
        /// incoming flag differs from the stored one, and each such change also adjusts the other
        /// disciplines in the organisation. When the flags already agree, no other discipline is
        /// touched.
        /// </summary>
        public Discipline Update(Discipline discipline)
        {
            // The lookup matches both id and organisation, so an id that belongs to a different
            // organisation counts as not found. SingleOrDefault throws if more than one row
            // matches.
            Discipline entity = Context.Disciplines.SingleOrDefault(x => x.Id == discipline.Id && x.OrganisationId == discipline.OrganisationId);
            if (entity == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            // map values
            entity.Code = discipline.Code;
            // Code, Name, AccountCode, LiabilityAccountCode and Active are taken as given.
            // Uniqueness of Code and Name is not checked here, and IsUniqueCode and IsUniqueName
            // exist for that.
            entity.Name = discipline.Name;
            entity.AccountCode = discipline.AccountCode;
            entity.LiabilityAccountCode = discipline.LiabilityAccountCode;

            // Turning the default off hands it to another discipline. For example, if A is the
            // default, B is inactive and C is active, saving A with IsDefault false leaves A and B
            // unflagged and makes C the default. If no other discipline is active, the
            // organisation ends up with no default.
            if (!discipline.IsDefault && entity.IsDefault)
            {
                entity.IsDefault = false;

                // clear the default flag on all other disciplines
                List<Discipline> disciplines = Context.Disciplines.Where(t => t.OrganisationId == discipline.OrganisationId && t.Id != discipline.Id).ToList();
                // All of the other disciplines are cleared, not just the current default, so at
                // most one flag can be set after the pick below.
                disciplines.ForEach(delegate (Discipline t) { t.IsDefault = false; });

                // set first active one as default 
                Discipline nonDefaultDiscipline = disciplines.Where(t => t.Active == true).FirstOrDefault();
                // The candidate list has no OrderBy, so which active discipline is picked depends
                // on the order the database returns rows. Delete, by contrast, picks by Code.
                if (nonDefaultDiscipline != null)
                    nonDefaultDiscipline.IsDefault = true;
            }
            else if (discipline.IsDefault && !entity.IsDefault)
            {
                // make this discipline the default
                entity.IsDefault = true;

                // turn off any other defaults now that this one is switched on
                Context.Disciplines.Where(t => t.OrganisationId == discipline.OrganisationId && t.Id != discipline.Id && t.IsDefault == true).ToList().ForEach(delegate (Discipline t) { t.IsDefault = false; });
            }

            // Active is applied after the default handling. The edited row is never a candidate
            // for the new default, because the Id filter excludes it.
            entity.Active = discipline.Active;

            return entity;
        }

        /// <summary>
        /// Removes a discipline by organisation and id. Nothing happens when no row matches. If the
        /// removed row was the default, the first active remaining discipline by Code becomes the
        /// default. For example, with ARCH inactive, DRAF active and PLAN active, DRAF is chosen.
        /// Whether stages still refer to the discipline is not checked here, and IsUsed answers
        /// that.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            // Matching on both organisation and id keeps one organisation from removing another's
            // record.
            Discipline discipline = Context.Disciplines.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (discipline != null)
            {
                // Removal is only marked on the context. The query below still excludes this row
                // by its Id filter, whatever the context returns.
                Context.Disciplines.Remove(discipline);

                // The IsDefault value is read from the entity that was just marked for removal,
                // which still holds its loaded value.
                if(discipline.IsDefault)
                {
                    // clear the default flag on all other disciplines
                    List<Discipline> disciplines = Context.Disciplines.Where(t => t.OrganisationId == organisationId && t.Id != id).ToList();
                    // Every remaining discipline is cleared, so only the one picked below carries
                    // the flag.
                    disciplines.ForEach(delegate (Discipline t) { t.IsDefault = false; });

                    // set first active one as default 
                    Discipline nonDefaultDiscipline = disciplines.OrderBy(t => t.Code).Where(t => t.Active == true).FirstOrDefault();
                    // If no active discipline remains, the organisation has no default, and
                    // GetDefault returns null.
                    if (nonDefaultDiscipline != null)
                        nonDefaultDiscipline.IsDefault = true;
                }
            }
        }

        /// <summary>
        /// Returns null when the id is not found within the organisation.
        /// </summary>
        public Discipline GetById(long organisationId, long id)
        {
            return Context.Disciplines.Where(a => a.OrganisationId == organisationId && a.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// The name must match exactly, and the first match is returned. Duplicates are possible
        /// unless IsUniqueName was checked on save.
        /// </summary>
        public Discipline GetByName(long organisationId, string name)
        {
            return Context.Disciplines.Where(a => a.OrganisationId == organisationId && a.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// Runs the shared filter on the base read query and materialises the whole result, ordered
        /// by name.
        /// </summary>
        public IList<Discipline> GetAll(long organisationId, FilterCriteria criteria)
        {
            IQueryable<Discipline> query = ReadQuery<Discipline>();
            return FilterQuery(query, organisationId, criteria).ToList();
        }

        /// <summary>
        /// Uses the same filter as GetAll. Paging is then applied from the criteria by
        /// ToPagingList.
        /// </summary>
        public IPagingList<Discipline> GetPaged(long organisationId, FilterCriteria criteria)
        {
            IQueryable<Discipline> query = ReadQuery<Discipline>();
            return FilterQuery(query, organisationId, criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// True when no other discipline in the organisation has this code. The record's own id is
        /// excluded, so an edit can keep its current code. For a record not yet saved, an id that
        /// no row holds makes the check cover every row.
        /// </summary>
        public bool IsUniqueCode(long organisationId, long id, string code)
        {
            Discipline dbCtrl = ReadQuery<Discipline>()
               .Where(c => c.OrganisationId == organisationId && c.Code == code && c.Id != id).FirstOrDefault();
            return (dbCtrl == null);
        }

        /// <summary>
        /// Same rule as IsUniqueCode, applied to Name.
        /// </summary>
        public bool IsUniqueName(long organisationId, long id, string name)
        {
            Discipline dbCtrl = ReadQuery<Discipline>()
               .Where(c => c.OrganisationId == organisationId && c.Name == name && c.Id != id).FirstOrDefault();
            return (dbCtrl == null);
        }

        /// <summary>
        /// Attaches a caller-supplied list to the organisation and forces each item to be active.
        /// IsDefault is left as supplied and no existing defaults are cleared. Unlike Onboard, it
        /// goes through the base Add instead of Context.Disciplines directly.
        /// </summary>
        public void AddDefaultCodes(long organisationId, IList<Discipline> disciplines)
        {
            foreach (Discipline discipline in disciplines)
            {
                discipline.OrganisationId = organisationId;
                discipline.Active = true;

                Add(discipline);
            }
        }

        /// <summary>
        /// A discipline counts as used when at least one stage in the same organisation refers to
        /// it by DisciplineId.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            return Context.Stages.AsQueryable().Where(a => a.DisciplineId == id && a.OrganisationId == organisationId).Count() > 0;
        }

        /// <summary>
        /// Returns the first flagged discipline, or null when none is flagged, for example after
        /// the default was deleted with no active discipline left.
        /// </summary>
        public Discipline GetDefault(long organisationId)
        {
            return Context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault();
        }

        /// <summary>
        /// Shared filter for GetAll and GetPaged. It always restricts to the organisation and sorts
        /// by Name. With null criteria, neither the active-state filter nor the search applies.
        /// </summary>
        private IQueryable<Discipline> FilterQuery(IQueryable<Discipline> query, long organisationId, FilterCriteria criteria)
        {
            query = query.Where(x => x.OrganisationId == organisationId);

            if (criteria != null)
            {
                // A missing ActiveId counts as 1, so the default is active records only. A value
                // of 0 gives inactive only. Any other value, such as 2, applies no active filter
                // and returns both.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = query.Where(x => x.Active == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = query.Where(x => x.Active == false);
                }

                // The search lowercases both sides, so it is case-insensitive. It matches the text
                // anywhere in Name, Code, AccountCode or LiabilityAccountCode.
                if (!String.IsNullOrEmpty(criteria.Search))
                {
                    query = query.Where(d => d.Name.ToLower().Contains(criteria.Search.ToLower())
                                        || d.Code.ToLower().Contains(criteria.Search.ToLower())
                                        || d.AccountCode.ToLower().Contains(criteria.Search.ToLower())
                                        || d.LiabilityAccountCode.ToLower().Contains(criteria.Search.ToLower()));
                }
            }

            // The ordering comes last so it applies to every filter combination above.
            return query.OrderBy(x => x.Name);
        }


        /// <summary>
        /// Seed list for industry id 2 and for the three design industry names. The ARCH entry is
        /// the default. Codes and names come from the localised Strings resources, and every entry
        /// starts out active.
        /// </summary>
        private IList<Discipline> getArchitectureDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeACCE, Name = Strings.Accessibility },
               new Discipline() { Active = true, Code = Strings.IndustryCodeARCH, Name = Strings.Architecture, IsDefault = true },
               new Discipline() { Active = true, Code = Strings.IndustryCodeINTD, Name = Strings.ArchitectInteriorDesign },
               new Discipline() { Active = true, Code = Strings.IndustryCodeLAND, Name = Strings.ArchitectLandscape },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCIVI, Name = Strings.CivicDesign },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCOMP, Name = Strings.Compliance },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDRAF, Name = Strings.Drafting },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASP, Name = Strings.MasterPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMODL, Name = Strings.Modelling },
               new Discipline() { Active = true, Code = Strings.IndustryCodePEDM, Name = Strings.PedestrianModeling },
               new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSPLG, Name = Strings.StatutoryPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTPL, Name = Strings.StrategicPlanning },
            };
        }

        /// <summary>
        /// Seed list for industry id 3, with the ENGI entry as the default. It shares many codes
        /// with the other lists, but each call creates new objects.
        /// </summary>
        private IList<Discipline> getEngineeringDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeACCE, Name = Strings.Accessibility },
               new Discipline() { Active = true, Code = Strings.IndustryCodeADVI, Name = Strings.AdvisoryServices },
               new Discipline() { Active = true, Code = Strings.IndustryCodeARCH, Name = Strings.Architecture },
               new Discipline() { Active = true, Code = Strings.IndustryCodeBUIL, Name = Strings.BuildingSurveying },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADA, Name = Strings.CadastralSurveying },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCERT, Name = Strings.Certification },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCIVI, Name = Strings.CivicDesign },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCOMP, Name = Strings.Compliance },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDILA, Name = Strings.Dilapidation },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDRAF, Name = Strings.Drafting },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENGI, Name = Strings.Engineering, IsDefault = true },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENSR, Name = Strings.EngineeringSurveying },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENAC, Name = Strings.EngineeringAcoustic },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENCI, Name = Strings.EngineeringCivil },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENEF, Name = Strings.EngineeringEffluent },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENGE, Name = Strings.EngineeringGeotechnical },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENHY, Name = Strings.EngineeringHydraulicServices },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENID, Name = Strings.EngineeringIdustrialDesign },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENMA, Name = Strings.EngineeringMarine },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENME, Name = Strings.EngineeringMechanical },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENMI, Name = Strings.EngineeringMining },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENRE, Name = Strings.EngineeringRenewableEnergy },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENST, Name = Strings.EngineeringStructural },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENTR, Name = Strings.EngineeringTraffic },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeFLOO, Name = Strings.Flooding },
               new Discipline() { Active = true, Code = Strings.IndustryCodeFORE, Name = Strings.Forensic },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASS, Name = Strings.MassTransport },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASP, Name = Strings.MasterPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning },
               new Discipline() { Active = true, Code = Strings.IndustryCodePMGT, Name = Strings.ProjectManagement },
               new Discipline() { Active = true, Code = Strings.IndustryCodeRMGT, Name = Strings.RiskManagement },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTOR, Name = Strings.Stormwater },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTPL, Name = Strings.StrategicPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSURV, Name = Strings.Surveying },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSUST, Name = Strings.Sustainability }
            };
        }

        /// <summary>
        /// Seed list for industry id 5, with the ENVI entry as the default.
        /// </summary>
        private IList<Discipline> getEnvironmentalDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeAQUA, Name = Strings.AquaticEcology },
               new Discipline() { Active = true, Code = Strings.IndustryCodeARBO, Name = Strings.Arboriculture },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCERT, Name = Strings.Certification },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCOMP, Name = Strings.Compliance },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCONT, Name = Strings.Contamination },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDUST, Name = Strings.DustMonitoring },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENVI, Name = Strings.Environmental, IsDefault = true },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENEF, Name = Strings.EngineeringEffluent },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENTR, Name = Strings.EngineeringTraffic },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeFLOO, Name = Strings.Flooding },
               new Discipline() { Active = true, Code = Strings.IndustryCodeFLFS, Name = Strings.FloraFaunaSurveys },
               new Discipline() { Active = true, Code = Strings.IndustryCodeGRAS, Name = Strings.GroundwaterAssessment },
               new Discipline() { Active = true, Code = Strings.IndustryCodeGRMO, Name = Strings.GroundwaterMonitoring },
               new Discipline() { Active = true, Code = Strings.IndustryCodeIMPA, Name = Strings.ImpactAssessment },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSOAS, Name = Strings.SoilAssessment },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSPIA, Name = Strings.SpeciesImpactAssess },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTOR, Name = Strings.Stormwater },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTPL, Name = Strings.StrategicPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSWMO, Name = Strings.SurfaceWaterMonitoring },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSUST, Name = Strings.Sustainability },
               new Discipline() { Active = true, Code = Strings.IndustryCodeWAQA, Name = Strings.WaterQualityAssessment },
               new Discipline() { Active = true, Code = Strings.IndustryCodeWAAS, Name = Strings.WatercoursesAssessment }
            };
        }

        /// <summary>
        /// Seed list for industry id 1, with the PLAN entry as the default. The ADVI code here is
        /// paired with the Advisory string, while the engineering and urban lists pair it with
        /// AdvisoryServices.
        /// </summary>
        private IList<Discipline> getGeneralDisciplineCodes()
        {
            return new List<Discipline>
            {
              new Discipline() { Active = true, Code = Strings.IndustryCodeADVI, Name = Strings.Advisory },
              new Discipline() { Active = true, Code = Strings.IndustryCodeARCH, Name = Strings.Architecture },
              new Discipline() { Active = true, Code = Strings.IndustryCodeBUSI, Name = Strings.BusinessImprovement },
              new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
              new Discipline() { Active = true, Code = Strings.IndustryCodeDEVE, Name = Strings.Development },
              new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
              new Discipline() { Active = true, Code = Strings.IndustryCodeDRAF, Name = Strings.Drafting },
              new Discipline() { Active = true, Code = Strings.IndustryCodeDUED, Name = Strings.DueDiligence },
              new Discipline() { Active = true, Code = Strings.IndustryCodeENGI, Name = Strings.Engineering },
              new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
              new Discipline() { Active = true, Code = Strings.IndustryCodeFORE, Name = Strings.Forensic },
              new Discipline() { Active = true, Code = Strings.IndustryCodeMASS, Name = Strings.MassTransport },
              new Discipline() { Active = true, Code = Strings.IndustryCodeMASP, Name = Strings.MasterPlanning },
              new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning, IsDefault = true },
              new Discipline() { Active = true, Code = Strings.IndustryCodePMGT, Name = Strings.ProjectManagement },
              new Discipline() { Active = true, Code = Strings.IndustryCodeRMGT, Name = Strings.RiskManagement },
              new Discipline() { Active = true, Code = Strings.IndustryCodeSPLG, Name = Strings.StatutoryPlanning }
            };
        }

        /// <summary>
        /// Seed list for industry id 7, with the PMGT entry as the default.
        /// </summary>
        private IList<Discipline> getProjectManagementDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeARCH, Name = Strings.Architecture },
               new Discipline() { Active = true, Code = Strings.IndustryCodeBUSI, Name = Strings.BusinessImprovement },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDEVE, Name = Strings.Development },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENGI, Name = Strings.Engineering },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASS, Name = Strings.MassTransport },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASP, Name = Strings.MasterPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning },
               new Discipline() { Active = true, Code = Strings.IndustryCodePMGT, Name = Strings.ProjectManagement, IsDefault = true },
               new Discipline() { Active = true, Code = Strings.IndustryCodeRMGT, Name = Strings.RiskManagement },
            };
        }

        /// <summary>
        /// Seed list for industry id 8, with the SURV entry as the default.
        /// </summary>
        private IList<Discipline> getSurveyDisciplineCodes()
        {
            return new List<Discipline>
            {
                new Discipline() { Active = true, Code = Strings.IndustryCodeBOUN, Name = Strings.BoundarySurveying },
                new Discipline() { Active = true, Code = Strings.IndustryCodeBUIL, Name = Strings.BuildingSurveying },
                new Discipline() { Active = true, Code = Strings.IndustryCodeCADA, Name = Strings.CadastralSurveying },
                new Discipline() { Active = true, Code = Strings.IndustryCodeCERT, Name = Strings.Certification },
                new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
                new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
                new Discipline() { Active = true, Code = Strings.IndustryCodeSURV, Name = Strings.Surveying, IsDefault = true }
            };
        }

        /// <summary>
        /// Seed list for industry id 6, with the URPL entry as the default.
        /// </summary>
        private IList<Discipline> getUrbanDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeADVI, Name = Strings.AdvisoryServices },
               new Discipline() { Active = true, Code = Strings.IndustryCodeARCH, Name = Strings.Architecture },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCIVI, Name = Strings.CivicDesign },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCOMM, Name = Strings.Communications },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCOMP, Name = Strings.Compliance },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDEVE, Name = Strings.Development },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDUED, Name = Strings.DueDiligence },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENGI, Name = Strings.Engineering },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeGOVN, Name = Strings.GovernanceSocialPolicyAndTourism },
               new Discipline() { Active = true, Code = Strings.IndustryCodeIMPA, Name = Strings.ImpactAssessment },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASS, Name = Strings.MassTransport },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASP, Name = Strings.MasterPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMODL, Name = Strings.Modelling },
               new Discipline() { Active = true, Code = Strings.IndustryCodePEDM, Name = Strings.PedestrianModeling },
               new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning },
               new Discipline() { Active = true, Code = Strings.IndustryCodePOLI, Name = Strings.Policy },
               new Discipline() { Active = true, Code = Strings.IndustryCodePMGT, Name = Strings.ProjectManagement },
               new Discipline() { Active = true, Code = Strings.IndustryCodeREZO, Name = Strings.Rezoning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSPLG, Name = Strings.StatutoryPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTRA, Name = Strings.StrataPlans },
               new Discipline() { Active = true, Code = Strings.IndustryCodeSTPL, Name = Strings.StrategicPlanning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeURPL, Name = Strings.UrbanPlanning, IsDefault = true },
               new Discipline() { Active = true, Code = Strings.IndustryCodeVALU, Name = Strings.Valuation },
            };
        }

        /// <summary>
        /// Seed list for industry id 4, with the CONS entry, placed last, as the default.
        /// </summary>
        private IList<Discipline> getConstructionDisciplineCodes()
        {
            return new List<Discipline>
            {
               new Discipline() { Active = true, Code = Strings.IndustryCodeCADM, Name = Strings.ContractAdministration },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDISB, Name = Strings.Disbursements },
               new Discipline() { Active = true, Code = Strings.IndustryCodeDRAF, Name = Strings.Drafting },
               new Discipline() { Active = true, Code = Strings.IndustryCodeENGI, Name = Strings.Engineering },
               new Discipline() { Active = true, Code = Strings.IndustryCodeEXWI, Name = Strings.ExpertWitness },
               new Discipline() { Active = true, Code = Strings.IndustryCodeMASS, Name = Strings.MassTransport },
               new Discipline() { Active = true, Code = Strings.IndustryCodePLAN, Name = Strings.Planning },
               new Discipline() { Active = true, Code = Strings.IndustryCodeCONS, Name = Strings.Construction, IsDefault = true }
            };
        }
    }
}
