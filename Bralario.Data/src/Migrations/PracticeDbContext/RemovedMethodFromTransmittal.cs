/*
 * Up removes the TransmittalMethodId link from Transmittals, and Down restores its column, index
 * and foreign key.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class RemovedMethodFromTransmittal : DbMigration
    {
        public override void Up()
        {
            // The key goes first, then the index, then the column, because SQL Server refuses to
            // drop a column that a constraint or index still uses.
            DropForeignKey("dbo.Transmittals", "TransmittalMethodId", "dbo.TransmittalMethods");
            DropIndex("dbo.Transmittals", new[] { "TransmittalMethodId" });
            DropColumn("dbo.Transmittals", "TransmittalMethodId");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Transmittals", "TransmittalMethodId", c => c.Long(nullable: false));
            CreateIndex("dbo.Transmittals", "TransmittalMethodId");
            AddForeignKey("dbo.Transmittals", "TransmittalMethodId", "dbo.TransmittalMethods", "Id");
        }
    }
}
