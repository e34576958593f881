namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class Organisation_Add_ScenarionName_column : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Organisation_Add_ScenarionName_column));
        
        string IMigrationMetadata.Id
        {
            get { return "201710160356103_Organisation_Add_ScenarionName_column"; }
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
