namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class EnableSharepointFileSync : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(EnableSharepointFileSync));
        
        string IMigrationMetadata.Id
        {
            get { return "202003030635088_EnableSharepointFileSync"; }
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
