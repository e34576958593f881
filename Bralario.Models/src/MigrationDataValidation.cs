/*
 * Defines the row shapes used to compare data held in a V4 and a V5 system: a wide snapshot of
 * paired counts and totals per organisation and date, per-project detail rows, contractor cost
 * error rows, and a spreadsheet column type. The types share no state and do not call each other,
 * and each is filled by its caller. ConvertFromSQL is the only member that reads a database row;
 * it maps a numeric status code to a label and picks up the V4 total. MigrationDataExcelColumn
 * holds both values as text and recomputes its variance strings on every read, turning division by
 * zero into fixed strings.
 */
using System;

namespace Bralario.Models
{
	// this class is to represent the row of data in MigrationDataValidation
	public class MigrationDataValidation
	{

		public string Id { get; set; }
		/// <summary>
		/// Every V4 property below has a V5 property with the same stem (ProjectCountV4 and
		/// ProjectCountV5, FeeTotalV4 and FeeTotalV5), so a comparison pairs them by name.
		/// </summary>
		public long OrganisationId { get; set; }


		public DateTime Date { get; set; }

		/// <summary>
		/// A single yes/no flag for the whole snapshot, unlike the per-entity counts and totals
		/// that follow.
		/// </summary>
		public bool ContractorCostError { get; set; }


		/// <summary>
		/// Record counts on the V4 side, one integer per entity type.
		/// </summary>
		public int ProjectPrefixCountV4 { get; set; }
		public int InvoicePrefixCountV4 { get; set; }
		public int SalutationCountV4 { get; set; }
		public int RoleCountV4 { get; set; }
		public int ContactStatusCountV4 { get; set; }
		public int RateCountV4 { get; set; }
		public int RateGroupCountV4 { get; set; }
		public int OvertimeRateCountV4 { get; set; }
		public int TaxRuleCountV4 { get; set; }
		public int CurrencyCountV4 { get; set; }
		public int ProjectStatusCountV4 { get; set; }
		public int CostCentreCountV4 { get; set; }
		public int DisciplineCountV4 { get; set; }
		public int ExpenseTypeCountV4 { get; set; }
		public int PaymentTermCountV4 { get; set; }
		public int PaymentTypeCountV4 { get; set; }
		public int SuccessFactorCountV4 { get; set; }
		public int ReasonCodeCountV4 { get; set; }
		public int ProjectTaskCountV4 { get; set; }
		public int InternalStageCountV4 { get; set; }
		public int InternalTaskCountV4 { get; set; }
		public int StaffCountV4 { get; set; }
		public int ConcurrentLicenseUserCountV4 { get; set; }
		public int CompanyCountV4 { get; set; }
		public int IndividualCountV4 { get; set; }
		public int PersonnelCountV4 { get; set; }
		public int TimesheetWeeklyCountV4 { get; set; }
		public int ProjectCountV4 { get; set; }
		public int PhaseCountV4 { get; set; }
		public int StageCountV4 { get; set; }
		public int TaskCountV4 { get; set; }
		public int DuplicateInternalTaskCountV4 { get; set; }
		public int DuplicateTaskCountV4 { get; set; }
		public int ProjectManagerCountV4 { get; set; }
		public int ProjectStageManagerCountV4 { get; set; }
		public int ProjectContactCountV4 { get; set; }
		public int BillCountV4 { get; set; }
		public int RateVariationCountV4 { get; set; }
		public int ProjectRateVariationCountV4 { get; set; }
		public int StageRateVariationCountV4 { get; set; }
		public int CustomFieldCountV4 { get; set; }
		public int BudgetCountV4 { get; set; }
		public int InvoiceCountV4 { get; set; }
		public int InvoicePaymentCountV4 { get; set; }
		public int TransactionCountV4 { get; set; }
		public int TransactionNonStandardOvertimeCountV4 { get; set; }
		public int ProjectNoteCountV4 { get; set; }
		public int ContactNoteCountV4 { get; set; }
		public int InvoiceNoteCountV4 { get; set; }
		public int StageNoteCountV4 { get; set; }
		public int TransactionNoteCountV4 { get; set; }
		public int StaffNoteCountV4 { get; set; }
		public int PersonnelNoteCountV4 { get; set; }
		public int ReminderCountV4 { get; set; }

		/// <summary>
		/// Money totals are double rather than decimal, so values expected to match can differ in
		/// their last binary digits; the Variance getter further down rounds such differences to
		/// two places.
		/// </summary>
		public double FeeTotalV4 { get; set; }
		public double AgreedFeeTotalV4 { get; set; }
		public double InvoicedTotalV4 { get; set; }
		public double InvoiceOwingTotalV4 { get; set; }
		public double ChargeTotalV4 { get; set; }
		public double StandardCostV4 { get; set; }
		public double ActualCostV4 { get; set; }
		public double NetResidualV4 { get; set; }
		public double BudgetTotalV4 { get; set; }
		public double LegacyBudgetTotalV4 { get; set; }

		public double InvoiceWriteUpV4 { get; set; }
		public double OfficeExpensesV4 { get; set; }

		public double StandardCostStandardOvertimeV4 { get; set; }
		public double StandardCostNonStandardOvertimeV4 { get; set; }
		public double ActualCostStandardOvertimeV4 { get; set; }
		public double ActualCostNonStandardOvertimeV4 { get; set; }

		public double NetInvoiceTotalExTaxV4 { get; set; }
		public double InvoiceOriginalValueTotalV4 { get; set; }
		public double RevenueMarkupExTaxV4 { get; set; }
		/// <summary>
		/// Declared double, while TransmittalCountV5 is an int, so this pair differs in type even
		/// though both hold a count.
		/// </summary>
		public double TransmittalCountV4 { get; set; }

		public int ForecastCountV4 { get; set; }
		public double ForecastAmountV4 { get; set; }

		public int OfficeCountV4 { get; set; }
		public int ProjectInForeignCurrencyCountV4 { get; set; }
		public int InvoiceInForeignCurrencyCountV4 { get; set; }
		public int ProjectsWithCustomFieldsCountV4 { get; set; }
		public int ContactsWithCustomFieldsCountV4 { get; set; }
		public int InvoicesWithNotesCountV4 { get; set; }
		public int ProjectStatusChangeCountV4 { get; set; }


		/// <summary>
		/// V5 counterparts of the V4 block, declared in a different order (TimesheetWeeklyCountV5
		/// comes before StaffCountV5, NetResidualV5 after RevenueMarkupExTaxV5), so map the two
		/// sides by name rather than by position.
		/// </summary>
		public int ProjectPrefixCountV5 { get; set; }
		public int InvoicePrefixCountV5 { get; set; }
		public int SalutationCountV5 { get; set; }
		public int RoleCountV5 { get; set; }
		public int ContactStatusCountV5 { get; set; }
		public int RateCountV5 { get; set; }
		public int RateGroupCountV5 { get; set; }
		public int OvertimeRateCountV5 { get; set; }
		public int TaxRuleCountV5 { get; set; }
		public int CurrencyCountV5 { get; set; }
		public int ProjectStatusCountV5 { get; set; }
		public int CostCentreCountV5 { get; set; }
		public int DisciplineCountV5 { get; set; }
		public int ExpenseTypeCountV5 { get; set; }
		public int PaymentTermCountV5 { get; set; }
		public int PaymentTypeCountV5 { get; set; }
		public int SuccessFactorCountV5 { get; set; }
		public int ReasonCodeCountV5 { get; set; }
		public int ProjectTaskCountV5 { get; set; }
		public int InternalStageCountV5 { get; set; }
		public int InternalTaskCountV5 { get; set; }
		public int TimesheetWeeklyCountV5 { get; set; }
		public int StaffCountV5 { get; set; }
		public int ConcurrentLicenseUserCountV5 { get; set; }
		public int CompanyCountV5 { get; set; }
		public int IndividualCountV5 { get; set; }
		public int PersonnelCountV5 { get; set; }
		public int ProjectCountV5 { get; set; }
		public int PhaseCountV5 { get; set; }
		public int StageCountV5 { get; set; }
		public int TaskCountV5 { get; set; }
		public int DuplicateInternalTaskCountV5 { get; set; }
		public int DuplicateTaskCountV5 { get; set; }
		public int ProjectManagerCountV5 { get; set; }
		public int ProjectStageManagerCountV5 { get; set; }
		public int ProjectContactCountV5 { get; set; }
		public int BillCountV5 { get; set; }
		public int RateVariationCountV5 { get; set; }
		public int ProjectRateVariationCountV5 { get; set; }
		public int StageRateVariationCountV5 { get; set; }
		public int CustomFieldCountV5 { get; set; }
		public int BudgetCountV5 { get; set; }
		public int InvoiceCountV5 { get; set; }
		public int InvoicePaymentCountV5 { get; set; }
		public int TransactionCountV5 { get; set; }
		public int TransactionNonStandardOvertimeCountV5 { get; set; }
		public int ProjectNoteCountV5 { get; set; }
		public int ContactNoteCountV5 { get; set; }
		public int InvoiceNoteCountV5 { get; set; }
		public int StageNoteCountV5 { get; set; }
		public int TransactionNoteCountV5 { get; set; }
		public int StaffNoteCountV5 { get; set; }
		public int PersonnelNoteCountV5 { get; set; }
		public int ReminderCountV5 { get; set; }

		public double FeeTotalV5 { get; set; }
		public double AgreedFeeTotalV5 { get; set; }
		public double InvoicedTotalV5 { get; set; }
		public double InvoiceOwingTotalV5 { get; set; }
		public double ChargeTotalV5 { get; set; }
		public double StandardCostV5 { get; set; }
		public double ActualCostV5 { get; set; }
		public double StandardCostStandardOvertimeV5 { get; set; }
		public double StandardCostNonStandardOvertimeV5 { get; set; }
		public double ActualCostStandardOvertimeV5 { get; set; }
		public double ActualCostNonStandardOvertimeV5 { get; set; }
		public double NetInvoiceTotalExTaxV5 { get; set; }
		public double InvoiceOriginalValueTotalV5 { get; set; }
		public double RevenueMarkupExTaxV5 { get; set; }
		public double NetResidualV5 { get; set; }
		public double BudgetTotalV5 { get; set; }
		public double LegacyBudgetTotalV5 { get; set; }
		public double InvoiceWriteUpV5 { get; set; }
		public double OfficeExpensesV5 { get; set; }

		public int TransmittalCountV5 { get; set; }
		public int ForecastCountV5 { get; set; }
		public double ForecastAmountV5 { get; set; }


		public int OfficeCountV5 { get; set; }
		public int ProjectInForeignCurrencyCountV5 { get; set; }
		public int InvoiceInForeignCurrencyCountV5 { get; set; }
		public int ProjectsWithCustomFieldsCountV5 { get; set; }
		public int ContactsWithCustomFieldsCountV5 { get; set; }
		public int InvoicesWithNotesCountV5 { get; set; }
		public int ProjectStatusChangeCountV5 { get; set; }
	}

	/// <summary>
	/// One project's V4 and V5 totals with their difference and a readable status label, built from
	/// a query row by ConvertFromSQL.
	/// </summary>
	public class MigrationDataDetailValidation
	{
		public string ProjectNumber { get; set; }
		public string ProjectName { get; set; }
		public string Status { get; set; }
		public decimal V4Total { get; set; }
		public decimal V5Total { get; set; }
		public decimal Variance { get; set; }


		/// <summary>
		/// Reads the project number, name, status code and V4 total through the DataRowExtensions
		/// helpers; the column names are fixed strings, so the query feeding it must return
		/// dProjectNumber, dName, dStatusType and V4Total.
		/// </summary>
		public static MigrationDataDetailValidation ConvertFromSQL(System.Data.DataRow sql, string fieldName)
		{
			MigrationDataDetailValidation t = new MigrationDataDetailValidation();
			
			t.ProjectNumber = Bralario.Infrastructure.DataRowExtensions.StringValue(sql, "dProjectNumber");
			t.ProjectName = Bralario.Infrastructure.DataRowExtensions.StringValue(sql, "dName");
		
			// Status codes run in steps of ten from 10 (Proposal) to 80 (Locked); any other value,
			// including 0, falls to the default branch.
			switch (Bralario.Infrastructure.DataRowExtensions.IntValue(sql, "dStatusType"))
			{
				case 10:
					t.Status = "Proposal";
					break;
				case 20:
					t.Status = "Active";
					break;
				case 30:
					t.Status = "Pending invoice";
					break;
				case 40:
					t.Status = "Complete";
					break;
				case 50:
					t.Status = "Unsuccessful";
					break;
				case 60:
					t.Status = "Hold";
					break;
				case 70:
					t.Status = "Archive";
					break;
				case 80:
					t.Status = "Locked";
					break;
				default:
                    // Unknown codes are shown as their number, so a code of 90 becomes the label
                    // "90"; the column is read a second time here instead of reusing the switch
                    // value.
                    t.Status = Bralario.Infrastructure.DataRowExtensions.IntValue(sql, "dStatusType").ToString();
					break;
			}

			// Read as decimal, matching the decimal properties of this class rather than the
			// double totals of MigrationDataValidation.
			t.V4Total = Bralario.Infrastructure.DataRowExtensions.DecimalValue(sql, "V4Total");
			return t;
		}
        

    }

    /// <summary>
    /// Contractor cost details for one staff member over a date range; each date has a separate
    /// display string that the caller must fill, since nothing here formats it from the DateTime.
    /// </summary>
    public class MigrationDataContractorCostError
    {
		public string StaffName { get; set; }
		public DateTime StartDate { get; set; }
		public string StartDateDisplay { get; set; }
		public DateTime EndDate { get; set; }
		public string EndDateDisplay { get; set; }
		public decimal Super { get; set; }
		public decimal SalaryExtras { get; set; }

       
    }

    /// <summary>
    /// One spreadsheet row comparing a V4 and a V5 value held as text; the difference and the
    /// percentage are computed on each read, and nothing is cached.
    /// </summary>
    public class MigrationDataExcelColumn
    {
        /// <summary>
        /// Values are treated as whole numbers unless the caller sets IsDecimal to true.
        /// </summary>
        public MigrationDataExcelColumn()
        {
            IsDecimal = false;
        }

        public string Entity { get; set; }

        public string V4Data { get; set; }

        public string V5Data { get; set; }

        public bool IsDecimal { get; set; }

        /// <summary>
        /// The difference is V4 minus V5, so a drop in V5 shows as positive: V4 "10.456" and V5
        /// "3.2" give 7.256, which rounds to 7.26.
        /// </summary>
        public string Variance
        {
            get
            {
                double v = Math.Round(Convert.ToDouble(V4Data) - Convert.ToDouble(V5Data), 2);
                
                // With IsDecimal set, the "F" format gives fixed-point text with the culture's
                // default decimal places ("7.26" where that is two); otherwise the fraction is
                // truncated toward zero, so 7.26 shows as "7" and -3.7 as "-3".
                return IsDecimal?v.ToString("F"):Math.Truncate(v).ToString();
            }
        }

        /// <summary>
        /// Percentage change relative to the V4 value, with the zero-divisor cases mapped to fixed
        /// strings instead of the numeric format.
        /// </summary>
        public string VariancePercentage
        {
            get
            {
                // Example: V4 "200" and V5 "150" give (200 - 150) / 200 * 100 = 25, shown as
                // "25.00"; a V5 above V4 gives a negative result.
                double v = Math.Round(
                    (Convert.ToDouble(V4Data) - Convert.ToDouble(V5Data))/Convert.ToDouble(V4Data)*100d, 2);
                
                //default display
                string result = string.Format("{0:0.00}", v);

                // NaN comes from 0 / 0, when both values parse to 0, and is shown as "0".
                if (double.IsNaN(v))
                {
                    result = "0";
                }
                else
                {
                    // A zero V4 with a non-zero V5 divides by zero: a V5 of -5 gives +Infinity and
                    // a V5 of 5 gives -Infinity, and these get fixed words instead of the
                    // culture's infinity symbol.
                    if (double.IsPositiveInfinity(v))
                    {
                        result = "Infinity";
                    }

                    if (double.IsNegativeInfinity(v))
                    {
                        result = "-Infinity";
                    }
                }

                // When both values are zero, the result is "0" whatever the steps above produced.
                if (Convert.ToDouble(V4Data) == 0 && Convert.ToDouble(V5Data) == 0)
                {
                    result = "0";
                }

                return result;
            }
        }
    }
}
