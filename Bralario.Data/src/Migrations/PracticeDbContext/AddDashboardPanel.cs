/*
 * Creates the DashboardPanels table on upgrade and removes it on downgrade; each row stores one
 * panel's column, order, minimised state and name for a contact within an organisation.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddDashboardPanel : DbMigration
    {
        public override void Up()
        {
            // Id is an identity primary key, ContactId must match a row in dbo.Contacts, and the
            // composite index is named so that Down can drop it by name.
            CreateTable(
                "dbo.DashboardPanels",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        Column = c.Int(nullable: false),
                        Order = c.Int(nullable: false),
                        IsMinimised = c.Boolean(nullable: false),
                        PanelName = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        LastModifiedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .Index(t => new { t.OrganisationId, t.ContactId }, name: "IX_DashboardPanel_1");
            
        }
        
        public override void Down()
        {
            // Reverses Up by dropping the foreign key and index before the table.
            DropForeignKey("dbo.DashboardPanels", "ContactId", "dbo.Contacts");
            DropIndex("dbo.DashboardPanels", "IX_DashboardPanel_1");
            DropTable("dbo.DashboardPanels");
        }
    }
}
