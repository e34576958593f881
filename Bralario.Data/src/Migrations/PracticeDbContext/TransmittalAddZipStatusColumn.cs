/*
 * Adds an optional ZipStatus text column, up to 100 characters, to dbo.Transmittals; Down removes
 * it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TransmittalAddZipStatusColumn : DbMigration
    {
        public override void Up()
        {
            // Nullable, so existing rows simply hold null.
            AddColumn("dbo.Transmittals", "ZipStatus", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transmittals", "ZipStatus");
        }
    }
}
