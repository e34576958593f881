namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class transmittalsPdfDocumentId : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(transmittalsPdfDocumentId));
        
        string IMigrationMetadata.Id
        {
            get { return "201804060013555_transmittalsPdfDocumentId"; }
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
