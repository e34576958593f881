namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.CageAnimalAssignment",
                c => new
                    {
                        CageAnimalAssignmentId = c.Long(nullable: false, identity: true),
                        CageId = c.Long(nullable: false),
                        AnimalId = c.Long(nullable: false),
                        BasisFlag = c.Int(nullable: false),
                        BillableFlag = c.Int(nullable: false),
                        StartDate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        EndDate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DailyRate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DayCount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Discount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Total = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CreatedUser = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        ModifiedUser = c.String(maxLength: 100),
                        ModifiedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.CageAnimalAssignmentId);
            
            CreateTable(
                "dbo.DrugAdministrationType",
                c => new
                    {
                        DrugAdministrationTypeId = c.Long(nullable: false, identity: true),
                        DrugId = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        CheckOnFindingsScreen = c.Boolean(nullable: false),
                        Calculate = c.Boolean(nullable: false),
                        NumbersOnlyAllowed = c.Boolean(nullable: false),
                        ErrorIfLargerThanDosage = c.Boolean(nullable: false),
                        ErrorIfSmallerThanDosage = c.Boolean(nullable: false),
                        RequireValuesForCalculations = c.Boolean(nullable: false),
                        DeleteFlag = c.Boolean(nullable: false),
                        CreatedUser = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        ModifiedUser = c.String(maxLength: 100),
                        ModifiedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DrugAdministrationTypeId);
            
        }
    }
}
