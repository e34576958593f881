namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class ChangeDecimalPrecision : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ChangeDecimalPrecision));
        
        string IMigrationMetadata.Id
        {
            get { return "20180519125534_ChangeDecimalPrecision"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return global::Bralario.Data.Migrations.PracticeDbContext.Configuration.Source; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
