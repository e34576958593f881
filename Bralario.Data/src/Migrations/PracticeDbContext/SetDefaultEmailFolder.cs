namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class SetDefaultEmailFolder : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(SetDefaultEmailFolder));
        
        string IMigrationMetadata.Id
        {
            get { return "201801310408594_SetDefaultEmailFolder"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            Sql(@"

                BEGIN TRANSACTION;  

                BEGIN TRY  

                UPDATE	f
                SET f.IsDefaultEmailFolder = 'true'
                FROM Folders f
                where f.name = '02 Emails in / out'

                UPDATE	ft
                SET ft.IsDefaultEmailFolder = 'true'
                FROM FolderTemplates ft
                where ft.name = '02 Emails in / out'

                END TRY  
                BEGIN CATCH  
                    IF @@TRANCOUNT > 0 
                        ROLLBACK TRANSACTION;  
                END CATCH;  

                IF @@TRANCOUNT > 0  
                    COMMIT TRANSACTION;  
                GO 

            ");
        }
        
        public override void Down()
        {
        }
    }
}
