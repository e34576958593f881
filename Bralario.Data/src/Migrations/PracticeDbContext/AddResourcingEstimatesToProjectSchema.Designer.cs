namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddResourcingEstimatesToProjectSchema : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddResourcingEstimatesToProjectSchema));
        
        string IMigrationMetadata.Id
        {
            get { return "201807162252331_AddResourcingEstimatesToProjectSchema"; }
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
