namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class CardId_IncreaseTo50 : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(CardId_IncreaseTo50));
        
        string IMigrationMetadata.Id
        {
            get { return "201709140338111_CardId_IncreaseTo50"; }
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
