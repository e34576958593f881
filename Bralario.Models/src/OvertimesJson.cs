/*
 * Moves overtime data between the Overtime entity and its JSON form. CopyFromModel builds a new
 * JSON object from an entity. CopyFromJson writes the editable fields back onto an existing entity
 * and checks them first.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models
{
    public class OvertimesJson
    {
        public OvertimesJson() { }


        public Int64 Id { get; set; }

        public string Name { get; set; }

        public Decimal RateFactor { get; set; }

        public Decimal CostFactor { get; set; }

        public Boolean IsActive { get; set; }

        public Boolean IsDefault { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public static OvertimesJson CopyFromModel(Overtime model)
        {
            return model.CopyToNew<OvertimesJson>();
        }

        /// <summary>
        /// Only Id, Name, the two factors and the two flags are copied; the audit fields on the
        /// entity stay as they are. The checks run in sequence, so when one throws, the fields
        /// written before it (Id, and Name if the factor check fails) have already changed. Name
        /// must not be null.
        /// </summary>
        public static void CopyFromJson(OvertimesJson json, Overtime overtime)
        {
            overtime.Id = json.Id;

            if (json.Name.Length > 50)
                throw new Exception("Name cannot be longer than 50 characters");

            overtime.Name = json.Name;

            // A factor of zero is allowed; only values below zero are rejected.
            if (json.RateFactor < 0 || json.CostFactor < 0)
                throw new Exception("Factors cannot be negative");

            overtime.RateFactor = json.RateFactor;
            overtime.CostFactor = json.CostFactor;
            overtime.IsActive = json.IsActive;
            overtime.IsDefault = json.IsDefault;
        }
    }
}
