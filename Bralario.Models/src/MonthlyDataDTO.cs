/*
 * Holds one timesheet or invoice line for monthly reporting and derives hour buckets and money
 * values from it through read-only properties. Hours go into one of the buckets ADMN, BDEV,
 * ServiceProposals, Training or Leave, and whatever is left counts as Projects. Projects hours are
 * then split into WIP, Invoiced and WriteDown, and each bucket is multiplied by dBudgetRate to
 * give a value. The derived properties are computed on every read, so they depend on the stored
 * fields being set first: Prefix, ReferenceName, SubProject, ProjectNumber and CustomFieldValues
 * must be non-null.
 */
using Newtonsoft.Json;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Models
{
    public class MonthlyDataDTO
    {
        public long TypeId { get; set; }
        public string Staff { get; set; }
        public string Prefix { get; set; }
        public string ProjectNumber { get; set; }
        public string ReferenceName { get; set; }
        public string SubProject { get; set; }
        public DateTime TimesheetDate { get; set; }
        public string TimesheetDateDisplay { get { return TimesheetDate.ToShortDateString(); } }
        public decimal Hours { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal dInvoiceCharge { get; set; }
        public decimal dBudgetRateCharge { get; set; }
        /// <summary>
        /// When TypeId is 2 the stored rate is read as a daily rate and turned into an hourly one
        /// by dividing by 7.5 (a stored 750 reads as 100); for any other TypeId it is returned
        /// unchanged.
        /// </summary>
        public decimal dBudgetRate { get { return TypeId == 2 ? budgetRate / 7.5M : budgetRate; } set { budgetRate = value; } }
        public bool dInvoiced { get; set; }
        /// <summary>
        /// When TypeId is 2 the units are always read as 7.5 and the stored value is ignored, so
        /// the setter only has an effect for other types.
        /// </summary>
        public decimal dInvoiceUnits { get { return TypeId == 2 ? 7.5M : invoiceUnits; } set { invoiceUnits = value; } }
        public DateTime? dInvoiceDate { get; set; }
        public string InvoiceDateDisplay { get { return dInvoiceDate != null ? ((DateTime)dInvoiceDate).ToShortDateString() : ""; } }

        private decimal budgetRate;
        private decimal invoiceUnits;


        public decimal ADMN
        {
            get
            {

                // Training entries under the ADMN prefix are left out here so that they fall only
                // into the Training bucket.
                return Prefix.ToUpper() == "ADMN" && ReferenceName.ToUpper() != "TRAINING"
                    ? Hours
                    : 0;
            }
        }

        public decimal BDEV
        {
            get
            {
                return Prefix.ToUpper() == "BDEV"
                    ? Hours
                    : 0;
            }
        }

        public decimal ServiceProposals
        {
            get
            {
                return SubProject.ToUpper() == "SERVICE PROPOSAL"
                    ? Hours
                    : 0;
            }
        }

        public decimal Projects
        {
            get
            {
                // Projects is whatever remains after the non-project buckets are taken away. For
                // example, 8 hours with prefix BDEV gives BDEV 8 and Projects 0.
                return (Hours - ADMN - BDEV - ServiceProposals - Training - Leave);
            }
        }

        public decimal Training
        {
            get
            {
                return ReferenceName.ToUpper() == "TRAINING" ? Hours : 0;
            }
        }

        public decimal Leave
        {
            get
            {
                return ReferenceName.ToUpper() == "INTERNAL" && ProjectNumber.ToUpper() == "INTERNAL"
                    ? Hours
                    : 0;
            }
        }
        public decimal WIP
		{
            get
            {
                // A line with no invoice number counts all of its project hours as work in
                // progress.
                return (string.IsNullOrEmpty(InvoiceNumber) ? Projects : 0);
            }
		}
        public decimal Invoiced
		{
            get
            {
                // A "W/OFF" invoice number, matched in any case, counts as not invoiced, so its
                // project hours end up in WriteDown.
                return (!string.IsNullOrEmpty(InvoiceNumber) && InvoiceNumber.ToUpper() != "W/OFF") ? dInvoiceUnits : 0;
            }
		}
        public decimal WriteDown
		{
            get
            {
                // Worked example: 8 project hours, an invoice number set and 6 invoice units give
                // WIP 0 and Invoiced 6, so WriteDown is 2.
                return Projects - WIP - Invoiced;
            }
		}

        public decimal WorkedValue
        {
            get
            {
                 // This values all Hours, not just Projects, and only when some project hours
                 // remain.
                 return Projects > 0 ? (Hours * dBudgetRate) : decimal.Zero;
            }
        }

        public decimal InvoicedValue
        {
            get
            {
                return Invoiced > 0 ? dInvoiceCharge : 0;
            }
        }

        public decimal WIPValue
        {
            get
            {
                return WIP > 0 ? (WIP * dBudgetRate) : 0;
            }
        }

        public decimal WritedownValue
        {
            // WriteDown can come out negative when the invoiced units are larger than the project
            // hours, and that gives a negative value here.
            get { return WriteDown != 0 ? (WriteDown * dBudgetRate) : 0; }
        }

        public decimal ServiceProposalValue
        {
            get { return dBudgetRate * ServiceProposals; }
        }

        public decimal LeaveValue
        {
            get { return dBudgetRate * Leave; }
        }

        public decimal TrainingValue
        {
            get { return dBudgetRate * Training; }
        }

        public decimal ADMNValue
        {
            get { return dBudgetRate * ADMN; }
        }

        public decimal BDEVValue
        {
            get { return dBudgetRate * BDEV; }
        }

        public decimal ServiceProposals1Value
        {
            get { return ServiceProposalValue; }
        }

        public decimal TOTAL
        {
            get
            {

                // This total leaves out WIPValue and WritedownValue, so only invoiced and
                // non-project values are added together.
                return InvoicedValue + ServiceProposalValue + LeaveValue + TrainingValue + ADMNValue + BDEVValue;
            }
        }

        public decimal WriteOffValue
        {
            get
            {
                // Worked example: WorkedValue 800, InvoicedValue 600 and WIPValue 0 give 200.
                return WorkedValue - InvoicedValue - WIPValue;
            }
        }

        public string ProjMgr { get; set; }
        public string Client { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Each of these lookups returns the first custom field whose name matches, ignoring case,
        /// and returns null when none matches.
        /// </summary>
        public string Sector { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "SECTOR")?.Value; } }
        public string PrimaryDiscipline { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "PRIMARY DISCIPLINE")?.Value; } }
        public string IntroducedBy { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "INTRODUCED BY")?.Value; } }
        public string LGA { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "LGA")?.Value; } }
        public string OfficeLocation { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "OFFICE LOCATION")?.Value; } }
        public string RepeatBusiness { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "REPEAT BUSINESS")?.Value; } }
        public string StrategicMarket { get { return CustomFieldValues.FirstOrDefault(c => c.CustomField.Name.ToUpper() == "STRATEGIC MARKET")?.Value; } }

        public List<CustomFieldValue> CustomFieldValues { get; set; }
    }
}
