/*
 * Adds a non-nullable boolean IsDeleted column to dbo.Organisations and drops it again on
 * rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIsDeletedToOrganisation : DbMigration
    {
        public override void Up()
        {
            // The false default fills existing rows, so the non-null constraint holds.
            AddColumn("dbo.Organisations", "IsDeleted", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "IsDeleted");
        }
    }
}
