/*
 * Entity Framework migration that adds a nullable string VATNumber column to SubscriptionPayments
 * and, in the same step, creates a covering index on CustomFieldValues; Down removes both in
 * reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddVATNumber_To_SubscriptionPayment : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SubscriptionPayments", "VATNumber", c => c.String());
            Sql(
@"
                    CREATE NONCLUSTERED INDEX [IX_CustomFieldValues_7B8CEB37879C35D644E1F0535A1DD25D] ON [dbo].[CustomFieldValues] 
                    ([OrganisationId], [ParentId], [ParentTypeId], [CustomFieldId]) 
                     INCLUDE ([AlertActive], [AlertClearedBy], [AlertClearedDate], [CreatedBy], [CreatedDate], [DateValue], 
                              [NumericValue], [UpdatedBy], [UpdatedDate], [Value])
                ");
        }
        
        public override void Down()
        {
            // The index name must match the one in the SQL that Up runs, or this drop will not
            // find it.
            DropIndex("[dbo].[CustomFieldValues]", "IX_CustomFieldValues_7B8CEB37879C35D644E1F0535A1DD25D");
            DropColumn("dbo.SubscriptionPayments", "VATNumber");
        }
    }
}
