/*
 * Sets display names for four billing currencies by currency code. Down is empty, so rollback
 * keeps the new names.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class UpdateBillingCurrencyNames : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            // Each update matches only its Currency code, so rows with other codes are untouched,
            // and a missing code changes nothing.
            Sql("UPDATE [dbo].[BillingCurrencies] SET [Name] = 'Australian Dollar' WHERE Currency = 'AUD'");
            Sql("UPDATE [dbo].[BillingCurrencies] SET [Name] = 'New Zealand Dollar' WHERE Currency = 'NZD'");
            Sql("UPDATE [dbo].[BillingCurrencies] SET [Name] = 'United States Dollar' WHERE Currency = 'USD'");
            Sql("UPDATE [dbo].[BillingCurrencies] SET [Name] = 'Canadian Dollar' WHERE Currency = 'CAD'");
        }
        
        public override void Down()
        {
        }
    }
}
