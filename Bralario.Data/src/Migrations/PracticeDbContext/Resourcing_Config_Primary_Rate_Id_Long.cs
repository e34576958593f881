/*
 * Widens ResourcingConfigurations.PrimaryRateId from int to a required bigint; Down narrows it
 * back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Resourcing_Config_Primary_Rate_Id_Long : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.ResourcingConfigurations", "PrimaryRateId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            // Narrowing only succeeds while every stored value fits in int, at most 2,147,483,647;
            // a larger id makes it fail.
            AlterColumn("dbo.ResourcingConfigurations", "PrimaryRateId", c => c.Int(nullable: false));
        }
    }
}
