namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class NoteLink_TransactionId : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(NoteLink_TransactionId));
        
        string IMigrationMetadata.Id
        {
            get { return "201706300424588_NoteLink_TransactionId"; }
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
