/*
 * Converts between the Stage entity and the StageJson shape used for API requests and responses,
 * in both directions. CopyFromStage builds a full copy with tasks, notes and unassigned budgets,
 * and CopyFromStageSlim builds a lighter copy with a computed stage number. In both copies a
 * boolean flag decides whether money values are filled or left at zero. UpdateFromStageJson writes
 * a request back onto an existing stage, and any zero id or empty colour in the request keeps the
 * stage's current value. UpdateFromJsonSlim writes its fields back unconditionally, and derives
 * the revenue forecast from the fee type.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// A stage specific json request or response
    /// </summary>
    public class StageJson
    {
        /// <summary>
        /// Starts the custom field and unassigned budget lists empty so callers can add to them
        /// without null checks; Tasks and Notes stay null until CopyFromStage fills them, and
        /// CustomFieldsAssigned is not set here.
        /// </summary>
        public StageJson()
        {
            Delete = false;
            CustomFields = new List<CustomFieldValueJson>();
            UnassignedBudgets = new List<TaskRateStaffJson>();
        }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long PhaseId { get; set; }        
        public long Sort { get; set; }
        public string SortDisplay { get; set; }
        public int Position { get; set; }
        public int PhasePosition { get; set; }
        public string Number { get; set; }
        public bool IsOfficeProject { get; set; }
        /// <summary>
        /// CopyFromStage always sets this to 0 rather than reading it from the entity.
        /// </summary>
        public long WorkBreakdownId { get; set; }
        public string Phase { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }        
        public long StatusId { get; set; }
        public string Status { get; set; }
        public long StatusTypeId { get; set; }
        public string StatusColor { get; set; }
        public string StatusTextColor { get; set; }
        public long FeeTypeId { get; set; }
        public string FeeType { get; set; }
        public decimal Fee { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal TotalFee { get; set; }
        /// <summary>
        /// Both copy methods fill Cap and CapValue from the entity's CapValue, but
        /// UpdateFromStageJson writes only CapValue back to the stage.
        /// </summary>
        public decimal Cap { get; set; }
        public decimal CapValue { get; set; }
        /// <summary>
        /// Worked out on each read from the current FeeTypeId, Cap and Fee. Type 40 gives Cap,
        /// types 50, 10 and 20 give Fee, and any other type gives 0. For example, with type 20, Fee
        /// 1000 and Cap 1500 the result is 1000, and with type 30 it is 0.
        /// </summary>
        public decimal FeeOrCap
        {
            get
            {
                if (FeeTypeId == 40)
                {
                    return Cap;
                }
                if (FeeTypeId == 50 || FeeTypeId == 10 || FeeTypeId == 20)
                {
                    return Fee;
                }
                return 0;
            }
        }
        public decimal ContractAmount { get; set; }
        public decimal ContractPercent { get; set; }
        public decimal Budget { get; set; }
        public long CostCentreId { get; set; }
        public string CostCentre { get; set; }
        public long DisciplineId { get; set; }
        public string Discipline { get; set; }
        public long ManagerId { get; set; }
        public string Manager { get; set; }
        public string Color { get; set; }
        public decimal Percent { get; set; }
        public decimal EstimatedProgress { get; set; }
        public decimal SuccessFactor { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRuleCode { get; set; }
        public string TaxRuleDescription { get; set; }
        public bool SpecificTasksOnly { get; set; }
        public bool SpecificRatesOnly { get; set; }
        public string ClientNumber { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }        
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal Charge { get; set; }
        public decimal ChargeInvoiced { get; set; }        
        public decimal ChargeWIP { get; set; }
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TargetChargeTotal { get; set; }      
        public decimal TransactionValue { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal AgreedFeeAndCap { get; set; }
        public decimal Residual { get; set; }        
        /// <summary>
        /// Worked out on read. An agreed fee of 10000 with a residual of 2500 gives 7500 invoiced.
        /// When financials were hidden during copying, both inputs are zero, so the result is also
        /// zero.
        /// </summary>
        public decimal TotalInvoiced { get { return AgreedFee - Residual; } }
        public long TransactionCount { get; set; }        
        public long DraftInvoiceCount { get; set; }
        /// <summary>
        /// CopyFromStage always sets a list here, empty when the entity has no tasks, while
        /// CopyFromStageSlim leaves it null.
        /// </summary>
        public List<TaskJson> Tasks { get; set; }
        /// <summary>
        /// Filled only with the entity's task rate staff entries that have a ContactId.
        /// </summary>
        public List<TaskRateStaffJson> UnassignedBudgets { get; set; }
        public string Tags { get; set; }
        public string ImageUrl { get; set; }
        public long WriteOffReasonCodeId { get; set; }
        public string WriteOffComment { get; set; }
        public DateTime? WriteOffDate { get; set; }        
        /// <summary>
        /// Copied from the entity in CopyFromStage and written back to the stage by
        /// UpdateFromStageJson.
        /// </summary>
        public bool Delete { get; set; }
        public bool IsLocked { get; set; }
        public long RateGroupId { get; set; }
        public string RateGroupDescription { get; set; }       
        public bool HasTransactions { get; set; }

        public bool ConstructionFeeInclude { get; set; }
        public decimal ConstructionFeePercent { get; set; }
        public decimal ConstructionFeeValue { get; set; }

        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionBudgetWipCost { get; set; }
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionActualCost { get; set; }
        public decimal TotalCost { get; set; }
        public decimal NetResidual { get; set; }

        /// <summary>
        /// Null when the entity's notes are null, so a missing set of notes can be told apart from
        /// an empty one.
        /// </summary>
        public List<NoteJson> Notes { get; set; }
        public List<CustomFieldValueJson> CustomFields { get; set; }
        public List<CustomFieldValueJson> CustomFieldsAssigned { get; set; }
        public string ProjectName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? CompletedDate { get; set; }
        public bool IsBudgetAutoGenerated { get; set; }
        public bool IsTemplate { get; set; }
        public decimal RevenueForecast { get; set; }
        public DateTime CreatedDate { get; set; }       


        /// <summary>
        /// Builds the full response for one stage. Identifiers, names, dates and flags are always
        /// copied. Budget, fee, cap, invoice, revenue, charge, residual and cost values are copied
        /// only when showActualCosts is true, and are zero otherwise. Nested task and budget copies
        /// receive the same flag, so hidden amounts stay hidden at every level.
        /// </summary>
        public static StageJson CopyFromStage(Stage model, bool showActualCosts = false)
        {
            // Missing related entities become 0 or "" rather than null: PhaseId, CostCentreId and
            // DisciplineId default to 0, status, cost centre, discipline and tax rule text
            // defaults to "", and IsOfficeProject is false without a project. An empty entity
            // colour falls back to the fixed hex value. ContractPercent is not gated by the flag.
            var result = new StageJson
            {
                Id = model.Id,
                Name = model.Name,
                Note = model.Note,
                ProjectId = model.ProjectId,
                PhaseId = model.PhaseId.GetValueOrDefault(0),
                Sort = model.Sort,
                Number = model.Number, //E.g. 1.1 2nd stage in the first phase
                Position = model.Position,
                PhasePosition = model.Phase == null ? 0 : model.Phase.Position,
                IsOfficeProject = model.Project != null ? model.Project.IsOfficeProject : false,
                Budget = showActualCosts == true ? model.Budget : 0,                
                Cap = showActualCosts == true ? model.CapValue : 0,
                CapValue = showActualCosts == true ? model.CapValue : 0,
                ContractAmount = showActualCosts == true ? model.ContractAmount : 0,
                ContractPercent = model.ContractPercent,
                Fee = showActualCosts == true ? model.Fee : 0,
                FeeAndCap = showActualCosts == true ? model.FeeAndCap : 0,
                AgreedFeeAndCap = showActualCosts == true ? model.AgreedFeeAndCap : 0,
                FeeType = model.FeeType,
                FeeTypeId = model.FeeTypeId,
                TotalFee = showActualCosts == true ? model.TotalFee : 0,
                OrganisationId = model.OrganisationId,
                Status = model.Status == null ? "" : model.Status.Name,
                StatusId = model.Status == null ? 0 : model.Status.Id,
                StatusTypeId = model.Status == null ? 0 : model.Status.StatusTypeId,
                WorkBreakdownId = 0,
                CostCentreId = model.CostCentreId.GetValueOrDefault(0),
                CostCentre = model.CostCentre != null ? model.CostCentre.Name : "",
                DisciplineId = model.DisciplineId.GetValueOrDefault(0),
                Discipline = model.Discipline != null ? model.Discipline.Name : "",
                Percent = model.PercentComplete,
                Color = string.IsNullOrEmpty(model.Color) ? "#27b4b9" : model.Color,
                EstimatedProgress = model.EstimatedProgress,
                SuccessFactor = model.SuccessFactor,
                TaxRuleId = model.TaxRuleId,
                TaxRuleCode = model.TaxRule != null ? model.TaxRule.Code : "",
                TaxRuleDescription = model.TaxRule != null ? model.TaxRule.Description : "",
                SpecificTasksOnly = model.SpecificTasksOnly,
                SpecificRatesOnly = model.SpecificRatesOnly,
                ClientNumber = model.ClientNumber,
                Tags = model.Tags,
                Delete = model.Delete,
                ProjectName = model.Project?.Name,
                ProfitBudgetEstimated = showActualCosts == true ? model.ProfitBudgetEstimated : 0,
                InvoiceTotalIncTax = showActualCosts == true ? model.InvoiceTotalIncTax : 0,
                InvoiceTotalExTax = showActualCosts == true ? model.InvoiceTotalExTax : 0,
                RevenueTotalExTax = showActualCosts == true ? model.RevenueTotalExTax : 0,
                RevenueTotalIncTax = showActualCosts == true ? model.RevenueTotalIncTax : 0,
                NetInvoiceTotalExTax = showActualCosts == true ? model.NetInvoiceTotalExTax : 0,
                NetInvoiceTotalIncTax = showActualCosts == true ? model.NetInvoiceTotalIncTax : 0,
                ChargeWIP = showActualCosts == true ? model.ChargeWIP : 0,
                Charge = showActualCosts == true ? model.Charge : 0,
                ChargeInvoiced = showActualCosts == true ? model.ChargeInvoiced : 0,
                TargetChargeTotal = showActualCosts == true ? model.TargetChargeTotal : 0,
                AgreedFee = showActualCosts == true ? model.AgreedFee : 0,
                Residual = showActualCosts == true ? model.Residual : 0,
                ImageUrl = model.ImageUrl,
                RateGroupId = model.RateGroupId,
                ConstructionFeeInclude = model.ConstructionFeeInclude,
                ConstructionFeePercent = showActualCosts == true ? model.ConstructionFeePercent : 0,
                ConstructionFeeValue = showActualCosts == true ? model.ConstructionFeeValue : 0,

                TransactionActualWipCost = showActualCosts == true ? model.TransactionActualWipCost : 0,
                TransactionBudgetWipCost = showActualCosts == true ? model.TransactionBudgetWipCost : 0,
                TransactionBudgetCost = showActualCosts == true ? model.TransactionBudgetCost : 0,
                TransactionActualCost = showActualCosts == true ? model.TransactionActualCost : 0,
                TotalCost = showActualCosts == true ? model.TotalCost : 0,
                NetResidual = showActualCosts == true ? model.NetResidual : 0,

                StartDate = model.StartDate,
                EndDate = model.EndDate,
                CompletedDate = model.CompletedDate,
                IsBudgetAutoGenerated = model.IsBudgetAutoGenerated,
                IsTemplate = model.IsTemplate,
                RevenueForecast = model.RevenueForecast,
                CreatedDate = model.CreatedDate,

                UnassignedBudgets = model.TaskRateStaffs == null ? new List<TaskRateStaffJson>() : model.TaskRateStaffs.Where(trs => trs.ContactId.HasValue).Select(trs => TaskRateStaffJson.CopyFromTaskRateStaff(trs, showActualCosts)).ToList()
            };
            // Status colours are set after the initialiser because they call extension methods on
            // the status colour. Without a status they stay null, unlike Status, which becomes "".
            if (model.Status != null)
            {
                result.StatusColor = model.Status.Color.HexColor();
                result.StatusTextColor = model.Status.Color.HexColorContrast();
            }

            // The manager comes from the first sub-manager only. With no sub-managers, or a first
            // entry without a contact, ManagerId stays 0 and Manager stays null. CopyFromStageSlim
            // instead reads the entity's Manager.
            if (model.SubManagers != null && model.SubManagers.Count > 0)
            {
                ProjectContact pc = model.SubManagers.FirstOrDefault();
                if (pc != null && pc.Contact != null)
                {
                    result.ManagerId = pc.Contact.Id;
                    result.Manager = pc.Contact.Name;
                }
            }

            // Set before the null check so the response always carries a task list.
            result.Tasks = new List<TaskJson>();
            if (model.Tasks != null)
            {
                // ToList gives a List on which ForEach can be called. Each task is copied with a
                // null second argument and the same cost flag as the stage.
                model.Tasks.ToList().ForEach(a =>
                {
                    result.Tasks.Add(TaskJson.CopyFromTask(a, null, showActualCosts));
                });
            }

            // The list is created only inside this check, so Notes is null when the entity has
            // none loaded.
            if (model.Notes != null)
            {
                result.Notes = new List<NoteJson>();
                model.Notes.ForEach(note =>
                {
                    result.Notes.Add(NoteJson.CopyToJson(note));
                });
            }

            return result;
        }

        /// <summary>
        /// Builds a light response for lists of stages. It has no tasks, notes, unassigned budgets
        /// or status colours. showFinancials gates fee, cap, contract, construction fee, invoice,
        /// revenue forecast and transaction values, and RevenueForecast is gated here but always
        /// copied in CopyFromStage. The manager is read directly from the entity's Manager, with 0
        /// and "" when it is absent.
        /// </summary>
        public static StageJson CopyFromStageSlim(Stage model, bool showFinancials = false)
        {
            // The number is built from positions rather than copied from the entity. A stage at
            // position 3 gives "3". If the project enables phases and the phase is at position 2,
            // it gives "2.3".
            string stageNo = model.Position.ToString();

            // Reads model.Project directly here, and model.Phase when phases are enabled, so both
            // must be loaded on the entity before this is called.
            if (model.Project.EnablePhases)
            {
                stageNo = model.Phase.Position.ToString() + "." + model.Position.ToString();
            }                

            return new StageJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Name = model.Name,
                Note = model.Note,
                ProjectId = model.ProjectId,
                PhaseId = model.PhaseId.GetValueOrDefault(0),
                Number = stageNo,
                ProjectName = model.Project?.Name,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                CompletedDate = model.CompletedDate,
                Fee = showFinancials == true ? model.Fee : 0,
                CapValue = showFinancials == true ? model.CapValue : 0,
                Cap = showFinancials == true ? model.CapValue : 0,
                FeeAndCap = showFinancials == true ? model.FeeAndCap : 0,
                ContractAmount = showFinancials == true ? model.ContractAmount : 0,
                ContractPercent = model.ContractPercent,
                Sort = model.Sort,
                Position = model.Position,
                PhasePosition = model.Phase == null ? 0 : model.Phase.Position,
                ConstructionFeeInclude = model.ConstructionFeeInclude,
                ConstructionFeePercent = showFinancials == true ? model.ConstructionFeePercent : 0,
                ConstructionFeeValue = showFinancials == true ? model.ConstructionFeeValue : 0,
                ManagerId = model.Manager == null ? 0 : model.Manager.Id,
                Manager = model.Manager == null ? "" : model.Manager.Name,
                FeeType = model.FeeType,
                FeeTypeId = model.FeeTypeId,
                Status = model.Status == null ? "" : model.Status.Name,
                StatusId = model.Status == null ? 0 : model.Status.Id,
                StatusTypeId = model.Status == null ? 0 : model.Status.StatusTypeId,
                CostCentreId = model.CostCentreId.GetValueOrDefault(0),
                CostCentre = model.CostCentre != null ? model.CostCentre.Name : "",
                DisciplineId = model.DisciplineId.GetValueOrDefault(0),
                Discipline = model.Discipline != null ? model.Discipline.Name : "",
                TaxRuleId = model.TaxRuleId,
                TaxRuleCode = model.TaxRule != null ? model.TaxRule.Code : "",
                TaxRuleDescription = model.TaxRule != null ? model.TaxRule.Description : "",
                RateGroupId = model.RateGroupId,
                ClientNumber = model.ClientNumber,
                SpecificTasksOnly = model.SpecificTasksOnly,
                SpecificRatesOnly = model.SpecificRatesOnly,
                Tags = model.Tags,
                NetInvoiceTotalExTax = showFinancials == true ? model.NetInvoiceTotalExTax : 0,
                RevenueForecast = showFinancials == true ? model.RevenueForecast : 0,
                InvoiceTotalIncTax = showFinancials == true ? model.InvoiceTotalIncTax : 0,
                IsBudgetAutoGenerated = model.IsBudgetAutoGenerated,
                TransactionNonCommittedValue = showFinancials == true ? model.TransactionNonCommittedValue : 0,
                TransactionWipValue = showFinancials == true ? model.TransactionWipValue : 0,
                CreatedDate = model.CreatedDate,
                Percent = model.PercentComplete
            };
        }


        /// <summary>
        /// Applies an edit request to an existing stage. Cost centre, discipline, phase and tax
        /// rule ids are applied only when non-zero, and colour only when non-empty, so a request
        /// cannot clear them. Everything from FeeTypeId down is written unconditionally, so a zero
        /// or null in the request replaces the stored value. Status, dates, position and rate group
        /// are not touched here.
        /// </summary>
        public static void UpdateFromStageJson(Stage stage, StageJson stageJson)
        {
            stage.Name = stageJson.Name;
            stage.Note = stageJson.Note;
            stage.Tags = stageJson.Tags;
            // For example, a request with CostCentreId 0 keeps the stage's current cost centre,
            // while CostCentreId 7 replaces it.
            if (stageJson.CostCentreId != 0)
                stage.CostCentreId = stageJson.CostCentreId;

            if (stageJson.DisciplineId != 0)
                stage.DisciplineId = stageJson.DisciplineId;

            // The phase is passed through AddToPhaseId rather than written to PhaseId.
            if (stageJson.PhaseId != 0)
                stage.AddToPhaseId = stageJson.PhaseId;

            if (!string.IsNullOrEmpty(stageJson.Color))
                stage.Color = stageJson.Color;

            if (stageJson.TaxRuleId != 0)
                stage.TaxRuleId = stageJson.TaxRuleId;

            // Fee, CapValue and the contract values come straight from the request. A request
            // built by CopyFromStage with showActualCosts false carries zeros here, and those
            // zeros are written.
            stage.FeeTypeId = stageJson.FeeTypeId;
            stage.Fee = stageJson.Fee;
            stage.CapValue = stageJson.CapValue;            
            stage.ContractAmount = stageJson.ContractAmount;
            stage.ContractPercent = stageJson.ContractPercent;
            stage.Delete = stageJson.Delete;
            stage.Sort = stageJson.Sort;
            stage.SpecificTasksOnly = stageJson.SpecificTasksOnly;
            stage.SpecificRatesOnly = stageJson.SpecificRatesOnly;
            stage.ClientNumber = stageJson.ClientNumber;
            // Written even when 0, unlike the other ids above.
            stage.ManagerId = stageJson.ManagerId;
            stage.ProfitBudgetEstimated = stageJson.ProfitBudgetEstimated;
            stage.IsTemplate = stageJson.IsTemplate;
        }


        /// <summary>
        /// Overwrites the listed stage fields from the request, including Id, with no zero or empty
        /// checks. A zero PhaseId, CostCentreId or DisciplineId is stored as 0 rather than left
        /// unchanged. Unlike UpdateFromStageJson, it also writes dates, number, position, status
        /// and rate group.
        /// </summary>
        public static void UpdateFromJsonSlim(Stage stage, StageJson stageJson)
        {
            // The stage takes the request's Id, so the caller must pair each request with the
            // stage it describes.
            stage.Id = stageJson.Id;
            stage.Name = stageJson.Name;
            stage.Note = stageJson.Note;

            stage.PhaseId = stageJson.PhaseId;

            stage.Number = stageJson.Number;
            stage.StartDate = stageJson.StartDate;
            stage.EndDate = stageJson.EndDate;
            stage.CompletedDate = stageJson.CompletedDate;

            stage.Tags = stageJson.Tags;
            stage.ClientNumber = stageJson.ClientNumber;
            stage.SpecificRatesOnly = stageJson.SpecificRatesOnly;
            stage.SpecificTasksOnly = stageJson.SpecificTasksOnly;

            // RevenueForecast is derived from the request's fee type rather than always copied.
            // Type 40 uses CapValue, types 50 and 10 use Fee, and any other type uses the
            // request's RevenueForecast. For example, type 10 with Fee 5000 and RevenueForecast
            // 4000 stores 5000.
            stage.Fee = stageJson.Fee;
            if (stageJson.FeeTypeId == 40)
            {
                stage.RevenueForecast = stageJson.CapValue;
            }
            else if (stageJson.FeeTypeId == 50 || stageJson.FeeTypeId == 10)
            {
                stage.RevenueForecast = stageJson.Fee;
            }  
            else
            {
                stage.RevenueForecast = stageJson.RevenueForecast;
            }

            stage.ContractAmount = stageJson.ContractAmount;
            stage.ContractPercent = stageJson.ContractPercent;
            stage.Sort = stageJson.Sort;

            stage.Position = stageJson.Position;
            stage.ManagerId = stageJson.ManagerId;
            stage.FeeTypeId = stageJson.FeeTypeId;
            // Status is set by id only; the status name and colours in the request are not read.
            stage.StatusId = stageJson.StatusId;
            stage.CostCentreId = stageJson.CostCentreId;
            stage.DisciplineId = stageJson.DisciplineId;
            stage.TaxRuleId = stageJson.TaxRuleId;
            stage.RateGroupId = stageJson.RateGroupId;
        }


    }
}
