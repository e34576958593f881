/*
 * Creates the dbo.ConnectSessionDetails table with an identity key and a composite index over
 * organisation, settings id and user name; Down undoes both, dropping the index before the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ConnectSessionDetails : DbMigration
    {
        public override void Up()
        {
            // Every column except the two password hashes is required; PersonalPasswordHash has no
            // length limit while EnterprisePasswordHash is capped at 100 characters, and the index
            // is not declared unique, so repeated combinations are allowed.
            CreateTable(
                "dbo.ConnectSessionDetails",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ConnectSettingsId = c.Long(nullable: false),
                        UserName = c.String(nullable: false, maxLength: 200),
                        PersonalPasswordHash = c.String(),
                        EnterprisePasswordHash = c.String(maxLength: 100),
                        ConnectSessionCreatedAtTime = c.DateTime(nullable: false),
                        ConnectSessionCreatedByUserName = c.String(nullable: false, maxLength: 100),
                        ConnectSessionModifiedAtTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.OrganisationId, t.ConnectSettingsId, t.UserName }, name: "IX_ConnectSessionDetails_1");
            
        }
        
        public override void Down()
        {
            // Reverses Up in the opposite order: the index first, then the table.
            DropIndex("dbo.ConnectSessionDetails", "IX_ConnectSessionDetails_1");
            DropTable("dbo.ConnectSessionDetails");
        }
    }
}
