/*
 * Builds a timeline of financial factor settings by pairing financialcontrols rows with each
 * FinancialHistory period, ordered by the period's start date. For the counter and the OH and CO
 * factors, the history value wins and the control value fills in when it is null; every other
 * factor comes only from financialcontrols. Each joined row becomes a FinancialHistory model, and
 * rows that fail to convert are skipped.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyFinancialHistoryRepository : BaseLegacyRepository, ILegacyFinancialHistoryRepository
    {
        public List<FinancialHistory> FindAll(AccountConnection connection)
        {
            var legacyFinancialHistories = new List<FinancialHistory>();

            var schema = connection.Slug?.Replace("]", "]]");
            // The comma join has no condition, so the result holds one row for every pairing of a
            // control row with a history row. With one control row and three history periods that
            // gives three rows, and with an empty FinancialHistory table the result is empty even
            // when financialcontrols has data. string.Format places the escaped schema at both {0}
            // marks.
            var sql = string.Format(@"
                select 
                    isnull(h.dcounter, f.dCounter) [dCounter]
	                , f.dSuperFact
	                , Isnull(h.dOHFact, f.dOHFact) [dOHFact]
	                , Isnull(h.dCOFact, f.dCOFact) [dCOFact]
	                , f.dAVFact
	                , f.dUTFact
	                , f.dUnit
	                , f.dHours
	                , f.dHoliday
	                , f.dLoading
	                , f.dPublic
	                , f.dSick
	                , f.dService
	                , f.dTotalWeeks
	                , f.dNonWorkingWeeks
	                , f.dWorkingWeeks
	                , f.dTotalPracticeCost
	                , f.dTotalChargeSalaries
	                , f.dTotalPTAllowance
	                , h.dFromDate
                from 
	                [{0}].financialcontrols f,
	                [{0}].FinancialHistory h
                order by
	                h.dFromDate
            ", schema);

            // A null result skips mapping and returns the empty list.
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The try covers one row, so a failed conversion drops that period and the
                    // remaining periods still load.
                    try
                    {
                        var fh = new FinancialHistory();
                        // dCounter is the history counter when present, otherwise the control
                        // counter, and it is read as int.
                        fh.Id = dr.IntValue("dCounter");
                        // A period with no dFromDate gets the current local time instead, so
                        // FromDate is always set.
                        fh.FromDate = dr.DateValue("dFromDate").GetValueOrDefault(DateTime.Now);
                        fh.SuperFact = dr.DecimalValue("dSuperFact");
                        // These two factors are the only ones where the isnull in the query lets a
                        // history period override the control value.
                        fh.OHFact = dr.DecimalValue("dOHFact");
                        fh.COFact = dr.DecimalValue("dCOFact");
                        fh.AVFact = dr.DecimalValue("dAVFact");
                        fh.UTFact = dr.DecimalValue("dUTFact");
                        fh.Unit = dr.StringValue("dUnit");
                        fh.Hours = dr.DecimalValue("dHours");
                        fh.Holiday = dr.DecimalValue("dHoliday");
                        fh.Loading = dr.DecimalValue("dLoading");
                        fh.Public = dr.DecimalValue("dPublic");
                        fh.Sick = dr.DecimalValue("dSick");
                        fh.Service = dr.DecimalValue("dService");
                        fh.TotalWeeks = dr.DecimalValue("dTotalWeeks");
                        fh.NonWorkingWeeks = dr.DecimalValue("dNonWorkingWeeks");
                        fh.WorkingWeeks = dr.DecimalValue("dWorkingWeeks");
                        fh.TotalPracticeCost = dr.DecimalValue("dTotalPracticeCost");
                        fh.TotalChargeSalaries = dr.DecimalValue("dTotalChargeSalaries");
                        fh.TotalPTAllowance = dr.DecimalValue("dTotalPTAllowance");
                        

                        legacyFinancialHistories.Add(fh);
                    }
                    catch { continue; }
                }
            }

            return legacyFinancialHistories;
        }
    }
}
