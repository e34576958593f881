using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Support;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Unity;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// Resolves services from a scope of the program's container (004) over the practice database
    /// (PracticeDb), for the test's user, with the e-mail sender registered outside tests (it sends
    /// to the SMTP server a test opens with Smtp); and makes the rows the business jobs start from.
    /// </summary>
    public class BizDb
    {
        public readonly FakeCurrentUser User = new FakeCurrentUser { UserName = "ann@practice.test", TimezoneId = "UTC", BaseUrl = "http://127.0.0.1/" };

        /// <summary>T from a new scope: its own context, unit of work and services.</summary>
        public T Resolve<T>()
        {
            var child = PracticeDb.Scope(User);
            child.RegisterType<IEmailSender, EmailSender>();
            return child.Resolve<T>();
        }

        /// <summary>An SMTP server on the port of the address the SMTPAddress setting names.</summary>
        public static LocalSmtpServer Smtp()
        {
            return new LocalSmtpServer(int.Parse(ConfigurationManager.AppSettings["SMTPAddress"].Split(':')[1]));
        }

        /// <summary>A billing currency (not saved).</summary>
        public static BillingCurrency Currency(string currency = "AUD", decimal tax = 10m)
        {
            return new BillingCurrency { Name = "Test " + currency, Currency = currency, Culture = "en-AU", TaxRatePercentage = tax, CreditCardSurCharge = 2m, SurchargeIncludesTax = true };
        }

        /// <summary>A subscription of the product that expired the days ago, of its own owner (not saved).</summary>
        public static Subscription Sub(BillingCurrency currency, long product, int expiredDaysAgo)
        {
            return new Subscription { Name = "Practice", ProductTypeId = product, Staff = 3, Expiry = DateTime.UtcNow.AddDays(-expiredDaysAgo), OwnerEmail = PracticeDb.Unique("owner") + "@practice.test", BillingCurrency = currency, Organisations = new List<Organisation>() };
        }

        /// <summary>An active organisation of the subscription, of its own slug (not saved).</summary>
        public static Organisation Org(Subscription subscription, string name = "Practice")
        {
            var organisation = new Organisation
            {
                Name = name, TradingAs = name, Slug = PracticeDb.Unique("practice"), IsActive = true, CultureId = "en-AU", TimeZoneId = "UTC", Phones = new Phones(), Subscription = subscription,
                Address = new Bralario.Models.Address { Country = "Australia", State = "NSW", Town = "Sydney", ZipCode = "2000" }, Industry = new Industry { Name = "Architecture" }
            };
            subscription.Organisations.Add(organisation);
            return organisation;
        }

        /// <summary>A new organisation ("Practice") of a Professional subscription, saved.</summary>
        public static Organisation NewOrg()
        {
            var organisation = Org(Sub(Currency(), ProductType.Professional, -20));
            PracticeDb.Add(organisation);
            return organisation;
        }

        /// <summary>A new user of the login database with a verified e-mail login; returns that address.</summary>
        public static string Owner(string firstName, string lastName)
        {
            var name = PracticeDb.Unique("owner");
            var user = new SynergyUser { UserName = name, FirstName = firstName, LastName = lastName };
            using (var manager = new UserManager<SynergyUser>(new UserStore<SynergyUser>(new SynergyDbContext())))
            {
                manager.Create(user, "Secret-123");
            }
            new SynergyUserManager(new SynergyDbContext()).AddSynergyLogin(name, name + "@practice.test", new UserLoginInfo("Email", user.Id), true, false, true);
            return name + "@practice.test";
        }

        /// <summary>The organisation with the slug, added when there is none.</summary>
        public static Organisation OrganisationOfSlug(string slug)
        {
            var found = PracticeDb.Read(db => db.Organisations.FirstOrDefault(o => o.Slug == slug));
            if (found == null)
            {
                found = Org(Sub(Currency(), ProductType.Professional, -365), slug);
                found.Slug = slug;
                PracticeDb.Add(found);
            }
            return found;
        }
    }
}
