/*
 * Configures Entity Framework migrations for SynergyDbContext and seeds a SystemAdmin role plus
 * one user per WebsiteAdmins.GetAdmins() entry, each given that role and an "Email" login keyed by
 * its Id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;

namespace Bralario.Identity.Migrations
{
	internal sealed class Configuration : DbMigrationsConfiguration<SynergyDbContext>
	{
		public Configuration()
		{
			// With automatic migrations off, schema changes need explicit migrations;
			// DatabaseFirst pairs this with an initializer that throws while any are pending.
			AutomaticMigrationsEnabled = false;
			MigrationsDirectory = "Migrations";
			ContextKey = "Bralario.Identity.SynergyDbContext";
		}

		protected override void Seed(SynergyDbContext context)
		{
			// The fixed Id lets AddOrUpdate match the existing row, so reseeding updates the role
			// rather than duplicating it.
			var role = new IdentityRole("SystemAdmin") {Id = "aac16dde-98c3-4473-940f-fb9143d35e57"};
			context.Roles.AddOrUpdate(x => x.Id, role);

			using (var manager = new UserManager<SynergyUser>(new Microsoft.AspNet.Identity.EntityFramework.UserStore<SynergyUser>(context)))
			{
				var synergyManager = new SynergyUserManager(context);
				foreach (KeyValuePair<string, ListItemString> admin in WebsiteAdmins.GetAdmins())
				{
					var user = new SynergyUser
					{
						UserName = admin.Key,
						Valid = true
					} ;
					user.Address.Country = WellKnownData.DefaultCountry.Name;
					user.CultureId = WellKnownData.DefaultCountry.Culture;
					user.ProfileTermsAccepted = true;
					user.ProfileTermsAcceptedDate = DateTime.UtcNow;
					// The role and login are added only when Create succeeds; the entry's
					// Value.Value is the password.
					if (manager.Create(user, admin.Value.Value).Succeeded)
					{
						manager.AddToRole(user.Id, "SystemAdmin");
						synergyManager.AddSynergyLogin(user.UserName, admin.Value.Text,
							new Microsoft.AspNet.Identity.UserLoginInfo("Email", user.Id), true, false, true);
					}
				}
			}
		}
	}
}
