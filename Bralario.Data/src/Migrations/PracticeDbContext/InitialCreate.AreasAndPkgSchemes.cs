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
                "dbo.Areas",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Number = c.Long(nullable: false),
                        Actived = c.Boolean(nullable: false),
                        Locked = c.Boolean(nullable: false),
                        Archived = c.Boolean(nullable: false),
                        Deleted = c.Boolean(nullable: false),
                        Code = c.String(nullable: false, maxLength: 50),
                        TinBengAnId = c.Long(nullable: false),
                        DependencyCplNo = c.String(maxLength: 20),
                        ChargeId = c.Long(nullable: false),
                        Title = c.String(maxLength: 50),
                        SerialNo = c.String(maxLength: 20),
                        Name = c.String(nullable: false, maxLength: 150),
                        Comments = c.String(nullable: false, maxLength: 150),
                        Description = c.String(maxLength: 100),
                        Annotate = c.String(),
                        Cpl_Id = c.Long(nullable: false),
                        KeyClass_Id = c.Long(nullable: false),
                        FromWho_Id = c.Long(nullable: false),
                        SchId = c.Long(nullable: false),
                        TechAdmin_Id = c.Long(),
                        LatestEditTime = c.DateTime(),
                        CplAssignedTime = c.DateTime(),
                        CplCompletionTime = c.DateTime(),
                        TechAdminAssignTime = c.DateTime(),
                        AreaStartTime = c.DateTime(),
                        Hours = c.Int(nullable: false),
                        CplAssignHours = c.Int(nullable: false),
                        TechAdminAssignHours = c.Int(nullable: false),
                        DesignCheck_Hours = c.Int(nullable: false),
                        Parts = c.Int(nullable: false),
                        Checker_Id = c.Long(nullable: false),
                        BaseDependency_Id = c.Long(nullable: false),
                        CheckAssignedTime = c.DateTime(),
                        ComputeUsage = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CheckStartTime = c.DateTime(),
                        CheckAssignHours = c.Int(nullable: false),
                        XmrId = c.Long(nullable: false),
                        XmbsId = c.Long(nullable: false),
                        FulfilledUsage = c.Decimal(nullable: false, precision: 18, scale: 4),
                        AreaRevisedCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PlannedCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ActualCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        LabCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PharmaCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DrugCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        State = c.Int(nullable: false),
                        LastCheckEditTime = c.DateTime(),
                        CheckEndTime = c.DateTime(),
                        CheckNotOKTime = c.DateTime(),
                        CheckAgainTime = c.DateTime(),
                        ChargeCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BaseDependency_Time = c.DateTime(),
                        DmRes1 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes2 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes3 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes4 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes5 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes6 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes7 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes8 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes9 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes10 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes11 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes12 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes13 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes14 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes15 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes16 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes17 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes18 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes19 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes20 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes21 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes22 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes23 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes24 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes25 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes26 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes27 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes28 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes29 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes30 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes31 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes32 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes33 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes34 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes35 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes36 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes37 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes38 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes39 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DmRes40 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Settled = c.Boolean(nullable: false),
                        UserAdmin_Id = c.Long(),
                        Check2_Id = c.Long(),
                        FloorId = c.Long(),
                        PkgtimeId = c.Long(),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.AreaCorrections",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CorrectionNo = c.String(maxLength: 20),
                        Area_Id = c.Long(nullable: false),
                        PayerId = c.Long(nullable: false),
                        SendId = c.Long(nullable: false),
                        AssemblerId = c.Long(nullable: false),
                        ReceiverId = c.Long(nullable: false),
                        State = c.Int(nullable: false),
                        PostOperation = c.DateTime(nullable: false),
                        OperationCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Description = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Bases",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        BaseName = c.String(maxLength: 100),
                        AreaCount = c.Int(nullable: false),
                        MaxProcessCount = c.Long(nullable: false),
                        TotalProcessCount = c.Long(nullable: false),
                        TotalCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalDesignCheckCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ProjectFeeRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CpePrice = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PriceType_Id = c.Long(nullable: false),
                        KeyClass_Id = c.Long(nullable: false),
                        Title = c.String(maxLength: 100),
                        Subject = c.String(maxLength: 300),
                        Author = c.String(maxLength: 300),
                        Actived = c.Boolean(nullable: false),
                        PharmaRevised = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PharmaCorrection = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PharmaCorrectionTimes = c.Int(nullable: false),
                        StatCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalPagent = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ProgrammerRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        SeniorCpl_Id = c.Long(nullable: false),
                        OperatorCplCreated = c.Int(nullable: false),
                        CompleteOn = c.DateTime(nullable: false),
                        Completer_Id = c.Long(nullable: false),
                        ClosedOn = c.DateTime(nullable: false),
                        Closer_Id = c.Long(nullable: false),
                        PayPageCount = c.Int(nullable: false),
                        TotalPayDrug = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalPayTransIn = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalRealCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        LabRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PharmaRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EnterOn = c.DateTime(nullable: false),
                        Enterer_Id = c.Long(nullable: false),
                        BillConfirmOn = c.DateTime(nullable: false),
                        BillConfirmer_Id = c.Long(nullable: false),
                        BillStateChangeTime = c.DateTime(nullable: false),
                        BillComment = c.String(),
                        Settling = c.Boolean(nullable: false),
                        UnVerifiedRegisterOn = c.DateTime(nullable: false),
                        VerifiedOn = c.DateTime(nullable: false),
                        RegisterId = c.Long(nullable: false),
                        VerifierId = c.Long(nullable: false),
                        NtjzBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrijzBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        IspestairwayBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrizxfyBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrijzzlzhfBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrissjzBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrissxmBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrissbswsBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MrissbswsBasemoneyDelta = c.Decimal(nullable: false, precision: 18, scale: 4),
                        KsgzzshjBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ZyblfBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ZylczlBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ZyldlBasemoney = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PkgReqedTime = c.DateTime(nullable: false),
                        PkgreqId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Cpls",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Number = c.String(nullable: false, maxLength: 20),
                        Type = c.Int(nullable: false),
                        Inner_Id = c.Long(nullable: false),
                        Outer_Id = c.Long(nullable: false),
                        Inter_Id = c.Long(nullable: false),
                        InterByWhom_Id = c.Long(),
                        InterAt = c.DateTime(),
                        OuterByWhom_Id = c.Long(),
                        OuterAt = c.DateTime(),
                        Maker_Id = c.Long(),
                        MakerIdentified = c.String(maxLength: 50),
                        MakerTime = c.DateTime(),
                        CplNo = c.String(maxLength: 30),
                        CplPassword = c.String(maxLength: 50),
                        SynTime = c.DateTime(),
                        SHold = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.PkgSchemes",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Code = c.String(maxLength: 20),
                        Name = c.String(maxLength: 100),
                        Actived = c.Boolean(nullable: false),
                        TotalCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        SubmittedOn = c.DateTime(nullable: false),
                        Submitter_Id = c.Long(nullable: false),
                        ClosedOn = c.DateTime(nullable: false),
                        Closer_Id = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.PkgSchemeScripts",
                c => new
                    {
                        PkgId = c.Int(nullable: false, identity: true),
                        PkgScheme = c.String(maxLength: 20),
                        BilledOn = c.DateTime(nullable: false),
                        Actuator_Id = c.Long(nullable: false),
                        TotalCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        SubmittedOn = c.DateTime(nullable: false),
                        Submitter_Id = c.Long(nullable: false),
                        ClosedOn = c.DateTime(nullable: false),
                        Closer_Id = c.Long(nullable: false),
                        Area_Id = c.Long(nullable: false),
                        DrugCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ChageCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        LabCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BaseId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.PkgId);
            
            CreateTable(
                "dbo.PkgSchemeItems",
                c => new
                    {
                        DiseaseCpl_Id = c.Long(nullable: false),
                        Package_PkgId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.DiseaseCpl_Id, t.Package_PkgId });
            
        }
        
        public override void Down()
        {
            DropTable("dbo.PkgSchemeItems");
            DropTable("dbo.PkgSchemeScripts");
            DropTable("dbo.PkgSchemes");
            DropTable("dbo.Cpls");
            DropTable("dbo.Bases");
            DropTable("dbo.AreaCorrections");
            DropTable("dbo.Areas");
        }
    }
}
