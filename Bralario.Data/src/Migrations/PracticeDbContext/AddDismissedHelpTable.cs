/*
 * Creates the dbo.DismissedHelps table, which records an organisation id, a user name and a help
 * identifier together with creation and last-change audit columns, and Down removes it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddDismissedHelpTable : DbMigration
    {
        /// <summary>
        /// Id is an identity primary key; the string columns are length-limited and nullable, while
        /// OrganisationId and both timestamps are required.
        /// </summary>
        public override void Up()
        {
            // IX_DismissedHelp_2 leads with OrganisationId, UserName and HelpId, so a lookup by
            // all three, or by a leading prefix of them, can use that one index.
            CreateTable(
                "dbo.DismissedHelps",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        UserName = c.String(maxLength: 100),
                        HelpId = c.String(maxLength: 200),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedDateTime = c.DateTime(nullable: false),
                        LastChangedBy = c.String(maxLength: 100),
                        LastChangedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_DismissedHelp_1")
                .Index(t => new { t.OrganisationId, t.UserName, t.HelpId }, name: "IX_DismissedHelp_2");
            
        }
        
        public override void Down()
        {
            // The indexes are dropped first, in reverse order of creation, and then the table
            // itself.
            DropIndex("dbo.DismissedHelps", "IX_DismissedHelp_2");
            DropIndex("dbo.DismissedHelps", "IX_DismissedHelp_1");
            DropTable("dbo.DismissedHelps");
        }
    }
}
