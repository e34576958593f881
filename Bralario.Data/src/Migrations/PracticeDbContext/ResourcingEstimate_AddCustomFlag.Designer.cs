namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class ResourcingEstimate_AddCustomFlag : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ResourcingEstimate_AddCustomFlag));
        
        string IMigrationMetadata.Id
        {
            get { return "201807030046167_ResourcingEstimate_AddCustomFlag"; }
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
