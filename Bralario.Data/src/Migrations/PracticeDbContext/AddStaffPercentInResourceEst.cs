using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddStaffPercentInResourceEst : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.ResourcingEstimates", "StaffId", c => c.Long());
            AddColumn("dbo.ResourcingEstimates", "StaffPercent", c => c.Decimal(precision: 18, scale: 4));
            CreateIndex("dbo.ResourcingEstimates", "StaffId");
            AddForeignKey("dbo.ResourcingEstimates", "StaffId", "dbo.Contacts", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ResourcingEstimates", "StaffId", "dbo.Contacts");
            DropIndex("dbo.ResourcingEstimates", new[] { "StaffId" });
            DropColumn("dbo.ResourcingEstimates", "StaffPercent");
            DropColumn("dbo.ResourcingEstimates", "StaffId");
        }

        string IMigrationMetadata.Id
        {
            get { return "201808080450139_AddStaffPercentInResourceEst"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddStaffPercentInResourceEst));
    }
}
