/*
 * Adds a required RemoteProviderId number to ConnectSessionDetails.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddRemoteProviderIdToConnectSessionDetails : DbMigration
    {
        public override void Up()
        {
            // A plain number column with no index or foreign key.
            AddColumn("dbo.ConnectSessionDetails", "RemoteProviderId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            // Rolling back loses any values stored in it.
            DropColumn("dbo.ConnectSessionDetails", "RemoteProviderId");
        }
    }
}
