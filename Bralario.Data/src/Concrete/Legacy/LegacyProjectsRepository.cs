/*
 * Loads a tenant's projects into Project models ordered by counter, each joined to its status row.
 * A project-number divider is read from a connection setting first. The SQL also takes the
 * connection's included-project text and join. Projects whose status counter has no ComboStatus
 * row are not returned. A null result gives an empty list, and a row that throws while mapping is
 * dropped.
 */
using Bralario.Models.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;
using System.Collections.Generic;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyProjectsRepository : BaseLegacyRepository, ILegacyProjectsRepository
    {
        public List<Project> FindAll(AccountConnection connection)
        {
            var list = new List<Project>();

            // Load divider
            string divider = "";
            // The callback keeps the dValue of the row it is handed. If it runs more than once the
            // last value wins; if it never runs, the divider stays empty and no prefix is
            // adjusted.
            connection.SynergyParameter("SYNERGY_SETTING_PROJECT_DIVIDER", (row) =>
            {
                divider = row.StringValue("dValue");
            });

            string sql = @"
                " + connection.IncludedProjectsWithoutOffice() + @"
                SELECT 
                projects.*, combostatus.dStatusType 
                FROM " + connection.Slug + @".projects 
                INNER JOIN " + connection.Slug + @".ComboStatus on projects.dcomboStatusCounter = combostatus.dcounter 
                " + connection.JoinIncludedProjects("Projects.dCounter") + @" 
                ORDER BY projects.dCounter";
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        Project model = new Project();
                        model.Id = row.LongValue("dCounter");
                        model.Prefix = row.StringValue("dPrefix");
                        // The decimal is cut to an int, so 102.7 becomes 102. A value outside the
                        // int range throws OverflowException, and that project is left out of the
                        // list.
                        model.Number = (long)(int)row.DecimalValue("dNumber");
                        model.ProjectNumber = row.StringValue("dProjectNumber");
                        // Folds the divider into the prefix when the project number already
                        // carries it: with prefix P, divider - and number P-102, the prefix
                        // becomes P-.
                        if(!string.IsNullOrEmpty(divider) && model.ProjectNumber.StartsWith(model.Prefix + divider))
                        {
                            model.Prefix += divider;
                        }
                        model.Title = row.StringValue("dName");
                        model.Reference = row.StringValue("dShortName");
                        model.ClientNumber = row.StringValue("dPONumber");
                        model.Scope = row.StringValue("dFullScope");
                        model.UsePhases = row.BooleanValue("dUsePhases");
                        model.AddressLine1 = row.StringValue("dAddress1");
                        model.AddressLine2 = row.StringValue("dAddress2");
                        model.City = row.StringValue("dTown");
                        model.State = row.StringValue("dState");
                        model.Postcode = row.StringValue("dPostCode");
                        model.Country = row.StringValue("dCountry");
                        model.Active = row.BooleanValue("dActive");
                        model.ArchiveLocation = row.StringValue("dArchive");
                        model.ManagerID = (long)row.IntValue("dEmployeeCounter");
                        model.StatusID = (long)row.IntValue("dComboStatusCounter");
                        // Comes from the joined ComboStatus row rather than from the project.
                        model.StatusTypeID = (long)row.IntValue("dStatusType");
                        model.ConstructionCostTotal = row.DecimalValue("dConstructionCostTotal");
                        model.ConstructionCostVariations = row.DecimalValue("dConstructionCostVariations");
                        model.ConstructionCostPercent = row.DecimalValue("dConstructionCostPercent");
                        model.ConstructionCost = row.DecimalValue("dConstructionCost");
                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;
                        model.OfficeId = row.LongValue("dOfficeCounter");
                        model.CurrencyId = row.LongValue("dCurrID");
                        model.CurrencyContract = row.IntValue("dCurrContract");
                        model.CurrencyExchangeRate = row.DecimalValue("dCurrRate");
                        model.CurrencyCode = row.StringValue("dCurrCode");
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
