namespace Bralario.Data.Migrations.PracticeDbContext
{
	using System.Data.Entity.Migrations;
	using System.Data.Entity.Migrations.Infrastructure;
	using System.Resources;
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
	public sealed partial class AddedParameterToNotification : IMigrationMetadata
	{
		private readonly ResourceManager Resources = new ResourceManager(typeof(AddedParameterToNotification));
		
		string IMigrationMetadata.Id
		{
			get { return "201801110102281_AddedParameterToNotification"; }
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
