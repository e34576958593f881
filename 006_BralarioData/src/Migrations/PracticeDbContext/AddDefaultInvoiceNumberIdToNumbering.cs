namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddDefaultInvoiceNumberIdToNumbering : DbMigration
    {
        public override void Up()
        {
            // Self-reference: each numbering points at a Numberings row. Existing rows get 0,
            // which must match some Id before the key is added.
            AddColumn("dbo.Numberings", "DefaultInvoiceNumberId", c => c.Long(nullable: false));
            CreateIndex("dbo.Numberings", "DefaultInvoiceNumberId");
            AddForeignKey("dbo.Numberings", "DefaultInvoiceNumberId", "dbo.Numberings", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Numberings", "DefaultInvoiceNumberId", "dbo.Numberings");
            DropIndex("dbo.Numberings", new[] { "DefaultInvoiceNumberId" });
            DropColumn("dbo.Numberings", "DefaultInvoiceNumberId");
        }
    }
}
