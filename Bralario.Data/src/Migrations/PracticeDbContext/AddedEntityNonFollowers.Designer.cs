namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddedEntityNonFollowers : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedEntityNonFollowers));
        
        string IMigrationMetadata.Id {
            get { return "201802070322079_AddedEntityNonFollowers"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
