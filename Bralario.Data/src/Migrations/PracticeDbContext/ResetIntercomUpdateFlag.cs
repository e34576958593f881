/*
 * Sets IntercomUpdate to 1 on every organisation row.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ResetIntercomUpdateFlag : DbMigration
    {
        public override void Up()
        {
            Sql("UPDATE dbo.Organisations SET IntercomUpdate = 1");
        }
        
        /// <summary>
        /// Down is empty, so rolling back leaves the flags set.
        /// </summary>
        public override void Down()
        {
        }
    }
}
