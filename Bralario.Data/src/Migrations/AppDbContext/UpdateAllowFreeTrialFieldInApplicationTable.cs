/*
 * Sets AllowFreeTrial to true on every existing application and makes true the column default.
 */
namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UpdateAllowFreeTrialFieldInApplicationTable : DbMigration
    {
        public override void Up()
        {
            // A column default only covers later inserts, so existing rows are set here first.
            Sql("UPDATE [app].[Applications] SET AllowFreeTrial = 'TRUE'");
            AlterColumn("app.Applications", "AllowFreeTrial", c => c.Boolean(nullable: false, defaultValue: true));
        }
        
        public override void Down()
        {
            // Only the default is removed; rows keep their values.
            AlterColumn("app.Applications", "AllowFreeTrial", c => c.Boolean(nullable: false));
        }
    }
}
