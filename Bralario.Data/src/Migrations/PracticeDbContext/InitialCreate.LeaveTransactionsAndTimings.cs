namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        
        public override void Up()
        {
            CreateTable(
                "dbo.TimeIntervals",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        UnitID = c.String(maxLength: 100),
                        TimerType = c.String(maxLength: 200),
                        IsActive = c.Boolean(nullable: false),
                        RegUser = c.String(maxLength: 100),
                        RegDate = c.DateTime(nullable: false),
                        ModifyUser = c.String(maxLength: 100),
                        ModifyDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "dbo.Timings",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        UnitID = c.String(maxLength: 100),
                        TimerType = c.String(maxLength: 100),
                        Duration = c.String(maxLength: 100),
                        OfficeInID = c.Long(nullable: false),
                        OfficeOutID = c.Long(nullable: false),
                        OfficeInTime = c.DateTime(nullable: false),
                        OfficeOutTime = c.DateTime(),
                        IsClosed = c.Boolean(),
                        IsApproved = c.Boolean(),
                        ApproverCode = c.String(maxLength: 100),
                        Remarks = c.String(maxLength: 100),
                        IsWFH = c.Boolean(nullable: false),
                        ApprovedByID = c.Long(),
                        StaffID = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        StaffCode = c.String(maxLength: 100),
                        IsLate = c.Boolean(nullable: false),
                        IsEarlyOut = c.Boolean(nullable: false),
                        Notes = c.String(),
                        IsManual = c.Boolean(nullable: false),
                        TotalMinutes = c.Long(nullable: false),
                        BreakMinutes = c.Long(nullable: false),
                        OverTimeMinutes = c.Long(nullable: false),
                        RegUser = c.String(maxLength: 100),
                        RegDate = c.DateTime(nullable: false),
                        ModifyUser = c.String(maxLength: 100),
                        ModifyDate = c.DateTime(nullable: false),
                        WFHDate = c.DateTime(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "dbo.LeaveTransactions",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        UnitID = c.String(maxLength: 100),
                        StaffCode = c.String(maxLength: 100),
                        EmpApproverCode = c.String(maxLength: 100),
                        EntryType = c.String(maxLength: 20),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        TotalLeaves = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsActive = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        IsCredited = c.Boolean(nullable: false),
                        FinYear = c.String(maxLength: 100),
                        LeaveType = c.String(maxLength: 20),
                        RegUser = c.String(maxLength: 100),
                        RegDate = c.DateTime(nullable: false),
                        ModifyUser = c.String(maxLength: 100),
                        ModifyDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "dbo.PushNotifications",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        UnitID = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        UniqueID = c.String(nullable: false, maxLength: 50),
                        RefID = c.String(nullable: false, maxLength: 200),
                        Lat = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lng = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsRead = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        RefUserID = c.Long(nullable: false),
                        PushtoUserID = c.Long(nullable: false),
                        RecordType = c.String(maxLength: 50),
                        OriginType = c.String(maxLength: 50),
                        SeenOrRead = c.String(maxLength: 50),
                        AppearAfter = c.Long(nullable: false),
                        CutOff = c.Long(nullable: false),
                        DeviceType = c.String(maxLength: 50),
                        OSVersion = c.String(maxLength: 50),
                        AppVersion = c.String(maxLength: 50),
                        IsPushed = c.Boolean(nullable: false),
                        RegUser = c.String(maxLength: 100),
                        RegDate = c.DateTime(nullable: false),
                        ModifyUser = c.String(maxLength: 100),
                        ModifyDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
        }
    }
}
