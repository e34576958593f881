/*
 * Removes OrganisationId from dbo.DismissedHelps, leaving rows identified by user name and help
 * identifier; Down restores the column and both original indexes.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class DismissHelpTableDropOrgnaisationIdColumn : DbMigration
    {
        public override void Up()
        {
            // Both indexes include OrganisationId, so they must go before the column, which SQL
            // Server will not drop while an index uses it; IX_DismissedHelp_1 is not rebuilt.
            DropIndex("dbo.DismissedHelps", "IX_DismissedHelp_1");
            DropIndex("dbo.DismissedHelps", "IX_DismissedHelp_2");
            // The second index keeps its name but now covers only UserName and HelpId.
            CreateIndex("dbo.DismissedHelps", new[] { "UserName", "HelpId" }, name: "IX_DismissedHelp_2");
            DropColumn("dbo.DismissedHelps", "OrganisationId");
        }
        
        public override void Down()
        {
            // The column comes back first so the rebuilt indexes can reference it, though its
            // earlier values are not restored.
            AddColumn("dbo.DismissedHelps", "OrganisationId", c => c.Long(nullable: false));
            DropIndex("dbo.DismissedHelps", "IX_DismissedHelp_2");
            CreateIndex("dbo.DismissedHelps", new[] { "OrganisationId", "UserName", "HelpId" }, name: "IX_DismissedHelp_2");
            CreateIndex("dbo.DismissedHelps", new[] { "OrganisationId", "Id" }, name: "IX_DismissedHelp_1");
        }
    }
}
