namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "sch.AuditEvent",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        UserId = c.Long(nullable: false),
                        CreateUserId = c.Long(nullable: false),
                        CreateUserName = c.String(maxLength: 200),
                        IsSysAdminEvent = c.Boolean(nullable: false),
                        IsAdminEvent = c.Boolean(nullable: false),
                        IsSessionEvent = c.Boolean(nullable: false),
                        IsPersonalDataEvent = c.Boolean(nullable: false),
                        AuditGroup = c.String(maxLength: 100),
                        CreateDateTimeUtc = c.DateTime(nullable: false),
                        LogSource = c.String(maxLength: 100),
                        LocalDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "lst.AuditEventItem",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        AuditEventId = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        PropertyName = c.String(maxLength: 100),
                        PropertyDescription = c.String(maxLength: 500),
                        OldValueBool = c.Int(nullable: false),
                        NewValueBool = c.Boolean(nullable: false),
                        NewValueText = c.String(maxLength: 100),
                        CreateDateTime = c.DateTime(nullable: false),
                        LogSource = c.String(maxLength: 100),
                        LocalDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "lst.AuditLog",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        UserId = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        SessionHandle = c.Long(nullable: false),
                        CreateUserId = c.Long(),
                        ActivityCode = c.String(maxLength: 100),
                        SummaryActivityCode = c.String(maxLength: 500),
                        TxValueA = c.Long(),
                        TxValueB = c.Decimal(nullable: false, precision: 18, scale: 2),
                        TxValueC = c.String(maxLength: 10),
                        TxValueD = c.Int(nullable: false),
                        IsSummary = c.Boolean(nullable: false),
                        ClientSessionId = c.String(maxLength: 100),
                        LogDateTimeUtc = c.DateTime(nullable: false),
                        LogSource = c.String(maxLength: 100),
                        CreateDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "lst.AuditLogItem",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        AuditLogId = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        AuditEventId = c.Long(),
                        PropertyName = c.String(maxLength: 100),
                        PropertyDescription = c.String(maxLength: 500),
                        OldValue = c.Long(),
                        NewValue = c.Long(nullable: false),
                        OldValueDecimal = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NewValueDecimal = c.Decimal(nullable: false, precision: 18, scale: 2),
                        OldValueText = c.String(maxLength: 100),
                        OldValueBool = c.Int(nullable: false),
                        NewValueBool = c.Boolean(nullable: false),
                        NewValueText = c.String(maxLength: 100),
                        CreateDateTime = c.DateTime(nullable: false),
                        LogSource = c.String(maxLength: 100),
                        LocalDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "sch.Version",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        AttachmentId = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        AttachmentEpica = c.String(maxLength: 500),
                        Extension = c.String(maxLength: 10),
                        VersionNumber = c.Int(nullable: false),
                        IsPrimary = c.Boolean(nullable: false),
                        IsInGoldCopy = c.Boolean(nullable: false),
                        Description = c.String(maxLength: 100),
                        CreatedDateTime = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 100),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("sch.Version");
            DropTable("lst.AuditLogItem");
            DropTable("lst.AuditLog");
            DropTable("lst.AuditEventItem");
            DropTable("sch.AuditEvent");
        }
    }
}
