/*
 * Supplies Entity Framework with fixed Entity SQL mapping views for seventeen entity sets, and
 * each private static method returns one DbMappingView built from a verbatim query string. The
 * views run in two directions. Those that build a CodeFirstDatabaseSchema type read a
 * PracticeDbContext entity set, which is the update direction from entities to store rows. Those
 * that build a Bralario.Data.Concrete type read a CodeFirstDatabase store set, which is the query
 * direction from store rows to entities. The methods share no state and none calls another, so
 * order does not matter and every call returns a new DbMappingView. Every view copies its columns
 * one to one, with no filter, join or computed value.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
    
        /// <summary>
        /// Query view for RemunerationHistory. It reads the CodeFirstDatabase.RemunerationHistory
        /// store set and constructs one Bralario.Data.Concrete.RemunerationHistory per row. The
        /// query has no WHERE clause, so every stored row becomes an entity.
        /// </summary>
        private static DbMappingView GetView351()
        {
            // The inner SELECT gives each store column a RemunerationHistory_ alias, and the outer
            // type constructor takes those columns back by position. The 19 arguments therefore
            // have to follow the entity's member order. For example, swapping EffectiveDateFrom
            // and EffectiveDateTo (the 7th and 8th arguments) would carry each value into the
            // other property, because the constructor matches by position and not by alias name.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing RemunerationHistory
        [Bralario.Data.Concrete.RemunerationHistory](T1.RemunerationHistory_Id, T1.RemunerationHistory_OrganisationId, T1.RemunerationHistory_StaffId, T1.RemunerationHistory_RelationId, T1.RemunerationHistory_RemunerationId, T1.RemunerationHistory_RemunerationTypeId, T1.RemunerationHistory_EffectiveDateFrom, T1.RemunerationHistory_EffectiveDateTo, T1.RemunerationHistory_CostPerHour, T1.RemunerationHistory_OverheadRate, T1.RemunerationHistory_ActualCost, T1.RemunerationHistory_TargetProfit, T1.RemunerationHistory_Charge, T1.RemunerationHistory_IsCurrent, T1.RemunerationHistory_IsLocked, T1.RemunerationHistory_CreatedBy, T1.RemunerationHistory_CreatedDate, T1.RemunerationHistory_UpdatedBy, T1.RemunerationHistory_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS RemunerationHistory_Id, 
            T.OrganisationId AS RemunerationHistory_OrganisationId, 
            T.StaffId AS RemunerationHistory_StaffId, 
            T.RelationId AS RemunerationHistory_RelationId, 
            T.RemunerationId AS RemunerationHistory_RemunerationId, 
            T.RemunerationTypeId AS RemunerationHistory_RemunerationTypeId, 
            T.EffectiveDateFrom AS RemunerationHistory_EffectiveDateFrom, 
            T.EffectiveDateTo AS RemunerationHistory_EffectiveDateTo, 
            T.CostPerHour AS RemunerationHistory_CostPerHour, 
            T.OverheadRate AS RemunerationHistory_OverheadRate, 
            T.ActualCost AS RemunerationHistory_ActualCost, 
            T.TargetProfit AS RemunerationHistory_TargetProfit, 
            T.Charge AS RemunerationHistory_Charge, 
            T.IsCurrent AS RemunerationHistory_IsCurrent, 
            T.IsLocked AS RemunerationHistory_IsLocked, 
            T.CreatedBy AS RemunerationHistory_CreatedBy, 
            T.CreatedDate AS RemunerationHistory_CreatedDate, 
            T.UpdatedBy AS RemunerationHistory_UpdatedBy, 
            T.UpdatedDate AS RemunerationHistory_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.RemunerationHistory AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for ReportTemplateStar. It starts from the
        /// PracticeDbContext.ReportTemplateStars entity set and builds one
        /// CodeFirstDatabaseSchema.ReportTemplateStar store row per entity. This is the reverse
        /// direction of GetView353.
        /// </summary>
        private static DbMappingView GetView352()
        {
            // All eight columns pass straight through under unchanged names. A property added to
            // the entity needs a column in this inner SELECT and an argument at the matching
            // position in the constructor. The same change is also needed in GetView353, or
            // reading and writing would disagree on the shape of a row.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplateStar
        [CodeFirstDatabaseSchema.ReportTemplateStar](T1.ReportTemplateStar_Id, T1.ReportTemplateStar_OrganisationId, T1.ReportTemplateStar_ReportTemplateId, T1.ReportTemplateStar_ContactId, T1.ReportTemplateStar_CreatedBy, T1.ReportTemplateStar_CreatedDate, T1.ReportTemplateStar_UpdatedBy, T1.ReportTemplateStar_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateStar_Id, 
            T.OrganisationId AS ReportTemplateStar_OrganisationId, 
            T.ReportTemplateId AS ReportTemplateStar_ReportTemplateId, 
            T.ContactId AS ReportTemplateStar_ContactId, 
            T.CreatedBy AS ReportTemplateStar_CreatedBy, 
            T.CreatedDate AS ReportTemplateStar_CreatedDate, 
            T.UpdatedBy AS ReportTemplateStar_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateStar_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportTemplateStars AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view paired with GetView352. The store set is named in the singular here
        /// (CodeFirstDatabase.ReportTemplateStar), while the entity set in GetView352 is plural.
        /// Each name has to match its own container, and neither can be copied from the other view.
        /// </summary>
        private static DbMappingView GetView353()
        {
            // The eight arguments in member order are Id, OrganisationId, ReportTemplateId,
            // ContactId, and then the four CreatedBy/CreatedDate/UpdatedBy/UpdatedDate audit
            // columns.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplateStars
        [Bralario.Data.Concrete.ReportTemplateStar](T1.ReportTemplateStar_Id, T1.ReportTemplateStar_OrganisationId, T1.ReportTemplateStar_ReportTemplateId, T1.ReportTemplateStar_ContactId, T1.ReportTemplateStar_CreatedBy, T1.ReportTemplateStar_CreatedDate, T1.ReportTemplateStar_UpdatedBy, T1.ReportTemplateStar_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateStar_Id, 
            T.OrganisationId AS ReportTemplateStar_OrganisationId, 
            T.ReportTemplateId AS ReportTemplateStar_ReportTemplateId, 
            T.ContactId AS ReportTemplateStar_ContactId, 
            T.CreatedBy AS ReportTemplateStar_CreatedBy, 
            T.CreatedDate AS ReportTemplateStar_CreatedDate, 
            T.UpdatedBy AS ReportTemplateStar_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateStar_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportTemplateStar AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for ResourcingConfiguration. It writes 22 columns per entity from the
        /// PracticeDbContext.ResourcingConfigurations set to the
        /// CodeFirstDatabaseSchema.ResourcingConfiguration store type. This is the widest view in
        /// the class.
        /// </summary>
        private static DbMappingView GetView354()
        {
            // T.[End] is bracketed because END is an Entity SQL keyword, while Start needs no
            // escape. The constructor follows the type's member order rather than grouping columns
            // by meaning. The audit columns sit at positions 11 to 14, before the eight cost and
            // per-day columns at 15 to 22, so a new column belongs where the type declares it and
            // not simply at the end.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ResourcingConfiguration
        [CodeFirstDatabaseSchema.ResourcingConfiguration](T1.ResourcingConfiguration_Id, T1.ResourcingConfiguration_OrganisationId, T1.ResourcingConfiguration_PrimaryRateId, T1.ResourcingConfiguration_StaffCount, T1.ResourcingConfiguration_TotalChargableHours, T1.ResourcingConfiguration_AverageHours, T1.ResourcingConfiguration_RateValue, T1.ResourcingConfiguration_TotalPerMonth, T1.ResourcingConfiguration_Start, T1.ResourcingConfiguration_End, T1.ResourcingConfiguration_CreatedBy, T1.ResourcingConfiguration_CreatedDate, T1.ResourcingConfiguration_UpdatedBy, T1.ResourcingConfiguration_UpdatedDate, T1.ResourcingConfiguration_ActualCosts, T1.ResourcingConfiguration_StandardCosts, T1.ResourcingConfiguration_AverageHoursPerDay, T1.ResourcingConfiguration_TotalChargePerDay, T1.ResourcingConfiguration_ActualCostPerDay, T1.ResourcingConfiguration_StandardCostPerDay, T1.ResourcingConfiguration_ActualCostWithUtilisation, T1.ResourcingConfiguration_StandardCostWithUtilisationPerDay)
    FROM (
        SELECT 
            T.Id AS ResourcingConfiguration_Id, 
            T.OrganisationId AS ResourcingConfiguration_OrganisationId, 
            T.PrimaryRateId AS ResourcingConfiguration_PrimaryRateId, 
            T.StaffCount AS ResourcingConfiguration_StaffCount, 
            T.TotalChargableHours AS ResourcingConfiguration_TotalChargableHours, 
            T.AverageHours AS ResourcingConfiguration_AverageHours, 
            T.RateValue AS ResourcingConfiguration_RateValue, 
            T.TotalPerMonth AS ResourcingConfiguration_TotalPerMonth, 
            T.Start AS ResourcingConfiguration_Start, 
            T.[End] AS ResourcingConfiguration_End, 
            T.CreatedBy AS ResourcingConfiguration_CreatedBy, 
            T.CreatedDate AS ResourcingConfiguration_CreatedDate, 
            T.UpdatedBy AS ResourcingConfiguration_UpdatedBy, 
            T.UpdatedDate AS ResourcingConfiguration_UpdatedDate, 
            T.ActualCosts AS ResourcingConfiguration_ActualCosts, 
            T.StandardCosts AS ResourcingConfiguration_StandardCosts, 
            T.AverageHoursPerDay AS ResourcingConfiguration_AverageHoursPerDay, 
            T.TotalChargePerDay AS ResourcingConfiguration_TotalChargePerDay, 
            T.ActualCostPerDay AS ResourcingConfiguration_ActualCostPerDay, 
            T.StandardCostPerDay AS ResourcingConfiguration_StandardCostPerDay, 
            T.ActualCostWithUtilisation AS ResourcingConfiguration_ActualCostWithUtilisation, 
            T.StandardCostWithUtilisationPerDay AS ResourcingConfiguration_StandardCostWithUtilisationPerDay, 
            True AS _from0
        FROM PracticeDbContext.ResourcingConfigurations AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for ResourcingConfiguration, the reverse of GetView354. It builds
        /// Bralario.Data.Concrete.ResourcingConfiguration from each row of the
        /// CodeFirstDatabase.ResourcingConfiguration store set.
        /// </summary>
        private static DbMappingView GetView355()
        {
            // The 22 columns are the same as in GetView354 and appear in the same order. The [End]
            // escape is needed on this side as well, because the column name is parsed the same
            // way in both directions.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ResourcingConfigurations
        [Bralario.Data.Concrete.ResourcingConfiguration](T1.ResourcingConfiguration_Id, T1.ResourcingConfiguration_OrganisationId, T1.ResourcingConfiguration_PrimaryRateId, T1.ResourcingConfiguration_StaffCount, T1.ResourcingConfiguration_TotalChargableHours, T1.ResourcingConfiguration_AverageHours, T1.ResourcingConfiguration_RateValue, T1.ResourcingConfiguration_TotalPerMonth, T1.ResourcingConfiguration_Start, T1.ResourcingConfiguration_End, T1.ResourcingConfiguration_CreatedBy, T1.ResourcingConfiguration_CreatedDate, T1.ResourcingConfiguration_UpdatedBy, T1.ResourcingConfiguration_UpdatedDate, T1.ResourcingConfiguration_ActualCosts, T1.ResourcingConfiguration_StandardCosts, T1.ResourcingConfiguration_AverageHoursPerDay, T1.ResourcingConfiguration_TotalChargePerDay, T1.ResourcingConfiguration_ActualCostPerDay, T1.ResourcingConfiguration_StandardCostPerDay, T1.ResourcingConfiguration_ActualCostWithUtilisation, T1.ResourcingConfiguration_StandardCostWithUtilisationPerDay)
    FROM (
        SELECT 
            T.Id AS ResourcingConfiguration_Id, 
            T.OrganisationId AS ResourcingConfiguration_OrganisationId, 
            T.PrimaryRateId AS ResourcingConfiguration_PrimaryRateId, 
            T.StaffCount AS ResourcingConfiguration_StaffCount, 
            T.TotalChargableHours AS ResourcingConfiguration_TotalChargableHours, 
            T.AverageHours AS ResourcingConfiguration_AverageHours, 
            T.RateValue AS ResourcingConfiguration_RateValue, 
            T.TotalPerMonth AS ResourcingConfiguration_TotalPerMonth, 
            T.Start AS ResourcingConfiguration_Start, 
            T.[End] AS ResourcingConfiguration_End, 
            T.CreatedBy AS ResourcingConfiguration_CreatedBy, 
            T.CreatedDate AS ResourcingConfiguration_CreatedDate, 
            T.UpdatedBy AS ResourcingConfiguration_UpdatedBy, 
            T.UpdatedDate AS ResourcingConfiguration_UpdatedDate, 
            T.ActualCosts AS ResourcingConfiguration_ActualCosts, 
            T.StandardCosts AS ResourcingConfiguration_StandardCosts, 
            T.AverageHoursPerDay AS ResourcingConfiguration_AverageHoursPerDay, 
            T.TotalChargePerDay AS ResourcingConfiguration_TotalChargePerDay, 
            T.ActualCostPerDay AS ResourcingConfiguration_ActualCostPerDay, 
            T.StandardCostPerDay AS ResourcingConfiguration_StandardCostPerDay, 
            T.ActualCostWithUtilisation AS ResourcingConfiguration_ActualCostWithUtilisation, 
            T.StandardCostWithUtilisationPerDay AS ResourcingConfiguration_StandardCostWithUtilisationPerDay, 
            True AS _from0
        FROM CodeFirstDatabase.ResourcingConfiguration AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for SynergyConfiguration. It maps the key/value entity set to its store
        /// type. It has seven columns and, unlike most types in this class, no OrganisationId.
        /// </summary>
        private static DbMappingView GetView356()
        {
            // T.[Key] and T.[Value] are bracketed because KEY and VALUE are Entity SQL keywords,
            // and VALUE is already used in the SELECT VALUE above. Without the brackets the string
            // would not parse when the view is loaded.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SynergyConfiguration
        [CodeFirstDatabaseSchema.SynergyConfiguration](T1.SynergyConfiguration_Id, T1.SynergyConfiguration_Key, T1.SynergyConfiguration_Value, T1.SynergyConfiguration_CreatedBy, T1.SynergyConfiguration_CreatedDate, T1.SynergyConfiguration_UpdatedBy, T1.SynergyConfiguration_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS SynergyConfiguration_Id, 
            T.[Key] AS SynergyConfiguration_Key, 
            T.[Value] AS SynergyConfiguration_Value, 
            T.CreatedBy AS SynergyConfiguration_CreatedBy, 
            T.CreatedDate AS SynergyConfiguration_CreatedDate, 
            T.UpdatedBy AS SynergyConfiguration_UpdatedBy, 
            T.UpdatedDate AS SynergyConfiguration_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.SynergyConfiguration AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for SynergyConfiguration. Both the entity set and the store set keep the
        /// singular name SynergyConfiguration, unlike the plural ReportTemplateStars and
        /// ResourcingConfigurations sets.
        /// </summary>
        private static DbMappingView GetView357()
        {
            // The seven arguments are Id, Key, Value and the four audit columns. With no
            // OrganisationId column and no filter, every stored row comes back as an entity.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SynergyConfiguration
        [Bralario.Data.Concrete.SynergyConfiguration](T1.SynergyConfiguration_Id, T1.SynergyConfiguration_Key, T1.SynergyConfiguration_Value, T1.SynergyConfiguration_CreatedBy, T1.SynergyConfiguration_CreatedDate, T1.SynergyConfiguration_UpdatedBy, T1.SynergyConfiguration_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS SynergyConfiguration_Id, 
            T.[Key] AS SynergyConfiguration_Key, 
            T.[Value] AS SynergyConfiguration_Value, 
            T.CreatedBy AS SynergyConfiguration_CreatedBy, 
            T.CreatedDate AS SynergyConfiguration_CreatedDate, 
            T.UpdatedBy AS SynergyConfiguration_UpdatedBy, 
            T.UpdatedDate AS SynergyConfiguration_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.SynergyConfiguration AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for SystemCurrency. It maps the PracticeDbContext.SystemCurrencies entity
        /// set to the CodeFirstDatabaseSchema.SystemCurrency store type.
        /// </summary>
        private static DbMappingView GetView358()
        {
            // This view has five columns only. SystemCurrency has neither OrganisationId nor the
            // CreatedBy/UpdatedBy audit columns that every other type in this class carries, so
            // its constructor takes Id, Country, Currency, Code and Symbol in that order.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SystemCurrency
        [CodeFirstDatabaseSchema.SystemCurrency](T1.SystemCurrency_Id, T1.SystemCurrency_Country, T1.SystemCurrency_Currency, T1.SystemCurrency_Code, T1.SystemCurrency_Symbol)
    FROM (
        SELECT 
            T.Id AS SystemCurrency_Id, 
            T.Country AS SystemCurrency_Country, 
            T.Currency AS SystemCurrency_Currency, 
            T.Code AS SystemCurrency_Code, 
            T.Symbol AS SystemCurrency_Symbol, 
            True AS _from0
        FROM PracticeDbContext.SystemCurrencies AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for SystemCurrency. It builds Bralario.Data.Concrete.SystemCurrency from each
        /// row of the CodeFirstDatabase.SystemCurrency store set.
        /// </summary>
        private static DbMappingView GetView359()
        {
            // The "-- Constructing SystemCurrencies" text is an Entity SQL comment that the parser
            // ignores. Only the bracketed type name decides what is built, which here is the
            // singular SystemCurrency type.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SystemCurrencies
        [Bralario.Data.Concrete.SystemCurrency](T1.SystemCurrency_Id, T1.SystemCurrency_Country, T1.SystemCurrency_Currency, T1.SystemCurrency_Code, T1.SystemCurrency_Symbol)
    FROM (
        SELECT 
            T.Id AS SystemCurrency_Id, 
            T.Country AS SystemCurrency_Country, 
            T.Currency AS SystemCurrency_Currency, 
            T.Code AS SystemCurrency_Code, 
            T.Symbol AS SystemCurrency_Symbol, 
            True AS _from0
        FROM CodeFirstDatabase.SystemCurrency AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for Tag. It maps the PracticeDbContext.Tags entity set to the
        /// CodeFirstDatabaseSchema.Tag store type with nine columns.
        /// </summary>
        private static DbMappingView GetView360()
        {
            // ParentTypeId and ParentId are copied as plain values with no join. The view itself
            // therefore does not check that the pair refers to an existing row; it writes whatever
            // values the entity holds.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Tag
        [CodeFirstDatabaseSchema.Tag](T1.Tag_Id, T1.Tag_OrganisationId, T1.Tag_ParentTypeId, T1.Tag_ParentId, T1.Tag_Text, T1.Tag_CreatedBy, T1.Tag_CreatedDate, T1.Tag_UpdatedBy, T1.Tag_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Tag_Id, 
            T.OrganisationId AS Tag_OrganisationId, 
            T.ParentTypeId AS Tag_ParentTypeId, 
            T.ParentId AS Tag_ParentId, 
            T.Text AS Tag_Text, 
            T.CreatedBy AS Tag_CreatedBy, 
            T.CreatedDate AS Tag_CreatedDate, 
            T.UpdatedBy AS Tag_UpdatedBy, 
            T.UpdatedDate AS Tag_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Tags AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for Tag, the reverse of GetView360. It builds Bralario.Data.Concrete.Tag from
        /// each row of the CodeFirstDatabase.Tag store set.
        /// </summary>
        private static DbMappingView GetView361()
        {
            // It takes the same nine arguments, in the same order, as GetView360.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Tags
        [Bralario.Data.Concrete.Tag](T1.Tag_Id, T1.Tag_OrganisationId, T1.Tag_ParentTypeId, T1.Tag_ParentId, T1.Tag_Text, T1.Tag_CreatedBy, T1.Tag_CreatedDate, T1.Tag_UpdatedBy, T1.Tag_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Tag_Id, 
            T.OrganisationId AS Tag_OrganisationId, 
            T.ParentTypeId AS Tag_ParentTypeId, 
            T.ParentId AS Tag_ParentId, 
            T.Text AS Tag_Text, 
            T.CreatedBy AS Tag_CreatedBy, 
            T.CreatedDate AS Tag_CreatedDate, 
            T.UpdatedBy AS Tag_UpdatedBy, 
            T.UpdatedDate AS Tag_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.Tag AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for TimesheetWeekCompleteWithMissing. The entity set and the store set share
        /// this singular name.
        /// </summary>
        private static DbMappingView GetView362()
        {
            // The nine columns pass through unchanged, including Week and ApprovedById. No value
            // is computed or filtered in this view, so each entity maps to exactly one store row.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TimesheetWeekCompleteWithMissing
        [CodeFirstDatabaseSchema.TimesheetWeekCompleteWithMissing](T1.TimesheetWeekCompleteWithMissing_Id, T1.TimesheetWeekCompleteWithMissing_OrganisationId, T1.TimesheetWeekCompleteWithMissing_StaffId, T1.TimesheetWeekCompleteWithMissing_Week, T1.TimesheetWeekCompleteWithMissing_ApprovedById, T1.TimesheetWeekCompleteWithMissing_CreatedBy, T1.TimesheetWeekCompleteWithMissing_CreatedDate, T1.TimesheetWeekCompleteWithMissing_UpdatedBy, T1.TimesheetWeekCompleteWithMissing_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TimesheetWeekCompleteWithMissing_Id, 
            T.OrganisationId AS TimesheetWeekCompleteWithMissing_OrganisationId, 
            T.StaffId AS TimesheetWeekCompleteWithMissing_StaffId, 
            T.Week AS TimesheetWeekCompleteWithMissing_Week, 
            T.ApprovedById AS TimesheetWeekCompleteWithMissing_ApprovedById, 
            T.CreatedBy AS TimesheetWeekCompleteWithMissing_CreatedBy, 
            T.CreatedDate AS TimesheetWeekCompleteWithMissing_CreatedDate, 
            T.UpdatedBy AS TimesheetWeekCompleteWithMissing_UpdatedBy, 
            T.UpdatedDate AS TimesheetWeekCompleteWithMissing_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TimesheetWeekCompleteWithMissing AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for TimesheetWeekCompleteWithMissing. It builds one
        /// Bralario.Data.Concrete.TimesheetWeekCompleteWithMissing per row of the store set of the
        /// same name.
        /// </summary>
        private static DbMappingView GetView363()
        {
            // The nine arguments come in the same order as in GetView362: Id, OrganisationId,
            // StaffId, Week, ApprovedById, then the audit columns.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TimesheetWeekCompleteWithMissing
        [Bralario.Data.Concrete.TimesheetWeekCompleteWithMissing](T1.TimesheetWeekCompleteWithMissing_Id, T1.TimesheetWeekCompleteWithMissing_OrganisationId, T1.TimesheetWeekCompleteWithMissing_StaffId, T1.TimesheetWeekCompleteWithMissing_Week, T1.TimesheetWeekCompleteWithMissing_ApprovedById, T1.TimesheetWeekCompleteWithMissing_CreatedBy, T1.TimesheetWeekCompleteWithMissing_CreatedDate, T1.TimesheetWeekCompleteWithMissing_UpdatedBy, T1.TimesheetWeekCompleteWithMissing_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TimesheetWeekCompleteWithMissing_Id, 
            T.OrganisationId AS TimesheetWeekCompleteWithMissing_OrganisationId, 
            T.StaffId AS TimesheetWeekCompleteWithMissing_StaffId, 
            T.Week AS TimesheetWeekCompleteWithMissing_Week, 
            T.ApprovedById AS TimesheetWeekCompleteWithMissing_ApprovedById, 
            T.CreatedBy AS TimesheetWeekCompleteWithMissing_CreatedBy, 
            T.CreatedDate AS TimesheetWeekCompleteWithMissing_CreatedDate, 
            T.UpdatedBy AS TimesheetWeekCompleteWithMissing_UpdatedBy, 
            T.UpdatedDate AS TimesheetWeekCompleteWithMissing_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.TimesheetWeekCompleteWithMissing AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for TransmittalContact. It maps the PracticeDbContext.TransmittalContacts
        /// entity set to the CodeFirstDatabaseSchema.TransmittalContact store type with fourteen
        /// columns.
        /// </summary>
        private static DbMappingView GetView364()
        {
            // The organisation column is spelled OrganisationsId, unlike OrganisationId in most
            // other types here. The alias keeps that spelling, so it has to be used exactly as it
            // stands in both this view and GetView365.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalContact
        [CodeFirstDatabaseSchema.TransmittalContact](T1.TransmittalContact_Id, T1.TransmittalContact_OrganisationsId, T1.TransmittalContact_TransmittalId, T1.TransmittalContact_ProjectRelationId, T1.TransmittalContact_IsActive, T1.TransmittalContact_IsPrimary, T1.TransmittalContact_Email, T1.TransmittalContact_To, T1.TransmittalContact_CC, T1.TransmittalContact_BCC, T1.TransmittalContact_CreatedBy, T1.TransmittalContact_CreatedDate, T1.TransmittalContact_UpdatedBy, T1.TransmittalContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalContact_Id, 
            T.OrganisationsId AS TransmittalContact_OrganisationsId, 
            T.TransmittalId AS TransmittalContact_TransmittalId, 
            T.ProjectRelationId AS TransmittalContact_ProjectRelationId, 
            T.IsActive AS TransmittalContact_IsActive, 
            T.IsPrimary AS TransmittalContact_IsPrimary, 
            T.Email AS TransmittalContact_Email, 
            T.To AS TransmittalContact_To, 
            T.CC AS TransmittalContact_CC, 
            T.BCC AS TransmittalContact_BCC, 
            T.CreatedBy AS TransmittalContact_CreatedBy, 
            T.CreatedDate AS TransmittalContact_CreatedDate, 
            T.UpdatedBy AS TransmittalContact_UpdatedBy, 
            T.UpdatedDate AS TransmittalContact_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TransmittalContacts AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for TransmittalContact, the reverse of GetView364. It builds
        /// Bralario.Data.Concrete.TransmittalContact from each row of the
        /// CodeFirstDatabase.TransmittalContact store set.
        /// </summary>
        private static DbMappingView GetView365()
        {
            // Of the fourteen arguments, IsActive and IsPrimary come fifth and sixth, ahead of
            // Email and the To, CC and BCC columns.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalContacts
        [Bralario.Data.Concrete.TransmittalContact](T1.TransmittalContact_Id, T1.TransmittalContact_OrganisationsId, T1.TransmittalContact_TransmittalId, T1.TransmittalContact_ProjectRelationId, T1.TransmittalContact_IsActive, T1.TransmittalContact_IsPrimary, T1.TransmittalContact_Email, T1.TransmittalContact_To, T1.TransmittalContact_CC, T1.TransmittalContact_BCC, T1.TransmittalContact_CreatedBy, T1.TransmittalContact_CreatedDate, T1.TransmittalContact_UpdatedBy, T1.TransmittalContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalContact_Id, 
            T.OrganisationsId AS TransmittalContact_OrganisationsId, 
            T.TransmittalId AS TransmittalContact_TransmittalId, 
            T.ProjectRelationId AS TransmittalContact_ProjectRelationId, 
            T.IsActive AS TransmittalContact_IsActive, 
            T.IsPrimary AS TransmittalContact_IsPrimary, 
            T.Email AS TransmittalContact_Email, 
            T.To AS TransmittalContact_To, 
            T.CC AS TransmittalContact_CC, 
            T.BCC AS TransmittalContact_BCC, 
            T.CreatedBy AS TransmittalContact_CreatedBy, 
            T.CreatedDate AS TransmittalContact_CreatedDate, 
            T.UpdatedBy AS TransmittalContact_UpdatedBy, 
            T.UpdatedDate AS TransmittalContact_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.TransmittalContact AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Update view for TransmittalStaff. It maps the PracticeDbContext.TransmittalStaff entity
        /// set to the CodeFirstDatabaseSchema.TransmittalStaff store type with thirteen columns.
        /// </summary>
        private static DbMappingView GetView366()
        {
            // The member order differs from TransmittalContact even though many fields overlap.
            // Here IsActive is ninth, after BCC, rather than fifth, and ContactId stands where
            // ProjectRelationId does. Copying the argument list from GetView364 would therefore
            // shift values into the wrong properties.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalStaff
        [CodeFirstDatabaseSchema.TransmittalStaff](T1.TransmittalStaff_Id, T1.TransmittalStaff_OrganisationsId, T1.TransmittalStaff_TransmittalId, T1.TransmittalStaff_ContactId, T1.TransmittalStaff_Email, T1.TransmittalStaff_To, T1.TransmittalStaff_CC, T1.TransmittalStaff_BCC, T1.TransmittalStaff_IsActive, T1.TransmittalStaff_CreatedBy, T1.TransmittalStaff_CreatedDate, T1.TransmittalStaff_UpdatedBy, T1.TransmittalStaff_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalStaff_Id, 
            T.OrganisationsId AS TransmittalStaff_OrganisationsId, 
            T.TransmittalId AS TransmittalStaff_TransmittalId, 
            T.ContactId AS TransmittalStaff_ContactId, 
            T.Email AS TransmittalStaff_Email, 
            T.To AS TransmittalStaff_To, 
            T.CC AS TransmittalStaff_CC, 
            T.BCC AS TransmittalStaff_BCC, 
            T.IsActive AS TransmittalStaff_IsActive, 
            T.CreatedBy AS TransmittalStaff_CreatedBy, 
            T.CreatedDate AS TransmittalStaff_CreatedDate, 
            T.UpdatedBy AS TransmittalStaff_UpdatedBy, 
            T.UpdatedDate AS TransmittalStaff_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TransmittalStaff AS T
    ) AS T1");
        }
    
        /// <summary>
        /// Query view for TransmittalStaff, the reverse of GetView366. It builds
        /// Bralario.Data.Concrete.TransmittalStaff from each row of the singular
        /// CodeFirstDatabase.TransmittalStaff store set.
        /// </summary>
        private static DbMappingView GetView367()
        {
            // The thirteen arguments are in the same order as in GetView366, with IsActive ninth.
            // A change to either view's column list has to be made in both.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalStaff
        [Bralario.Data.Concrete.TransmittalStaff](T1.TransmittalStaff_Id, T1.TransmittalStaff_OrganisationsId, T1.TransmittalStaff_TransmittalId, T1.TransmittalStaff_ContactId, T1.TransmittalStaff_Email, T1.TransmittalStaff_To, T1.TransmittalStaff_CC, T1.TransmittalStaff_BCC, T1.TransmittalStaff_IsActive, T1.TransmittalStaff_CreatedBy, T1.TransmittalStaff_CreatedDate, T1.TransmittalStaff_UpdatedBy, T1.TransmittalStaff_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalStaff_Id, 
            T.OrganisationsId AS TransmittalStaff_OrganisationsId, 
            T.TransmittalId AS TransmittalStaff_TransmittalId, 
            T.ContactId AS TransmittalStaff_ContactId, 
            T.Email AS TransmittalStaff_Email, 
            T.To AS TransmittalStaff_To, 
            T.CC AS TransmittalStaff_CC, 
            T.BCC AS TransmittalStaff_BCC, 
            T.IsActive AS TransmittalStaff_IsActive, 
            T.CreatedBy AS TransmittalStaff_CreatedBy, 
            T.CreatedDate AS TransmittalStaff_CreatedDate, 
            T.UpdatedBy AS TransmittalStaff_UpdatedBy, 
            T.UpdatedDate AS TransmittalStaff_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.TransmittalStaff AS T
    ) AS T1");
        }
    }
}
