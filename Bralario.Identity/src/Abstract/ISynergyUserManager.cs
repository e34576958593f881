/*
 * Declares the user-manager contract for user identities and their SynergyLogin records, where
 * each login pairs a user name with an email and login info. Users are looked up by user name,
 * email, profile id, user id or verification token, and some lookups have variants that also
 * return non-confirmed entries. Several calls come in both synchronous and Task-returning forms.
 * Updates report back through IdentityResult, SynergyUser or SynergyLogin.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bralario.Infrastructure.Models;
using Bralario.Identity.Models;
using Microsoft.AspNet.Identity;
using System;

namespace Bralario.Identity.Abstract
{
	public interface ISynergyUserManager
	{
		/// <summary>
		/// isPrimary defaults to false, so a caller must pass true to create a primary login; valid
		/// and isExternal have no defaults.
		/// </summary>
		SynergyLogin AddSynergyLogin(string userName, string email, UserLoginInfo loginInfo, bool valid, bool isExternal, bool isPrimary = false);
		bool AvaliableEmail(string email);
		bool AvaliableEmail(string userName, string email);
		string AvaliableEmailWithMessages(string email, string UserName);
		Task<bool> AvaliableEmailAsync(string userName, string email);
		Task<string> GetAvailableUserNameAsync(string newUserName);
		IList<SynergyLogin> GetValidLoginsByUserName(string userName);
		SynergyLogin GetLoginWithNewTokenById(long id);
		string GetPrimaryEmail(string userName);
		SynergyIdentity GetUserByEmail(string email);
		SynergyIdentity GetUserByEmailIncludingNonConfirmed(string email);
		SynergyIdentity GetUserByProfileId(long profileId);
		string GetUserNameByEmailIncludingNonConfirmed(string email);
		Task<string> GetPrimaryEmailAsync(string userName);
		SynergyIdentity GetUser(string userId);
		string GetUserNameByEmail(string email);
		Task<IList<string>> GetUserNamesByEmailAsync(string email);
		IList<ListItemString> GetUserNamesByEmails(List<string> emails);
		Task<string> GetUserNameWithVerificationTokenAsync(string token);
		Task UpdateUserLoginAsValidAsync(string userName, string email);
		Task<SynergyLogin> RemoveSynergyLoginAsync(long id);
		Task<IdentityResult> SetPrimaryLoginAsync(string userName, long id);
		Task<IdentityResult> UpdateProfileImageOptionAsync(string userName, int optionValue);
		/// <summary>
		/// Two overloads share this name: this one takes a whole SynergyIdentity and returns an
		/// IdentityResult, while the next takes separate name, culture and timezone fields and
		/// returns the SynergyUser.
		/// </summary>
		Task<IdentityResult> UpdateUserProfileAsync(string userId, SynergyIdentity identity);
		Task<SynergyUser> UpdateUserProfileAsync(string userId, string firstName, string LastName, string cultureId, string timezoneId);
		IList<SynergyLogin> GetAllLogins(string userName);
		IList<SynergyLogin> GetSecondaryEmailsIncludingNonConfirmed(string userName);
		void UpdateDemoEmailLinks(string userName, List<string> emails);
		IList<SynergyIdentity> GetUsersByUpdatedDate(DateTime updatedFrom, DateTime updatedTo);
		IList<SynergyIdentity> GetActivePortalUsers();
	}
}
