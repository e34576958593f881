namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Resources;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class InitialCreate : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(InitialCreate));

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201604110432320_InitialCreate"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return this.Resources.GetString("Target"); }
        }
        
        public static bool SkipInitialCreate = false;
        
        public override void Up()
        {
            if (SkipInitialCreate)
            {
                return;
            }
            
            CreateTable(
                "app.Applications",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ApplicationId = c.String(maxLength: 200),
                        Name = c.String(maxLength: 200),
                        Service = c.String(maxLength: 100),
                        Key = c.String(maxLength: 100),
                        Abbreviation = c.String(maxLength: 20),
                        Version = c.String(maxLength: 100),
                        FileName = c.String(maxLength: 500),
                        Target = c.String(maxLength: 200),
                        IsPreAuthorized = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        IsHidden = c.Boolean(nullable: false),
                        IsSystem = c.Boolean(nullable: false),
                        Type = c.String(maxLength: 200),
                        DefaultWindowMode = c.Boolean(nullable: false),
                        AuthenticationMethod = c.String(maxLength: 200),
                        AllowAnyRole = c.Boolean(nullable: false),
                        Parameters = c.String(maxLength: 200),
                        RefreshTime = c.Boolean(nullable: false),
                        FailoverServices = c.String(maxLength: 200),
                        LastServicePass = c.Boolean(nullable: false),
                        LastServiceConnect = c.String(maxLength: 200),
                        TokenId = c.String(maxLength: 100),
                        TokenCreatedDate = c.DateTime(nullable: false),
                        TokenLogin = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "app.AuthorizedApplications",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        AccessId = c.String(maxLength: 100),
                        TokenId = c.String(maxLength: 100),
                        ApplicationId = c.Long(nullable: false),
                        IsRemoved = c.Boolean(nullable: false),
                        LogInLogName = c.String(maxLength: 100),
                        LogInDate = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("app.Applications", t => t.ApplicationId)
                .Index(t => t.ApplicationId);
            
            CreateTable(
                "app.PreAuthorizedApplications",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ApplicationId = c.Long(nullable: false),
                        Role = c.String(maxLength: 100),
                        IsDisabled = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("app.Applications", t => t.ApplicationId)
                .Index(t => t.ApplicationId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("app.PreAuthorizedApplications", "ApplicationId", "app.Applications");
            DropForeignKey("app.AuthorizedApplications", "ApplicationId", "app.Applications");
            DropIndex("app.PreAuthorizedApplications", new[] { "ApplicationId" });
            DropIndex("app.AuthorizedApplications", new[] { "ApplicationId" });
            DropTable("app.PreAuthorizedApplications");
            DropTable("app.AuthorizedApplications");
            DropTable("app.Applications");
        }
    }
}
