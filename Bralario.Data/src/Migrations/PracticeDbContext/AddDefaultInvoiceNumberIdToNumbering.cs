namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddDefaultInvoiceNumberIdToNumbering : DbMigration
    {
        public override void Up()
        {
            // Self-reference: a numbering may point at a Numberings row. Existing rows are left
            // with none, so the key can be added.
            AddColumn("dbo.Numberings", "DefaultInvoiceNumberId", c => c.Long());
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
