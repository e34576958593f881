/*
 * Data-only migration that sets OnBoardingStatus to FINISHED for every organisation whose status
 * is still null.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class OnBoardingDataMigration : DbMigration
    {
        public override void Up()
        {
            Sql(@"update Organisations
                set OnBoardingStatus = 'FINISHED'
                where OnBoardingStatus is null");
        }
        
        /// <summary>
        /// Left empty, so rolling back keeps the FINISHED values.
        /// </summary>
        public override void Down()
        {
        }
    }
}
