using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedStaffHoursPerDay : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.ResourcingEstimates", "StaffHoursPerDay", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingEstimates", "StaffHoursPerDay");
        }

        string IMigrationMetadata.Id
        {
            get { return "201808120349121_AddedStaffHoursPerDay"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddedStaffHoursPerDay));
    }
}
