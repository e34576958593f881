namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddPhases_ProjectId_IsTemplateIndex : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddPhases_ProjectId_IsTemplateIndex));
        
        string IMigrationMetadata.Id
        {
            get { return "202001080047338_AddPhases_ProjectId_IsTemplateIndex"; }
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
