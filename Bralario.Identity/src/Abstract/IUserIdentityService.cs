/*
 * Declares the service contract for per-user profile data, keyed mainly by user name. It covers
 * lookups by name, email or profile id, and setters for preferences such as page size, document
 * and gallery view and sort settings, dismissed messages and videos, the last-access slug, terms
 * acceptance and notification options. It also keeps a failed-login count through a get, increment
 * and reset trio, and exposes the user's email logins as SynergyLogin lists.
 */
using System.Collections.Generic;
using Bralario.Identity.Models;
using Bralario.Infrastructure.Models;
using System;

namespace Bralario.Identity.Abstract
{
	public interface IUserIdentityService
	{
		void UpdateWbsEditHeaderMessageDismissed(string userName, bool WbsEditHeaderMessageDismissed);
		IList<SynergyIdentity> GetAllUsers();
		SynergyIdentity  GetUser(string userName);
		SynergyUser GetUserProfile(string userName);
		string GetUserFullName(string usreName);
		string GetUserNameByEmail(string email);
		SynergyIdentity GetUserByEmail(string email);
		void UpdateDemoEmailLinks(string userName, List<string> emails);
		SynergyIdentity GetUserByEmailIncludingNonValid(string email);
		SynergyIdentity GetUserByProfileId(long profileId);
		void UpdateLastAccessInfo(string userName, string slug, DateTime datetime);
		string GetUserLastAccessSlug(string userName);
		IList<ListItemString> GetUserNamesByEmail(List<string> emails);
		void DeleteUser(string userName);
		void UpdatePreferenceCent(string userName, bool use);
		void UpdatePageSize(string userName, int pageSize);
		void UpdateDocumentViewName(string userName, string viewName);
		void UpdateDocumentSortOrder(string userName, string orderByField);
		void UpdateDocumentOrderByFieldAscending(string userName, bool orderByFieldAscending);
		/// <summary>
		/// Combined form of the three document setters above, taking the view name, sort field and
		/// direction in one call.
		/// </summary>
		void UpdateDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending);
		List<SynergyLogin> GetEmailsByUserName(string username);
		List<SynergyLogin> GetSecondaryEmailsIncludingNonConfirmed(string username);
		SynergyLogin MoveEmailToProfile(string username, string email);
		void UpdateGallerySettings(string userName, string imageGalleryViewName, string orderByField, bool orderByFieldAscending);
		void UpdateImageGalleryViewName(string userName, string viewName);	
		void UpdateWbsVideoDismissed(string userName, bool wbsVideoDismissed);
		/// <summary>
		/// Invoice documents have their own settings call, with the same view, sort field and
		/// direction parameters as UpdateDocumentSettings.
		/// </summary>
		void UpdateInvoiceDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending);
		void UpdatePortalWelcomeMessageDismissed(string userName, bool welcomeMessageDismissed);
		long? UpdateTimerStopTime(string userName, long? time);
		void UpdateDocumentTemplateVideoDismissed(string userName, bool docTemplateVideoDismissed);
		void UpdateProfileTermsAccepted(string userName);
		int GetFailedLoginAttemptCount(string userName);
		void IncrementFailedLoginAttemptCount(string userName);
		void ResetFailedLoginAttemptCount(string userName);
		void UpdateNotificationConfiguration(string username, bool sendImmediateUpdates, bool sendDailyUpdates);
	}
}
