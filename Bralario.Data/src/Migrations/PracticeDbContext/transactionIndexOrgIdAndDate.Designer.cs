namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class transactionIndexOrgIdAndDate : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(transactionIndexOrgIdAndDate));
        
        string IMigrationMetadata.Id
        {
            get { return "201908260033180_transactionIndexOrgIdAndDate"; }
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
