/*
 * Reads and updates per-user account records through SynergyDbContext for the identity layer. Each
 * public method opens its own SynergyDbContext, runs one query or one load, modify and save pass,
 * and disposes it, so calls share no state apart from the full-name cache. Lookups by user name
 * join logins to users and keep the primary login, while email and profile lookups are handed to a
 * SynergyUserManager built on the same context. Most update methods load the first user with the
 * given name, set one or more fields and call SaveChanges only when a user was found, so an
 * unknown name changes nothing.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Identity.Abstract;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;

#endregion

namespace Bralario.Identity.Concrete
{
	public class UserIdentityService : IUserIdentityService
	{
		/// <summary>
		/// Returns every user flagged Valid, projected to a SynergyIdentity carrying only id, names
		/// and profile id. ToList runs the query while the context is still open, and no matching
		/// rows give an empty list.
		/// </summary>
		public IList<SynergyIdentity> GetAllUsers()
		{
			using (var context = new SynergyDbContext())
			{
				return context.Users
					.Where(u => u.Valid)
					.Select(u => new SynergyIdentity
					{
						UserId = u.Id,
						UserName = u.UserName,
						FirstName = u.FirstName,
						LastName = u.LastName,
						ProfileId = u.ProfileId
					}).ToList();
			}
		}


		/// <summary>
		/// Joins logins to users on UserName and keeps the row whose login is primary, so Email and
		/// LoginProvider come from that login and every other field comes from the user row.
		/// Returns null when no primary login has this name. The Valid flag is not checked here.
		/// </summary>
		public SynergyIdentity GetUser(string userName)
		{
			try
			{
				using (var context = new SynergyDbContext())
				{
					return context.SynergyLogins
						.Join(context.Users, l => l.UserName, u => u.UserName, (l, u) => new { l, u })
						.Where(h => h.l.UserName == userName && h.l.IsPrimary)
						.Select(h => new SynergyIdentity
						{
							UserId = h.u.Id,
							UserName = h.u.UserName,
							FirstName = h.u.FirstName,
							LastName = h.u.LastName,
							ProfileId = h.u.ProfileId,
							TimezoneId = h.u.TimeZoneId,
							CultureId = h.u.CultureId,
							Email = h.l.ClaimEmail,
							PageSize = h.u.PageSize,
							DocumentViewName = h.u.DocumentViewName,
							OrderByFieldAscending = h.u.OrderByFieldAscending,
							OrderByField = h.u.OrderByField,
							ImageGalleryViewName = h.u.ImageGalleryViewName,
							ImageGalleryOrderByField = h.u.ImageGalleryOrderByField,
							ImageGalleryOrderByFieldAscending = h.u.ImageGalleryOrderByFieldAscending,
							Website = h.u.Website,
							Phones = h.u.Phones,
							Address = h.u.Address,
							LoginProvider = h.l.LoginProvider
						})
						.FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// Uses the same join and primary-login filter as GetUser but returns the whole user
		/// entity. The context is disposed on return, so later changes to the returned object are
		/// not saved by this method.
		/// </summary>
		public SynergyUser GetUserProfile(string userName)
		{
			try
			{
				using (var context = new SynergyDbContext())
				{
					return context.SynergyLogins
						.Join(context.Users, l => l.UserName, u => u.UserName, (l, u) => new { l, u })
						.Where(h => h.l.UserName == userName && h.l.IsPrimary)
						.Select(h => h.u)
						.FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Hands the lookup to SynergyUserManager on a fresh context, which decides what counts as
		/// a match.
		/// </summary>
		public SynergyIdentity GetUserByEmail(string email)
		{
			using (var context = new SynergyDbContext())
			{
				var userManager = new SynergyUserManager(context);
				return userManager.GetUserByEmail(email);
			}
		}

		/// <summary>
		/// Same as GetUserByEmail but calls the manager's IncludingNonConfirmed lookup.
		/// </summary>
		public SynergyIdentity GetUserByEmailIncludingNonValid(string email)
		{
			using (var context = new SynergyDbContext())
			{
				var userManager = new SynergyUserManager(context);
				return userManager.GetUserByEmailIncludingNonConfirmed(email);
			}
		}

		public SynergyIdentity GetUserByProfileId(long profileId)
		{
			using (var context = new SynergyDbContext())
			{
				var userManager = new SynergyUserManager(context);
				return userManager.GetUserByProfileId(profileId);
			}
		}

		/// <summary>
		/// ToList materialises the manager's result before the context is disposed.
		/// </summary>
		public List<SynergyLogin> GetEmailsByUserName(string username)
		{
			using (var context = new SynergyDbContext())
			{
				var manager = new SynergyUserManager(context);
				return manager.GetAllLogins(username).ToList();
			}
		}

		public void UpdateDemoEmailLinks(string userName, List<string> emails)
		{
			using (var context = new SynergyDbContext())
			{
				var manager = new SynergyUserManager(context);
				manager.UpdateDemoEmailLinks(userName, emails);
			}
		}

		public List<SynergyLogin> GetSecondaryEmailsIncludingNonConfirmed(string username)
		{
			using (var context = new SynergyDbContext())
			{
				var manager = new SynergyUserManager(context);
				return manager.GetSecondaryEmailsIncludingNonConfirmed(username).ToList();
			}
		}

		public SynergyLogin MoveEmailToProfile(string username, string email)
		{
			using (var context = new SynergyDbContext())
			{
				var manager = new SynergyUserManager(context);
				return manager.MoveEmailToProfile(username, email);
			}
		}

		/// <summary>
		/// Returns the cached value for this user name when present. On a miss it calls GetUser and
		/// stores the user's FullName, or the user name itself when no user is found, so an unknown
		/// name x is cached and returned as x.
		/// </summary>
		public string GetUserFullName(string userName)
		{
			return ApplicationDataCache.GetOrAdd(GetUserFullNameCacheKey(userName),
				() =>
				{
					var user = GetUser(userName);
					if (user != null) return user.FullName;
					return userName;
				});
		}

		/// <summary>
		/// The user name "admin" gives the key "getUserFullName_admin".
		/// </summary>
		private string GetUserFullNameCacheKey(string username)
		{
			return string.Format("getUserFullName_{0}", username);
		}

		/// <summary>
		/// Returns the user name of the first valid login whose ClaimEmail equals the email, or
		/// null when none matches.
		/// </summary>
		public string GetUserNameByEmail(string email)
		{
			using (var context = new SynergyDbContext())
			{
				return context.SynergyLogins.Where(x => x.ClaimEmail == email && x.Valid).Select(x => x.UserName).FirstOrDefault();
			}
		}

		/// <summary>
		/// An empty string is returned both when no user matches and when the stored slug is null,
		/// so callers cannot tell these apart.
		/// </summary>
		public string GetUserLastAccessSlug(string userName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					return user.LastAccessSlug ?? "";
				}
			}
			return "";
		}

		/// <summary>
		/// Slug and date are written together in one SaveChanges.
		/// </summary>
		public void UpdateLastAccessInfo(string userName, string slug, DateTime datetime)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.LastAccessSlug = slug;
					user.LastAccessDate = datetime;
					context.SaveChanges();
				}
			}
		}


		public void UpdatePageSize(string userName, int pageSize)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.PageSize = pageSize;
					context.SaveChanges();
				}
			}
		}

		public void UpdateWbsEditHeaderMessageDismissed(string userName, bool WbsEditHeaderMessageDismissed)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.WbsEditHeaderMessageDismissed = WbsEditHeaderMessageDismissed;
					context.SaveChanges();
				}
			}
		}

		public void UpdateWbsVideoDismissed(string userName, bool wbsVideoDismissed)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(u => u.UserName == userName);
				if (user != null)
				{
					user.WbsVideoDismissed = wbsVideoDismissed;
					context.SaveChanges();
				}
			}
		}

		public void UpdatePortalWelcomeMessageDismissed(string userName, bool welcomeMessageDismissed)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(u => u.UserName == userName);
				if (user != null)
				{
					user.PortalWelcomeMessageDismissed = welcomeMessageDismissed;
					context.SaveChanges();
				}
			}
		}

		public void UpdateDocumentTemplateVideoDismissed(string userName, bool docTemplateVideoDismissed)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(u => u.UserName == userName);
				if (user != null)
				{
					user.DocumentTemplateVideoDismissed = docTemplateVideoDismissed;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Runs one query per email and keeps only emails that have a valid login, so the result
		/// can be shorter than the input. Each entry holds the email as Value and the user name as
		/// Text, and a repeated email gives a repeated entry.
		/// </summary>
		public IList<ListItemString> GetUserNamesByEmail(List<string> emails)
		{
			using (var context = new SynergyDbContext())
			{
				var returnVal = new List<ListItemString>();
				foreach (var email in emails)
				{
					var user = context.SynergyLogins.FirstOrDefault(x => x.ClaimEmail == email && x.Valid);
					if (user != null)
					{
						returnVal.Add(new ListItemString { Value = email, Text = user.UserName });
					}
				}
				return returnVal;
			}
		}


		/// <summary>
		/// Single throws when no user, or more than one user, has this name. The user and all
		/// logins with the same name are removed, and one SaveChanges commits every removal
		/// together.
		/// </summary>
		public void DeleteUser(string userName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.Single(x => x.UserName == userName);
				context.Users.Remove(user);

				var logins = context.SynergyLogins.Where(x => x.UserName == userName).ToList();
				foreach (var login in logins)
				{
					context.SynergyLogins.Remove(login);
				}
				context.SaveChanges();
			}
		}

		/// <summary>
		/// Single throws when no user or several users match the name.
		/// </summary>
		public void UpdatePreferenceCent(string userName, bool use)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.Single(x => x.UserName == userName);
				if (user != null)
				{
					user.UseCent = use;
					context.SaveChanges();
				}
			}
		}

		public void UpdateDocumentViewName(string userName, string viewName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.DocumentViewName = viewName;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// The field is kept only when WellKnownConstants.DocumentOrderByFields contains it. Any
		/// other value is stored as null.
		/// </summary>
		public void UpdateDocumentSortOrder(string userName, string orderByField)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.OrderByField = WellKnownConstants.DocumentOrderByFields.Contains(orderByField) ? orderByField : null;
					context.SaveChanges();
				}
			}
		}

		public void UpdateDocumentOrderByFieldAscending(string userName, bool orderByFieldAscending)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.OrderByFieldAscending = orderByFieldAscending;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Sets view, sort field and direction in one save, with the same sort-field check as
		/// UpdateDocumentSortOrder.
		/// </summary>
		public void UpdateDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.DocumentViewName = viewName;
					user.OrderByField = WellKnownConstants.DocumentOrderByFields.Contains(orderByField) ? orderByField : null; ;
					user.OrderByFieldAscending = orderByFieldAscending;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Unlike UpdateDocumentSettings, the invoice sort field is stored as given, without
		/// checking it against a known set.
		/// </summary>
		public void UpdateInvoiceDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.InvoiceDocumentViewName = viewName;
					user.InvoiceDocumentOrderByField = orderByField;
					user.InvoiceDocumentOrderByFieldAscending = orderByFieldAscending;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// The gallery sort field is stored as given, with no check against a known set.
		/// </summary>
		public void UpdateGallerySettings(string userName, string imageGalleryViewName, string orderByField, bool orderByFieldAscending)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.ImageGalleryViewName = imageGalleryViewName;
					user.ImageGalleryOrderByField = orderByField;
					user.ImageGalleryOrderByFieldAscending = orderByFieldAscending;
					context.SaveChanges();
				}
			}
		}
		public void UpdateImageGalleryViewName(string userName, string viewName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.ImageGalleryViewName = viewName;
					context.SaveChanges();
				}
			}
		}


		/// <summary>
		/// Returns the value now stored for the user, or null when no user matches. That null looks
		/// the same as a stored null.
		/// </summary>
		public long? UpdateTimerStopTime(string userName, long? time)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if(user != null)
				{
					user.TimerDailyStopTime = time;
					context.SaveChanges();
				}
				return user?.TimerDailyStopTime;
			}
		}

		/// <summary>
		/// Sets the accepted flag and records the current UTC time in one save.
		/// </summary>
		public void UpdateProfileTermsAccepted(string userName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if (user != null)
				{
					user.ProfileTermsAccepted = true;
					user.ProfileTermsAcceptedDate = DateTime.UtcNow;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Returns 0 for an unknown user, the same result as a user with no failed attempts.
		/// </summary>
		public int GetFailedLoginAttemptCount(string userName)
		{
			int count = 0;
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if(user != null)
				{
					count = user.AccessFailedCount;
				}
			}
			return count;
		}

		/// <summary>
		/// Reads the stored count and writes it back plus one. A user count of 2 becomes 3. An
		/// unknown name is ignored.
		/// </summary>
		public void IncrementFailedLoginAttemptCount(string userName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if(user != null)
				{
					user.AccessFailedCount = user.AccessFailedCount+1;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Sets the count back to zero so that GetFailedLoginAttemptCount returns 0 until the next
		/// increment.
		/// </summary>
		public void ResetFailedLoginAttemptCount(string userName)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == userName);
				if(user != null)
				{
					user.AccessFailedCount = 0;
					context.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Both notification flags are written in one SaveChanges.
		/// </summary>
		public void UpdateNotificationConfiguration(string username, bool sendImmediateUpdates, bool sendDailyUpdates)
		{
			using (var context = new SynergyDbContext())
			{
				var user = context.Users.FirstOrDefault(x => x.UserName == username);
				if(user != null)
				{
					user.SendImmediateNotificationEmail = sendImmediateUpdates;
					user.SendDailyNotificationEmail = sendDailyUpdates;
					context.SaveChanges();
				}
			}
		}
	}
}
