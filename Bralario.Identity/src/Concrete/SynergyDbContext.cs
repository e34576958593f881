using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Microsoft.AspNet.Identity.EntityFramework;
using Bralario.Identity.Models;
using Bralario.Identity.Migrations;
using System.Data.Entity.Migrations;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using System.Data.Entity.Infrastructure;
using Bralario.Infrastructure.Models;

namespace Bralario.Identity.Concrete
{
	//We are not using the Roles or any of the standard ways of using Identity provider. So we just use the really simple and 
	//for us and replace all of the Identity Core components with our own simple replacements                                   
	public class SynergyDbContext : IdentityDbContext<SynergyUser>
	{

		/// <summary>
		/// Property names filled by reflection; an entity without a property of that name is
		/// skipped.
		/// </summary>
		List<string> insertChangeDateColumns = new List<string> { "CreatedDate" };
		List<string> insertChangeUserColumns = new List<string> { "CreatedBy" };

		//This are the default
		List<string> updateChangeDateColumns = new List<string> { "UpdatedDate" };
		List<string> updateChangeUserColumns = new List<string> { "UpdatedBy" };

		public SynergyDbContext() : base("DefaultConnection", false)
		{
		}

		public bool CheckInitialSchema()
		{
			return false;
		}


		public void SaveChanges()
		{

			// Stamps must be set before the base save so they are written in the same statement.
			prepareEntities();
			base.SaveChanges();

		}

		public Task<int> SaveChangesAsync()
		{
			prepareEntities();
			return base.SaveChangesAsync();

		}

		public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken)
		{
			prepareEntities();

			return await base.SaveChangesAsync(cancellationToken);

		}

		private void prepareEntities()
		{
			//I am telling the context to get all entries from the context that have been added or modified and to the call the 
			//setChangeInformation on all of the entities that have been added , updated
			foreach (DbEntityEntry entry in ChangeTracker.Entries().ToList())
			{
				// set updated date if new or modified
				if (entry.State == System.Data.Entity.EntityState.Added || entry.State == System.Data.Entity.EntityState.Modified)
				{
					// Added entries get both the created and updated stamps; modified entries get
					// only the updated ones.
					setChangeInformation(entry.Entity, entry.State == System.Data.Entity.EntityState.Added);
				}
			}
		}

		private void setChangeInformation(object entity, bool isNewEntity)
		{
			Type entityType = entity.GetType();
			var properties = entityType.GetProperties();
			// The stamp user is the entity's own UserName when it has a non-blank one, and
			// "System" otherwise.
			var currentUserName = "System";

			PropertyInfo userProperty = entityType.GetProperty("UserName");
			if (userProperty != null)
			{
				string userNameValue = (string)userProperty.GetValue(entity);

				if (!string.IsNullOrWhiteSpace(userNameValue)) { currentUserName = userNameValue; }

			}

			updateChangeDateColumns.ForEach(columnName =>
			{
				var propertyInfo = entityType.GetProperty(columnName);
				if (propertyInfo != null)
				{
					// Dates are stored in UTC; each column reads the clock separately, so created
					// and updated times can differ by a tick.
					propertyInfo.SetValue(entity, DateTime.UtcNow);
				}
			});

			updateChangeUserColumns.ForEach(columnName =>
			{
				var propertyInfo = entityType.GetProperty(columnName);
				if (propertyInfo != null)
				{
					propertyInfo.SetValue(entity, currentUserName);

				}
			});



			if (isNewEntity)
			{

				insertChangeDateColumns.ForEach(columnName =>
				{
					var propertyInfo = entityType.GetProperty(columnName);
					if (propertyInfo != null)
					{
						propertyInfo.SetValue(entity, DateTime.UtcNow);
					}


				});

				insertChangeUserColumns.ForEach(columnName =>
				{
					var propertyInfo = entityType.GetProperty(columnName);
					if (propertyInfo != null)
					{
						propertyInfo.SetValue(entity, currentUserName);
					}
				});


			}
		}

		public IDbSet<SynergyLogin> SynergyLogins { get; set; }

		public static string UpdateIfChangedWithMigrationId()
		{
			var migratorconfig = new  Configuration();
			var migrator = new DbMigrator(migratorconfig);

			// Applies pending migrations first, so the returned version is the one after the
			// update.
			migrator.Update();

			return GetDatabaseVersion();

		}

		public static string GetDatabaseVersion()
		{
			var migratorconfig = new Configuration();
			var migrator = new DbMigrator(migratorconfig);

			var files = migrator.GetDatabaseMigrations();
			// First throws when the database has no applied migrations. The version is the part of
			// the migration id before the first underscore, e.g. "201801011200000_Init" gives
			// "201801011200000".
			string continaingString = files.First();
			string[] parts = continaingString.Split(new char[] { '_' });

			return parts.First();

		}

	}
}
