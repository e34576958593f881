namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class Resourcing_Config_Primary_Rate_Id_Long : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Resourcing_Config_Primary_Rate_Id_Long));
        
        string IMigrationMetadata.Id
        {
            get { return "201806260429230_Resourcing_Config_Primary_Rate_Id_Long"; }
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
