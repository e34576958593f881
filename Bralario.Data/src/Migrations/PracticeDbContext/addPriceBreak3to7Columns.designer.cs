namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class addPriceBreak3to7Columns : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addPriceBreak3to7Columns));
        
        string IMigrationMetadata.Id
        {
            get { return "201911060505318_addPriceBreak3to7Columns"; }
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
