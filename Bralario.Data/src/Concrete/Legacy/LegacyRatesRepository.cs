/*
 * Loads every rate master row for a tenant, with its current base rate values, into Rate models.
 * One query reads ratesmaster and, for each master, takes the newest matching RatesAll row through
 * five correlated subqueries. Mapping then fills the model and puts the creator in a blank
 * updater. A null result gives an empty list, and a row that throws while mapping is dropped.
 */
using Bralario.Models.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;
using System.Collections.Generic;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyRatesRepository : BaseLegacyRepository, ILegacyRatesRepository
    {
        public List<Rate> FindAll(AccountConnection connection)
        {
            var list = new List<Rate>();

            // Each subquery picks, for this master, the RatesAll row with the highest dCounter
            // whose group, project and sub counters are all 0. With no such row, Active defaults
            // to 1 and the cost, overhead cost, charge and markup default to 0.0. A master with no
            // base rate therefore reads as active with zero amounts.
            string sql = string.Format(@"
                    select 
	                    ratesmaster.* 
	                    , IsNull((select top 1 dActive from [{0}].RatesAll WHERE dRatesMasterID = ratesmaster.dCounter and RatesAll.dRatesGroupID = 0 and dProjectCounter = 0 and dSubCounter = 0 order by dcounter desc), 1) as [Active]
	                    , IsNull((select top 1 dCost from [{0}].RatesAll WHERE dRatesMasterID = ratesmaster.dCounter and RatesAll.dRatesGroupID = 0 and dProjectCounter = 0 and dSubCounter = 0 order by dcounter desc), 0.0) as [dCost]
	                    , IsNull((select top 1 dOHCost from [{0}].RatesAll WHERE dRatesMasterID = ratesmaster.dCounter and RatesAll.dRatesGroupID = 0 and dProjectCounter = 0 and dSubCounter = 0 order by dcounter desc), 0.0) as dOHCost
	                    , IsNull((select top 1 [dCharge] from [{0}].RatesAll WHERE dRatesMasterID = ratesmaster.dCounter and RatesAll.dRatesGroupID = 0 and dProjectCounter = 0 and dSubCounter = 0 order by dcounter desc), 0.0) as [dCharge]
	                    , IsNull((select top 1 [dMarkup] from [{0}].RatesAll WHERE dRatesMasterID = ratesmaster.dCounter and RatesAll.dRatesGroupID = 0 and dProjectCounter = 0 and dSubCounter = 0 order by dcounter desc), 0.0) as [dMarkup]
                    from 
	                    [{0}].ratesmaster
                ", connection.Slug);
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        Rate model = new Rate();
                        model.Id = row.LongValue("dCounter");
                        model.Sort = (long)row.IntValue("dSort");
                        model.RateTypeID = (long)row.IntValue("dComboCostID");
                        model.Name = row.StringValue("dDescription");
                        // Reads the computed Active column, not a ratesmaster column.
                        model.Active = row.BooleanValue("Active");
                        model.Color = (long)row.IntValue("dColor");
                        model.Cost = row.DecimalValue("dCost");
                        model.OHCost = row.DecimalValue("dOHCost");
                        model.Charge = row.DecimalValue("dCharge");
                        model.Markup = row.DecimalValue("dMarkup");
                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;

                        // An empty dUUser is replaced by dEUser, so UpdatedBy is blank only when
                        // both are.
                        if (string.IsNullOrEmpty(model.UpdatedBy))
                        {
                            model.UpdatedBy = model.CreatedBy;
                        }

                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }
    }
}
