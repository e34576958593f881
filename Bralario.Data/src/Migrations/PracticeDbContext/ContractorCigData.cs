/*
 * Adds Cig and four required columns to S5.ContractorAuthentication and drops Cig from
 * S5.Contractor, without copying any values between the two tables. Down restores Cig on the
 * contractor table before dropping the new columns.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class ContractorCigData : DbMigration
    {
        public override void Up()
        {
            // Only Cig is nullable. AheadExpiration and NumberOfLoginAttemptsFailed are required
            // longs, and ActiveTracking and RoleImplicitPostValue are required booleans, so
            // existing rows need values for them.
            AddColumn("S5.ContractorAuthentication", "Cig", c => c.String(maxLength: 100));
            AddColumn("S5.ContractorAuthentication", "AheadExpiration", c => c.Long(nullable: false));
            AddColumn("S5.ContractorAuthentication", "ActiveTracking", c => c.Boolean(nullable: false));
            AddColumn("S5.ContractorAuthentication", "NumberOfLoginAttemptsFailed", c => c.Long(nullable: false));
            AddColumn("S5.ContractorAuthentication", "RoleImplicitPostValue", c => c.Boolean(nullable: false));
            // Dropping the column discards every stored contractor Cig value; nothing copies them
            // to the new column first.
            DropColumn("S5.Contractor", "Cig");
        }

        public override void Down()
        {
            // Cig comes back as a required string of up to 100 characters, so existing contractor
            // rows need a value for it. The values dropped by Up are not restored.
            AddColumn("S5.Contractor", "Cig", c => c.String(nullable: false, maxLength: 100));
            DropColumn("S5.ContractorAuthentication", "RoleImplicitPostValue");
            DropColumn("S5.ContractorAuthentication", "NumberOfLoginAttemptsFailed");
            DropColumn("S5.ContractorAuthentication", "ActiveTracking");
            DropColumn("S5.ContractorAuthentication", "AheadExpiration");
            DropColumn("S5.ContractorAuthentication", "Cig");
        }
    }
}
