using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedProjectResourceSummary : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.ProjectResourcingSummaries",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ProjectId = c.Long(nullable: false),
                        RateId = c.Long(nullable: false),
                        AverageDailyStaffHour = c.Long(),
                        StaffId = c.Long(nullable: false),
                        StaffPercent = c.Decimal(nullable: false, precision: 18, scale: 4),
                        StaffPosition = c.String(maxLength: 100),
                        StaffStartDate = c.DateTime(nullable: false),
                        StaffEndDate = c.String(maxLength: 100),
                        WeekCommencing = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Rates", t => t.RateId)
                .ForeignKey("dbo.Contacts", t => t.StaffId)
                .Index(t => t.ProjectId)
                .Index(t => t.StaffId)
                .Index(t => t.RateId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProjectResourcingSummaries", "StaffId", "dbo.Contacts");
            DropForeignKey("dbo.ProjectResourcingSummaries", "RateId", "dbo.Rates");
            DropForeignKey("dbo.ProjectResourcingSummaries", "ProjectId", "dbo.Projects");
            DropIndex("dbo.ProjectResourcingSummaries", new[] { "RateId" });
            DropIndex("dbo.ProjectResourcingSummaries", new[] { "StaffId" });
            DropIndex("dbo.ProjectResourcingSummaries", new[] { "ProjectId" });
            DropTable("dbo.ProjectResourcingSummaries");
        }

        string IMigrationMetadata.Id
        {
            get { return "201808210317107_AddedProjectResourceSummary"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddedProjectResourceSummary));
    }
}
