/*
 * Deactivates and renames organisations by slug in a SQL database, wipes login data and storage in
 * a sandbox environment, and scrambles staff contact details. Each slug reset opens its own
 * connection, binds one @slug parameter to a single command, and runs a fixed sequence of updates
 * through runCommand, which only swaps the command text. Contacts are updated before Organisations
 * because their filters and joins match on the current slug, which the final update renames. Staff
 * scrambling goes through the injected context instead and saves once.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Microsoft.WindowsAzure.Storage;

namespace Bralario.Data.Concrete
{
	public class DemonstrationRepository:IDemonstrationRepository
	{
		private IPracticeDbContext _db;

		public DemonstrationRepository(IPracticeDbContext db)
		{
			_db = db;
		}
        
		public void ResetSlug(string slug)
		{
			var connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			// This 14-digit stamp plus "|" forms a 15-character prefix, and LEFT(..., 50) keeps at
			// most 35 characters of the old slug.
			var dateTime = DateTime.UtcNow.ToString("yyyyMMddhhmmss");

			using (var connection = new SqlConnection(connectionString))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				// Added once and reused by every statement, since runCommand only replaces
				// CommandText. A null slug becomes DBNull, and "= NULL" matches no rows, so every
				// update does nothing.
				command.Parameters.AddWithValue("@slug", (object)slug ?? DBNull.Value);

				runCommand(command, "UPDATE Contacts SET UserName = null, IsActive = 0 where OrganisationId IN (Select Id from Organisations WHERE slug = @slug)");
				// A subscription is reset only when no active organisation with another slug still
				// uses it.
				runCommand(command, "UPDATE Subscriptions SET OwnerEmail = 'developer@company.example', ManagerEmail = '', IsActive = 0, legacyid = 0, UpdatedDate = GETUTCDATE(), UpdatedBy = 'system' where id IN (Select SubscriptionId from Organisations WHERE slug = @slug) and id not IN (Select SubscriptionId from Organisations WHERE slug <> @slug AND isactive = 1)");
				// Only contacts of organisation 1 whose CardId equals the slug are renamed. This
				// must run before the Organisations rename, or the join would find no match.
				runCommand(command, $"UPDATE Contacts SET CardId = LEFT('{dateTime}|' + slug, 50) FROM Contacts INNER JOIN Organisations ON (Contacts.CardId = Organisations.Slug) WHERE Contacts.OrganisationId = 1 AND Organisations.Slug = @slug");
				runCommand(command, $"UPDATE Organisations SET IsActive = 0, Slug = Left('{dateTime}|' + slug, 50), UpdatedDate = GETUTCDATE(), UpdatedBy = 'system' where Slug = @slug and IsActive = 1");

				connection.Close();
			}
		}

		/// <summary>
		/// Leaves Subscriptions untouched.
		/// </summary>
		public void ResetMigratedSlug(string slug)
		{
			var connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			var dateTime = DateTime.UtcNow.ToString("yyyyMMddhhmmss");

			using (var connection = new SqlConnection(connectionString))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				command.Parameters.AddWithValue("@slug", (object)slug ?? DBNull.Value);

				runCommand(command,"UPDATE Contacts SET UserName = null, IsActive = 0 where OrganisationId IN (Select Id from Organisations WHERE slug = @slug)");
				
				// The stamp is a suffix here, so truncation drops the stamp before the slug. A
				// 40-character slug keeps only 10 of the 15 suffix characters.
				runCommand(command, $"UPDATE Contacts SET CardId = LEFT(slug + '|{dateTime}', 50) FROM Contacts INNER JOIN Organisations ON (Contacts.CardId = Organisations.Slug) WHERE Contacts.OrganisationId = 1 AND Organisations.Slug = @slug");
				runCommand(command, $"UPDATE Organisations SET IsActive = 0, Slug = Left(slug + '|{dateTime}', 50), UpdatedDate = GETUTCDATE(), UpdatedBy = 'system' where Slug = @slug and IsActive = 1");

				connection.Close();
			}
		}

		public void ResetPreparedSlug(string slug)
		{
			var connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			var dateTime = DateTime.UtcNow.ToString("yyyyMMddhhmmss");

			using (var connection = new SqlConnection(connectionString))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				command.Parameters.AddWithValue("@slug", (object)slug ?? DBNull.Value);

				runCommand(command, "UPDATE Contacts SET UserName = null, IsActive = 0 where OrganisationId IN (Select Id from Organisations WHERE slug = @slug)");
				// Covers only organisations with LegacyOfficeId = 0 and skips the
				// shared-subscription check made in ResetSlug.
				runCommand(command, "UPDATE Subscriptions SET OwnerEmail = 'developer@company.example', ManagerEmail = '', IsActive = 0, legacyid = 0, UpdatedDate = GETUTCDATE(), UpdatedBy = 'system' where id IN (Select SubscriptionId from Organisations WHERE slug = @slug AND LegacyOfficeId = 0)");
				// The "trash" prefix makes it 20 characters, leaving room for 30 characters of the
				// slug.
				runCommand(command, $"UPDATE Contacts SET CardId = LEFT('trash{dateTime}|' + slug, 50) FROM Contacts INNER JOIN Organisations ON (Contacts.CardId = Organisations.Slug) WHERE Contacts.OrganisationId = 1 AND Organisations.Slug = @slug");
				runCommand(command, $"UPDATE Organisations SET IsActive = 0, Slug = Left('trash{dateTime}|' + slug, 50), UpdatedDate = GETUTCDATE(), UpdatedBy = 'system' where Slug = @slug and IsActive = 1");

				connection.Close();
			}
		}

		public void Reset()
		{
			// Any other value, including a missing setting, returns before any data is touched.
			if (ConfigurationManager.AppSettings["SynergyEnvironment"] != "sandbox")
			{
				return;
			}
			var connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			var storageConnectionString = ConfigurationManager.ConnectionStrings["StorageConnectionString"].ConnectionString;
			var dateTime = DateTime.UtcNow.ToString("yyyyMMddhhmmss");

			using (var connection = new SqlConnection(connectionString))
			using (var command = connection.CreateCommand())
			{
				connection.Open();

				// Deactivates and renames every active organisation except the two listed slugs.
				// None of these statements use parameters.
				runCommand(command, $@"UPDATE Organisations SET IsActive = 0, Slug = Left('{dateTime}|' + slug, 50) where Slug not in ('gartanor','gartanoranz') and IsActive = 1");
				// CreatedBy copies OwnerEmail before the next statement overwrites it, so these
				// two must stay in this order. Subscription 1 is excluded.
				runCommand(command, @"UPDATE Subscriptions SET IsActive = 0, legacyid = 0 , CreatedBy = OwnerEmail where id > 1  and IsActive = 1");
				runCommand(command, @"UPDATE Subscriptions SET OwnerEmail = 'developer@company.example', ManagerEmail = '' where id > 1 and OwnerEmail <> 'developer@company.example'");
				// Contacts of organisations 1 and 2 keep their accounts.
				runCommand(command, @"UPDATE Contacts SET UserName = null, IsActive = 0 where OrganisationId > 2");
				
				// Login and role rows are cleared before AspNetUsers.
				runCommand(command, @"DELETE FROM SynergyLogins");
				runCommand(command, @"DELETE FROM AspNetUserLogins");
				runCommand(command, @"DELETE FROM AspNetUserRoles");
				runCommand(command, @"DELETE FROM AspNetUsers");

				connection.Close();
			}

			// Runs after the SQL clean-up. Each table, blob container and queue is deleted
			// separately, and a failure is traced so the loop goes on to the next item.
			var storageClient = CloudStorageAccount.Parse(storageConnectionString);
			var tableClient = storageClient.CreateCloudTableClient();
			var tables = tableClient.ListTables();
			foreach (var table in tables)
			{
				try
				{
					table.DeleteIfExists();
				}
				catch (Exception exc)
				{
					Trace.WriteLine(string.Format("Failed to delete table {1}: {0}", exc.Message, table.Name));
				}
			}

			var blobClient = storageClient.CreateCloudBlobClient();
			var containers = blobClient.ListContainers();
			foreach (var container in containers)
			{
				try
				{
					container.DeleteIfExists();
				}
				catch (Exception exc)
				{
					Trace.WriteLine(string.Format("Failed to delete table {1}: {0}", exc.Message, container.Name));
				}
			}

			var queueClient = storageClient.CreateCloudQueueClient();
			var queues = queueClient.ListQueues();
			foreach (var queue in queues)
			{
				try
				{
					queue.DeleteIfExists();
				}
				catch (Exception exc)
				{
					Trace.WriteLine(string.Format("Failed to delete table {1}: {0}", exc.Message, queue.Name));
				}
			}
		}

		/// <summary>
		/// Exceptions are only traced, so a failing statement does not stop the ones after it, and
		/// callers never learn of the failure.
		/// </summary>
		private static void runCommand(SqlCommand command, string sql)
		{
			command.CommandText = sql;
			try
			{
				command.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		public void ObfuscateStaffRecords(long organisationId)
		{
			// Loads the organisation's staff so the context tracks the changes made below, which
			// are written by one SaveChanges.
			var staffList = _db.Contacts.Where(eachContact => eachContact.IsStaff == true && eachContact.OrganisationId == organisationId).ToList();

			staffList.ForEach(eachStaff =>
			                  {
				                  eachStaff.FirstName = ObfuscateString(eachStaff.FirstName);
				                  eachStaff.LastName = ObfuscateString(eachStaff.LastName);
				                  eachStaff.Email = ObfuscateString(eachStaff.Email);
				                  eachStaff.Name = ObfuscateString(eachStaff.Name);
				                  // The login name is cleared rather than scrambled.
				                  eachStaff.UserName = null;
			                  });

			_db.SaveChanges();
		}

		/// <summary>
		/// Static, so every instance shares one generator.
		/// </summary>
		private static Random random = new Random();

		private string ObfuscateString(string input)
		{
			if (string.IsNullOrWhiteSpace(input))
			{
				return input;
			}

			var obfuscaedString = new char[input.Length];
			var currentCharacter = 0;
			foreach (var character in input)
			{
				if (character == '@' || character == '.')
				{
					obfuscaedString[currentCharacter] = character;
				}
				else
				{
					var randomValue = random.Next(97, 122); //a - y;
					obfuscaedString[currentCharacter] = Convert.ToChar(randomValue);
				}
				currentCharacter++;
			}
			return new string(obfuscaedString);
		}
	}
}
