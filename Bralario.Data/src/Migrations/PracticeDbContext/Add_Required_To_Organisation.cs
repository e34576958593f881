/*
 * Makes Organisations.Name and TradingAs required: Up copies slug into any null values, then
 * alters both columns to NOT NULL; Down makes them nullable again but keeps the copied values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class Add_Required_To_Organisation : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            // The backfill must run first, because altering a column to NOT NULL fails while any
            // row still holds null.
            Sql("update organisations set [name] = slug  where [name] is null");
            Sql("update organisations set tradingas = slug  where tradingas is null");

            AlterColumn("dbo.Organisations", "Name", c => c.String(nullable: false, maxLength: 150));
            AlterColumn("dbo.Organisations", "TradingAs", c => c.String(nullable: false, maxLength: 100));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Organisations", "TradingAs", c => c.String(maxLength: 100));
            AlterColumn("dbo.Organisations", "Name", c => c.String(maxLength: 150));
        }
    }
}
