namespace Bralario.Data.Migrations.PracticeDbContext
{
	using System.Data.Entity.Migrations;
	using System.Data.Entity.Migrations.Infrastructure;
	using System.Resources;
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
	public sealed partial class AddAnnouncementsTables : IMigrationMetadata
	{
		private readonly ResourceManager Resources = new ResourceManager(typeof(AddAnnouncementsTables));
		
		string IMigrationMetadata.Id
		{
			get { return "201801100532392_AddAnnouncementsTables"; }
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
