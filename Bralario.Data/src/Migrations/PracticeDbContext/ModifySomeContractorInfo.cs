/*
 * Adds five required boolean flags to S5.Contractor and drops them again in reverse order on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ModifySomeContractorInfo : DbMigration
    {
        public override void Up()
        {
            // All five flags are non-nullable, so existing contractor rows must receive a value
            // for each of them when Up runs. None of them is indexed.
            AddColumn("S5.Contractor", "CanCreateFormArtRif57", c => c.Boolean(nullable: false));
            AddColumn("S5.Contractor", "CanCreateFormArtRif60ter", c => c.Boolean(nullable: false));
            AddColumn("S5.Contractor", "SdPermitDataMassiveUpdate", c => c.Boolean(nullable: false));
            AddColumn("S5.Contractor", "SdManualContractorCreation", c => c.Boolean(nullable: false));
            AddColumn("S5.Contractor", "SdPermitContractorCreation", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Down lists the same five columns as Up, with the last one added dropped first.
            DropColumn("S5.Contractor", "SdPermitContractorCreation");
            DropColumn("S5.Contractor", "SdManualContractorCreation");
            DropColumn("S5.Contractor", "SdPermitDataMassiveUpdate");
            DropColumn("S5.Contractor", "CanCreateFormArtRif60ter");
            DropColumn("S5.Contractor", "CanCreateFormArtRif57");
        }
    }
}
