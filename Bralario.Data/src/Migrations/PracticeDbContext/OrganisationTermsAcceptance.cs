/*
 * Creates the table that records an organisation's terms acceptance, with client IP and acceptance
 * time, and removes it again on rollback. Up builds the table with its key, foreign key and index
 * in one chain, and Down undoes those steps in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Linq;
    
    public sealed partial class OrganisationTermsAcceptance : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            // Id is an identity primary key. The composite index leads with OrganisationId, so
            // rows for one organisation can be found by that column alone, ordered by Id.
            CreateTable(
                "dbo.OrganisationTermsAcceptances",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ClientIp = c.String(),
                        AcceptedTerms = c.Boolean(nullable: false),
                        AcceptedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_OrganisationTermsAcceptance_1");
            
        }
        
        public override void Down()
        {
            // Down reverses Up: first the constraint to dbo.Organisations, then the named index,
            // then the table.
            DropForeignKey("dbo.OrganisationTermsAcceptances", "OrganisationId", "dbo.Organisations");
            DropIndex("dbo.OrganisationTermsAcceptances", "IX_OrganisationTermsAcceptance_1");
            DropTable("dbo.OrganisationTermsAcceptances");
        }
    }
}
