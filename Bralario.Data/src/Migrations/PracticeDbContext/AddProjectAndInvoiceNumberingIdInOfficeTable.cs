namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddProjectAndInvoiceNumberingIdInOfficeTable : DbMigration
    {
        public override void Up()
        {
            // Existing offices get 0 in these required columns, so the keys below fail unless
            // Numberings holds Id 0 or Offices is empty.
            AddColumn("dbo.Offices", "ProjectNumberingId", c => c.Long(nullable: false));
            AddColumn("dbo.Offices", "InvoiceNumberingId", c => c.Long(nullable: false));
            CreateIndex("dbo.Offices", "ProjectNumberingId");
            CreateIndex("dbo.Offices", "InvoiceNumberingId");
            AddForeignKey("dbo.Offices", "InvoiceNumberingId", "dbo.Numberings", "Id");
            AddForeignKey("dbo.Offices", "ProjectNumberingId", "dbo.Numberings", "Id");
        }
        
        public override void Down()
        {
            // Keys go before their indexes and columns, since a constrained column cannot be
            // dropped.
            DropForeignKey("dbo.Offices", "ProjectNumberingId", "dbo.Numberings");
            DropForeignKey("dbo.Offices", "InvoiceNumberingId", "dbo.Numberings");
            DropIndex("dbo.Offices", new[] { "InvoiceNumberingId" });
            DropIndex("dbo.Offices", new[] { "ProjectNumberingId" });
            DropColumn("dbo.Offices", "InvoiceNumberingId");
            DropColumn("dbo.Offices", "ProjectNumberingId");
        }
    }
}
