namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class FieldToMarkTxAsMigrated : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(FieldToMarkTxAsMigrated));
        
        string IMigrationMetadata.Id
        {
            get { return "201807130341577_FieldToMarkTxAsMigrated"; }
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
