/*
 * Copies the legacy stage rows of one organisation into new stages. It first loads key-translation
 * lists that map legacy ids to new ids, plus the organisation's tax rules and country. It then
 * hands migrateMissingRows one callback per row, which resolves the stage's project, office,
 * phase, status, discipline, cost centre, tax rule, fee type and stage manager, creates the stage,
 * saves, and stores the new stage id on the row's key. A second callback reloads the status and
 * tax-rule lists. After the rows are done, raw SQL deletes the organisation's phases that no stage
 * points to.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Data.Entity.Infrastructure;
using System.IO;
using ProjectStatus = Bralario.Models.ProjectStatus;


namespace Bralario.Business.Admin.Concrete
{
    using Abstract;
    using Data.Abstract.Legacy;
    using Infrastructure;
    using L10n;
    using Models.Admin.Legacy;
    using Resources;
    using Bralario.Models;
    using Bralario.Models.Legacy;


    using Constants = Models.Admin.Legacy.Constants;
    using ProjectStatus = Bralario.Models.ProjectStatus;

    /// <seealso cref="Bralario.Business.Admin.Abstract.ILegacyAccountService" />
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Project and office lookups throw when no key exists, so projects, offices and the other
        /// referenced tables must already be migrated for this organisation before this runs.
        /// </summary>
        private void migrateProjectDetails(AccountConnection connection, long organisationId)
        {
            // Legacy stage rows; migrateMissingRows receives them as its source and calls the row
            // callback with each item and its key.
            var stagesData = _legacyUnitOfWork.Stages();
            // Each key list is loaded once into memory, so the per-row lookups below are in-memory
            // searches on LegacyId, and each entry's KeylongValue is the new id for that legacy
            // id.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var rateGroupKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rategroups", organisationId).ToList();
            var rateGroupProjectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rategroups", organisationId).ToList();
            var phaseKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("phases", organisationId).ToList();
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var statusKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectstatus", organisationId).ToList();
            var costCentreKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("costcenters", organisationId).ToList();
            var disciplineKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("disciplines", organisationId).ToList();
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();
            var taxRuleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("taxrules", organisationId).ToList();

            var projectStatus = _unitOfWork.ProjectStatus.GetAll(new ProjectStatusCriteria
            {
                OrganisationId = organisationId
            }).ToList();

            // Tax rules are searched in memory, by Code or by Id, for each row; the refresh
            // callback below reassigns this variable, and the row callback captures the variable
            // itself, so later rows see the reloaded list.
            var taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // The country chooses which tax-rule mapping runs for every row, so the organisation
            // and its Address must be present.
            var country = organisation.Address.Country;

            // Sort starts at 20 and grows by 10 after each migrated stage (first stage 20, second
            // 30, third 40); the closure captures it, so the count carries across rows.
            var sort = 20;
            var stagePosition = 1;

            // "projectdetails" is the key table under which each stage's new id is recorded.
            this.migrateMissingRows(stagesData, connection, "projectdetails", (item, key) =>
            {
                // lookup the project
                var projectKey = projectKeys.Where(b => b.LegacyId == item.ProjectID).FirstOrDefault();
                // A stage without a mapped project aborts with an exception, unlike the optional
                // rate group below.
                if (projectKey == null)
                {
                    throw new Exception(string.Format("Stage: Project not found -> {0} > {1}", item.Name, item.ProjectID));
                }

                var officeKey = officeKeys.FirstOrDefault(k => k.LegacyId == item.OfficeId);
                // The office is required too, both for the stage and for any default phase created
                // for it.
                if (officeKey == null)
                {
                    throw new Exception(string.Format("Failed to lookup project office {0}", item.OfficeId));
                }

                // taxRuleKey may be null; it is only consulted after the special legacy tax ids in
                // the country branches have been checked.
                var taxRuleKey = taxRuleKeys.FirstOrDefault(a => a.LegacyId == item.TaxRuleId);

                // create the new one
                var stage = _unitOfWork.Stages.Create(organisationId, s =>
                {
                    s.Name = item.Name;
                    s.ProjectId = projectKey.KeylongValue;
                    s.OfficeId = officeKey.KeylongValue;
                    s.Note = item.Note;
                    // No migrated stage is marked as leave.
                    s.IsLeave = false;

                    // A phase is mapped only when the row says it has one and gives a non-zero id;
                    // otherwise the stage joins the project's first phase, or a new one.
                    if (item.HasPhase && (item.PhaseId != 0))
                    {
                        // lookup the phase
                        var phaseKey = phaseKeys.Where(b => b.LegacyId == item.PhaseId).FirstOrDefault();
                        if (phaseKey == null)
                        {
                            throw new Exception(string.Format("Stage: Phase not found -> {0} > {1}", item.Name, item.PhaseId));
                        }

                        var phase = _unitOfWork.Phases.GetById(organisationId, phaseKey.KeylongValue);
                        // If the key exists but the phase record is not found, the stage is left
                        // without a phase and no exception is thrown.
                        if (phase != null)
                        {
                            s.PhaseId = phase.Id;
                            // Both the id and the navigation property are set.
                            s.Phase = phase;
                        }
                    }
                    else
                    {
                        // SaveChanges runs at the end of each row, so a phase created here is
                        // stored before the next phase-less stage of the same project looks it up
                        // and reuses it.
                        var phase = _unitOfWork.Phases.AllforProject(organisationId, s.ProjectId).FirstOrDefault();
                        if (phase == null)
                        {
                            phase = _unitOfWork.Phases.Create(organisationId, p =>
                            {
                                p.OrganisationId = organisationId;
                                p.ProjectId = s.ProjectId;
                                p.OfficeId = officeKey.KeylongValue;
                                p.Name = "Phase";
                                p.IsActive = true;
                                p.Position = 1;
                                p.Sort = 10;
                            });

                            // The new phase has no Id until it is saved, so only the navigation
                            // property is set; Entity Framework fills PhaseId when SaveChanges
                            // runs.
                            s.Phase = phase;
                        }
                        else
                        {
                            s.PhaseId = phase.Id;
                        }
                    }

                    // Every path below either assigns status or throws, so status is set when its
                    // StatusTypeId is read for SuccessFactor and EstimatedProgress.
                    ProjectStatus status;

                    // lookup the status
                    var statusKey = statusKeys.Where(b => b.LegacyId == item.StatusId).FirstOrDefault();
                    // With no mapped status, the stage gets the default status of a status type
                    // instead; if none is marked default, the row fails.
                    if (statusKey == null)
                    {
                        // find the first with default value of that status type id (mapped to new)
                        var statusTypeId = mapStatusType(item.StatusTypeId);
                        // Legacy status type 80 is resolved by the item's ProjectStatusType: 40
                        // picks the default status of type 60, 50 picks type 50, 10 picks type 10,
                        // and any other value picks type 20. Every other legacy type uses
                        // mapStatusType's result.
                        if (item.StatusTypeId == 80)
                        {
                            if (item.ProjectStatusType == 40)
                            {
                                // These lookups query the repository for every row rather than
                                // using the preloaded projectStatus list; when several defaults
                                // share a type, FirstOrDefault takes the first.
                                status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == 60 && x.IsDefault).FirstOrDefault();
                                if (status == null)
                                {
                                    throw new Exception(string.Format("Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                                }

                                s.SetStatus(status.Id, status.StatusTypeId);
                                s.IsActive = true;
                            }
                            else if (item.ProjectStatusType == 50)
                            {
                                status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == 50 && x.IsDefault).FirstOrDefault();
                                if (status == null)
                                {
                                    throw new Exception(string.Format("Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                                }

                                s.SetStatus(status.Id, status.StatusTypeId);
                                s.IsActive = true;
                            }
                            else if (item.ProjectStatusType == 10)
                            {
                                status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == 10 && x.IsDefault).FirstOrDefault();
                                if (status == null)
                                {
                                    throw new Exception(string.Format("Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                                }

                                s.SetStatus(status.Id, status.StatusTypeId);
                                s.IsActive = true;
                            }
                            else
                            {
                                status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == 20 && x.IsDefault).FirstOrDefault();
                                if (status == null)
                                {
                                    throw new Exception(string.Format("Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                                }

                                s.SetStatus(status.Id, status.StatusTypeId);
                                s.IsActive = true;
                            }
                        }
                        else
                        {
                            // For example, if mapStatusType returns 30, the first default status
                            // of type 30 is used.
                            status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == statusTypeId && x.IsDefault).FirstOrDefault();
                            if (status == null)
                            {
                                throw new Exception(string.Format("Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                            }

                            s.SetStatus(status.Id, status.StatusTypeId);
                            s.IsActive = true;
                        }
                    }
                    else
                    {
                        // A mapped status is used as it is, keeping its own status type.
                        status = _unitOfWork.ProjectStatus.GetById(organisationId, statusKey.KeylongValue);
                        if (status == null)
                        {
                            throw new Exception(string.Format("Stage: Status record not found {0}", statusKey.KeylongValue));
                        }

                        // Every status path sets both the status id and its type through SetStatus
                        // and marks the stage active.
                        s.SetStatus(status.Id, status.StatusTypeId);
                        s.IsActive = true;
                    }

                    s.Sort = sort;
                    s.SpecificTasksOnly = item.SpecificTasks;
                    s.SpecificRatesOnly = item.SpecificRatesOnly;
                    // Only status type 10 keeps a real success factor: the legacy StatusFactor
                    // when non-zero (0.75 gives 0.75), otherwise the chosen status's
                    // SuccessFactor; every other type gets 1.0.
                    if (status.StatusTypeId != 10)
                    {
                        // number looks odd not sure if its required but set it to 1.0 if not quote
                        s.SuccessFactor = 1.0M;
                    }
                    else
                    {
                        s.SuccessFactor = (item.StatusFactor != 0) ? item.StatusFactor : status.SuccessFactor;
                    }

                    // The rate group is optional: zero or an unmapped id leaves RateGroupId unset
                    // without error.
                    if (item.RateGroupId != 0)
                    {
                        var rateGroupKey = rateGroupKeys.Where(b => b.LegacyId == item.RateGroupId).FirstOrDefault();
                        if (rateGroupKey != null)
                        {
                            s.RateGroupId = rateGroupKey.KeylongValue;
                        }
                    }

                    // A non-zero employee makes a project contact that is the stage manager for
                    // this stage.
                    if (item.EmployeeId != 0)
                    {
                        // lookup the staff member/personnel
                        var employee = staffKeys.Where(b => b.LegacyId == item.EmployeeId).FirstOrDefault();
                        if (employee == null)
                        {
                            // The special legacy id 1000000000, when unmapped, falls back to the
                            // first staff key; any other unmapped employee aborts the row.
                            if (item.EmployeeId == 1000000000)
                            {
                                employee = staffKeys.FirstOrDefault();
                            }
                            else
                            {
                                throw new Exception(string.Format("Stage: Employee not found -> {0} > {1}", item.Name, item.EmployeeId));
                            }
                        }


                        // The contact links to the stage through its navigation property because
                        // the stage has no Id yet, and Contact and PersonnelContact both resolve
                        // to the same contact record from the employee key.
                        var contact = _unitOfWork.ProjectContacts.Create(organisationId, s.ProjectId, c =>
                        {
                            c.IsStageManager = true;
                            c.HasPortalAccess = true;
                            c.Stage = s;
                            c.Contact = _unitOfWork.Contacts.GetById(organisationId, employee.KeylongValue);
                            c.PersonnelContact = _unitOfWork.Contacts.GetById(organisationId, employee.KeylongValue);
                        });
                    }

                    // Rule for disciplines and, the same way, cost centres: a mapped key wins;
                    // legacy id 0 falls back to the organisation default, or stays unset when
                    // there is none; any other unmapped id throws.
                    var disciplineKey = disciplineKeys.Where(b => b.LegacyId == item.DisciplineId).FirstOrDefault();
                    if (disciplineKey == null)
                    {
                        if (item.DisciplineId == 0)
                        {
                            var discipline = _unitOfWork.Disciplines.GetDefault(organisationId);
                            if (discipline != null)
                            {
                                s.DisciplineId = discipline.Id;
                            }
                        }
                        else
                        {
                            throw new Exception(string.Format("Stage: discipline not found -> {0} > {1}", item.Name, item.DisciplineId));
                        }
                    }
                    else
                    {
                        s.DisciplineId = disciplineKey.KeylongValue;
                    }

                    var costCentreKey = costCentreKeys.Where(b => b.LegacyId == item.CostCentreId).FirstOrDefault();
                    if (costCentreKey == null)
                    {
                        if (item.CostCentreId == 0)
                        {
                            var costCentre = _unitOfWork.CostCentres.GetDefault(organisationId);
                            if (costCentre != null)
                            {
                                s.CostCentreId = costCentre.Id;
                            }
                        }
                        else
                        {
                            throw new Exception(string.Format("Stage: costcentre not found -> {0} > {1}", item.Name, item.CostCentreId));
                        }
                    }
                    else
                    {
                        s.CostCentreId = costCentreKey.KeylongValue;
                    }

                    // Tax rules are set only for Australia, New Zealand and the United Kingdom;
                    // stages in any other country keep TaxRuleId unset.
                    if (Infrastructure.WellKnownConstants.CountryIsAustralia(country) || Infrastructure.WellKnownConstants.CountryIsNewZealand(country))
                    {
                        // Australia and New Zealand: legacy 10000000 maps to code "GST", 10000200
                        // to "FRE", then a mapped key resolved by Id, and otherwise "FRE". A code
                        // missing from taxRules leaves the rule unset.
                        if (item.TaxRuleId == 10000000)
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == "GST");
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (item.TaxRuleId == 10000200)    // wants to match FRE's tax rule
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == "FRE");
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (taxRuleKey != null)
                        {
                            // The mapped id is checked against the loaded tax rules, so an id for
                            // a rule not in the organisation's list is dropped.
                            var taxRule = taxRules.FirstOrDefault(t => t.Id == taxRuleKey.KeylongValue);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else
                        {
                            // default
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == "FRE");
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                    }
                    else if (Infrastructure.WellKnownConstants.CountryIsUnitedKingdom(country))
                    {
                        // The United Kingdom accepts two legacy id forms for each of the first two
                        // rules and takes codes from L10n.Strings: 100000000 or 10000000 give
                        // TaxCodeGST, 100000002 or 10000200 give TaxCodeZero, 100000004 gives
                        // TaxCodeFree, and 100000006 gives "HMRC". Otherwise a mapped key is used,
                        // with TaxCodeFree as the default.
                        if (item.TaxRuleId == 100000000 || item.TaxRuleId == 10000000)
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == L10n.Strings.TaxCodeGST);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (item.TaxRuleId == 100000002 || item.TaxRuleId == 10000200)    // wants to match FRE's tax rule
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == L10n.Strings.TaxCodeZero);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (item.TaxRuleId == 100000004)
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == L10n.Strings.TaxCodeFree);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (item.TaxRuleId == 100000006)
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == "HMRC");
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else if (taxRuleKey != null)
                        {
                            var taxRule = taxRules.FirstOrDefault(t => t.Id == taxRuleKey.KeylongValue);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                        else
                        {
                            // default
                            var taxRule = taxRules.FirstOrDefault(t => t.Code == L10n.Strings.TaxCodeFree);
                            if (taxRule != null)
                            {
                                s.TaxRuleId = taxRule.Id;
                            }
                        }
                    }

                    // Construction fee percent and value are copied only when the fee is included;
                    // the percent comes from ContactPercent and the value from Fee.
                    s.ConstructionFeeInclude = item.IsConstructionCost;
                    if (s.ConstructionFeeInclude)
                    {
                        s.ConstructionFeePercent = item.ContactPercent;
                        s.ConstructionFeeValue = item.Fee;
                    }

                    // Legacy fee types 1000000001, 1000000005 and 1000000006 become 50 with Fee
                    // and AgreedFee; 1000000002 becomes 10 and also takes the contract amount and
                    // percent; 1000000003 becomes 20; 1000000004 and 1000000008 become 30;
                    // 1000000007 becomes 40 with its cap. Any other value leaves FeeTypeId unset.
                    switch (item.FeeTypeId)
                    {
                        case 1000000001:
                            s.FeeTypeId = 50;
                            s.Fee =  item.Fee;
                            s.AgreedFee = item.AgreedFee;
                            break;

                        case 1000000002:
                            s.FeeTypeId = 10;
                            s.Fee = item.Fee;
                            s.AgreedFee = item.AgreedFee;
                            s.ContractAmount = item.ContactValue;
                            s.ContractPercent = item.ContactPercent;
                            break;

                        case 1000000003:
                            s.FeeTypeId = 20;
                            break;

                        case 1000000004:
                            s.FeeTypeId = 30;
                            break;

                        case 1000000005:
                            s.FeeTypeId = 50;
                            s.Fee = item.Fee;
                            s.AgreedFee = item.AgreedFee;
                            break;

                        case 1000000006:
                            s.FeeTypeId = 50;
                            s.Fee = item.Fee;
                            s.AgreedFee = item.AgreedFee;
                            break;

                        case 1000000007:
                            s.FeeTypeId = 40;
                            s.CapValue = item.CapValue;
                            break;
                        case 1000000008:
                            s.FeeTypeId = 30;
                            break;
                    }

                    s.IsBudgetAutoGenerated = false;

                    s.PercentComplete = item.PercentComplete;
                    s.PercentToDate = item.PercentToDate;
                    // The legacy PO number is stored as the client number.
                    s.ClientNumber = item.PONumber;

                    // Status types 30 and 60 force progress to 100; otherwise the legacy fraction
                    // is scaled, so 0.4 becomes 40.
                    if ((status.StatusTypeId == 30) || (status.StatusTypeId == 60))
                    {
                        s.EstimatedProgress = 100;
                    }
                    else
                    {
                        s.EstimatedProgress = item.EstimatedProgress * 100;
                    }

                    // Audit fields are copied from the legacy row, so migrated stages keep their
                    // original creation and update details.
                    s.CreatedDate = item.CreatedUTC;
                    s.CreatedBy = item.CreatedBy;
                    s.UpdatedDate = item.UpdatedUTC;
                    s.UpdatedBy = item.UpdatedBy;
                });

                // The counters change only after Create returns, so each stage gets the sort value
                // in effect when it was built, and the next row gets 10 more.
                stagePosition++;
                sort = sort + 10;

                // Saving each row fills stage.Id before it is written to the key and stores any
                // phase or project contact made for this row.
                _unitOfWork.SaveChanges();

                // store the mapped keys
                key.KeylongValue = stage.Id;

                // The returned key maps this legacy row to the new stage under "projectdetails".
                return key;
            },
            () =>
            {
                // The second callback reloads the organisation's project statuses and tax rules,
                // replacing the lists captured by the row callback.
                projectStatus = _unitOfWork.ProjectStatus.GetAll(new ProjectStatusCriteria
                {
                    OrganisationId = organisationId
                }).ToList();

                taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();

            }, true, true);

            // now delete any phases that no stage uses
            _unitOfWork.Database.ExecuteSqlCommand(string.Format(@"
                delete from phases
                 where organisationId = {0} and id not in (select phaseId from stages where OrganisationId = {1})
            ", organisationId, organisationId));
        }
    }
}
