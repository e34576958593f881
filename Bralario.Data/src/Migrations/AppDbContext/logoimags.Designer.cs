namespace Bralario.Data.Migrations.AppDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class logoimags : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(logoimags));
        
        string IMigrationMetadata.Id
        {
            get { return "201612120422141_logo imags"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
