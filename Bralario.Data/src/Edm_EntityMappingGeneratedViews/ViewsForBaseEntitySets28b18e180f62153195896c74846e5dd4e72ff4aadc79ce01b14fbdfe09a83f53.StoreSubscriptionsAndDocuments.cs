/*
 * Supplies Entity Framework with Entity SQL mapping views for eleven entity sets of the
 * PracticeDbContext model, covering billing currencies, subscriptions and their payments, tax
 * rules and tax lines, numbering, and documents. Each private static GetView method wraps one
 * Entity SQL query in a new DbMappingView. Each query builds values of a CodeFirstDatabaseSchema
 * type from one model set, one to one, with no filter and no join. The methods share no state and
 * can be called in any order. The column lists are fixed text that nothing here derives from the
 * model, so any change to an entity's properties or column mapping must be copied into the
 * matching query.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Returns the view for the BillingCurrencies set. It reads every column of each
        /// BillingCurrency entity, including the payment-gateway and accounting settings, and
        /// passes them on unchanged. A new DbMappingView is created on every call, so callers never
        /// get a shared instance from this method.
        /// </summary>
        private static DbMappingView GetView10()
        {
            // The inner query renames each model property to BillingCurrency_<Property>, and the
            // outer SELECT VALUE passes those aliases to the
            // CodeFirstDatabaseSchema.BillingCurrency constructor. Entity SQL matches constructor
            // arguments by position, so this list must follow the store type's property order. For
            // example, an entity with Id 3 gives a store value whose first argument is 3, and its
            // Symbol fills the thirteenth slot. Renaming an alias means renaming it in both
            // places.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing BillingCurrency
        [CodeFirstDatabaseSchema.BillingCurrency](T1.BillingCurrency_Id, T1.BillingCurrency_Name, T1.BillingCurrency_Culture, T1.BillingCurrency_TimezoneId, T1.BillingCurrency_Currency, T1.BillingCurrency_CreditCardSurCharge, T1.BillingCurrency_TaxRatePercentage, T1.BillingCurrency_SurchargeIncludesTax, T1.BillingCurrency_IsEWay, T1.BillingCurrency_IsStripe, T1.BillingCurrency_StripeAccount, T1.BillingCurrency_StripePublishableAccount, T1.BillingCurrency_Symbol, T1.BillingCurrency_CreatedBy, T1.BillingCurrency_CreatedDate, T1.BillingCurrency_UpdatedBy, T1.BillingCurrency_UpdatedDate, T1.BillingCurrency_XeroPrivateApplicationKey, T1.BillingCurrency_XeroPrivateApplicationSecret, T1.BillingCurrency_XeroProfessionalSalesAccount, T1.BillingCurrency_XeroBusinessSalesAccount, T1.BillingCurrency_XeroEnterpriseSalesAccount, T1.BillingCurrency_XeroTaxCode, T1.BillingCurrency_XeroTaxFreeCode, T1.BillingCurrency_XeroBankFeeAccount, T1.BillingCurrency_XeroBankFeeTaxCode, T1.BillingCurrency_XeroBankFeeTaxFreeCode)
    FROM (
        SELECT 
            T.Id AS BillingCurrency_Id, 
            T.Name AS BillingCurrency_Name, 
            T.Culture AS BillingCurrency_Culture, 
            T.TimezoneId AS BillingCurrency_TimezoneId, 
            T.Currency AS BillingCurrency_Currency, 
            T.CreditCardSurCharge AS BillingCurrency_CreditCardSurCharge, 
            T.TaxRatePercentage AS BillingCurrency_TaxRatePercentage, 
            T.SurchargeIncludesTax AS BillingCurrency_SurchargeIncludesTax, 
            T.IsEWay AS BillingCurrency_IsEWay, 
            T.IsStripe AS BillingCurrency_IsStripe, 
            T.StripeAccount AS BillingCurrency_StripeAccount, 
            T.StripePublishableAccount AS BillingCurrency_StripePublishableAccount, 
            T.Symbol AS BillingCurrency_Symbol, 
            T.CreatedBy AS BillingCurrency_CreatedBy, 
            T.CreatedDate AS BillingCurrency_CreatedDate, 
            T.UpdatedBy AS BillingCurrency_UpdatedBy, 
            T.UpdatedDate AS BillingCurrency_UpdatedDate, 
            T.XeroPrivateApplicationKey AS BillingCurrency_XeroPrivateApplicationKey, 
            T.XeroPrivateApplicationSecret AS BillingCurrency_XeroPrivateApplicationSecret, 
            T.XeroProfessionalSalesAccount AS BillingCurrency_XeroProfessionalSalesAccount, 
            T.XeroBusinessSalesAccount AS BillingCurrency_XeroBusinessSalesAccount, 
            T.XeroEnterpriseSalesAccount AS BillingCurrency_XeroEnterpriseSalesAccount, 
            T.XeroTaxCode AS BillingCurrency_XeroTaxCode, 
            T.XeroTaxFreeCode AS BillingCurrency_XeroTaxFreeCode, 
            T.XeroBankFeeAccount AS BillingCurrency_XeroBankFeeAccount, 
            T.XeroBankFeeTaxCode AS BillingCurrency_XeroBankFeeTaxCode, 
            T.XeroBankFeeTaxFreeCode AS BillingCurrency_XeroBankFeeTaxFreeCode, 
            True AS _from0
        FROM PracticeDbContext.BillingCurrencies AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the SubscriptionAddons set, which links a subscription to an add-on
        /// type through two foreign-key columns besides its own Id.
        /// </summary>
        private static DbMappingView GetView11()
        {
            // With only three properties the mapping is easy to trace. A model row with Id 5,
            // SubscriptionId 9 and SubscriptionAddonTypeId 2 passes through the inner aliases
            // unchanged and becomes the store value SubscriptionAddon(5, 9, 2). There is no WHERE
            // clause, so every entity in the set yields exactly one store row.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SubscriptionAddon
        [CodeFirstDatabaseSchema.SubscriptionAddon](T1.SubscriptionAddon_Id, T1.SubscriptionAddon_SubscriptionId, T1.SubscriptionAddon_SubscriptionAddonTypeId)
    FROM (
        SELECT 
            T.Id AS SubscriptionAddon_Id, 
            T.SubscriptionId AS SubscriptionAddon_SubscriptionId, 
            T.SubscriptionAddonTypeId AS SubscriptionAddon_SubscriptionAddonTypeId, 
            True AS _from0
        FROM PracticeDbContext.SubscriptionAddons AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the SubscriptionAddonTypes set, which has only an Id and a Name.
        /// </summary>
        private static DbMappingView GetView12()
        {
            // The store constructor takes Id first and Name second, in the same order as the
            // aliases below. Swapping the two references in the constructor would put Name values
            // into the key position of every mapped row.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SubscriptionAddonType
        [CodeFirstDatabaseSchema.SubscriptionAddonType](T1.SubscriptionAddonType_Id, T1.SubscriptionAddonType_Name)
    FROM (
        SELECT 
            T.Id AS SubscriptionAddonType_Id, 
            T.Name AS SubscriptionAddonType_Name, 
            True AS _from0
        FROM PracticeDbContext.SubscriptionAddonTypes AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the SubscriptionPayments set, the widest of the subscription views.
        /// For each payment it carries invoice totals, tax and surcharge figures, gateway results,
        /// billing address, storage amounts, credit balances and references to outside systems.
        /// </summary>
        private static DbMappingView GetView13()
        {
            // Every model column is copied without computation, so amounts such as TaxAmount,
            // Total or TotalForCreditCard reach the store exactly as the entity holds them. The
            // view never recalculates them from SubTotal or the percentages. The constructor list
            // and the inner aliases must stay the same length and in the same order, so a new
            // entity property has to be added in both places at matching positions.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SubscriptionPayment
        [CodeFirstDatabaseSchema.SubscriptionPayment](T1.SubscriptionPayment_Id, T1.SubscriptionPayment_SubscriptionId, T1.SubscriptionPayment_InvoiceNumber, T1.SubscriptionPayment_DueDate, T1.SubscriptionPayment_IsActive, T1.SubscriptionPayment_IsPaid, T1.SubscriptionPayment_IsPaidWithCreditCard, T1.SubscriptionPayment_SubTotal, T1.SubscriptionPayment_TaxPercentage, T1.SubscriptionPayment_TaxAmount, T1.SubscriptionPayment_Total, T1.SubscriptionPayment_CreditCardSurchargePercentage, T1.SubscriptionPayment_CreditCardSurchargeAmount, T1.SubscriptionPayment_TotalForCreditCard, T1.SubscriptionPayment_PaymentGatewayUsed, T1.SubscriptionPayment_PaymentId, T1.SubscriptionPayment_PaymentError, T1.SubscriptionPayment_PaymentDate, T1.SubscriptionPayment_VATNumber, T1.SubscriptionPayment_PaymentCreditCardUsed, T1.SubscriptionPayment_PaymentEmailUsed, T1.SubscriptionPayment_InvoiceEmail, T1.SubscriptionPayment_SubscriptionModified, T1.SubscriptionPayment_ProductId, T1.SubscriptionPayment_Staff, T1.SubscriptionPayment_Storage, T1.SubscriptionPayment_PurchasedStorageGB, T1.SubscriptionPayment_FreeStorageGB, T1.SubscriptionPayment_IsAutoGenerated, T1.SubscriptionPayment_Address, T1.SubscriptionPayment_Suburb, T1.SubscriptionPayment_State, T1.SubscriptionPayment_PostCode, T1.SubscriptionPayment_Country, T1.SubscriptionPayment_Phone, T1.SubscriptionPayment_IsDownGrade, T1.SubscriptionPayment_PaidDailyAmount, T1.SubscriptionPayment_RequiredDailyAmount, T1.SubscriptionPayment_PriceLineId, T1.SubscriptionPayment_BillingCurrencyId, T1.SubscriptionPayment_CreatedBy, T1.SubscriptionPayment_CreatedDate, T1.SubscriptionPayment_UpdatedBy, T1.SubscriptionPayment_UpdatedDate, T1.SubscriptionPayment_ExportedToXero, T1.SubscriptionPayment_ConvertedAmount, T1.SubscriptionPayment_XeroInvoiceId, T1.SubscriptionPayment_SubscriptionExpiryDate, T1.SubscriptionPayment_ChartmogulInvoiceUuid, T1.SubscriptionPayment_ChartMogulTimeStamp, T1.SubscriptionPayment_CreditApplied, T1.SubscriptionPayment_CreditRemainingBefore, T1.SubscriptionPayment_CreditRemainingAfter)
    FROM (
        SELECT 
            T.Id AS SubscriptionPayment_Id, 
            T.SubscriptionId AS SubscriptionPayment_SubscriptionId, 
            T.InvoiceNumber AS SubscriptionPayment_InvoiceNumber, 
            T.DueDate AS SubscriptionPayment_DueDate, 
            T.IsActive AS SubscriptionPayment_IsActive, 
            T.IsPaid AS SubscriptionPayment_IsPaid, 
            T.IsPaidWithCreditCard AS SubscriptionPayment_IsPaidWithCreditCard, 
            T.SubTotal AS SubscriptionPayment_SubTotal, 
            T.TaxPercentage AS SubscriptionPayment_TaxPercentage, 
            T.TaxAmount AS SubscriptionPayment_TaxAmount, 
            T.Total AS SubscriptionPayment_Total, 
            T.CreditCardSurchargePercentage AS SubscriptionPayment_CreditCardSurchargePercentage, 
            T.CreditCardSurchargeAmount AS SubscriptionPayment_CreditCardSurchargeAmount, 
            T.TotalForCreditCard AS SubscriptionPayment_TotalForCreditCard, 
            T.PaymentGatewayUsed AS SubscriptionPayment_PaymentGatewayUsed, 
            T.PaymentId AS SubscriptionPayment_PaymentId, 
            T.PaymentError AS SubscriptionPayment_PaymentError, 
            T.PaymentDate AS SubscriptionPayment_PaymentDate, 
            T.VATNumber AS SubscriptionPayment_VATNumber, 
            T.PaymentCreditCardUsed AS SubscriptionPayment_PaymentCreditCardUsed, 
            T.PaymentEmailUsed AS SubscriptionPayment_PaymentEmailUsed, 
            T.InvoiceEmail AS SubscriptionPayment_InvoiceEmail, 
            T.SubscriptionModified AS SubscriptionPayment_SubscriptionModified, 
            T.ProductId AS SubscriptionPayment_ProductId, 
            T.Staff AS SubscriptionPayment_Staff, 
            T.Storage AS SubscriptionPayment_Storage, 
            T.PurchasedStorageGB AS SubscriptionPayment_PurchasedStorageGB, 
            T.FreeStorageGB AS SubscriptionPayment_FreeStorageGB, 
            T.IsAutoGenerated AS SubscriptionPayment_IsAutoGenerated, 
            T.Address AS SubscriptionPayment_Address, 
            T.Suburb AS SubscriptionPayment_Suburb, 
            T.State AS SubscriptionPayment_State, 
            T.PostCode AS SubscriptionPayment_PostCode, 
            T.Country AS SubscriptionPayment_Country, 
            T.Phone AS SubscriptionPayment_Phone, 
            T.IsDownGrade AS SubscriptionPayment_IsDownGrade, 
            T.PaidDailyAmount AS SubscriptionPayment_PaidDailyAmount, 
            T.RequiredDailyAmount AS SubscriptionPayment_RequiredDailyAmount, 
            T.PriceLineId AS SubscriptionPayment_PriceLineId, 
            T.BillingCurrencyId AS SubscriptionPayment_BillingCurrencyId, 
            T.CreatedBy AS SubscriptionPayment_CreatedBy, 
            T.CreatedDate AS SubscriptionPayment_CreatedDate, 
            T.UpdatedBy AS SubscriptionPayment_UpdatedBy, 
            T.UpdatedDate AS SubscriptionPayment_UpdatedDate, 
            T.ExportedToXero AS SubscriptionPayment_ExportedToXero, 
            T.ConvertedAmount AS SubscriptionPayment_ConvertedAmount, 
            T.XeroInvoiceId AS SubscriptionPayment_XeroInvoiceId, 
            T.SubscriptionExpiryDate AS SubscriptionPayment_SubscriptionExpiryDate, 
            T.ChartmogulInvoiceUuid AS SubscriptionPayment_ChartmogulInvoiceUuid, 
            T.ChartMogulTimeStamp AS SubscriptionPayment_ChartMogulTimeStamp, 
            T.CreditApplied AS SubscriptionPayment_CreditApplied, 
            T.CreditRemainingBefore AS SubscriptionPayment_CreditRemainingBefore, 
            T.CreditRemainingAfter AS SubscriptionPayment_CreditRemainingAfter, 
            True AS _from0
        FROM PracticeDbContext.SubscriptionPayments AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the SubscriptionPaymentLines set. Its rows point back to a payment
        /// through SubscriptionPaymentId and to an organisation through OrganisationId.
        /// </summary>
        private static DbMappingView GetView14()
        {
            // The pricing fields UnitPrice, Units, Amount, AmountProrata, AmountChangeMonthly and
            // UnitChange are copied as stored. The view does not check that Amount equals
            // UnitPrice times Units, so a line with UnitPrice 10 and Units 3 keeps whatever Amount
            // the entity carries. The Created and Updated columns and the invoice-line reference
            // follow in the constructor's positional order.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SubscriptionPaymentLine
        [CodeFirstDatabaseSchema.SubscriptionPaymentLine](T1.SubscriptionPaymentLine_Id, T1.SubscriptionPaymentLine_SubscriptionPaymentId, T1.SubscriptionPaymentLine_OrganisationId, T1.SubscriptionPaymentLine_UnitDescription, T1.SubscriptionPaymentLine_UnitPrice, T1.SubscriptionPaymentLine_Units, T1.SubscriptionPaymentLine_Amount, T1.SubscriptionPaymentLine_AmountProrata, T1.SubscriptionPaymentLine_AmountChangeMonthly, T1.SubscriptionPaymentLine_UnitChange, T1.SubscriptionPaymentLine_CreatedBy, T1.SubscriptionPaymentLine_CreatedDate, T1.SubscriptionPaymentLine_UpdatedBy, T1.SubscriptionPaymentLine_UpdatedDate, T1.SubscriptionPaymentLine_ChartmogulInvoiceLineUuid)
    FROM (
        SELECT 
            T.Id AS SubscriptionPaymentLine_Id, 
            T.SubscriptionPaymentId AS SubscriptionPaymentLine_SubscriptionPaymentId, 
            T.OrganisationId AS SubscriptionPaymentLine_OrganisationId, 
            T.UnitDescription AS SubscriptionPaymentLine_UnitDescription, 
            T.UnitPrice AS SubscriptionPaymentLine_UnitPrice, 
            T.Units AS SubscriptionPaymentLine_Units, 
            T.Amount AS SubscriptionPaymentLine_Amount, 
            T.AmountProrata AS SubscriptionPaymentLine_AmountProrata, 
            T.AmountChangeMonthly AS SubscriptionPaymentLine_AmountChangeMonthly, 
            T.UnitChange AS SubscriptionPaymentLine_UnitChange, 
            T.CreatedBy AS SubscriptionPaymentLine_CreatedBy, 
            T.CreatedDate AS SubscriptionPaymentLine_CreatedDate, 
            T.UpdatedBy AS SubscriptionPaymentLine_UpdatedBy, 
            T.UpdatedDate AS SubscriptionPaymentLine_UpdatedDate, 
            T.ChartmogulInvoiceLineUuid AS SubscriptionPaymentLine_ChartmogulInvoiceLineUuid, 
            True AS _from0
        FROM PracticeDbContext.SubscriptionPaymentLines AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the TaxRules set. It covers each rule's organisation, default flag,
        /// rounding settings and the From and To location fields.
        /// </summary>
        private static DbMappingView GetView15()
        {
            // The From and To groups each list country, state, town, post code and local
            // government in the same order, and that order must match the store type's constructor
            // positions. Each From field and its To counterpart are separate columns, so mixing up
            // their positions would swap origin and destination values.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TaxRule
        [CodeFirstDatabaseSchema.TaxRule](T1.TaxRule_Id, T1.TaxRule_OrganisationId, T1.TaxRule_IsDefault, T1.TaxRule_Code, T1.TaxRule_Description, T1.TaxRule_RoundingUnit, T1.TaxRule_RoundingPrecision, T1.TaxRule_RoundingBelow, T1.TaxRule_RoundingAbove, T1.TaxRule_FromCountryId, T1.TaxRule_FromStateId, T1.TaxRule_FromTown, T1.TaxRule_FromPostCode, T1.TaxRule_FromLocalGovernment, T1.TaxRule_ToCountryId, T1.TaxRule_ToStateId, T1.TaxRule_ToTown, T1.TaxRule_ToPostCode, T1.TaxRule_ToLocalGovernment, T1.TaxRule_IsActive, T1.TaxRule_CreatedBy, T1.TaxRule_CreatedDate, T1.TaxRule_UpdatedBy, T1.TaxRule_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TaxRule_Id, 
            T.OrganisationId AS TaxRule_OrganisationId, 
            T.IsDefault AS TaxRule_IsDefault, 
            T.Code AS TaxRule_Code, 
            T.Description AS TaxRule_Description, 
            T.RoundingUnit AS TaxRule_RoundingUnit, 
            T.RoundingPrecision AS TaxRule_RoundingPrecision, 
            T.RoundingBelow AS TaxRule_RoundingBelow, 
            T.RoundingAbove AS TaxRule_RoundingAbove, 
            T.FromCountryId AS TaxRule_FromCountryId, 
            T.FromStateId AS TaxRule_FromStateId, 
            T.FromTown AS TaxRule_FromTown, 
            T.FromPostCode AS TaxRule_FromPostCode, 
            T.FromLocalGovernment AS TaxRule_FromLocalGovernment, 
            T.ToCountryId AS TaxRule_ToCountryId, 
            T.ToStateId AS TaxRule_ToStateId, 
            T.ToTown AS TaxRule_ToTown, 
            T.ToPostCode AS TaxRule_ToPostCode, 
            T.ToLocalGovernment AS TaxRule_ToLocalGovernment, 
            T.IsActive AS TaxRule_IsActive, 
            T.CreatedBy AS TaxRule_CreatedBy, 
            T.CreatedDate AS TaxRule_CreatedDate, 
            T.UpdatedBy AS TaxRule_UpdatedBy, 
            T.UpdatedDate AS TaxRule_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TaxRules AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the TaxLines set. Its rows belong to a tax rule through TaxRuleId
        /// and carry a Sequence, a Method, a Rate, Min and Max bounds, a From and To range and an
        /// active flag.
        /// </summary>
        private static DbMappingView GetView16()
        {
            // Value and From are reserved words in Entity SQL, so those columns are written
            // T.[Value] and T.[From]; without the brackets the query would not parse. To is used
            // as a plain identifier here. Any new column whose name clashes with an Entity SQL
            // keyword must be bracketed the same way.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TaxLine
        [CodeFirstDatabaseSchema.TaxLine](T1.TaxLine_Id, T1.TaxLine_OrganisationId, T1.TaxLine_TaxRuleId, T1.TaxLine_Sequence, T1.TaxLine_PreSubTotal, T1.TaxLine_Code, T1.TaxLine_Description, T1.TaxLine_Method, T1.TaxLine_Rate, T1.TaxLine_Min, T1.TaxLine_Max, T1.TaxLine_Value, T1.TaxLine_From, T1.TaxLine_To, T1.TaxLine_IsActive, T1.TaxLine_CreatedBy, T1.TaxLine_CreatedDate, T1.TaxLine_UpdatedBy, T1.TaxLine_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TaxLine_Id, 
            T.OrganisationId AS TaxLine_OrganisationId, 
            T.TaxRuleId AS TaxLine_TaxRuleId, 
            T.Sequence AS TaxLine_Sequence, 
            T.PreSubTotal AS TaxLine_PreSubTotal, 
            T.Code AS TaxLine_Code, 
            T.Description AS TaxLine_Description, 
            T.Method AS TaxLine_Method, 
            T.Rate AS TaxLine_Rate, 
            T.Min AS TaxLine_Min, 
            T.Max AS TaxLine_Max, 
            T.[Value] AS TaxLine_Value, 
            T.[From] AS TaxLine_From, 
            T.To AS TaxLine_To, 
            T.IsActive AS TaxLine_IsActive, 
            T.CreatedBy AS TaxLine_CreatedBy, 
            T.CreatedDate AS TaxLine_CreatedDate, 
            T.UpdatedBy AS TaxLine_UpdatedBy, 
            T.UpdatedDate AS TaxLine_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TaxLines AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the Numberings set. It holds each organisation's numbering
        /// settings: type, prefix and suffix fields, format, StartFrom, and the MaxNumber column
        /// with its Invoice, PO, Bill, Credit and Communication variants.
        /// </summary>
        private static DbMappingView GetView17()
        {
            // The view only copies these counters; nothing in it increments them or compares them
            // with StartFrom, so a row with StartFrom 100 and MaxNumber 42 is mapped as it stands.
            // DefaultInvoiceNumberId comes last in both lists, after the Created and Updated
            // columns, and must keep that place when columns are added.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Numbering
        [CodeFirstDatabaseSchema.Numbering](T1.Numbering_Id, T1.Numbering_OrganisationId, T1.Numbering_NumberingType, T1.Numbering_Prefix, T1.Numbering_NoPrefix, T1.Numbering_Suffix, T1.Numbering_PrefixFormat, T1.Numbering_Format, T1.Numbering_StartFrom, T1.Numbering_MaxNumber, T1.Numbering_InvoiceMaxNumber, T1.Numbering_POMaxNumber, T1.Numbering_BillMaxNumber, T1.Numbering_CreditMaxNumber, T1.Numbering_CommunicationMaxNumber, T1.Numbering_IsDefault, T1.Numbering_IsActive, T1.Numbering_CreatedBy, T1.Numbering_CreatedDate, T1.Numbering_UpdatedBy, T1.Numbering_UpdatedDate, T1.Numbering_DefaultInvoiceNumberId)
    FROM (
        SELECT 
            T.Id AS Numbering_Id, 
            T.OrganisationId AS Numbering_OrganisationId, 
            T.NumberingType AS Numbering_NumberingType, 
            T.Prefix AS Numbering_Prefix, 
            T.NoPrefix AS Numbering_NoPrefix, 
            T.Suffix AS Numbering_Suffix, 
            T.PrefixFormat AS Numbering_PrefixFormat, 
            T.Format AS Numbering_Format, 
            T.StartFrom AS Numbering_StartFrom, 
            T.MaxNumber AS Numbering_MaxNumber, 
            T.InvoiceMaxNumber AS Numbering_InvoiceMaxNumber, 
            T.POMaxNumber AS Numbering_POMaxNumber, 
            T.BillMaxNumber AS Numbering_BillMaxNumber, 
            T.CreditMaxNumber AS Numbering_CreditMaxNumber, 
            T.CommunicationMaxNumber AS Numbering_CommunicationMaxNumber, 
            T.IsDefault AS Numbering_IsDefault, 
            T.IsActive AS Numbering_IsActive, 
            T.CreatedBy AS Numbering_CreatedBy, 
            T.CreatedDate AS Numbering_CreatedDate, 
            T.UpdatedBy AS Numbering_UpdatedBy, 
            T.UpdatedDate AS Numbering_UpdatedDate, 
            T.DefaultInvoiceNumberId AS Numbering_DefaultInvoiceNumberId, 
            True AS _from0
        FROM PracticeDbContext.Numberings AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the DocumentShares set. Each row links a DocumentId to a ContactId
        /// and holds sharing details, a title, a comment, download tracking and an Active flag.
        /// </summary>
        private static DbMappingView GetView18()
        {
            // SetKey, LastDownloadedVersion, LastDownloaded and IsDownloaded are passed through
            // like every other column, and the view adds nothing beyond the entity's own values. A
            // share whose Active is false is still mapped, because the query has no filter.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentShare
        [CodeFirstDatabaseSchema.DocumentShare](T1.DocumentShare_Id, T1.DocumentShare_OrganisationId, T1.DocumentShare_SharedBy, T1.DocumentShare_SharedOn, T1.DocumentShare_Title, T1.DocumentShare_SetKey, T1.DocumentShare_Comment, T1.DocumentShare_LastDownloadedVersion, T1.DocumentShare_LastDownloaded, T1.DocumentShare_DocumentId, T1.DocumentShare_ContactId, T1.DocumentShare_IsDownloaded, T1.DocumentShare_Active, T1.DocumentShare_CreatedBy, T1.DocumentShare_CreatedDate, T1.DocumentShare_UpdatedBy, T1.DocumentShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentShare_Id, 
            T.OrganisationId AS DocumentShare_OrganisationId, 
            T.SharedBy AS DocumentShare_SharedBy, 
            T.SharedOn AS DocumentShare_SharedOn, 
            T.Title AS DocumentShare_Title, 
            T.SetKey AS DocumentShare_SetKey, 
            T.Comment AS DocumentShare_Comment, 
            T.LastDownloadedVersion AS DocumentShare_LastDownloadedVersion, 
            T.LastDownloaded AS DocumentShare_LastDownloaded, 
            T.DocumentId AS DocumentShare_DocumentId, 
            T.ContactId AS DocumentShare_ContactId, 
            T.IsDownloaded AS DocumentShare_IsDownloaded, 
            T.Active AS DocumentShare_Active, 
            T.CreatedBy AS DocumentShare_CreatedBy, 
            T.CreatedDate AS DocumentShare_CreatedDate, 
            T.UpdatedBy AS DocumentShare_UpdatedBy, 
            T.UpdatedDate AS DocumentShare_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentShares AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the Documents set. Its rows can refer to a contact, project, staff
        /// member, stage, task and folder. They also carry file metadata, drawing fields, check-out
        /// and lock state, and display flags.
        /// </summary>
        private static DbMappingView GetView19()
        {
            // Inactive, locked or checked-out documents are all mapped, because IsActive, IsLocked
            // and IsCheckedOut are copied and never tested. With this many columns, an edit should
            // add the alias in the inner SELECT and its T1 reference in the constructor at the
            // same position. For instance, Number comes right after DrawingNumber in both lists
            // and is 25th in each.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Document
        [CodeFirstDatabaseSchema.Document](T1.Document_Id, T1.Document_OrganisationId, T1.Document_ContactId, T1.Document_ProjectId, T1.Document_StaffId, T1.Document_StageId, T1.Document_TaskId, T1.Document_FolderName, T1.Document_FolderId, T1.Document_VersionsToKeep, T1.Document_Name, T1.Document_ClientNumber, T1.Document_Description, T1.Document_Extension, T1.Document_Versions, T1.Document_FileSize, T1.Document_SecurityLevelId, T1.Document_DocumentFileTypeId, T1.Document_DocumentTypeId, T1.Document_DocumentSizeId, T1.Document_DocumentScaleId, T1.Document_DocumentPrefixId, T1.Document_IsDrawing, T1.Document_DrawingNumber, T1.Document_Number, T1.Document_IsCheckedOut, T1.Document_CheckedOutUserName, T1.Document_IsLocked, T1.Document_Progress, T1.Document_IsActive, T1.Document_IsCarouselImage, T1.Document_IsPortalHeaderImage, T1.Document_FileCreatedDate, T1.Document_FileUpdatedDate, T1.Document_EmailId, T1.Document_EmailHeader, T1.Document_CreatedBy, T1.Document_CreatedDate, T1.Document_UpdatedBy, T1.Document_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Document_Id, 
            T.OrganisationId AS Document_OrganisationId, 
            T.ContactId AS Document_ContactId, 
            T.ProjectId AS Document_ProjectId, 
            T.StaffId AS Document_StaffId, 
            T.StageId AS Document_StageId, 
            T.TaskId AS Document_TaskId, 
            T.FolderName AS Document_FolderName, 
            T.FolderId AS Document_FolderId, 
            T.VersionsToKeep AS Document_VersionsToKeep, 
            T.Name AS Document_Name, 
            T.ClientNumber AS Document_ClientNumber, 
            T.Description AS Document_Description, 
            T.Extension AS Document_Extension, 
            T.Versions AS Document_Versions, 
            T.FileSize AS Document_FileSize, 
            T.SecurityLevelId AS Document_SecurityLevelId, 
            T.DocumentFileTypeId AS Document_DocumentFileTypeId, 
            T.DocumentTypeId AS Document_DocumentTypeId, 
            T.DocumentSizeId AS Document_DocumentSizeId, 
            T.DocumentScaleId AS Document_DocumentScaleId, 
            T.DocumentPrefixId AS Document_DocumentPrefixId, 
            T.IsDrawing AS Document_IsDrawing, 
            T.DrawingNumber AS Document_DrawingNumber, 
            T.Number AS Document_Number, 
            T.IsCheckedOut AS Document_IsCheckedOut, 
            T.CheckedOutUserName AS Document_CheckedOutUserName, 
            T.IsLocked AS Document_IsLocked, 
            T.Progress AS Document_Progress, 
            T.IsActive AS Document_IsActive, 
            T.IsCarouselImage AS Document_IsCarouselImage, 
            T.IsPortalHeaderImage AS Document_IsPortalHeaderImage, 
            T.FileCreatedDate AS Document_FileCreatedDate, 
            T.FileUpdatedDate AS Document_FileUpdatedDate, 
            T.EmailId AS Document_EmailId, 
            T.EmailHeader AS Document_EmailHeader, 
            T.CreatedBy AS Document_CreatedBy, 
            T.CreatedDate AS Document_CreatedDate, 
            T.UpdatedBy AS Document_UpdatedBy, 
            T.UpdatedDate AS Document_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Documents AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the DocumentComments set. Each comment is tied to an organisation,
        /// a document and a document version, along with its text, version number and Created and
        /// Updated fields.
        /// </summary>
        private static DbMappingView GetView20()
        {
            // DocumentId and DocumentVersionId are copied separately. The view does not check that
            // the version belongs to the document or that VersionNumber agrees with it. A comment
            // with DocumentId 7, DocumentVersionId 12 and VersionNumber 2 maps to a store row with
            // those values in positions three, four and six.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentComment
        [CodeFirstDatabaseSchema.DocumentComment](T1.DocumentComment_Id, T1.DocumentComment_OrganisationId, T1.DocumentComment_DocumentId, T1.DocumentComment_DocumentVersionId, T1.DocumentComment_Description, T1.DocumentComment_VersionNumber, T1.DocumentComment_CreatedBy, T1.DocumentComment_CreatedDate, T1.DocumentComment_UpdatedBy, T1.DocumentComment_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentComment_Id, 
            T.OrganisationId AS DocumentComment_OrganisationId, 
            T.DocumentId AS DocumentComment_DocumentId, 
            T.DocumentVersionId AS DocumentComment_DocumentVersionId, 
            T.Description AS DocumentComment_Description, 
            T.VersionNumber AS DocumentComment_VersionNumber, 
            T.CreatedBy AS DocumentComment_CreatedBy, 
            T.CreatedDate AS DocumentComment_CreatedDate, 
            T.UpdatedBy AS DocumentComment_UpdatedBy, 
            T.UpdatedDate AS DocumentComment_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentComments AS T
    ) AS T1");
        }
    }
}
