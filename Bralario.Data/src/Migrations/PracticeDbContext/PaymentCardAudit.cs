/*
 * Creates the dbo.PaymentCardAudits table, with each row tied to a subscription, and Down removes
 * it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PaymentCardAudit : DbMigration
    {
        public override void Up()
        {
            // Id is an identity primary key. SubscriptionId is required, references
            // dbo.Subscriptions and is indexed. SubscriptionExpiryDate is required while
            // CreatedDate may be null, and TransactionId is capped at 100 characters.
            CreateTable(
                "dbo.PaymentCardAudits",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        SubscriptionId = c.Long(nullable: false),
                        ContactName = c.String(),
                        LastFourDigits = c.String(),
                        CreatedDate = c.DateTime(),
                        TransactionId = c.String(maxLength: 100),
                        SubscriptionExpiryDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Subscriptions", t => t.SubscriptionId)
                .Index(t => t.SubscriptionId);
            
        }
        
        public override void Down()
        {
            // The foreign key and the index on SubscriptionId are dropped before the table, in the
            // reverse of the order Up created them.
            DropForeignKey("dbo.PaymentCardAudits", "SubscriptionId", "dbo.Subscriptions");
            DropIndex("dbo.PaymentCardAudits", new[] { "SubscriptionId" });
            DropTable("dbo.PaymentCardAudits");
        }
    }
}
