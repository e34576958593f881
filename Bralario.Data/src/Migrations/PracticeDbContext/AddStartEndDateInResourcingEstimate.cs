/*
 * Adds nullable StartDate and EndDate columns to ResourcingEstimates and fills them from each
 * estimate's stage; Down drops both columns.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddStartEndDateInResourcingEstimate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ResourcingEstimates", "StartDate", c => c.DateTime());
            AddColumn("dbo.ResourcingEstimates", "EndDate", c => c.DateTime());
            // Copies dates from the Stages row whose Id matches StageId; estimates without a
            // matching stage keep NULL in both columns.
            Sql(@"update Rs
set Rs.StartDate = S.StartDate, Rs.EndDate = S.EndDate
from ResourcingEstimates Rs
join Stages S on Rs.StageId = S.Id");
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingEstimates", "EndDate");
            DropColumn("dbo.ResourcingEstimates", "StartDate");
        }
    }
}
