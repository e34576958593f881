/*
 * Adds a required Email column to S5.ContractorAuthentication and three optional columns to
 * S5.Contractor. Down drops them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class ContractorAndCigUpdated : DbMigration
    {
        public override void Up()
        {
            // Email is non-nullable, so existing authentication rows need a value for it. The
            // three contractor columns allow null, so they can be added without one.
            AddColumn("S5.ContractorAuthentication", "Email", c => c.String(nullable: false, maxLength: 100));
            AddColumn("S5.Contractor", "StatusOfAdoptionCig", c => c.String(maxLength: 100));
            AddColumn("S5.Contractor", "LastCigValidation", c => c.DateTime());
            AddColumn("S5.Contractor", "CigReplyFailure", c => c.String(maxLength: 500));
        }

        public override void Down()
        {
            DropColumn("S5.Contractor", "CigReplyFailure");
            DropColumn("S5.Contractor", "LastCigValidation");
            DropColumn("S5.Contractor", "StatusOfAdoptionCig");
            DropColumn("S5.ContractorAuthentication", "Email");
        }
    }
}
