/*
 * Defines an Entity Framework 6 schema migration: Up creates the Department and DepartmentTest
 * tables, and Down removes them again. Each table gets an identity long ID as its primary key. The
 * other *_ID columns are plain long columns, because no foreign keys or indexes are declared here.
 * The migrations runner applies Up when the database moves forward past this migration and Down
 * when it is rolled back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public sealed partial class InitialCreate : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        /// <summary>
        /// Both tables are built from scratch, so the many non-nullable columns need no backfill.
        /// No column has a default value, so every later insert must supply a value for each
        /// non-nullable column, including all the DateTime, decimal, int and boolean ones.
        /// </summary>
        public override void Up()
        {
            // Money, rate and hour columns use decimal(18,4): 18 digits in total with 4 after the
            // point, so the largest storable value is 99999999999999.9999. Strings with a
            // maxLength are limited at the database; for example, CountryCode holds at most 2
            // characters. Description has no maxLength, so it gets no length limit.
            // LastUpdatedBy_ID, BuildingFloor_ID and SkillID are the only numeric columns that
            // accept nulls.
            this.CreateTable(
                    "dbo.Department",
                    c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        Entity_ID = c.Long(nullable: false),
                        DepartmentType_ID = c.Long(nullable: false),
                        Key = c.String(maxLength: 20),
                        Parent_ID = c.Long(nullable: false),
                        ParentKey = c.String(maxLength: 20),
                        DepartmentCategory_ID = c.Long(nullable: false),
                        CountryCode = c.String(maxLength: 2),
                        ExternalID = c.String(maxLength: 20),
                        LastUpdatedBy_ID = c.Long(),
                        BuildingFloor_ID = c.Long(),
                        BuildingFloorKey = c.String(maxLength: 10),
                        WorkstationKey = c.String(maxLength: 10),
                        IsActive = c.Boolean(nullable: false),
                        SourceType_ID = c.Long(nullable: false),
                        SkillID = c.Long(),
                        SourceLocationPKID = c.Long(nullable: false),
                        ScheduleLastOverrideDate = c.DateTime(nullable: false),
                        ScheduleLastResetDate = c.DateTime(nullable: false),
                        WorkOrderLastOverrideDate = c.DateTime(nullable: false),
                        WorkOrderLastResetDate = c.DateTime(nullable: false),
                        ScheduleLast_ID = c.Long(nullable: false),
                        OpeningBalance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ClosingBalance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BudgetAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ActualAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ForecastAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        VarianceAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CostRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ChargeRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        OverheadRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        RecoveryRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TargetHours = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ActualHours = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ChargeableHours = c.Decimal(nullable: false, precision: 18, scale: 4),
                        NonChargeableHours = c.Decimal(nullable: false, precision: 18, scale: 4),
                        UtilisationRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WorkOrderLast_ID = c.Long(nullable: false),
                        WriteOffAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Description = c.String(),
                        Manager_ID = c.Long(nullable: false),
                        CostCentre_ID = c.Long(nullable: false),
                        CreateFlowHistory_ID = c.Long(nullable: false),
                        SortOrder = c.Int(nullable: false),
                        RecordStatus = c.Int(nullable: false),
                        PeriodStartMonth = c.Int(nullable: false),
                        PeriodLength = c.Int(nullable: false),
                        IsChargeable = c.Boolean(nullable: false),
                        MinimumStaff = c.Int(nullable: false),
                        MaximumStaff = c.Int(nullable: false),
                        IsBillable = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        DisplayOrder = c.Int(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        Remarks = c.String(maxLength: 500),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            // Department_ID ties each row to a department only by convention, since nothing here
            // checks that its value matches a Department.ID. Code, Name and ShortName are the only
            // required strings in either table. Rate uses scale 2 instead of 4, so a value such as
            // 12.345 keeps only two decimal places when stored.
            this.CreateTable(
                    "dbo.DepartmentTest",
                    c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        Department_ID = c.Long(nullable: false),
                        Code = c.String(nullable: false, maxLength: 3),
                        Name = c.String(nullable: false, maxLength: 50),
                        ShortName = c.String(nullable: false, maxLength: 50),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsDefault = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
        }
        
        /// <summary>
        /// Reverses Up by dropping both tables, so all their rows are lost on rollback.
        /// </summary>
        public override void Down()
        {
            // DepartmentTest is dropped first, in the reverse of creation order, so the table
            // whose rows refer to departments by Department_ID goes before Department itself.
            DropTable("dbo.DepartmentTest");
            DropTable("dbo.Department");
        }
    }
}
