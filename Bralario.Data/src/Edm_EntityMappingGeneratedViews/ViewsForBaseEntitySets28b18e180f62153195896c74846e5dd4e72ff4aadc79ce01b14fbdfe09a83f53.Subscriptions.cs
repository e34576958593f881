/*
 * Supplies precomputed Entity Framework 6 query views through the DbMappingViewCache base class,
 * each describing how one entity set is built from its store table, so the framework can use these
 * instead of generating the views itself. Every method has the same shape. An inner Entity SQL
 * query reads all the columns of one table in the CodeFirstDatabase container and renames them
 * with a type prefix. An outer SELECT VALUE then passes the renamed columns, by position, to the
 * entity type's constructor. The methods share no state, can be called in any order, and build a
 * new DbMappingView on each call.
 */
using System.Data.Entity.Infrastructure.MappingViews;

namespace Edm_EntityMappingGeneratedViews
{
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the Subscriptions set. Every row of the Subscription table becomes
        /// one Subscription entity. There is no WHERE clause and no type test, so the whole table
        /// maps to this single concrete type. The method is private and static, so only code inside
        /// this class can reach it. It reads nothing but its literal query text, so each call
        /// yields an equal view.
        /// </summary>
        private static DbMappingView GetView165()
        {
            // The query is joined from string literals with +, so the compiler folds it into one
            // constant string. The \r\n pieces only lay out the text and mean nothing to Entity
            // SQL, and the text after -- is an Entity SQL comment naming the set. Constructor
            // arguments are positional: T1.Subscription_Id fills the first property and
            // T1.Subscription_Name the second, and so on. A column added to both the table and the
            // entity must therefore appear in the inner projection and at its matching position in
            // the argument list.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing Subscriptions\r\n" +
                "        [Bralario.Data.Concrete.Subscription](T1.Subscription_Id, T1.Subscription_Name, T1.Subscription_OwnerEmail, T1.Subscription_ManagerEmail, T1.Subscription_BillingCurrencyId, T1.Subscription_ProductTypeId, T1.Subscription_LastRenewalDate, T1.Subscription_Expiry, T1.Subscription_CreditCardExpires, T1.Subscription_CreditCardExpiryEmailSent, T1.Subscription_TrialEmailEndingSent, T1.Subscription_EWayGatewayId, T1.Subscription_StripeGatewayId, T1.Subscription_SaveForFuturePayment, T1.Subscription_PaymentRetry, T1.Subscription_LastPaymentError, T1.Subscription_PriceLineId, T1.Subscription_LegacyId, T1.Subscription_IsMigrated, T1.Subscription_IsMigrating, T1.Subscription_MigrationStatus, T1.Subscription_CanMigrate, T1.Subscription_RequestMigrate, T1.Subscription_MigrationError, T1.Subscription_MigratingOrganisationId, T1.Subscription_MigrationFromDate, T1.Subscription_IsActive, T1.Subscription_StorageUsedBytes, T1.Subscription_LastStorageCalculation, T1.Subscription_Staff, T1.Subscription_StorageSpace, T1.Subscription_PurchasedStorageGB, T1.Subscription_FreeStorageGB, T1.Subscription_CreatedBy, T1.Subscription_CreatedDate, T1.Subscription_UpdatedBy, T1.Subscription_UpdatedDate, T1.Subscription_TrialToActiveDate, T1.Subscription_PlannedTrialExpiry, T1.Subscription_StorageSpaceLimitEmailSent, T1.Subscription_ChartmogulCustomerUuid, T1.Subscription_CreditRemaining, T1.Subscription_OwnerRequiresTAndCAcceptance, T1.Subscription_LastPaymentErrorDate, T1.Subscription_StartMigrationDateTime, T1.Subscription_EndMigrationDateTime, T1.Subscription_MigrationComputeDurationMS, T1.Subscription_MigrationStartedCount)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS Subscription_Id, \r\n" +
                "            T.Name AS Subscription_Name, \r\n" +
                "            T.OwnerEmail AS Subscription_OwnerEmail, \r\n" +
                "            T.ManagerEmail AS Subscription_ManagerEmail, \r\n" +
                "            T.BillingCurrencyId AS Subscription_BillingCurrencyId, \r\n" +
                "            T.ProductTypeId AS Subscription_ProductTypeId, \r\n" +
                "            T.LastRenewalDate AS Subscription_LastRenewalDate, \r\n" +
                "            T.Expiry AS Subscription_Expiry, \r\n" +
                "            T.CreditCardExpires AS Subscription_CreditCardExpires, \r\n" +
                "            T.CreditCardExpiryEmailSent AS Subscription_CreditCardExpiryEmailSent, \r\n" +
                "            T.TrialEmailEndingSent AS Subscription_TrialEmailEndingSent, \r\n" +
                "            T.EWayGatewayId AS Subscription_EWayGatewayId, \r\n" +
                "            T.StripeGatewayId AS Subscription_StripeGatewayId, \r\n" +
                "            T.SaveForFuturePayment AS Subscription_SaveForFuturePayment, \r\n" +
                "            T.PaymentRetry AS Subscription_PaymentRetry, \r\n" +
                "            T.LastPaymentError AS Subscription_LastPaymentError, \r\n" +
                "            T.PriceLineId AS Subscription_PriceLineId, \r\n" +
                "            T.LegacyId AS Subscription_LegacyId, \r\n" +
                "            T.IsMigrated AS Subscription_IsMigrated, \r\n" +
                "            T.IsMigrating AS Subscription_IsMigrating, \r\n" +
                "            T.MigrationStatus AS Subscription_MigrationStatus, \r\n" +
                "            T.CanMigrate AS Subscription_CanMigrate, \r\n" +
                "            T.RequestMigrate AS Subscription_RequestMigrate, \r\n" +
                "            T.MigrationError AS Subscription_MigrationError, \r\n" +
                "            T.MigratingOrganisationId AS Subscription_MigratingOrganisationId, \r\n" +
                "            T.MigrationFromDate AS Subscription_MigrationFromDate, \r\n" +
                "            T.IsActive AS Subscription_IsActive, \r\n" +
                "            T.StorageUsedBytes AS Subscription_StorageUsedBytes, \r\n" +
                "            T.LastStorageCalculation AS Subscription_LastStorageCalculation, \r\n" +
                "            T.Staff AS Subscription_Staff, \r\n" +
                "            T.StorageSpace AS Subscription_StorageSpace, \r\n" +
                "            T.PurchasedStorageGB AS Subscription_PurchasedStorageGB, \r\n" +
                "            T.FreeStorageGB AS Subscription_FreeStorageGB, \r\n" +
                "            T.CreatedBy AS Subscription_CreatedBy, \r\n" +
                "            T.CreatedDate AS Subscription_CreatedDate, \r\n" +
                "            T.UpdatedBy AS Subscription_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS Subscription_UpdatedDate, \r\n" +
                "            T.TrialToActiveDate AS Subscription_TrialToActiveDate, \r\n" +
                "            T.PlannedTrialExpiry AS Subscription_PlannedTrialExpiry, \r\n" +
                "            T.StorageSpaceLimitEmailSent AS Subscription_StorageSpaceLimitEmailSent, \r\n" +
                "            T.ChartmogulCustomerUuid AS Subscription_ChartmogulCustomerUuid, \r\n" +
                "            T.CreditRemaining AS Subscription_CreditRemaining, \r\n" +
                "            T.OwnerRequiresTAndCAcceptance AS Subscription_OwnerRequiresTAndCAcceptance, \r\n" +
                "            T.LastPaymentErrorDate AS Subscription_LastPaymentErrorDate, \r\n" +
                "            T.StartMigrationDateTime AS Subscription_StartMigrationDateTime, \r\n" +
                "            T.EndMigrationDateTime AS Subscription_EndMigrationDateTime, \r\n" +
                "            T.MigrationComputeDurationMS AS Subscription_MigrationComputeDurationMS, \r\n" +
                "            T.MigrationStartedCount AS Subscription_MigrationStartedCount, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.Subscription AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for BillingCurrencies from the BillingCurrency table, with one entity
        /// per row and no filter. Each store column keeps its own name inside T and gets the
        /// BillingCurrency_ prefix only in the derived table T1. This way each constructor argument
        /// name says which property it feeds, while the inner SELECT still uses the plain store
        /// names.
        /// </summary>
        private static DbMappingView GetView166()
        {
            // Argument order follows the entity's property order, not the alphabet. For example,
            // the audit columns CreatedBy through UpdatedDate sit in the middle, between Symbol
            // and the columns after them, rather than at the end. As a worked case, store column
            // T.Currency becomes BillingCurrency_Currency, the fifth argument after Id, Name,
            // Culture and TimezoneId. Moving it in the projection alone changes nothing, because
            // the outer call picks it by alias. Moving it in the argument list shifts every later
            // property.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing BillingCurrencies\r\n" +
                "        [Bralario.Data.Concrete.BillingCurrency](T1.BillingCurrency_Id, T1.BillingCurrency_Name, T1.BillingCurrency_Culture, T1.BillingCurrency_TimezoneId, T1.BillingCurrency_Currency, T1.BillingCurrency_CreditCardSurCharge, T1.BillingCurrency_TaxRatePercentage, T1.BillingCurrency_SurchargeIncludesTax, T1.BillingCurrency_IsEWay, T1.BillingCurrency_IsStripe, T1.BillingCurrency_StripeAccount, T1.BillingCurrency_StripePublishableAccount, T1.BillingCurrency_Symbol, T1.BillingCurrency_CreatedBy, T1.BillingCurrency_CreatedDate, T1.BillingCurrency_UpdatedBy, T1.BillingCurrency_UpdatedDate, T1.BillingCurrency_XeroPrivateApplicationKey, T1.BillingCurrency_XeroPrivateApplicationSecret, T1.BillingCurrency_XeroProfessionalSalesAccount, T1.BillingCurrency_XeroBusinessSalesAccount, T1.BillingCurrency_XeroEnterpriseSalesAccount, T1.BillingCurrency_XeroTaxCode, T1.BillingCurrency_XeroTaxFreeCode, T1.BillingCurrency_XeroBankFeeAccount, T1.BillingCurrency_XeroBankFeeTaxCode, T1.BillingCurrency_XeroBankFeeTaxFreeCode)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS BillingCurrency_Id, \r\n" +
                "            T.Name AS BillingCurrency_Name, \r\n" +
                "            T.Culture AS BillingCurrency_Culture, \r\n" +
                "            T.TimezoneId AS BillingCurrency_TimezoneId, \r\n" +
                "            T.Currency AS BillingCurrency_Currency, \r\n" +
                "            T.CreditCardSurCharge AS BillingCurrency_CreditCardSurCharge, \r\n" +
                "            T.TaxRatePercentage AS BillingCurrency_TaxRatePercentage, \r\n" +
                "            T.SurchargeIncludesTax AS BillingCurrency_SurchargeIncludesTax, \r\n" +
                "            T.IsEWay AS BillingCurrency_IsEWay, \r\n" +
                "            T.IsStripe AS BillingCurrency_IsStripe, \r\n" +
                "            T.StripeAccount AS BillingCurrency_StripeAccount, \r\n" +
                "            T.StripePublishableAccount AS BillingCurrency_StripePublishableAccount, \r\n" +
                "            T.Symbol AS BillingCurrency_Symbol, \r\n" +
                "            T.CreatedBy AS BillingCurrency_CreatedBy, \r\n" +
                "            T.CreatedDate AS BillingCurrency_CreatedDate, \r\n" +
                "            T.UpdatedBy AS BillingCurrency_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS BillingCurrency_UpdatedDate, \r\n" +
                "            T.XeroPrivateApplicationKey AS BillingCurrency_XeroPrivateApplicationKey, \r\n" +
                "            T.XeroPrivateApplicationSecret AS BillingCurrency_XeroPrivateApplicationSecret, \r\n" +
                "            T.XeroProfessionalSalesAccount AS BillingCurrency_XeroProfessionalSalesAccount, \r\n" +
                "            T.XeroBusinessSalesAccount AS BillingCurrency_XeroBusinessSalesAccount, \r\n" +
                "            T.XeroEnterpriseSalesAccount AS BillingCurrency_XeroEnterpriseSalesAccount, \r\n" +
                "            T.XeroTaxCode AS BillingCurrency_XeroTaxCode, \r\n" +
                "            T.XeroTaxFreeCode AS BillingCurrency_XeroTaxFreeCode, \r\n" +
                "            T.XeroBankFeeAccount AS BillingCurrency_XeroBankFeeAccount, \r\n" +
                "            T.XeroBankFeeTaxCode AS BillingCurrency_XeroBankFeeTaxCode, \r\n" +
                "            T.XeroBankFeeTaxFreeCode AS BillingCurrency_XeroBankFeeTaxFreeCode, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.BillingCurrency AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Maps each SubscriptionAddon row to a SubscriptionAddon entity with three values: Id,
        /// SubscriptionId and SubscriptionAddonTypeId. The two foreign key columns are passed
        /// through as plain scalar values. This query builds no link from them to Subscription or
        /// SubscriptionAddonType entities and does not check that the referenced rows exist.
        /// </summary>
        private static DbMappingView GetView167()
        {
            // Take a row with Id 5, SubscriptionId 2 and SubscriptionAddonTypeId 1. The inner
            // query yields SubscriptionAddon_Id 5, SubscriptionAddon_SubscriptionId 2,
            // SubscriptionAddon_SubscriptionAddonTypeId 1 and the constant True. The outer query
            // then calls the constructor with (5, 2, 1). The constant column is not among the
            // arguments, so it never reaches the entity.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing SubscriptionAddons\r\n" +
                "        [Bralario.Data.Concrete.SubscriptionAddon](T1.SubscriptionAddon_Id, T1.SubscriptionAddon_SubscriptionId, T1.SubscriptionAddon_SubscriptionAddonTypeId)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS SubscriptionAddon_Id, \r\n" +
                "            T.SubscriptionId AS SubscriptionAddon_SubscriptionId, \r\n" +
                "            T.SubscriptionAddonTypeId AS SubscriptionAddon_SubscriptionAddonTypeId, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.SubscriptionAddon AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for SubscriptionAddonTypes, the smallest here, with two values per row:
        /// Id and Name. It reads the SubscriptionAddonType table with no filter, so every row,
        /// whatever its Name, becomes one entity.
        /// </summary>
        private static DbMappingView GetView168()
        {
            // The same two-level form is kept even for two columns: a renamed projection inside
            // and a positional constructor outside. Swapping the two arguments would feed the Name
            // value into the Id position and the Id into Name. So argument order is as important
            // here as in the wider views.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing SubscriptionAddonTypes\r\n" +
                "        [Bralario.Data.Concrete.SubscriptionAddonType](T1.SubscriptionAddonType_Id, T1.SubscriptionAddonType_Name)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS SubscriptionAddonType_Id, \r\n" +
                "            T.Name AS SubscriptionAddonType_Name, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.SubscriptionAddonType AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for SubscriptionPayments from the SubscriptionPayment table, one entity
        /// per row. Money columns such as SubTotal, TaxAmount, Total, CreditCardSurchargeAmount and
        /// TotalForCreditCard are read exactly as stored. The view does no arithmetic, so Total is
        /// whatever the row holds, not SubTotal plus TaxAmount worked out here. Any rule linking
        /// those amounts must be kept by the code that writes the rows.
        /// </summary>
        private static DbMappingView GetView169()
        {
            // Columns with the same name in different tables stay distinct after renaming. T.Staff
            // here becomes SubscriptionPayment_Staff, while the Staff column in the Subscription
            // view becomes Subscription_Staff. SubscriptionPayment also carries its own
            // BillingCurrencyId and PriceLineId, read only from this table, so a payment's values
            // can differ from its subscription's without any check in this view.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing SubscriptionPayments\r\n" +
                "        [Bralario.Data.Concrete.SubscriptionPayment](T1.SubscriptionPayment_Id, T1.SubscriptionPayment_SubscriptionId, T1.SubscriptionPayment_InvoiceNumber, T1.SubscriptionPayment_DueDate, T1.SubscriptionPayment_IsActive, T1.SubscriptionPayment_IsPaid, T1.SubscriptionPayment_IsPaidWithCreditCard, T1.SubscriptionPayment_SubTotal, T1.SubscriptionPayment_TaxPercentage, T1.SubscriptionPayment_TaxAmount, T1.SubscriptionPayment_Total, T1.SubscriptionPayment_CreditCardSurchargePercentage, T1.SubscriptionPayment_CreditCardSurchargeAmount, T1.SubscriptionPayment_TotalForCreditCard, T1.SubscriptionPayment_PaymentGatewayUsed, T1.SubscriptionPayment_PaymentId, T1.SubscriptionPayment_PaymentError, T1.SubscriptionPayment_PaymentDate, T1.SubscriptionPayment_VATNumber, T1.SubscriptionPayment_PaymentCreditCardUsed, T1.SubscriptionPayment_PaymentEmailUsed, T1.SubscriptionPayment_InvoiceEmail, T1.SubscriptionPayment_SubscriptionModified, T1.SubscriptionPayment_ProductId, T1.SubscriptionPayment_Staff, T1.SubscriptionPayment_Storage, T1.SubscriptionPayment_PurchasedStorageGB, T1.SubscriptionPayment_FreeStorageGB, T1.SubscriptionPayment_IsAutoGenerated, T1.SubscriptionPayment_Address, T1.SubscriptionPayment_Suburb, T1.SubscriptionPayment_State, T1.SubscriptionPayment_PostCode, T1.SubscriptionPayment_Country, T1.SubscriptionPayment_Phone, T1.SubscriptionPayment_IsDownGrade, T1.SubscriptionPayment_PaidDailyAmount, T1.SubscriptionPayment_RequiredDailyAmount, T1.SubscriptionPayment_PriceLineId, T1.SubscriptionPayment_BillingCurrencyId, T1.SubscriptionPayment_CreatedBy, T1.SubscriptionPayment_CreatedDate, T1.SubscriptionPayment_UpdatedBy, T1.SubscriptionPayment_UpdatedDate, T1.SubscriptionPayment_ExportedToXero, T1.SubscriptionPayment_ConvertedAmount, T1.SubscriptionPayment_XeroInvoiceId, T1.SubscriptionPayment_SubscriptionExpiryDate, T1.SubscriptionPayment_ChartmogulInvoiceUuid, T1.SubscriptionPayment_ChartMogulTimeStamp, T1.SubscriptionPayment_CreditApplied, T1.SubscriptionPayment_CreditRemainingBefore, T1.SubscriptionPayment_CreditRemainingAfter)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS SubscriptionPayment_Id, \r\n" +
                "            T.SubscriptionId AS SubscriptionPayment_SubscriptionId, \r\n" +
                "            T.InvoiceNumber AS SubscriptionPayment_InvoiceNumber, \r\n" +
                "            T.DueDate AS SubscriptionPayment_DueDate, \r\n" +
                "            T.IsActive AS SubscriptionPayment_IsActive, \r\n" +
                "            T.IsPaid AS SubscriptionPayment_IsPaid, \r\n" +
                "            T.IsPaidWithCreditCard AS SubscriptionPayment_IsPaidWithCreditCard, \r\n" +
                "            T.SubTotal AS SubscriptionPayment_SubTotal, \r\n" +
                "            T.TaxPercentage AS SubscriptionPayment_TaxPercentage, \r\n" +
                "            T.TaxAmount AS SubscriptionPayment_TaxAmount, \r\n" +
                "            T.Total AS SubscriptionPayment_Total, \r\n" +
                "            T.CreditCardSurchargePercentage AS SubscriptionPayment_CreditCardSurchargePercentage, \r\n" +
                "            T.CreditCardSurchargeAmount AS SubscriptionPayment_CreditCardSurchargeAmount, \r\n" +
                "            T.TotalForCreditCard AS SubscriptionPayment_TotalForCreditCard, \r\n" +
                "            T.PaymentGatewayUsed AS SubscriptionPayment_PaymentGatewayUsed, \r\n" +
                "            T.PaymentId AS SubscriptionPayment_PaymentId, \r\n" +
                "            T.PaymentError AS SubscriptionPayment_PaymentError, \r\n" +
                "            T.PaymentDate AS SubscriptionPayment_PaymentDate, \r\n" +
                "            T.VATNumber AS SubscriptionPayment_VATNumber, \r\n" +
                "            T.PaymentCreditCardUsed AS SubscriptionPayment_PaymentCreditCardUsed, \r\n" +
                "            T.PaymentEmailUsed AS SubscriptionPayment_PaymentEmailUsed, \r\n" +
                "            T.InvoiceEmail AS SubscriptionPayment_InvoiceEmail, \r\n" +
                "            T.SubscriptionModified AS SubscriptionPayment_SubscriptionModified, \r\n" +
                "            T.ProductId AS SubscriptionPayment_ProductId, \r\n" +
                "            T.Staff AS SubscriptionPayment_Staff, \r\n" +
                "            T.Storage AS SubscriptionPayment_Storage, \r\n" +
                "            T.PurchasedStorageGB AS SubscriptionPayment_PurchasedStorageGB, \r\n" +
                "            T.FreeStorageGB AS SubscriptionPayment_FreeStorageGB, \r\n" +
                "            T.IsAutoGenerated AS SubscriptionPayment_IsAutoGenerated, \r\n" +
                "            T.Address AS SubscriptionPayment_Address, \r\n" +
                "            T.Suburb AS SubscriptionPayment_Suburb, \r\n" +
                "            T.State AS SubscriptionPayment_State, \r\n" +
                "            T.PostCode AS SubscriptionPayment_PostCode, \r\n" +
                "            T.Country AS SubscriptionPayment_Country, \r\n" +
                "            T.Phone AS SubscriptionPayment_Phone, \r\n" +
                "            T.IsDownGrade AS SubscriptionPayment_IsDownGrade, \r\n" +
                "            T.PaidDailyAmount AS SubscriptionPayment_PaidDailyAmount, \r\n" +
                "            T.RequiredDailyAmount AS SubscriptionPayment_RequiredDailyAmount, \r\n" +
                "            T.PriceLineId AS SubscriptionPayment_PriceLineId, \r\n" +
                "            T.BillingCurrencyId AS SubscriptionPayment_BillingCurrencyId, \r\n" +
                "            T.CreatedBy AS SubscriptionPayment_CreatedBy, \r\n" +
                "            T.CreatedDate AS SubscriptionPayment_CreatedDate, \r\n" +
                "            T.UpdatedBy AS SubscriptionPayment_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS SubscriptionPayment_UpdatedDate, \r\n" +
                "            T.ExportedToXero AS SubscriptionPayment_ExportedToXero, \r\n" +
                "            T.ConvertedAmount AS SubscriptionPayment_ConvertedAmount, \r\n" +
                "            T.XeroInvoiceId AS SubscriptionPayment_XeroInvoiceId, \r\n" +
                "            T.SubscriptionExpiryDate AS SubscriptionPayment_SubscriptionExpiryDate, \r\n" +
                "            T.ChartmogulInvoiceUuid AS SubscriptionPayment_ChartmogulInvoiceUuid, \r\n" +
                "            T.ChartMogulTimeStamp AS SubscriptionPayment_ChartMogulTimeStamp, \r\n" +
                "            T.CreditApplied AS SubscriptionPayment_CreditApplied, \r\n" +
                "            T.CreditRemainingBefore AS SubscriptionPayment_CreditRemainingBefore, \r\n" +
                "            T.CreditRemainingAfter AS SubscriptionPayment_CreditRemainingAfter, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.SubscriptionPayment AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for SubscriptionPaymentLines, one entity per row of the
        /// SubscriptionPaymentLine table. SubscriptionPaymentId, the second argument, is passed as
        /// a plain value. The view does not join to SubscriptionPayment, so lines are loaded on
        /// their own and grouping them under a payment happens elsewhere.
        /// </summary>
        private static DbMappingView GetView170()
        {
            // Amount, AmountProrata and AmountChangeMonthly are three separate stored columns.
            // None is derived from UnitPrice and Units. For example, a row holding UnitPrice 10
            // and Units 3 yields whatever Amount the table holds, not 30 worked out by the query.
            // UnitChange is likewise read straight from its column.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing SubscriptionPaymentLines\r\n" +
                "        [Bralario.Data.Concrete.SubscriptionPaymentLine](T1.SubscriptionPaymentLine_Id, T1.SubscriptionPaymentLine_SubscriptionPaymentId, T1.SubscriptionPaymentLine_OrganisationId, T1.SubscriptionPaymentLine_UnitDescription, T1.SubscriptionPaymentLine_UnitPrice, T1.SubscriptionPaymentLine_Units, T1.SubscriptionPaymentLine_Amount, T1.SubscriptionPaymentLine_AmountProrata, T1.SubscriptionPaymentLine_AmountChangeMonthly, T1.SubscriptionPaymentLine_UnitChange, T1.SubscriptionPaymentLine_CreatedBy, T1.SubscriptionPaymentLine_CreatedDate, T1.SubscriptionPaymentLine_UpdatedBy, T1.SubscriptionPaymentLine_UpdatedDate, T1.SubscriptionPaymentLine_ChartmogulInvoiceLineUuid)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS SubscriptionPaymentLine_Id, \r\n" +
                "            T.SubscriptionPaymentId AS SubscriptionPaymentLine_SubscriptionPaymentId, \r\n" +
                "            T.OrganisationId AS SubscriptionPaymentLine_OrganisationId, \r\n" +
                "            T.UnitDescription AS SubscriptionPaymentLine_UnitDescription, \r\n" +
                "            T.UnitPrice AS SubscriptionPaymentLine_UnitPrice, \r\n" +
                "            T.Units AS SubscriptionPaymentLine_Units, \r\n" +
                "            T.Amount AS SubscriptionPaymentLine_Amount, \r\n" +
                "            T.AmountProrata AS SubscriptionPaymentLine_AmountProrata, \r\n" +
                "            T.AmountChangeMonthly AS SubscriptionPaymentLine_AmountChangeMonthly, \r\n" +
                "            T.UnitChange AS SubscriptionPaymentLine_UnitChange, \r\n" +
                "            T.CreatedBy AS SubscriptionPaymentLine_CreatedBy, \r\n" +
                "            T.CreatedDate AS SubscriptionPaymentLine_CreatedDate, \r\n" +
                "            T.UpdatedBy AS SubscriptionPaymentLine_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS SubscriptionPaymentLine_UpdatedDate, \r\n" +
                "            T.ChartmogulInvoiceLineUuid AS SubscriptionPaymentLine_ChartmogulInvoiceLineUuid, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.SubscriptionPaymentLine AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for TaxRules, one entity per row of the TaxRule table. No filter on
        /// IsActive or IsDefault is applied, so inactive rules and rules for all organisations are
        /// included alike. Choosing the rule that applies is left to whatever queries this set.
        /// </summary>
        private static DbMappingView GetView171()
        {
            // The rounding settings RoundingUnit, RoundingPrecision, RoundingBelow and
            // RoundingAbove are carried as stored, and no rounding happens in the view. The From
            // group (country, state, town, post code, local government) comes before the matching
            // To group in both lists. Traced by position, FromCountryId is the tenth argument and
            // ToCountryId the fifteenth.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing TaxRules\r\n" +
                "        [Bralario.Data.Concrete.TaxRule](T1.TaxRule_Id, T1.TaxRule_OrganisationId, T1.TaxRule_IsDefault, T1.TaxRule_Code, T1.TaxRule_Description, T1.TaxRule_RoundingUnit, T1.TaxRule_RoundingPrecision, T1.TaxRule_RoundingBelow, T1.TaxRule_RoundingAbove, T1.TaxRule_FromCountryId, T1.TaxRule_FromStateId, T1.TaxRule_FromTown, T1.TaxRule_FromPostCode, T1.TaxRule_FromLocalGovernment, T1.TaxRule_ToCountryId, T1.TaxRule_ToStateId, T1.TaxRule_ToTown, T1.TaxRule_ToPostCode, T1.TaxRule_ToLocalGovernment, T1.TaxRule_IsActive, T1.TaxRule_CreatedBy, T1.TaxRule_CreatedDate, T1.TaxRule_UpdatedBy, T1.TaxRule_UpdatedDate)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS TaxRule_Id, \r\n" +
                "            T.OrganisationId AS TaxRule_OrganisationId, \r\n" +
                "            T.IsDefault AS TaxRule_IsDefault, \r\n" +
                "            T.Code AS TaxRule_Code, \r\n" +
                "            T.Description AS TaxRule_Description, \r\n" +
                "            T.RoundingUnit AS TaxRule_RoundingUnit, \r\n" +
                "            T.RoundingPrecision AS TaxRule_RoundingPrecision, \r\n" +
                "            T.RoundingBelow AS TaxRule_RoundingBelow, \r\n" +
                "            T.RoundingAbove AS TaxRule_RoundingAbove, \r\n" +
                "            T.FromCountryId AS TaxRule_FromCountryId, \r\n" +
                "            T.FromStateId AS TaxRule_FromStateId, \r\n" +
                "            T.FromTown AS TaxRule_FromTown, \r\n" +
                "            T.FromPostCode AS TaxRule_FromPostCode, \r\n" +
                "            T.FromLocalGovernment AS TaxRule_FromLocalGovernment, \r\n" +
                "            T.ToCountryId AS TaxRule_ToCountryId, \r\n" +
                "            T.ToStateId AS TaxRule_ToStateId, \r\n" +
                "            T.ToTown AS TaxRule_ToTown, \r\n" +
                "            T.ToPostCode AS TaxRule_ToPostCode, \r\n" +
                "            T.ToLocalGovernment AS TaxRule_ToLocalGovernment, \r\n" +
                "            T.IsActive AS TaxRule_IsActive, \r\n" +
                "            T.CreatedBy AS TaxRule_CreatedBy, \r\n" +
                "            T.CreatedDate AS TaxRule_CreatedDate, \r\n" +
                "            T.UpdatedBy AS TaxRule_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS TaxRule_UpdatedDate, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.TaxRule AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for TaxLines, one entity per row of the TaxLine table. TaxRuleId and
        /// Sequence are passed through as plain values. The view neither joins to TaxRule nor sorts
        /// by Sequence, so any ordering of a rule's lines is applied by the consumer.
        /// </summary>
        private static DbMappingView GetView172()
        {
            // Value and From are written as T.[Value] and T.[From] because VALUE and FROM are
            // Entity SQL keywords and would otherwise be read as query syntax. To and the other
            // columns stay bare. The renamed forms TaxLine_Value and TaxLine_From need no brackets
            // because the prefix makes them plain identifiers. They are the twelfth and thirteenth
            // constructor arguments, after Id, OrganisationId, TaxRuleId, Sequence, PreSubTotal,
            // Code, Description, Method, Rate, Min and Max.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing TaxLines\r\n" +
                "        [Bralario.Data.Concrete.TaxLine](T1.TaxLine_Id, T1.TaxLine_OrganisationId, T1.TaxLine_TaxRuleId, T1.TaxLine_Sequence, T1.TaxLine_PreSubTotal, T1.TaxLine_Code, T1.TaxLine_Description, T1.TaxLine_Method, T1.TaxLine_Rate, T1.TaxLine_Min, T1.TaxLine_Max, T1.TaxLine_Value, T1.TaxLine_From, T1.TaxLine_To, T1.TaxLine_IsActive, T1.TaxLine_CreatedBy, T1.TaxLine_CreatedDate, T1.TaxLine_UpdatedBy, T1.TaxLine_UpdatedDate)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS TaxLine_Id, \r\n" +
                "            T.OrganisationId AS TaxLine_OrganisationId, \r\n" +
                "            T.TaxRuleId AS TaxLine_TaxRuleId, \r\n" +
                "            T.Sequence AS TaxLine_Sequence, \r\n" +
                "            T.PreSubTotal AS TaxLine_PreSubTotal, \r\n" +
                "            T.Code AS TaxLine_Code, \r\n" +
                "            T.Description AS TaxLine_Description, \r\n" +
                "            T.Method AS TaxLine_Method, \r\n" +
                "            T.Rate AS TaxLine_Rate, \r\n" +
                "            T.Min AS TaxLine_Min, \r\n" +
                "            T.Max AS TaxLine_Max, \r\n" +
                "            T.[Value] AS TaxLine_Value, \r\n" +
                "            T.[From] AS TaxLine_From, \r\n" +
                "            T.To AS TaxLine_To, \r\n" +
                "            T.IsActive AS TaxLine_IsActive, \r\n" +
                "            T.CreatedBy AS TaxLine_CreatedBy, \r\n" +
                "            T.CreatedDate AS TaxLine_CreatedDate, \r\n" +
                "            T.UpdatedBy AS TaxLine_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS TaxLine_UpdatedDate, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.TaxLine AS T\r\n" +
                "    ) AS T1");
        }

        /// <summary>
        /// Builds the view for Numberings, one entity per row of the Numbering table, with no
        /// filter on NumberingType, IsDefault or IsActive. Every numbering row for every
        /// organisation is therefore part of the set.
        /// </summary>
        private static DbMappingView GetView173()
        {
            // The MaxNumber, InvoiceMaxNumber, POMaxNumber, BillMaxNumber, CreditMaxNumber and
            // CommunicationMaxNumber columns are read as independent stored values. The view picks
            // none of them by NumberingType and computes no next number. DefaultInvoiceNumberId
            // comes last in both lists, after the audit columns, because the order follows the
            // entity's properties rather than meaning. A new property must be added at the
            // position the entity type expects.
            return new DbMappingView(
                "\r\n" +
                "    SELECT VALUE -- Constructing Numberings\r\n" +
                "        [Bralario.Data.Concrete.Numbering](T1.Numbering_Id, T1.Numbering_OrganisationId, T1.Numbering_NumberingType, T1.Numbering_Prefix, T1.Numbering_NoPrefix, T1.Numbering_Suffix, T1.Numbering_PrefixFormat, T1.Numbering_Format, T1.Numbering_StartFrom, T1.Numbering_MaxNumber, T1.Numbering_InvoiceMaxNumber, T1.Numbering_POMaxNumber, T1.Numbering_BillMaxNumber, T1.Numbering_CreditMaxNumber, T1.Numbering_CommunicationMaxNumber, T1.Numbering_IsDefault, T1.Numbering_IsActive, T1.Numbering_CreatedBy, T1.Numbering_CreatedDate, T1.Numbering_UpdatedBy, T1.Numbering_UpdatedDate, T1.Numbering_DefaultInvoiceNumberId)\r\n" +
                "    FROM (\r\n" +
                "        SELECT \r\n" +
                "            T.Id AS Numbering_Id, \r\n" +
                "            T.OrganisationId AS Numbering_OrganisationId, \r\n" +
                "            T.NumberingType AS Numbering_NumberingType, \r\n" +
                "            T.Prefix AS Numbering_Prefix, \r\n" +
                "            T.NoPrefix AS Numbering_NoPrefix, \r\n" +
                "            T.Suffix AS Numbering_Suffix, \r\n" +
                "            T.PrefixFormat AS Numbering_PrefixFormat, \r\n" +
                "            T.Format AS Numbering_Format, \r\n" +
                "            T.StartFrom AS Numbering_StartFrom, \r\n" +
                "            T.MaxNumber AS Numbering_MaxNumber, \r\n" +
                "            T.InvoiceMaxNumber AS Numbering_InvoiceMaxNumber, \r\n" +
                "            T.POMaxNumber AS Numbering_POMaxNumber, \r\n" +
                "            T.BillMaxNumber AS Numbering_BillMaxNumber, \r\n" +
                "            T.CreditMaxNumber AS Numbering_CreditMaxNumber, \r\n" +
                "            T.CommunicationMaxNumber AS Numbering_CommunicationMaxNumber, \r\n" +
                "            T.IsDefault AS Numbering_IsDefault, \r\n" +
                "            T.IsActive AS Numbering_IsActive, \r\n" +
                "            T.CreatedBy AS Numbering_CreatedBy, \r\n" +
                "            T.CreatedDate AS Numbering_CreatedDate, \r\n" +
                "            T.UpdatedBy AS Numbering_UpdatedBy, \r\n" +
                "            T.UpdatedDate AS Numbering_UpdatedDate, \r\n" +
                "            T.DefaultInvoiceNumberId AS Numbering_DefaultInvoiceNumberId, \r\n" +
                "            True AS _from0\r\n" +
                "        FROM CodeFirstDatabase.Numbering AS T\r\n" +
                "    ) AS T1");
        }
    }
}
