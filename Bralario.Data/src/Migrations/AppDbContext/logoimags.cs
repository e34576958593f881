/*
 * Adds a LogoImage binary column and a WebsiteUrl string column, both nullable, to
 * app.Applications.
 */
namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class logoimags : DbMigration
    {
        public override void Up()
        {
            // With no maxLength, the column declares no size limit for the stored image.
            AddColumn("app.Applications", "LogoImage", c => c.Binary());
            AddColumn("app.Applications", "WebsiteUrl", c => c.String());
        }
        
        public override void Down()
        {
        }
    }
}
