namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class setChartMogulLastRunDate : DbMigration
    {
        /// <summary>
        /// Sets ChartMogulLastRunTimeStamp to a fixed value for the one organisation matched by
        /// slug; if none matches, nothing changes.
        /// </summary>
        public override void Up()
        {
            Sql("UPDATE organisations SET ChartMogulLastRunTimeStamp = '20171025' WHERE slug = 'gartanor';");
        }
        
        /// <summary>
        /// Empty, so rollback keeps the value set by Up.
        /// </summary>
        public override void Down()
        {
        }
    }
}
