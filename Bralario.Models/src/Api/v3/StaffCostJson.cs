    /*
     * Converts staff cost records into API objects. StaffCostDTO carries the dated cost figures
     * and a nested StaffTypeDTO with a type id and display name. CopyToJson fills one from a
     * StaffCost model: it first picks the type name from the Strings resources by StaffTypeId,
     * then copies the fields across in one initializer. The flags IsCurrent and IsLocked are never
     * copied in effect; they always follow from the End value that was copied.
     */
    using System;
    using Bralario.L10n;


    namespace Bralario.Models.Api.v3
    {

        /// <summary>
        /// Id and name pair nested in each StaffCostDTO; CopyToJson gives it the same Id as the
        /// parent's StaffTypeId.
        /// </summary>
        public class StaffTypeDTO
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// A dated staff cost record; Start and End are integer keys and an End of 99999999 marks
        /// the open, current record.
        /// </summary>
        public class StaffCostDTO
        {
            public long Id { get; set; }
            public long OrganisationId { get; set; }
            public long ContactId { get; set; }
            public long StaffTypeId { get; set; }
            public int Start { get; set; }
            public int End { get; set; }
            public DateTime EffectiveFrom { get; set; }

            public StaffTypeDTO StaffType { get; set; }
            /// <summary>
            /// Copied from the model as is; no value of it is interpreted here.
            /// </summary>
            public int CalculateBy { get; set; }
            public decimal AnnualPackage { get; set; }
            public decimal AnnualBase { get; set; }
            public decimal CostPerHour { get; set; }
            public decimal AnnualExtras { get; set; }
            public decimal SuperRate { get; set; }
            public decimal SuperTotal { get; set; }
            public decimal InsuranceRate { get; set; }
            public decimal InsuranceTotal { get; set; }
            public decimal AnnualHours { get; set; }
            public decimal Availability { get; set; }
            /// <summary>
            /// Filled from the model's Utilisation, the only copied figure whose source has a
            /// different name.
            /// </summary>
            public decimal TargetUtilisation { get; set; }
            public decimal Cost { get; set; }
            /// <summary>
            /// Copied from the model like the other cost fields, whatever the staff type turns out
            /// to be.
            /// </summary>
            public decimal SetCost { get; set; }
            public decimal OverheadRate { get; set; }
            public decimal OverheadAdjustment { get; set; }
            /// <summary>
            /// A zero here may mean the cost was withheld by CopyToJson rather than a real zero
            /// cost.
            /// </summary>
            public decimal ActualCost { get; set; }
            public decimal TargetProfit { get; set; }
            public decimal TargetCharge { get; set; }
            /// <summary>
            /// Both flags come only from End; their setters drop any value, so deserialised
            /// IsCurrent or IsLocked never take effect.
            /// </summary>
            public bool IsCurrent { get { return End == 99999999; } set { } }
            /// <summary>
            /// Every record that is not current is locked.
            /// </summary>
            public bool IsLocked { get { return !IsCurrent; } set { } }

            /// <summary>
            /// Audit fields are copied unchanged from the model.
            /// </summary>
            public String CreatedBy { get; set; }
            public DateTime CreatedDate { get; set; }
            public String UpdatedBy { get; set; }
            public DateTime UpdatedDate { get; set; }

            /// <summary>
            /// Maps a staff cost record to its DTO with a localised staff type name. ActualCost is
            /// zero unless showCosts is true; the other cost fields are always copied.
            /// </summary>
            public static StaffCostDTO CopyToJson(StaffCost staffCost, bool showCosts = false)
            {
                // Starts empty, but every branch of the switch assigns it, so the nested Name is
                // always one of the Strings values.
                string StaffType = string.Empty;
                switch (staffCost.StaffTypeId)
                  {
                    // For example, StaffTypeId 3 gives a StaffTypeDTO with Id 3 and the
                    // Strings.PartTime name.
                    case 1:
                        StaffType = Strings.Salary;
                        break;
                    case 2:
                        StaffType = Strings.Wages;
                        break;
                    case 3:
                        StaffType = Strings.PartTime;
                        break;
                    case 4:
                        StaffType = Strings.Casual;
                        break;
                    case 5:
                        StaffType = Strings.Contractor;
                        break;
                    case 6:
                        StaffType = Strings.Volunteer;
                        break;
                    // Any staff type id outside 1 to 6, zero included, is shown as set cost.
                    default:
                        StaffType = Strings.SetCost;
                        break;
                  }

                // The initializer assigns IsCurrent and IsLocked, but their setters discard the
                // value, so both come from the copied End; a model End of 99999999 gives IsCurrent
                // true and IsLocked false whatever the model's own flags say.
                return new StaffCostDTO
                {
                    Id = staffCost.Id,
                    OrganisationId = staffCost.OrganisationId,
                    ContactId = staffCost.ContactId,
                    StaffTypeId = staffCost.StaffTypeId,
                    StaffType = new StaffTypeDTO
                    {
                        Id = staffCost.StaffTypeId,
                        Name = StaffType

                    },
                    Start = staffCost.Start,
                    End = staffCost.End,
                    EffectiveFrom = staffCost.EffectiveFrom,
                    CalculateBy = staffCost.CalculateBy,
                    AnnualPackage = staffCost.AnnualPackage,
                    AnnualBase = staffCost.AnnualBase,
                    CostPerHour = staffCost.CostPerHour,
                    AnnualExtras = staffCost.AnnualExtras,
                    SuperRate = staffCost.SuperRate,
                    SuperTotal = staffCost.SuperTotal,
                    InsuranceRate = staffCost.InsuranceRate,
                    InsuranceTotal = staffCost.InsuranceTotal,
                    AnnualHours = staffCost.AnnualHours,
                    Availability = staffCost.Availability,
                    TargetUtilisation = staffCost.Utilisation,
                    Cost = staffCost.Cost,
                    OverheadRate = staffCost.OverheadRate,
                    OverheadAdjustment = staffCost.OverheadAdjustment,
                    ActualCost = showCosts ? staffCost.ActualCost : 0M,
                    TargetProfit = staffCost.TargetProfit,
                    TargetCharge = staffCost.TargetCharge,
                    IsCurrent = staffCost.IsCurrent,
                    IsLocked = staffCost.IsLocked,
                    CreatedBy = staffCost.CreatedBy,
                    CreatedDate = staffCost.CreatedDate,
                    UpdatedBy = staffCost.UpdatedBy,
                    UpdatedDate = staffCost.UpdatedDate,
                    SetCost = staffCost.SetCost
                };
            }
        }

    }
