namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Office",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 150),
                        Email = c.String(nullable: false, maxLength: 50),
                        Telephone = c.String(nullable: false, maxLength: 20),
                        Fax = c.String(maxLength: 20),
                        BusinessAddress = c.String(maxLength: 512),
                        PostalAddress = c.String(maxLength: 256),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.OfficeEmployee",
                c => new
                    {
                        JpaCode = c.Long(nullable: false),
                        LastName = c.String(nullable: false, maxLength: 20),
                        FirstName = c.String(nullable: false, maxLength: 20),
                        MiddleName = c.String(maxLength: 20),
                        Degree = c.String(maxLength: 20),
                        Email = c.String(nullable: false, maxLength: 50),
                        Telephone = c.String(nullable: false, maxLength: 20),
                        Fax = c.String(maxLength: 20),
                        Mobile = c.String(maxLength: 20),
                        SsuId = c.String(nullable: false, maxLength: 20),
                    })
                .PrimaryKey(t => t.JpaCode)
                .Index(t => t.SsuId);
            
            CreateTable(
                "dbo.Client",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Code = c.String(nullable: false, maxLength: 20, unicode: false),
                        ShortName = c.String(nullable: false, maxLength: 20, unicode: false),
                        Name = c.String(nullable: false, maxLength: 500, unicode: false),
                        Type = c.String(nullable: false, maxLength: 50, unicode: false),
                        OfficeId = c.Long(nullable: false),
                        OfficeEmployeeId = c.Long(nullable: false),
                        ContractNumber = c.Int(nullable: false),
                        ContractDate = c.DateTime(nullable: false),
                        Address = c.String(nullable: false, maxLength: 100, unicode: false),
                        TradingMode = c.String(nullable: false, maxLength: 2, unicode: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Office", t => t.OfficeId)
                .ForeignKey("dbo.OfficeEmployee", t => t.OfficeEmployeeId)
                .Index(t => t.OfficeId)
                .Index(t => t.OfficeEmployeeId);
            
            CreateTable(
                "dbo.ClientUser",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        ParentId = c.Long(),
                        Name = c.String(maxLength: 150),
                        Email = c.String(maxLength: 50),
                        FirstName = c.String(maxLength: 100),
                        Title = c.String(maxLength: 200),
                        Telephone = c.String(maxLength: 20),
                        Mobile = c.String(maxLength: 20),
                        PersonalId = c.String(maxLength: 50),
                        Address = c.String(),
                        Comment = c.String(),
                        UserId = c.Long(nullable: false),
                        MiddleName = c.String(maxLength: 100),
                        LastName = c.String(maxLength: 100),
                        OfficeId = c.Long(nullable: false),
                        AssignLogUpdate01 = c.String(maxLength: 20),
                        AssignLogUpdate02 = c.String(maxLength: 20),
                        AssignLogUpdate03 = c.String(maxLength: 20),
                        AssignLogUpdate04 = c.String(maxLength: 50),
                        AssignLogUpdate05 = c.String(maxLength: 50),
                        AssignLogUpdate06 = c.String(maxLength: 50),
                        AssignLogUpdate07 = c.String(maxLength: 50),
                        AssignLogUpdate08 = c.String(maxLength: 100),
                        AssignLogUpdate09 = c.String(maxLength: 100),
                        AssignLogUpdate10 = c.String(maxLength: 100),
                        ContactResult = c.String(maxLength: 500),
                        HasChange = c.Boolean(nullable: false),
                        Note = c.String(maxLength: 500),
                        IsActive = c.Boolean(nullable: false),
                        AssignAccess01 = c.Boolean(nullable: false),
                        AssignAccess02 = c.Boolean(nullable: false),
                        AssignAccess03 = c.Boolean(nullable: false),
                        AssignAccess04 = c.Boolean(nullable: false),
                        AssignAccess05 = c.Boolean(nullable: false),
                        AssignAccess06 = c.Boolean(nullable: false),
                        AssignAccess07 = c.Boolean(nullable: false),
                        AssignAccess08 = c.Boolean(nullable: false),
                        AssignAccess09 = c.Int(nullable: false),
                        AssignAccess10 = c.Int(nullable: false),
                        AssignAccess11 = c.Boolean(nullable: false),
                        AssignAccess12 = c.Boolean(nullable: false),
                        IsSynergyAccess = c.Boolean(),
                        AssignLogResult01 = c.DateTime(),
                        AssignLogResult02 = c.Int(),
                        AssignLogResult03 = c.Int(),
                        AssignLogResult04 = c.Int(),
                        AssignLogResult05 = c.Int(),
                        AssignLogResult06 = c.String(),
                        AssignLogResult07 = c.String(),
                        AssignLogResult08 = c.String(),
                        AssignLogResult09 = c.String(),
                        AssignLogResult10 = c.String(),
                        AssignLogResult11 = c.Int(),
                        AssignLogResult12 = c.Int(),
                        AssignLogResult13 = c.Int(),
                        AssignLogResult14 = c.Int(),
                        AssignLogResult15 = c.String(),
                        AssignLogResult16 = c.String(),
                        AssignLogResult17 = c.String(),
                        AssignLogResult18 = c.String(),
                        AssignLogResult19 = c.String(),
                        AssignLogResult20 = c.Boolean(nullable: false),
                        AssignLogResult21 = c.String(),
                        AssignLogResult22 = c.Int(nullable: false),
                        AssignLogResult23 = c.String(),
                        AssignLogResult24 = c.Int(nullable: false),
                        AssignLogResult25 = c.Boolean(nullable: false),
                        AssignLogResult26 = c.String(),
                        AssignLogResult27 = c.Int(nullable: false),
                        AssignLogResult28 = c.String(),
                        AssignLogResult29 = c.Int(nullable: false),
                        AssignLogResult30 = c.Boolean(nullable: false),
                        AssignLogResult31 = c.DateTime(),
                        AssignLogResult32 = c.Int(nullable: false),
                        AssignLogResult33 = c.Int(nullable: false),
                        AssignLogResult34 = c.Int(nullable: false),
                        AssignLogResult35 = c.Int(nullable: false),
                        AssignLogResult36 = c.Int(nullable: false),
                        AssignLogResult37 = c.Int(nullable: false),
                        AssignLogResult38 = c.DateTime(),
                        DeleteTime = c.DateTime(),
                        CreateUserId = c.String(maxLength: 100),
                        CreateTime = c.DateTime(nullable: false),
                        UpdateUserId = c.String(maxLength: 100),
                        UpdateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.IsSynergyAccess)
                .Index(t => t.UserId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ClientUser", "UserId", "dbo.AspNetUsers");
            DropForeignKey("dbo.Client", "OfficeEmployeeId", "dbo.OfficeEmployee");
            DropForeignKey("dbo.Client", "OfficeId", "dbo.Office");
            DropIndex("dbo.ClientUser", new[] { "UserId" });
            DropIndex("dbo.ClientUser", new[] { "IsSynergyAccess" });
            DropIndex("dbo.Client", new[] { "OfficeEmployeeId" });
            DropIndex("dbo.Client", new[] { "OfficeId" });
            DropIndex("dbo.OfficeEmployee", new[] { "SsuId" });
            DropTable("dbo.ClientUser");
            DropTable("dbo.Client");
            DropTable("dbo.OfficeEmployee");
            DropTable("dbo.Office");
        }
    }
}
