using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedDateDimensions : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.DateDimensions",
                c => new
                    {
                        Date = c.DateTime(nullable: false),
                        Week = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Date);

			Sql(@"DECLARE @StartDate DATE = GETDATE()
                  DECLARE @Counter INT = 7665
                  DECLARE @DateToInsert DATE
                  DECLARE @Week INT
                  SET @StartDate = DATEADD(DAY, -365, GETDATE())
                  WHILE @Counter > 0
                  BEGIN
	                  SET @DateToInsert = DATEADD(DAY, @Counter, @StartDate)
                      SET @Week = DATEPART(WEEK, @DateToInsert)
                      INSERT INTO DateDimensions([Date], [Week]) VALUES (@DateToInsert, @Week)
	                  SET @Counter = @Counter - 1
                  END");
        }
        
        public override void Down()
        {
            DropTable("dbo.DateDimensions");
        }

        string IMigrationMetadata.Id
        {
            get { return "201808130111473_AddedDateDimensions"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddedDateDimensions));
    }
}
