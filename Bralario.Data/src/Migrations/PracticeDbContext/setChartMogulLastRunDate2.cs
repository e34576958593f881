namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class setChartMogulLastRunDate2 : DbMigration
    {
        /// <summary>
        /// Overwrites ChartMogulLastRunTimeStamp with another fixed value for the organisation
        /// matched by slug.
        /// </summary>
        public override void Up()
        {
            Sql("UPDATE organisations SET ChartMogulLastRunTimeStamp = '20170101' WHERE slug = 'gartanor';");
        }
        
        /// <summary>
        /// Empty, so rollback leaves the timestamp as Up set it.
        /// </summary>
        public override void Down()
        {
        }
    }
}
