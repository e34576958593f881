/*
 * Gives Entity Framework 6 ready-made Entity SQL mapping views for the cost, price-line,
 * profile-token, purchase-order, rate-group and remuneration entities, so the framework can use
 * these strings instead of working out the views itself. Each method builds one DbMappingView from
 * a single string literal and shares no state with the others, so they can run in any order, and
 * each call returns a new object. The views go in two directions. Those that read a
 * PracticeDbContext entity set and build a CodeFirstDatabaseSchema type describe how entities are
 * written to store tables. Those that read a CodeFirstDatabase table and build a
 * Bralario.Data.Concrete type describe how rows are read back into entities. Every view here is a
 * one-to-one projection with no filter, join or computed value.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Returns the query view for PracticeMonthlyCost: each row of the
        /// CodeFirstDatabase.PracticeMonthlyCost table becomes one
        /// Bralario.Data.Concrete.PracticeMonthlyCost entity carrying nine values.
        /// </summary>
        private static DbMappingView GetView337()
        {
            // The literal is cut at arbitrary points, even inside words such as "C" +
            // "onstructing", and the + operators join it back into one string, so edits must keep
            // the joined text intact. The \r\n after the "--" comment is required, because an
            // Entity SQL line comment runs to the end of its line; without that break the rest of
            // the query would be commented out. The inner SELECT renames each column to a
            // PracticeMonthlyCost_ alias, and the outer SELECT VALUE hands those aliases to the
            // bracketed type constructor.
            return new DbMappingView("\r\n    SELECT VALUE -- C" +
"onstructing PracticeMonthlyCosts\r\n        [Bralario.Data.Concrete.PracticeMonthlyC" +
"ost](T1.PracticeMonthlyCost_Id, T1.PracticeMonthlyCost_OrganisationId, T1.Practice" +
"MonthlyCost_Year, T1.PracticeMonthlyCost_Month, T1.PracticeMonthlyCost_Cost, T1.Pr" +
"acticeMonthlyCost_CreatedBy, T1.PracticeMonthlyCost_CreatedDate, T1.PracticeMonthly" +
"Cost_UpdatedBy, T1.PracticeMonthlyCost_UpdatedDate)\r\n    FROM (\r\n        SELECT \r" +
"\n            T.Id AS PracticeMonthlyCost_Id, \r\n            T.OrganisationId AS Pr" +
"acticeMonthlyCost_OrganisationId, \r\n            T.Year AS PracticeMonthlyCost_Yea" +
"r, \r\n            T.Month AS PracticeMonthlyCost_Month, \r\n            T.Cost AS Pra" +
"cticeMonthlyCost_Cost, \r\n            T.CreatedBy AS PracticeMonthlyCost_CreatedBy, " +
"\r\n            T.CreatedDate AS PracticeMonthlyCost_CreatedDate, \r\n            T.Up" +
"datedBy AS PracticeMonthlyCost_UpdatedBy, \r\n            T.UpdatedDate AS Practic" +
"eMonthlyCost_UpdatedDate, \r\n            True AS _from0\r\n        FROM CodeFirstData" +
"base.PracticeMonthlyCost AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for PriceLine. It reads the conceptual set
        /// PracticeDbContext.PriceLines and builds one CodeFirstDatabaseSchema.PriceLine store row
        /// per entity, which is the shape PriceLine changes take when they are written back.
        /// </summary>
        private static DbMappingView GetView338()
        {
            // Constructor arguments are matched by position, so the 28 values must follow the
            // declared property order. Moving StaffPriceBreak1At after StaffPriceBreak1, for
            // example, would put each value into the other's slot or fail the type check. The
            // seven StaffPriceBreakNAt and StaffPriceBreakN pairs are separate columns, not a
            // collection, so each pair is listed on its own and copied unchanged.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PriceLine\r\n        [CodeFirstDatabaseSchema.PriceLi" +
"ne](T1.PriceLine_Id, T1.PriceLine_BillingCurrencyId, T1.PriceLine_ProductId, T1.Pr" +
"iceLine_Staff, T1.PriceLine_StaffPriceBreak1At, T1.PriceLine_StaffPriceBreak1, T1." +
"PriceLine_StaffPriceBreak2At, T1.PriceLine_StaffPriceBreak2, T1.PriceLine_StaffPrice" +
"Break3At, T1.PriceLine_StaffPriceBreak3, T1.PriceLine_StaffPriceBreak4At, T1.PriceLi" +
"ne_StaffPriceBreak4, T1.PriceLine_StaffPriceBreak5At, T1.PriceLine_StaffPriceBreak5," +
" T1.PriceLine_StaffPriceBreak6At, T1.PriceLine_StaffPriceBreak6, T1.PriceLine_StaffPr" +
"iceBreak7At, T1.PriceLine_StaffPriceBreak7, T1.PriceLine_Storage, T1.PriceLine_Stora" +
"ge100Gig, T1.PriceLine_Storage1TB, T1.PriceLine_FreeStoragePerUser, T1.PriceLine_IsA" +
"ctive, T1.PriceLine_EffectiveDate, T1.PriceLine_CreatedBy, T1.PriceLine_CreatedDate, " +
"T1.PriceLine_UpdatedBy, T1.PriceLine_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n     " +
"       T.Id AS PriceLine_Id, \r\n            T.BillingCurrencyId AS PriceLine_BillingC" +
"urrencyId, \r\n            T.ProductId AS PriceLine_ProductId, \r\n            T.Staff" +
" AS PriceLine_Staff, \r\n            T.StaffPriceBreak1At AS PriceLine_StaffPriceBrea" +
"k1At, \r\n            T.StaffPriceBreak1 AS PriceLine_StaffPriceBreak1, \r\n            " +
"T.StaffPriceBreak2At AS PriceLine_StaffPriceBreak2At, \r\n            T.StaffPriceBreak2 A" +
"S PriceLine_StaffPriceBreak2, \r\n            T.StaffPriceBreak3At AS PriceLine_StaffPri" +
"ceBreak3At, \r\n            T.StaffPriceBreak3 AS PriceLine_StaffPriceBreak3, \r\n        " +
"    T.StaffPriceBreak4At AS PriceLine_StaffPriceBreak4At, \r\n            T.StaffPriceBre" +
"ak4 AS PriceLine_StaffPriceBreak4, \r\n            T.StaffPriceBreak5At AS PriceLine_St" +
"affPriceBreak5At, \r\n            T.StaffPriceBreak5 AS PriceLine_StaffPriceBreak5, \r\n       " +
"     T.StaffPriceBreak6At AS PriceLine_StaffPriceBreak6At, \r\n            T.StaffPriceBreak" +
"6 AS PriceLine_StaffPriceBreak6, \r\n            T.StaffPriceBreak7At AS PriceLine_StaffP" +
"riceBreak7At, \r\n            T.StaffPriceBreak7 AS PriceLine_StaffPriceBreak7, \r\n            " +
"T.Storage AS PriceLine_Storage, \r\n            T.Storage100Gig AS PriceLine_Storage100Gi" +
"g, \r\n            T.Storage1TB AS PriceLine_Storage1TB, \r\n            T.FreeStoragePerUser " +
"AS PriceLine_FreeStoragePerUser, \r\n            T.IsActive AS PriceLine_IsActive, \r\n    " +
"        T.EffectiveDate AS PriceLine_EffectiveDate, \r\n            T.CreatedBy AS PriceLin" +
"e_CreatedBy, \r\n            T.CreatedDate AS PriceLine_CreatedDate, \r\n            T.Updat" +
"edBy AS PriceLine_UpdatedBy, \r\n            T.UpdatedDate AS PriceLine_UpdatedDate, \r\n " +
"           True AS _from0\r\n        FROM PracticeDbContext.PriceLines AS T\r\n    ) AS T1" +
"");
        }

        /// <summary>
        /// Returns the query view for PriceLine: each CodeFirstDatabase.PriceLine row becomes one
        /// Bralario.Data.Concrete.PriceLine entity. The inline comment says PriceLines, but one
        /// entity is built per row.
        /// </summary>
        private static DbMappingView GetView339()
        {
            // The column list matches GetView338 item for item, with source and target swapped:
            // here T is a store table and the constructor builds an entity, while there T is an
            // entity set and the constructor builds a store row. A property renamed or added on
            // PriceLine therefore needs the same change in both strings, in the inner alias list
            // and at its position in the constructor list.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PriceLines\r\n        [Bralario.Data.Concrete.Pric" +
"eLine](T1.PriceLine_Id, T1.PriceLine_BillingCurrencyId, T1.PriceLine_ProductId, T1" +
".PriceLine_Staff, T1.PriceLine_StaffPriceBreak1At, T1.PriceLine_StaffPriceBreak1, T" +
"1.PriceLine_StaffPriceBreak2At, T1.PriceLine_StaffPriceBreak2, T1.PriceLine_StaffPric" +
"eBreak3At, T1.PriceLine_StaffPriceBreak3, T1.PriceLine_StaffPriceBreak4At, T1.PriceL" +
"ine_StaffPriceBreak4, T1.PriceLine_StaffPriceBreak5At, T1.PriceLine_StaffPriceBreak5" +
", T1.PriceLine_StaffPriceBreak6At, T1.PriceLine_StaffPriceBreak6, T1.PriceLine_StaffP" +
"riceBreak7At, T1.PriceLine_StaffPriceBreak7, T1.PriceLine_Storage, T1.PriceLine_Stor" +
"age100Gig, T1.PriceLine_Storage1TB, T1.PriceLine_FreeStoragePerUser, T1.PriceLine_IsA" +
"ctive, T1.PriceLine_EffectiveDate, T1.PriceLine_CreatedBy, T1.PriceLine_CreatedDate, T" +
"1.PriceLine_UpdatedBy, T1.PriceLine_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n       " +
"     T.Id AS PriceLine_Id, \r\n            T.BillingCurrencyId AS PriceLine_BillingCurr" +
"encyId, \r\n            T.ProductId AS PriceLine_ProductId, \r\n            T.Staff AS " +
"PriceLine_Staff, \r\n            T.StaffPriceBreak1At AS PriceLine_StaffPriceBreak1At, " +
"\r\n            T.StaffPriceBreak1 AS PriceLine_StaffPriceBreak1, \r\n            T.Staf" +
"fPriceBreak2At AS PriceLine_StaffPriceBreak2At, \r\n            T.StaffPriceBreak2 AS P" +
"riceLine_StaffPriceBreak2, \r\n            T.StaffPriceBreak3At AS PriceLine_StaffPriceB" +
"reak3At, \r\n            T.StaffPriceBreak3 AS PriceLine_StaffPriceBreak3, \r\n            T" +
".StaffPriceBreak4At AS PriceLine_StaffPriceBreak4At, \r\n            T.StaffPriceBreak4" +
" AS PriceLine_StaffPriceBreak4, \r\n            T.StaffPriceBreak5At AS PriceLine_StaffP" +
"riceBreak5At, \r\n            T.StaffPriceBreak5 AS PriceLine_StaffPriceBreak5, \r\n         " +
"   T.StaffPriceBreak6At AS PriceLine_StaffPriceBreak6At, \r\n            T.StaffPriceBreak6 " +
"AS PriceLine_StaffPriceBreak6, \r\n            T.StaffPriceBreak7At AS PriceLine_StaffPri" +
"ceBreak7At, \r\n            T.StaffPriceBreak7 AS PriceLine_StaffPriceBreak7, \r\n            T" +
".Storage AS PriceLine_Storage, \r\n            T.Storage100Gig AS PriceLine_Storage100Gig," +
" \r\n            T.Storage1TB AS PriceLine_Storage1TB, \r\n            T.FreeStoragePerUse" +
"r AS PriceLine_FreeStoragePerUser, \r\n            T.IsActive AS PriceLine_IsActive, \r\n       " +
"     T.EffectiveDate AS PriceLine_EffectiveDate, \r\n            T.CreatedBy AS PriceLine_C" +
"reatedBy, \r\n            T.CreatedDate AS PriceLine_CreatedDate, \r\n            T.Updated" +
"By AS PriceLine_UpdatedBy, \r\n            T.UpdatedDate AS PriceLine_UpdatedDate, \r\n     " +
"       True AS _from0\r\n        FROM CodeFirstDatabase.PriceLine AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for ProfileToken. It reads PracticeDbContext.ProfileTokens and
        /// builds one CodeFirstDatabaseSchema.ProfileToken store row per entity from seven values.
        /// </summary>
        private static DbMappingView GetView340()
        {
            // The values run Id, Email, FirstName, LastName, then TimeZoneId, CultureId and
            // LanguageId. Each is copied as it is, so whatever text or id the entity holds reaches
            // the store row with no conversion or lookup.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing ProfileToken\r\n        [CodeFirstDatabaseSchema.Profi" +
"leToken](T1.ProfileToken_Id, T1.ProfileToken_Email, T1.ProfileToken_FirstName, T1.Pro" +
"fileToken_LastName, T1.ProfileToken_TimeZoneId, T1.ProfileToken_CultureId, T1.Profile" +
"Token_LanguageId)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ProfileToken_Id," +
" \r\n            T.Email AS ProfileToken_Email, \r\n            T.FirstName AS ProfileToken" +
"_FirstName, \r\n            T.LastName AS ProfileToken_LastName, \r\n            T.TimeZoneI" +
"d AS ProfileToken_TimeZoneId, \r\n            T.CultureId AS ProfileToken_CultureId, \r\n     " +
"       T.LanguageId AS ProfileToken_LanguageId, \r\n            True AS _from0\r\n        FRO" +
"M PracticeDbContext.ProfileTokens AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Query view for ProfileTokens, reading CodeFirstDatabase.ProfileToken into
        /// Bralario.Data.Concrete.ProfileToken. It must stay in step with GetView340, because both
        /// views are checked together against one mapping hash.
        /// </summary>
        private static DbMappingView GetView341()
        {
            // Apart from the Entity SQL comment, the constructed type and the FROM source, this
            // string is the same projection as GetView340. A diff between the two should show only
            // those three places, and any other difference means one of them was edited alone.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing ProfileTokens\r\n        [Bralario.Data.Concrete.Profi" +
"leToken](T1.ProfileToken_Id, T1.ProfileToken_Email, T1.ProfileToken_FirstName, T1.Prof" +
"ileToken_LastName, T1.ProfileToken_TimeZoneId, T1.ProfileToken_CultureId, T1.ProfileTo" +
"ken_LanguageId)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ProfileToken_Id, " +
"\r\n            T.Email AS ProfileToken_Email, \r\n            T.FirstName AS ProfileToken" +
"_FirstName, \r\n            T.LastName AS ProfileToken_LastName, \r\n            T.TimeZoneId" +
" AS ProfileToken_TimeZoneId, \r\n            T.CultureId AS ProfileToken_CultureId, \r\n      " +
"      T.LanguageId AS ProfileToken_LanguageId, \r\n            True AS _from0\r\n        FROM " +
"CodeFirstDatabase.ProfileToken AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for PurchaseOrderItem. It reads
        /// PracticeDbContext.PurchaseOrderItems and builds one
        /// CodeFirstDatabaseSchema.PurchaseOrderItem store row per entity from twelve values.
        /// </summary>
        private static DbMappingView GetView342()
        {
            // AmountIncTax, AmountExTax, TaxAmount and UnitAmount are copied straight from the
            // entity, and the view does no arithmetic. An item with Units 3 and UnitAmount 10 is
            // stored with whatever AmountExTax the entity carries, not with 30 worked out here.
            // PurchaseOrderId, ProjectId and IsBilled also pass through as plain values.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PurchaseOrderItem\r\n        [CodeFirstDatabaseSchema.Pur" +
"chaseOrderItem](T1.PurchaseOrderItem_Id, T1.PurchaseOrderItem_OrganisationId, T1.Purchas" +
"eOrderItem_Description, T1.PurchaseOrderItem_Units, T1.PurchaseOrderItem_TaxRuleId, T1" +
".PurchaseOrderItem_AmountIncTax, T1.PurchaseOrderItem_AmountExTax, T1.PurchaseOrderIte" +
"m_TaxAmount, T1.PurchaseOrderItem_UnitAmount, T1.PurchaseOrderItem_PurchaseOrderId, T1" +
".PurchaseOrderItem_ProjectId, T1.PurchaseOrderItem_IsBilled)\r\n    FROM (\r\n        SEL" +
"ECT \r\n            T.Id AS PurchaseOrderItem_Id, \r\n            T.OrganisationId AS Purch" +
"aseOrderItem_OrganisationId, \r\n            T.Description AS PurchaseOrderItem_Description," +
" \r\n            T.Units AS PurchaseOrderItem_Units, \r\n            T.TaxRuleId AS Purcha" +
"seOrderItem_TaxRuleId, \r\n            T.AmountIncTax AS PurchaseOrderItem_AmountIncTax, " +
"\r\n            T.AmountExTax AS PurchaseOrderItem_AmountExTax, \r\n            T.TaxAmount" +
" AS PurchaseOrderItem_TaxAmount, \r\n            T.UnitAmount AS PurchaseOrderItem_UnitAm" +
"ount, \r\n            T.PurchaseOrderId AS PurchaseOrderItem_PurchaseOrderId, \r\n        " +
"    T.ProjectId AS PurchaseOrderItem_ProjectId, \r\n            T.IsBilled AS PurchaseOr" +
"derItem_IsBilled, \r\n            True AS _from0\r\n        FROM PracticeDbContext.Purchas" +
"eOrderItems AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for PurchaseOrder. It reads PracticeDbContext.PurchaseOrders and
        /// builds one CodeFirstDatabaseSchema.PurchaseOrder store row per entity from twelve
        /// values.
        /// </summary>
        private static DbMappingView GetView343()
        {
            // SubTotal, Tax and TotalIncTax are stored exactly as the entity holds them. Nothing
            // in this view sums the order's items, so the totals written are only those set on the
            // entity before saving.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PurchaseOrder\r\n        [CodeFirstDatabaseSchema.Purc" +
"haseOrder](T1.PurchaseOrder_Id, T1.PurchaseOrder_OrganisationId, T1.PurchaseOrder_PONu" +
"mber, T1.PurchaseOrder_Date, T1.PurchaseOrder_DueDate, T1.PurchaseOrder_SupplierId, T1." +
"PurchaseOrder_ProjectId, T1.PurchaseOrder_Notes, T1.PurchaseOrder_StatusId, T1.Purchase" +
"Order_SubTotal, T1.PurchaseOrder_Tax, T1.PurchaseOrder_TotalIncTax)\r\n    FROM (\r\n      " +
"  SELECT \r\n            T.Id AS PurchaseOrder_Id, \r\n            T.OrganisationId AS Purc" +
"haseOrder_OrganisationId, \r\n            T.PONumber AS PurchaseOrder_PONumber, \r\n        " +
"    T.Date AS PurchaseOrder_Date, \r\n            T.DueDate AS PurchaseOrder_DueDate, \r\n    " +
"        T.SupplierId AS PurchaseOrder_SupplierId, \r\n            T.ProjectId AS PurchaseO" +
"rder_ProjectId, \r\n            T.Notes AS PurchaseOrder_Notes, \r\n            T.StatusId AS" +
" PurchaseOrder_StatusId, \r\n            T.SubTotal AS PurchaseOrder_SubTotal, \r\n            " +
"T.Tax AS PurchaseOrder_Tax, \r\n            T.TotalIncTax AS PurchaseOrder_TotalIncTax, " +
"\r\n            True AS _from0\r\n        FROM PracticeDbContext.PurchaseOrders AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the query view for PurchaseOrderItem: each CodeFirstDatabase.PurchaseOrderItem
        /// row becomes one Bralario.Data.Concrete.PurchaseOrderItem entity.
        /// </summary>
        private static DbMappingView GetView344()
        {
            // The view has no join to the PurchaseOrder table, so an item's link to its order is
            // only the PurchaseOrderId value read from its own row. The twelve arguments keep the
            // same order as the update view in GetView342.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PurchaseOrderItems\r\n        [Bralario.Data.Concrete.Pur" +
"chaseOrderItem](T1.PurchaseOrderItem_Id, T1.PurchaseOrderItem_OrganisationId, T1.Purch" +
"aseOrderItem_Description, T1.PurchaseOrderItem_Units, T1.PurchaseOrderItem_TaxRuleId, " +
"T1.PurchaseOrderItem_AmountIncTax, T1.PurchaseOrderItem_AmountExTax, T1.PurchaseOrder" +
"Item_TaxAmount, T1.PurchaseOrderItem_UnitAmount, T1.PurchaseOrderItem_PurchaseOrderId, T1.P" +
"urchaseOrderItem_ProjectId, T1.PurchaseOrderItem_IsBilled)\r\n    FROM (\r\n        SELEC" +
"T \r\n            T.Id AS PurchaseOrderItem_Id, \r\n            T.OrganisationId AS Purchase" +
"OrderItem_OrganisationId, \r\n            T.Description AS PurchaseOrderItem_Description, \r" +
"\n            T.Units AS PurchaseOrderItem_Units, \r\n            T.TaxRuleId AS PurchaseOr" +
"derItem_TaxRuleId, \r\n            T.AmountIncTax AS PurchaseOrderItem_AmountIncTax, \r\n     " +
"       T.AmountExTax AS PurchaseOrderItem_AmountExTax, \r\n            T.TaxAmount AS Pur" +
"chaseOrderItem_TaxAmount, \r\n            T.UnitAmount AS PurchaseOrderItem_UnitAmount, \r" +
"\n            T.PurchaseOrderId AS PurchaseOrderItem_PurchaseOrderId, \r\n            T.Pro" +
"jectId AS PurchaseOrderItem_ProjectId, \r\n            T.IsBilled AS PurchaseOrderItem" +
"_IsBilled, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.PurchaseOrder" +
"Item AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the query view for PurchaseOrder: each CodeFirstDatabase.PurchaseOrder row
        /// becomes one Bralario.Data.Concrete.PurchaseOrder entity.
        /// </summary>
        private static DbMappingView GetView345()
        {
            // The twelve values come in the order Id, OrganisationId, PONumber, Date, DueDate,
            // SupplierId, ProjectId, Notes, StatusId, SubTotal, Tax, TotalIncTax, matching
            // GetView343. StatusId and SupplierId are passed as stored numbers, with no lookup of
            // related rows.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing PurchaseOrders\r\n        [Bralario.Data.Concrete.Purcha" +
"seOrder](T1.PurchaseOrder_Id, T1.PurchaseOrder_OrganisationId, T1.PurchaseOrder_PONumb" +
"er, T1.PurchaseOrder_Date, T1.PurchaseOrder_DueDate, T1.PurchaseOrder_SupplierId, T1.P" +
"urchaseOrder_ProjectId, T1.PurchaseOrder_Notes, T1.PurchaseOrder_StatusId, T1.Purchase" +
"Order_SubTotal, T1.PurchaseOrder_Tax, T1.PurchaseOrder_TotalIncTax)\r\n    FROM (\r\n    " +
"    SELECT \r\n            T.Id AS PurchaseOrder_Id, \r\n            T.OrganisationId AS Pu" +
"rchaseOrder_OrganisationId, \r\n            T.PONumber AS PurchaseOrder_PONumber, \r\n    " +
"        T.Date AS PurchaseOrder_Date, \r\n            T.DueDate AS PurchaseOrder_DueDate, " +
"\r\n            T.SupplierId AS PurchaseOrder_SupplierId, \r\n            T.ProjectId AS Pu" +
"rchaseOrder_ProjectId, \r\n            T.Notes AS PurchaseOrder_Notes, \r\n            T.Sta" +
"tusId AS PurchaseOrder_StatusId, \r\n            T.SubTotal AS PurchaseOrder_SubTotal, " +
"\r\n            T.Tax AS PurchaseOrder_Tax, \r\n            T.TotalIncTax AS PurchaseOrder" +
"_TotalIncTax, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.PurchaseOrder " +
"AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for RateGroup. It reads PracticeDbContext.RateGroups and builds
        /// one CodeFirstDatabaseSchema.RateGroup store row per entity from ten values.
        /// </summary>
        private static DbMappingView GetView346()
        {
            // Entity SQL resolves members such as T.InitalPercent and T.AdjustmentMethod by their
            // exact spelling. Renaming a property in the class without changing it here and in
            // GetView347 would leave these views pointing at a member that no longer exists.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing RateGroup\r\n        [CodeFirstDatabaseSchema.RateG" +
"roup](T1.RateGroup_Id, T1.RateGroup_OrganisationId, T1.RateGroup_InitalPercent, T1.Rat" +
"eGroup_AdjustmentMethod, T1.RateGroup_Description, T1.RateGroup_IsActive, T1.RateGroup" +
"_CreatedBy, T1.RateGroup_CreatedDate, T1.RateGroup_UpdatedBy, T1.RateGroup_UpdatedDate)" +
"\r\n    FROM (\r\n        SELECT \r\n            T.Id AS RateGroup_Id, \r\n            T.Org" +
"anisationId AS RateGroup_OrganisationId, \r\n            T.InitalPercent AS RateGroup" +
"_InitalPercent, \r\n            T.AdjustmentMethod AS RateGroup_AdjustmentMethod, \r\n      " +
"      T.Description AS RateGroup_Description, \r\n            T.IsActive AS RateGroup_" +
"IsActive, \r\n            T.CreatedBy AS RateGroup_CreatedBy, \r\n            T.CreatedDate" +
" AS RateGroup_CreatedDate, \r\n            T.UpdatedBy AS RateGroup_UpdatedBy, \r\n          " +
"  T.UpdatedDate AS RateGroup_UpdatedDate, \r\n            True AS _from0\r\n        FROM P" +
"racticeDbContext.RateGroups AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the query view for RateGroup: each CodeFirstDatabase.RateGroup row becomes one
        /// Bralario.Data.Concrete.RateGroup entity.
        /// </summary>
        private static DbMappingView GetView347()
        {
            // There is no WHERE clause, so the number of rows in equals the number of entities
            // out. A group whose IsActive is false is returned just like an active one, and this
            // view does no filtering on IsActive.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing RateGroups\r\n        [Bralario.Data.Concrete.RateGroup]" +
"(T1.RateGroup_Id, T1.RateGroup_OrganisationId, T1.RateGroup_InitalPercent, T1.RateGroup" +
"_AdjustmentMethod, T1.RateGroup_Description, T1.RateGroup_IsActive, T1.RateGroup_Create" +
"dBy, T1.RateGroup_CreatedDate, T1.RateGroup_UpdatedBy, T1.RateGroup_UpdatedDate)\r\n    " +
"FROM (\r\n        SELECT \r\n            T.Id AS RateGroup_Id, \r\n            T.Organisatio" +
"nId AS RateGroup_OrganisationId, \r\n            T.InitalPercent AS RateGroup_InitalP" +
"ercent, \r\n            T.AdjustmentMethod AS RateGroup_AdjustmentMethod, \r\n            " +
"T.Description AS RateGroup_Description, \r\n            T.IsActive AS RateGroup_IsActiv" +
"e, \r\n            T.CreatedBy AS RateGroup_CreatedBy, \r\n            T.CreatedDate AS Rat" +
"eGroup_CreatedDate, \r\n            T.UpdatedBy AS RateGroup_UpdatedBy, \r\n            T.U" +
"pdatedDate AS RateGroup_UpdatedDate, \r\n            True AS _from0\r\n        FROM CodeF" +
"irstDatabase.RateGroup AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for Remuneration. It reads the entity set
        /// PracticeDbContext.Remuneration, whose name is singular unlike the other sets here, and
        /// builds one CodeFirstDatabaseSchema.Remuneration store row from fifteen values.
        /// </summary>
        private static DbMappingView GetView348()
        {
            // CostPerHour, OverheadRate, ActualCost, TargetProfit and Charge are each copied
            // unchanged to their own column, and none is worked out from the others. If these
            // values are related, the entity must already hold them consistently before it is
            // saved.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing Remuneration\r\n        [CodeFirstDatabaseSchema.Remu" +
"neration](T1.Remuneration_Id, T1.Remuneration_OrganisationId, T1.Remuneration_StaffId" +
", T1.Remuneration_RelationId, T1.Remuneration_RemunerationTypeId, T1.Remuneration_Effe" +
"ctiveDate, T1.Remuneration_CostPerHour, T1.Remuneration_OverheadRate, T1.Remuneration_" +
"ActualCost, T1.Remuneration_TargetProfit, T1.Remuneration_Charge, T1.Remuneration_Crea" +
"tedBy, T1.Remuneration_CreatedDate, T1.Remuneration_UpdatedBy, T1.Remuneration_Updated" +
"Date)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS Remuneration_Id, \r\n           " +
" T.OrganisationId AS Remuneration_OrganisationId, \r\n            T.StaffId AS Remunerat" +
"ion_StaffId, \r\n            T.RelationId AS Remuneration_RelationId, \r\n            T.Rem" +
"unerationTypeId AS Remuneration_RemunerationTypeId, \r\n            T.EffectiveDate AS Rem" +
"uneration_EffectiveDate, \r\n            T.CostPerHour AS Remuneration_CostPerHour, \r\n     " +
"       T.OverheadRate AS Remuneration_OverheadRate, \r\n            T.ActualCost AS Remune" +
"ration_ActualCost, \r\n            T.TargetProfit AS Remuneration_TargetProfit, \r\n         " +
"   T.Charge AS Remuneration_Charge, \r\n            T.CreatedBy AS Remuneration_CreatedB" +
"y, \r\n            T.CreatedDate AS Remuneration_CreatedDate, \r\n            T.UpdatedBy A" +
"S Remuneration_UpdatedBy, \r\n            T.UpdatedDate AS Remuneration_UpdatedDate, \r\n     " +
"       True AS _from0\r\n        FROM PracticeDbContext.Remuneration AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the update view for RemunerationHistory. It reads
        /// PracticeDbContext.RemunerationHistory and builds one
        /// CodeFirstDatabaseSchema.RemunerationHistory store row per entity from nineteen values.
        /// </summary>
        private static DbMappingView GetView349()
        {
            // EffectiveDateFrom, EffectiveDateTo, IsCurrent and IsLocked are stored as given. This
            // view does not check that the date range is in order, or how many history rows are
            // current. RemunerationId is a plain value column with no join to Remuneration.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing RemunerationHistory\r\n        [CodeFirstDatabaseSchema.R" +
"emunerationHistory](T1.RemunerationHistory_Id, T1.RemunerationHistory_OrganisationId, " +
"T1.RemunerationHistory_StaffId, T1.RemunerationHistory_RelationId, T1.RemunerationHisto" +
"ry_RemunerationId, T1.RemunerationHistory_RemunerationTypeId, T1.RemunerationHistory_Ef" +
"fectiveDateFrom, T1.RemunerationHistory_EffectiveDateTo, T1.RemunerationHistory_CostPerH" +
"our, T1.RemunerationHistory_OverheadRate, T1.RemunerationHistory_ActualCost, T1.Remunera" +
"tionHistory_TargetProfit, T1.RemunerationHistory_Charge, T1.RemunerationHistory_IsCurren" +
"t, T1.RemunerationHistory_IsLocked, T1.RemunerationHistory_CreatedBy, T1.RemunerationHis" +
"tory_CreatedDate, T1.RemunerationHistory_UpdatedBy, T1.RemunerationHistory_UpdatedDate)" +
"\r\n    FROM (\r\n        SELECT \r\n            T.Id AS RemunerationHistory_Id, \r\n         " +
"   T.OrganisationId AS RemunerationHistory_OrganisationId, \r\n            T.StaffId AS " +
"RemunerationHistory_StaffId, \r\n            T.RelationId AS RemunerationHistory_RelationId, " +
"\r\n            T.RemunerationId AS RemunerationHistory_RemunerationId, \r\n            T.R" +
"emunerationTypeId AS RemunerationHistory_RemunerationTypeId, \r\n            T.EffectiveDat" +
"eFrom AS RemunerationHistory_EffectiveDateFrom, \r\n            T.EffectiveDateTo AS Remun" +
"erationHistory_EffectiveDateTo, \r\n            T.CostPerHour AS RemunerationHistory_CostP" +
"erHour, \r\n            T.OverheadRate AS RemunerationHistory_OverheadRate, \r\n            T" +
".ActualCost AS RemunerationHistory_ActualCost, \r\n            T.TargetProfit AS Remunera" +
"tionHistory_TargetProfit, \r\n            T.Charge AS RemunerationHistory_Charge, \r\n     " +
"       T.IsCurrent AS RemunerationHistory_IsCurrent, \r\n            T.IsLocked AS Remuner" +
"ationHistory_IsLocked, \r\n            T.CreatedBy AS RemunerationHistory_CreatedBy, \r\n     " +
"       T.CreatedDate AS RemunerationHistory_CreatedDate, \r\n            T.UpdatedBy AS Rem" +
"unerationHistory_UpdatedBy, \r\n            T.UpdatedDate AS RemunerationHistory_Updated" +
"Date, \r\n            True AS _from0\r\n        FROM PracticeDbContext.RemunerationHistory A" +
"S T\r\n    ) AS T1");
        }

        /// <summary>
        /// Returns the query view for Remuneration: each CodeFirstDatabase.Remuneration row becomes
        /// one Bralario.Data.Concrete.Remuneration entity. Its inline comment reads the same as
        /// GetView348's, so only the bracketed type and the FROM source tell the two apart.
        /// </summary>
        private static DbMappingView GetView350()
        {
            // The fifteen arguments keep the order of GetView348, from Id to UpdatedDate. A new
            // Remuneration property therefore needs an alias in the inner SELECT and an argument
            // at its declared position in both views.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing Remuneration\r\n        [Bralario.Data.Concrete.Remuner" +
"ation](T1.Remuneration_Id, T1.Remuneration_OrganisationId, T1.Remuneration_StaffId, T1" +
".Remuneration_RelationId, T1.Remuneration_RemunerationTypeId, T1.Remuneration_Effective" +
"Date, T1.Remuneration_CostPerHour, T1.Remuneration_OverheadRate, T1.Remuneration_Actual" +
"Cost, T1.Remuneration_TargetProfit, T1.Remuneration_Charge, T1.Remuneration_CreatedBy, " +
"T1.Remuneration_CreatedDate, T1.Remuneration_UpdatedBy, T1.Remuneration_UpdatedDate)\r\n " +
"   FROM (\r\n        SELECT \r\n            T.Id AS Remuneration_Id, \r\n            T.Orga" +
"nisationId AS Remuneration_OrganisationId, \r\n            T.StaffId AS Remuneration_St" +
"affId, \r\n            T.RelationId AS Remuneration_RelationId, \r\n            T.Remuneratio" +
"nTypeId AS Remuneration_RemunerationTypeId, \r\n            T.EffectiveDate AS Remunerat" +
"ion_EffectiveDate, \r\n            T.CostPerHour AS Remuneration_CostPerHour, \r\n          " +
"  T.OverheadRate AS Remuneration_OverheadRate, \r\n            T.ActualCost AS Remuner" +
"ation_ActualCost, \r\n            T.TargetProfit AS Remuneration_TargetProfit, \r\n         " +
"   T.Charge AS Remuneration_Charge, \r\n            T.CreatedBy AS Remuneration_CreatedBy" +
", \r\n            T.CreatedDate AS Remuneration_CreatedDate, \r\n            T.UpdatedBy AS " +
"Remuneration_UpdatedBy, \r\n            T.UpdatedDate AS Remuneration_UpdatedDate, \r\n        " +
"    True AS _from0\r\n        FROM CodeFirstDatabase.Remuneration AS T\r\n    ) AS T1");
        }
    }
}
