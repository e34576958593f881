/*
 * Turns domain events into stored notifications and emails, and sends a once-a-day digest of
 * unread items. A NotificationMessage is either processed at once or put on a queue that
 * ProcessQueued drains; Process offers it to the feed item, note, to-do, leave and report handlers
 * in turn. Each handler loads its entity, builds a parameter dictionary, creates a Notification
 * and one recipient row per eligible contact, saves, then calls SendImmediateNotificationEmail,
 * which fills a localized resource template per recipient through ReplaceParamsWithValues.
 * SendDailyNotificationEmail separately pages unread grouped notifications, records a per-user
 * watermark in a log and renders a digest with inline images. Every repository call goes through
 * the shared _db unit of work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;
using System.Web;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Announcements;
using Bralario.Models.Notifications;
using Bralario.Resources;
using Bralario.Resources.EmailTemplates;
using Notification = Bralario.Models.Notifications.Notification;
using Invoice = Bralario.Models.Invoice;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Business.Common.Concrete {
    public class NotificationProcessorService : INotificationProcessorService {
        #region private vars

        /// <summary>
        /// Finds placeholder tokens such as {Contact.Name} inside resource templates;
        /// ReplaceParamsWithValues strips the braces from each match and uses what is left as a
        /// dictionary key.
        /// </summary>
        private static readonly Regex parameterNamePattern = new Regex("({[A-za-z0-9.]*})+");

        //image dimenstions 40x40
        private   const                int    PROFILE_PIC_WIDTH = 40;
        /// <summary>
        /// Link to the unread view of the notification manager; {0} is the base URL from the caller
        /// or the message attributes, so the link is absolute only when that base URL is.
        /// </summary>
        private   const                string NOTIFICATION_MANAGER_URL = "{0}/notifications#/unread";
        /// <summary>
        /// Unsubscribe endpoint: {0} is the base URL and {1} is DISABLE_NOTIFICATION_URL_TMPL after
        /// it has been filled, passed through the Encrypt extension and URL-encoded, so the whole
        /// request travels as one opaque query value.
        /// </summary>
        private   const                string DISABLE_NOTIFICATION_URL = "{0}/Account/UpdateNotificationSubscription?updateRequestData={1}";
        /// <summary>
        /// Fixed ContentId shared by the single inline picture of an immediate email and the cid:
        /// URL in its entry; the two must match for the template image to find the attachment.
        /// </summary>
        private   const                string PROFILE_PIC_CONTENT_ID = "ProfilePicOfDoer";
        /// <summary>
        /// Caps the digest three ways: it is the page size for reading grouped notifications and
        /// announcements, the limit on grouped notifications kept, and the final limit on the
        /// combined list of email entries.
        /// </summary>
        private   const                int    MAX_ITEMS_IN_DAILY_EMAIL = 10;
        /// <summary>
        /// Plain-text unsubscribe request, filled in order with user name, subscription type
        /// number, parent entity id, UTC timestamp and parent entity type number. The
        /// all-notifications and all-immediate variants pass 0 for both entity fields; per-item
        /// links pass the real parent id and type number.
        /// </summary>
        private   const                string DISABLE_NOTIFICATION_URL_TMPL = "username={0}&requestType={1}&ParentEntityId={2}&timestamp={3}&ParentEntityType={4}";
        /// <summary>
        /// Pattern for absolute times in immediate emails and announcement entries: full month
        /// name, two-digit day, unpadded 12-hour hour, minutes and the AM/PM designator, all
        /// rendered in the recipient's culture.
        /// </summary>
        private static              string DATE_STRING_FORMAT = "MMMM dd, h:mm tt";

        /// <summary>
        /// Shared unit of work for every repository call; handlers stage notifications and
        /// recipient rows and then call SaveChanges, and ProcessQueued resets it after each queued
        /// message.
        /// </summary>
        private readonly IDatabaseUnitOfWork      _db;
        /// <summary>
        /// Queue that New writes to outside debug mode and unit tests, and that ProcessQueued reads
        /// from.
        /// </summary>
        private readonly INotificationQueueRepository _queue;
        /// <summary>
        /// Builds the picture URL that is downloaded for doers; it is instantiated in the
        /// constructor rather than passed in.
        /// </summary>
        private readonly IUserImageService        _userImageService;
        private readonly IUserIdentityService     _userIdentityService;
        /// <summary>
        /// Delivers every rendered HTML email, both the daily digest and the immediate emails.
        /// </summary>
        private readonly IEmailSender             _emailSender;
        /// <summary>
        /// Supplies the clock only to SendDailyNotificationEmail; the other methods read
        /// DateTime.UtcNow directly, so a pinned provider in tests affects only the digest's now
        /// and the log timestamps.
        /// </summary>
        private readonly IDateTimeProvider        _dateTimeProvider;

        private const string ORG_NOTE_DETAIL_URL = "{0}/Organisation/{1}/Notes?searchText={2}";
        private const string PROJECT_NOTE_DETAIL_URL = "{0}/Project/{1}/{2}/Notes?searchText={2}";

        /// <summary>
        /// Maps a notification type to the resource key of its sentence template. The text builders
        /// read it with the indexer, so a type missing here throws KeyNotFoundException there.
        /// Several types share a generic key and rely on the Objecttype and Subject values to tell
        /// them apart; GetImmediateEmailTextForToDo may append _Assignee to the key found here.
        /// </summary>
        private static readonly Dictionary<string, string> MAP_NOTIFICATION_TYPE_RESX_KEY = new Dictionary<string, string>() {
            {NotificationType.NEW_CHAT, "Notification_Object_Created"},
            {NotificationType.NEW_CHAT_REPLY, "Notification_Object_Replied"},
            {NotificationType.NEW_ANNOUNCEMENT, "Notification_Object_Created"},
            {NotificationType.NEW_ANNOUNCEMENT_REPLY, "Notification_Object_Replied"},
            {NotificationType.NOTE_UPDATED, "Notification_Object_Updated"},
            {NotificationType.NOTE_REPLIED, "Notification_Object_Replied"},
            {NotificationType.NOTE_DELETED, "Notification_Note_Deleted"},
            {NotificationType.TODO_CREATED, "Notification_Object_Created"},
            {NotificationType.TODO_UPDATED, "Notification_Object_Updated"},
            {NotificationType.TODO_REPLIED, "Notification_Object_Replied"},
            {NotificationType.LEAVE_ADDED, "Notification_Leave_Added"},
            {NotificationType.LEAVE_REQUESTED, "Notification_Leave_Requested"},
            {NotificationType.LEAVE_ADDED_MANAGER, "Notification_Leave_Added_Manager"},
            {NotificationType.LEAVE_CHANGE_STATUS, "Notification_Leave_Change_Status"},
            {NotificationType.LEAVE_CHANGE_STATUS_MANAGER, "Notification_Leave_Change_Status_Manager"},
            {NotificationType.LEAVE_UPDATED, "Notification_Leave_Updated"},
            {NotificationType.LEAVE_UPDATED_MANAGER, "Notification_Leave_Updated_Manager"},
            {NotificationType.REPORT_EXPORT_COMPLETED, "Notification_Report_Export_Completed_Email"}
        };

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the injected collaborators; the image service is created here, so it cannot be
        /// swapped through the constructor.
        /// </summary>
        public NotificationProcessorService(IDatabaseUnitOfWork db,
                                            INotificationQueueRepository notificationQueue,
                                            IUserIdentityService userIdentityService, 
                                            IEmailSender emailSender, 
                                            IDateTimeProvider dateTimeProvider) {
            _db = db;
            _queue = notificationQueue;
            _userIdentityService = userIdentityService;
            _userImageService = new UserImageService();
            _emailSender = emailSender;
            _dateTimeProvider = dateTimeProvider;
        }
        #endregion

        #region INotificationProcessService Members

        /// <summary>
        /// Entry point for producers of notification events. In debug mode or under a unit test the
        /// message is processed synchronously and any exception reaches the caller; otherwise it is
        /// only enqueued and its effects appear when ProcessQueued next runs.
        /// </summary>
        public void New(NotificationMessage message) {
            if (WellKnownConfig.OnDebugMode || UnitTestDetector.IsInUnitTest) {
                Process(message);
            }
            else {
                _queue.AddMessageToQueue(message);
            }
        }
        
        /// <summary>
        /// Drains whatever the queue returns. Each message runs in its own try block, so a failure
        /// is logged with its type and the loop moves on to the next message.
        /// </summary>
        public void ProcessQueued() {
            foreach (NotificationMessage msg in _queue.GetMessage()) {
                try {
                    TraceLogger.LogTrace("Notification.Processing.Start -> " + msg.MessageType);
                    Process(msg);
                    TraceLogger.LogTrace("Notification.Processing.End -> " + msg.MessageType);
                }
                catch (Exception ex) {
                    TraceLogger.LogError("Notification.Processing.Error -> " + msg.MessageType + ". Exception -> " + ex.Message);
                    TraceLogger.LogException(ex);
                }
                finally {
                    // Runs whatever the outcome, so every message starts from a reset unit of work
                    // rather than inheriting what the previous message staged.
                    _db.Reset();
                }
            }
        }

        /// <summary>
        /// Runs the digest for every user returned by the identity service; the per-user catch logs
        /// and continues, so one failing profile does not stop the rest of the batch.
        /// </summary>
        public void SendDailyNotification(string baseUrl) {
            var startTime = DateTime.UtcNow;
            // Materialised once with ToList so the loop works over a fixed snapshot of users.
            List<Bralario.Infrastructure.Models.SynergyIdentity> allUsers = _userIdentityService.GetAllUsers().ToList();
            allUsers.ForEach(eachUser => {
                try {
                    SendDailyNotificationEmail(eachUser.UserName, baseUrl);
                }
                catch (Exception ex) {
                    TraceLogger.LogException(ex);
                }
            });
            var endTime = DateTime.UtcNow;
            var timeTaken = endTime.Subtract(startTime);
        }

        /// <summary>
        /// Sends one user's digest at most once per local calendar day and returns the grouped
        /// notifications it considered. The guards run in order: profile exists, at least one
        /// active organisation, logins found, digest enabled, not already sent today; each failed
        /// guard returns null and touches nothing.
        /// </summary>
        public List<GroupedNotification> SendDailyNotificationEmail(string username, string baseUrl) {
            // Read once from the provider so the same instant drives the today check, both log
            // timestamps and the date shown in the email.
            var now = _dateTimeProvider.UtcNow;
            SynergyUser userProfile = _userIdentityService.GetUserProfile(username);
            if (userProfile == null) {
                return null;
            }
            // An empty or null organisation list ends the run; the first organisation is needed
            // later for the header fragment.
            IList<Organisation> organisations = _db.Organisations.GetActiveOrganisationsForUser(username);
            if (organisations == null || organisations.Count == 0) {
                return null;
            }
            List<SynergyLogin> logins = _userIdentityService.GetEmailsByUserName(username);
            if (logins == null) {
                return null;
            }
            // The primary address is chosen before the opt-out check; it is null when no login is
            // flagged primary.
            string primaryEmail = logins.Where(eachLogin => eachLogin.IsPrimary).Select(eachLogin => eachLogin.ClaimEmail).FirstOrDefault();
            if (!userProfile.SendDailyNotificationEmail) {
                return null;
            }
            // The duplicate check compares calendar dates in the user's zone, so a new local day
            // makes the user eligible again even if fewer than 24 hours have passed. For example,
            // a last send at 23:30 local and a run at 00:15 local the next day have different
            // dates, so the digest is sent.
            var userLocalTime = now.AsLocalTime(userProfile.TimeZoneId);
            // A missing log, or a log with no last send time, means the user has never had a
            // digest and passes the check.
            SentNotificationLog log = _db.SentNotificationLogs.Get(username);
            if (log != null) {
                if (log.LastDailyNotificationSentTime != null) {
                    if (log.LastDailyNotificationSentTime.Value.AsLocalTime(userProfile.TimeZoneId)
                            .Date == userLocalTime.Date) {
                        return null;
                    }
                }
            }
            NotificationStatistics notificationStatistics;
            // Returns at most MAX_ITEMS_IN_DAILY_EMAIL groups and fills the New, Recent and Old
            // counters used for the header text.
            List<GroupedNotification> unreadNotifications = GetNotificationsToBeSent(username, userProfile.TimeZoneId, out notificationStatistics);
            // The highest notification id among the groups kept becomes the log watermark. With
            // groups holding ids 40 and 42 and another holding 45, the watermark is 45; with no
            // groups the previously logged id is carried forward, and with neither it is stored as
            // null.
            long maxNotificationId = 0;
            if (unreadNotifications.Count > 0) {
                maxNotificationId = unreadNotifications.SelectMany(eachNotification => eachNotification.Notifications)
                                                        .Max(eachNotification => eachNotification.Id);
            }
            else if (log != null && log.NotificationId != null) {
                maxNotificationId = log.NotificationId.Value;
            }

            // The log is created or updated before any email is built, but the SaveChanges at the
            // end is not reached if SendDailyEmail throws.
            if (log == null) {
                _db.SentNotificationLogs.Create(username, (newLog) => {
                    newLog.NotificationId = maxNotificationId > 0 ? maxNotificationId : (long?) null;
                    newLog.LastDailyNotificationSentTime = now;
                });
            }
            else {
                log.NotificationId = maxNotificationId > 0 ? maxNotificationId : (long?) null;
                log.LastDailyNotificationSentTime = now;
            }

            // Announcements are fetched as one page of MAX_ITEMS_IN_DAILY_EMAIL. The 24-hour
            // filter only decides whether an email is needed and sets RecentAnnouncementCount;
            // SendDailyEmail is still given the whole page, so older announcements on it are
            // listed as well.
            IPagingList<Announcement> unReadAnnouncements = GetAnnouncementsToBeSent(userProfile);
            List<Announcement> filteredAnnouncements = RemoveOldAnnouncements(unReadAnnouncements.Items);
            notificationStatistics.RecentAnnouncementCount = filteredAnnouncements?.Count() ?? 0;

            // An email goes out only when there is at least one grouped notification or one
            // announcement from the last day. The log update and SaveChanges happen either way, so
            // a user with nothing new is still marked as done for today.
            if ((unreadNotifications != null && unreadNotifications.Count > 0) ||
                (filteredAnnouncements != null && filteredAnnouncements.Count > 0)) {
                // The header fragment is based only on the first active organisation returned for
                // the user.
                string orgNameToEmbed = GetOrgNameForUser(userProfile.UserName, organisations.FirstOrDefault());
                SendDailyEmail(now, userProfile, primaryEmail, unreadNotifications, unReadAnnouncements, baseUrl, notificationStatistics, orgNameToEmbed,unReadAnnouncements?.Items?.Count());
            }

            // Commits the log change together with anything else staged during this user's run.
            _db.SaveChanges();
            // The grouped list is returned whether or not an email went out; only the early guards
            // return null.
            return unreadNotifications;
        }

        #endregion



        #region private methods

        /// <summary>
        /// Offers the message to each family handler in turn and stops at the first that reports it
        /// handled the message. The report handler is last in the chain and its result is not
        /// checked.
        /// </summary>
        private void Process(NotificationMessage msg) {
            if (ProcessFeedItemMsg(msg)) {
                return;
            }
            if (ProcessNoteMsg(msg)) {
                return;
            }
            if (ProcessToDoMsg(msg)) {
                return;
            }
            if (ProcessLeaveMsg(msg)) {
                return;
            }
            ProccessReportMsg(msg);
        }

        /// <summary>
        /// A contact counts as having a profile when it carries a non-blank user name; only such
        /// contacts can get a recipient row or an email.
        /// </summary>
        private bool HasProfile(Contact contact) {
            return !string.IsNullOrWhiteSpace(contact.UserName);
        }

        /// <summary>
        /// True when a non-follower record exists for the contact on the given parent entity. The
        /// default type 11 is the number GetEntityTypeIdFromNotification gives FEED_ITEM, which is
        /// why the feed item handlers call this without a type.
        /// </summary>
        private bool IsNonFollower(Contact contact, long parentEntityId, long parentEntityType = 11) {
            return _db.EntityNonFollowers.GetByContactId(contact.Id, parentEntityType, new List<long>() { parentEntityId }).Count() != 0;
        }

        /// <summary>
        /// Renders and sends the digest. Announcements are listed before grouped notifications and
        /// the combined list is cut to MAX_ITEMS_IN_DAILY_EMAIL, so 4 announcements and 10 groups
        /// give the 4 announcements and the first 6 groups. Profile pictures and three icons are
        /// attached inline and referenced through cid: URLs; every attachment and stream is
        /// disposed in the finally block, whether or not sending succeeds.
        /// </summary>
        private void SendDailyEmail(DateTime markedTime, 
                                    SynergyUser userProfile, 
                                    string primaryEmail, 
                                    List<GroupedNotification> unreadNotifications, 
                                    IPagingList<Announcement> unReadAnnouncements, 
                                    string baseUrl,
                                    NotificationStatistics notificationStatistics, 
                                    string orgNameToEmbed,
                                    int? unReadAnnouncementCount) {
            var dailyNotificationEmailModels = new DailyNotificationEmail();
            dailyNotificationEmailModels.RecipientName = userProfile.FirstName ?? string.Empty;

            dailyNotificationEmailModels.HeaderText    = GetHeaderText(notificationStatistics, unReadAnnouncementCount , orgNameToEmbed, userProfile.TimeZoneId);
            DateTime localMarkedDate = markedTime.AsLocalTime(userProfile.TimeZoneId);
            // The culture is resolved in steps: the CultureInfo constructor, then an exact name
            // match over all cultures, then en-AU only if enumerating cultures itself throws. When
            // no name matches, userCulture ends up null, and the formatting calls below then use
            // the thread's current culture.
            CultureInfo userCulture;
            try {
                userCulture = new CultureInfo(userProfile.CultureId);
            }
            catch (Exception ex) {
                try {
                    userCulture = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                             .Where(c => c.Name == userProfile.CultureId)
                                             .FirstOrDefault();
                }
                catch(Exception e) {
                    userCulture = new CultureInfo("en-AU");
                }
            }
            // MonthName and DateOfMonth come from the send time in the user's zone; the %d pattern
            // gives the day without a leading zero.
            dailyNotificationEmailModels.MonthName  = localMarkedDate.ToString("MMMM", userCulture);
            dailyNotificationEmailModels.DateOfMonth = localMarkedDate.ToString("%d",userCulture);
            // The badge count adds the number of groups kept, at most ten, to the TotalItems
            // reported for announcements, so it can exceed the number of entries actually shown.
            dailyNotificationEmailModels.TotalUnreadNotifications = (unreadNotifications?.Count ?? 0) + (unReadAnnouncements?.TotalItems ?? 0);
            const string urlTmpl = DISABLE_NOTIFICATION_URL_TMPL;
            // The digest-wide unsubscribe request uses the AllNotifications subscription type with
            // 0 for both entity fields; its timestamp comes from the system clock, not the
            // provider.
            string urlParams = string.Format(urlTmpl, userProfile.UserName, (int)NotificationSubscriptionType.AllNotifications, 0, DateTime.UtcNow.ToISODateTime(), 0);
            // The filled request goes through the Encrypt extension and is then URL-encoded so it
            // can ride as the single updateRequestData query value.
            urlParams = urlParams.Encrypt();
            urlParams                                  = WebUtility.UrlEncode(urlParams);
            dailyNotificationEmailModels.DisableNotificationUrl = string.Format(DISABLE_NOTIFICATION_URL, baseUrl, urlParams);
            // Entries are collected in one list of the base type so announcements and
            // notifications can share the trim to MAX_ITEMS_IN_DAILY_EMAIL.
            dailyNotificationEmailModels.NotificationEntries = new List<BaseNotificationEmailEntry>();
            dailyNotificationEmailModels.ViewNotificationUrl = string.Format(NOTIFICATION_MANAGER_URL, baseUrl);
            // Only groups tied to a contact contribute a picture; repeated contacts are collapsed
            // inside DownloadAllProfilePics.
            var contactIds = unreadNotifications.Where(eachItem => eachItem.ContactId != null)
                                                .Select(eachItem => eachItem.ContactId.Value)
                                                .ToList();
            List<Tuple<long, string, byte[]>> profilePicDownloadedInMemory = DownloadAllProfilePics(contactIds);
            // Announcements are added first, so they survive the trim ahead of grouped
            // notifications. Each shows its start date in the user's zone, or an empty string when
            // it has none.
            if (unReadAnnouncements.Items != null && unReadAnnouncements.Items.Count > 0) {
                foreach (Announcement eachAnnouncement in unReadAnnouncements.Items) {
                    string notificationTimeInUserTimezone = GetDateStringInUserTimezone(eachAnnouncement.StartDate, userCulture, userProfile.TimeZoneId);
                    var announcementEntry = new AnnouncementEmailEntry() {
                        NotificationText = eachAnnouncement.Subject,
                        Content = eachAnnouncement.MarkedUpText,
                        AnnouncementType = eachAnnouncement.Type,
                        Timestamp = notificationTimeInUserTimezone

                    };
                    dailyNotificationEmailModels.NotificationEntries.Add(announcementEntry);
                }
            }

            // Each group's time is converted to the user's zone before formatting, so two
            // recipients in different zones see different clock times for the same group.
            if (unreadNotifications != null && unreadNotifications.Count > 0) {
                foreach (GroupedNotification eachUnreadNotification in unreadNotifications) {
                    DateTime modificationTimeInUserTimezone = eachUnreadNotification.CreatedOn.AsLocalTime(userProfile.TimeZoneId);

                    // Looks up the content id downloaded for this group's contact; it is null when
                    // the group has no contact or the picture could not be fetched, and the entry
                    // then gets an empty picture URL.
                    string eachProfileImageStreamForContent = eachUnreadNotification.ContactId == null
                                                                                        ? null
                                                                                        : profilePicDownloadedInMemory.Where(eachProfilePic => eachProfilePic.Item1 == eachUnreadNotification.ContactId.Value)
                                                                                                        .Select(eachProfilePic => eachProfilePic.Item2)
                                                                                                        .FirstOrDefault();

                    // Each entry gets its own unsubscribe link for just its parent entity, using
                    // SingleItem and the type number from GetEntityTypeIdFromNotification.
                    urlParams   = string.Format(urlTmpl, userProfile.UserName, (int)NotificationSubscriptionType.SingleItem, eachUnreadNotification.ParentEntityId, DateTime.UtcNow.ToISODateTime(),GetEntityTypeIdFromNotification(eachUnreadNotification));
                    urlParams                                  = urlParams.Encrypt();
                    urlParams                                  = WebUtility.UrlEncode(urlParams);
                    var subscribeUrl                           = string.Format(DISABLE_NOTIFICATION_URL, baseUrl, urlParams);
                    // The entry timestamp uses its own pattern with the literal word at and a
                    // zero-padded hour, unlike DATE_STRING_FORMAT used for announcements.
                    var notificationEntry                      = new NotificationEmailEntry() {
                        ContactId = eachUnreadNotification.ContactId ?? 0,
                        ContactName = eachUnreadNotification.ContactName,
                        ProfilePictureUrl = string.IsNullOrWhiteSpace(eachProfileImageStreamForContent) ? string.Empty : "cid:" + eachProfileImageStreamForContent,
                        NotificationText = eachUnreadNotification.Text,
                        AdditionalText = eachUnreadNotification.AdditionalText,
                        Timestamp = modificationTimeInUserTimezone.ToString("MMMM %d 'at' hh:mm tt", userCulture),
                        UnfollowUrl = subscribeUrl
                    };
                    dailyNotificationEmailModels.NotificationEntries.Add(notificationEntry);
                }    
            }

            // Trims the combined list; pictures were downloaded for every group contact, so
            // attachments can include images whose entries were cut.
            dailyNotificationEmailModels.NotificationEntries = dailyNotificationEmailModels.NotificationEntries.Take(MAX_ITEMS_IN_DAILY_EMAIL).ToList();
            // Partial views for the three announcement types let the digest template render
            // announcement entries alongside notifications.
            var partialViews        = new List<string>() {"AlertAnnouncement","NoticeAnnouncement","NewstuffAnnouncement"};
            // The body is rendered before any attachment is built, so a template failure leaves
            // nothing to dispose.
            string emailBodyRendered       = TemplateBuilder.RenderFromResourceWithIncludes("DailyNotification", dailyNotificationEmailModels, "_BaseLayoutSystemEmails", partialViews);
            var memoryStreamsForProfilePics = new List<MemoryStream>();
            var attachments = new List<Attachment>();
            try {
                profilePicDownloadedInMemory.ForEach(eachTuple => {
                    var ms              = new MemoryStream(eachTuple.Item3);
                    var attachment      = new Attachment(ms, ("PROFILE_PIC_CONTENT_ID_" + eachTuple.Item2));
                    attachment.ContentId       = eachTuple.Item2;
                    attachment.ContentType     = new ContentType("image/*");
                    attachment.ContentType.MediaType = "image/png";

                    memoryStreamsForProfilePics.Add(ms);
                    attachments.Add(attachment);
                });
                //Synergy-4410, for adding icons in email
                byte[] bytesInformationIcon = ResourceLoader.BytesFromResourceImage("i-other.png");
                byte[] bytesErrorIcon = ResourceLoader.BytesFromResourceImage("i-alert.png");
                byte[] bytespageIcon = ResourceLoader.BytesFromResourceImage("i-announcement.png");
                var memoryStreamForPageIcon = new MemoryStream(bytespageIcon);
                var pageiconAttachment = new Attachment(memoryStreamForPageIcon, "stuffIcon");
                pageiconAttachment.ContentId = "stuffIcon";
                pageiconAttachment.ContentType = new ContentType("image/*");
                pageiconAttachment.ContentType.MediaType = "image/png";
                var memoryStreamForInfoIcon = new MemoryStream(bytesInformationIcon);
                var infoAttachment = new Attachment(memoryStreamForInfoIcon, "noticeIcon");
                infoAttachment.ContentId = "noticeIcon";
                infoAttachment.ContentType = new ContentType("image/*");
                infoAttachment.ContentType.MediaType = "image/png";
                var memoryStreamForErrorIcon = new MemoryStream(bytesErrorIcon);
                var errorAttachment = new Attachment(memoryStreamForErrorIcon, "alertIcon");
                errorAttachment.ContentId = "alertIcon";
                errorAttachment.ContentType = new ContentType("image/*");
                errorAttachment.ContentType.MediaType = "image/png";
                // Streams are tracked in their own list because they are disposed explicitly in
                // the finally block alongside the attachments.
                memoryStreamsForProfilePics.Add(memoryStreamForInfoIcon);
                memoryStreamsForProfilePics.Add(memoryStreamForErrorIcon);
                memoryStreamsForProfilePics.Add(memoryStreamForPageIcon);
                attachments.Add(infoAttachment);
                attachments.Add(errorAttachment);
                attachments.Add(pageiconAttachment);

                // The subject carries the send date in the user's zone, formatted with the
                // culture's long date pattern.
                _emailSender.SendHTML(userId: 0 /*Sending to an external user hence no organisation Id*/, 
                                      organisationSlug: string.Empty, 
                                      toAddresses: new List<string>() {primaryEmail}, 
                                      subject: $"[Synergy] Daily notification summary for {localMarkedDate.ToString("D", userCulture)}", 
                                      message: emailBodyRendered, 
                                      attachments: attachments);
            }
            finally {
                // Cleanup runs even when SendHTML throws, so the in-memory streams are released
                // for each user in the batch.
                if (attachments != null) {
                    attachments.ForEach(eachAttachment => {
                        eachAttachment.Dispose();
                    });
                }
                if (memoryStreamsForProfilePics != null) {
                    memoryStreamsForProfilePics.ForEach(eachMs => {
                        eachMs.Dispose();
                    });
                }
           }
        }

        /// <summary>
        /// Walks unread grouped notifications page by page, keeping the first
        /// MAX_ITEMS_IN_DAILY_EMAIL groups and counting age buckets; paging ends after a short page
        /// or once any group older than 48 hours has been seen. Example: TotalItems 25 and a first
        /// page of 10 with 3 groups within 24 hours, 4 between 24 and 48 and 3 older give New 3,
        /// Recent 4, stopLoop true and Old 25 minus 3 minus 4, which is 18.
        /// </summary>
        private List<GroupedNotification> GetNotificationsToBeSent(string username, string userTimezone, out NotificationStatistics statistics) {
            statistics = new NotificationStatistics();
            var notificationsToBeMarked = new List<List<Notification>>();
            var unreadNotifications = new List<GroupedNotification>();
            // Ages are measured from now in the user's zone, read from the system clock rather
            // than the injected provider.
            var userCurrentDateTime = DateTime.UtcNow.AsLocalTime(userTimezone);
            statistics.MostRecentNotificationDate = userCurrentDateTime;
            int pageNo = 1;
            int pageSize = MAX_ITEMS_IN_DAILY_EMAIL;
            bool stopLoop = false;
            bool continueLoop = true;
            var criteria = new NotificationsCriteria() { Page = pageNo, PageSize = pageSize };
            var unreadGroupedNotifications = _db.Notifications.GetGrouped(username, criteria);
            // Old starts as the total reported by the first page and has New and Recent subtracted
            // after the loop, so it counts every group not seen as younger than 48 hours,
            // including groups never fetched.
            statistics.Old = unreadGroupedNotifications.TotalItems;
            do {
                // A page with fewer than pageSize items is treated as the last one, so no further
                // page is requested.
                if (unreadGroupedNotifications == null || unreadGroupedNotifications.Items == null || unreadGroupedNotifications.Items.Count < pageSize) {
                    continueLoop = false;
                }
                if (unreadGroupedNotifications != null && unreadGroupedNotifications.Items != null) {
                    foreach (List<Notification> eachGrouped in unreadGroupedNotifications.Items) {
                        var eachGroup = new GroupedNotification();
                        eachGroup.Map(eachGrouped, username);
                        // Groups beyond the cap are still classified, so the counters reflect
                        // every group read, not only those that will be emailed.
                        if (unreadNotifications.Count < MAX_ITEMS_IN_DAILY_EMAIL) {
                            unreadNotifications.Add(eachGroup);
                        }

                        var notificationTimeInUserTimezone = eachGroup.CreatedOn.AsLocalTime(userTimezone);
                        var differenceHours = (userCurrentDateTime - notificationTimeInUserTimezone).TotalHours;
                        // At the boundaries, exactly 24 hours counts as New and exactly 48 as
                        // Recent; anything over 48 sets stopLoop, though the rest of the current
                        // page is still counted.
                        if (differenceHours <= 24) {
                            statistics.New++;
                        }
                        else if (differenceHours > 24 && differenceHours <= 48) {
                            statistics.Recent++;
                        }
                        else if (differenceHours > 48) {
                            stopLoop = true;
                        }
                    }
                }

                // The next page is requested only when the current one was full; a stopLoop raised
                // during this page still ends the loop after that fetch.
                if (continueLoop) {
                    criteria.Page++;
                    unreadGroupedNotifications = _db.Notifications.GetGrouped(username, criteria);
                }
            }
            while (!stopLoop && continueLoop != false);
            statistics.Old = statistics.Old - statistics.New - statistics.Recent;
            
            return unreadNotifications;
        }
        

        /// <summary>
        /// Reads the first page of announcements visible to the user, MAX_ITEMS_IN_DAILY_EMAIL
        /// long. The identity passed to the repository is built from the profile with an empty base
        /// URL.
        /// </summary>
        private IPagingList<Announcement> GetAnnouncementsToBeSent(SynergyUser user) {
            var siteName = new UserIdentity(user.UserName, user.Email, user.ProfileId, timezoneId: user.TimeZoneId, baseUrl: string.Empty);
            var pageNo = 1;
            var pageSize = MAX_ITEMS_IN_DAILY_EMAIL;
            var criteria = new AnnouncementsCriteria() { Page = pageNo, PageSize = pageSize };
            return _db.Announcements.GetAnnouncements(siteName, criteria);
        }

        /// <summary>
        /// Downloads one picture per distinct contact and names each with a running content id. The
        /// counter advances only on success: for contacts 5, 7, 5, 9 where 7 fails, contact 5 gets
        /// suffix 1, the repeat of 5 is skipped and 9 gets suffix 2. Missing contacts and failed
        /// downloads are simply left out, which callers treat as no picture.
        /// </summary>
        private List<Tuple<long, string, byte[]>> DownloadAllProfilePics(List<long> contactIds) {
            var listOfProfilePicsInStreamForContent = new List<Tuple<long, string, byte[]>>();
            int profilePicCounter = 1;
            foreach (var eachContactId in contactIds) {
                if (listOfProfilePicsInStreamForContent.Where(eachTuple => eachTuple.Item1 == eachContactId).Any()) {
                    continue;
                }
                Contact contact = _db.Contacts.GetById(eachContactId);
                if (contact == null) {
                    continue;
                }
                byte[] profilePicOfDoer = GetProfilePicOfDoer(contact.Email, contact.Name);
                if (profilePicOfDoer == null) {
                    continue;
                }
                listOfProfilePicsInStreamForContent.Add(new Tuple<long, string, byte[]>(contact.Id, "PROFILE_PIC_CONTENT_ID_" + profilePicCounter, profilePicOfDoer));
                profilePicCounter++;
            }
            return listOfProfilePicsInStreamForContent;
        }

        private long GetEntityTypeIdFromNotification(GroupedNotification groupedNotification) {
            long parentEntityTypeId = 11;
            string referencedEntityType = groupedNotification.ParentEntityType;
            switch (referencedEntityType) {
                case EntityType.FEED_ITEM: parentEntityTypeId = 11; break;
                case EntityType.NOTE: parentEntityTypeId = 7; break;
                case EntityType.TODO: parentEntityTypeId = 12; break;
                case EntityType.LEAVE: parentEntityTypeId = 15; break;
            }
            return parentEntityTypeId;
        }

        /// <summary>
        /// Keeps announcements dated less than 24 hours before now in a fixed Australian Eastern
        /// time zone. A null or empty input yields an empty list, never null.
        /// </summary>
        private List<Announcement> RemoveOldAnnouncements(IList<Announcement> announcements) {
            if (announcements == null || announcements.Count == 0) {
                return new List<Announcement>();
            }
            var nowInSydney = DateTime.UtcNow.AsLocalTime("AUS Eastern Standard Time");
            var filteredAnnouncements = new List<Announcement>();
            announcements.ToList()
                .ForEach(eachAnnouncement => {
                    // The first non-null of PublishedDate and StartDate is compared as stored;
                    // only CreatedDate, the last fallback, is converted to that zone first.
                    var announcementDate = eachAnnouncement.PublishedDate ??
                                            eachAnnouncement.StartDate ??
                                            eachAnnouncement.CreatedDate.AsLocalTime("AUS Eastern Standard Time");
                    if (IsLessThanDay(nowInSydney, announcementDate)) {
                        filteredAnnouncements.Add(eachAnnouncement);
                    }
                });
            return filteredAnnouncements;
        }

        /// <summary>
        /// True when dt1 is less than 24 hours after dt2; a dt2 later than dt1 gives a negative
        /// span and also counts. For example, 10:00 against 09:00 on the previous day is 25 hours
        /// and returns false.
        /// </summary>
        private bool IsLessThanDay(DateTime dt1, DateTime dt2) {
            var ts = dt1 - dt2;
            return ts.TotalHours < 24;
        }
        // synergy-3420
        private string GetHeaderText(NotificationStatistics statistics, int? announcementCount, string orgNameToEmbed,string usertimeZone) {
            // The header sentence is produced by DailyNotificationEmailMessageBuilder from the
            // statistics object.
            return DailyNotificationEmailMessageBuilder.Build(statistics);
        }

        /// <summary>
        /// Builds the subject fragment of a header phrase for the user in this organisation: a
        /// staff member gets the bolded organisation name followed by the localized isn't, a
        /// personnel contact gets its parent contact's display name the same way, and anyone else,
        /// including a user with no contact there, gets you aren't in lower case. The organisation
        /// must not be null; the caller passes the first of a list already checked to be non-empty.
        /// </summary>
        private string GetOrgNameForUser(string username, Organisation organisation) {
            var contact = _db.Contacts.GetContactByUserName(organisation.Id, username);
            if (contact == null) {
                return Strings.You.ToLower() + " " + Strings.Arent.ToLower();
            }
            else {
                if (contact.IsStaff) return $"<strong>{organisation.Name}</strong> {Strings.Isnt.ToLower()}";
                else if (contact.ContactTypeId == ContactType.Personnel) return $"<strong>{contact.ParentContactNameDisplay}</strong> {Strings.Isnt.ToLower()}";
                else return Strings.You.ToLower() + " " + Strings.Arent.ToLower();
            }
        }

        /// <summary>
        /// Emails a newly published announcement to every valid user who has a primary login and
        /// immediate emails switched on. The message must carry a numeric Announcement.Id and a
        /// BaseUrl, which is read with the indexer. Nothing is sent for an announcement that is
        /// missing, inactive, unpublished or past its expiry.
        /// </summary>
        public void ProcessAnnouncementPublishMessage(NotificationMessage message) {
            if (!message.Attributes.ContainsKey("Announcement.Id")) {
                return;
            }
            var announcementId = message.Attributes["Announcement.Id"].ToString();
            long id = -1;
            // A non-numeric id ends the method quietly instead of throwing.
            if (!long.TryParse(announcementId, out id)) {
                return;
            }
            var baseUrl = message.Attributes["BaseUrl"].ToString();
            var now = DateTime.UtcNow;
            var announcement = _db.Announcements.GetById(id);
            // Expiry is compared against UTC now; a null expiry date means the announcement never
            // expires.
            if (announcement == null || !announcement.IsActive || !announcement.IsPublished || (announcement.ExpiryDate != null && now > announcement.ExpiryDate)) {
                return;
            }
            // The user query runs on a separate context opened here. The join keeps only primary
            // logins, so each valid user appears once per primary login, and Name falls back to
            // the user name when there is no first name.
            using (var db = new SynergyDbContext()) {
                var userProfiles = (from eachUser in db.Users
                                    join eachLogin in db.SynergyLogins on eachUser.UserName equals eachLogin.UserName
                                    where eachUser.Valid == true && eachLogin.IsPrimary == true
                                    select new {
                                        Email = eachLogin.ClaimEmail,
                                        Name = eachUser.FirstName ?? eachUser.UserName,
                                        SendImmediateNotificationEmail = eachUser.SendImmediateNotificationEmail,
                                        SendDailyNotificationEmail = eachUser.SendDailyNotificationEmail,
                                        Username = eachLogin.UserName,
                                        CultureId = eachUser.CultureId,
                                        TimezoneId = eachUser.TimeZoneId
                                    });
                foreach (var eachUser in userProfiles) {
                    // Users who only want the digest are skipped, and so is one fixed sample user
                    // name.
                    if (eachUser.SendImmediateNotificationEmail && eachUser.Username != "SampleUser") {
                        // Each send has its own catch, so a failed recipient is logged with its
                        // message and stack trace and the rest still receive the announcement.
                        try {
                            SendImmediateAnnouncementEmail(eachUser.Username, eachUser.CultureId, eachUser.TimezoneId, eachUser.Name, eachUser.Email, baseUrl, announcement);
                        }
                        catch (Exception ex) {
                            TraceLogger.LogError($"Error sending - immediate announcement notification email - [{ex.Message}][{ex.StackTrace}]");
                            TraceLogger.LogException(ex);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Shared final step for immediate emails. The doer's picture and the organisation are
        /// fetched once; then each recipient with a user name, a profile and immediate emails
        /// switched on gets a localized text from fnGetNotificationText, the text from
        /// fnGetAdditionalText, a per-item unsubscribe link and the email itself. Errors are caught
        /// per recipient, so one failure is logged and the next person is still handled.
        /// </summary>
        private void SendImmediateNotificationEmail(NotificationMessage message,
                                                    Notification notification,
                                                    List<Contact> recipients,
                                                    Func<SynergyUser, string> fnGetNotificationText,
                                                    Func<string> fnGetAdditionalText,
                                                    long parentEntityId,
                                                    long parentEntityType,
                                                    string emailSubject) {
            string baseUrl = string.Empty;
            byte[] profilePicOfDoer;
            using (var db = new SynergyDbContext()) {
                baseUrl = string.Empty;
                // TryGetValue leaves baseUrl null when the message has no BaseUrl attribute, and
                // the links below are built from that value.
                message.Attributes.TryGetValue("BaseUrl", out baseUrl);
                profilePicOfDoer = GetProfilePicOfDoer(notification.Contact.Email, notification.Contact.UserName);
                // The organisation is only needed for its slug, which is passed to the email
                // sender.
                Organisation organisation = _db.Organisations.GetById(notification.OrganisationId);
                recipients.ForEach(eachRecipient => {
                    try {
                        // Returning from the lambda skips only the current recipient, not the rest
                        // of the list.
                        if (String.IsNullOrWhiteSpace(eachRecipient.UserName)) {
                            return;
                        }
                        SynergyUser recipientProfile = _userIdentityService.GetUserProfile(eachRecipient.UserName);
                        if (recipientProfile == null) {
                            return;
                        }
                        if (!recipientProfile.SendImmediateNotificationEmail) {
                            return;
                        }
                        bool isDoerExternal = notification.NotificationType == NotificationType.NEW_ANNOUNCEMENT_REPLY &&
                                              !eachRecipient.IsStaff && !notification.Contact.IsStaff && eachRecipient.Id != notification.Contact.Id;
                        string doerName = string.Empty;
                        string notificationText = string.Empty;
                        if (isDoerExternal) {
                            notificationText = GenerateObfuscatedExternalUserNotificationTextForEmail(notification, recipientProfile, "Announcement");
                            string imageUrlForObfuscateExternalUser = baseUrl + Strings.Transparent40By40ImageLocation;
                            profilePicOfDoer = GetBlankProfilePic(imageUrlForObfuscateExternalUser);
                            doerName = "External User on Synergy";
                        }
                        else {
                            notificationText = fnGetNotificationText(recipientProfile);
                            doerName = $"{notification.Contact.Name} on Synergy";
                        }
                        var additionalText = fnGetAdditionalText();
                        // The culture falls back to en-US when the profile has no culture id; an
                        // id the runtime rejects makes the constructor throw, and the
                        // per-recipient catch logs it.
                        var userCulture = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
                        // The timestamp is the notification start in the recipient's zone, or
                        // empty when there is no start date.
                        string notificationTimeInUserTimezone = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
                        string urlTmpl = DISABLE_NOTIFICATION_URL_TMPL;
                        // The per-item unsubscribe request names this recipient, the SingleItem
                        // type, and the parent entity id and type number passed in by the handler.
                        string urlParams = string.Format(urlTmpl,
                                                         recipientProfile.UserName,
                                                         (int) NotificationSubscriptionType.SingleItem,
                                                         parentEntityId,
                                                         DateTime.UtcNow.ToISODateTime(),
                                                         parentEntityType
                        );
                        urlParams = urlParams.Encrypt();
                        urlParams                    = WebUtility.UrlEncode(urlParams);
                        var subscribeUrl             = string.Format(DISABLE_NOTIFICATION_URL, baseUrl, urlParams);
                        notification.GetParameters();
                        // The email subject is the localized immediate prefix followed by
                        // emailSubject, which each handler passes as the item's subject.
                        SendEmail(baseUrl, organisation.Slug, eachRecipient, profilePicOfDoer, notificationText, additionalText, subscribeUrl, notificationTimeInUserTimezone, emailSubject, doerName);
                    }
                    catch (Exception ex2) {
                        TraceLogger.LogError("Error : Immediate notification email. Exception -> " + ex2.Message + ", StackTrace -> " + ex2.StackTrace);
                        TraceLogger.LogException(ex2);
                    }
                });
            }
        }

        /// <summary>
        /// Renders and sends a one-entry immediate email to a single contact. Besides the per-item
        /// unfollow link supplied by the caller, it adds a link that switches off all immediate
        /// notifications for the recipient. The doer's picture is attached inline under
        /// PROFILE_PIC_CONTENT_ID, the same id used in the entry's cid: URL.
        /// </summary>
        private void SendEmail(string baseUrl,
                               string organisationSlug,
                               Contact recipient,
                               byte[] profilePicOfDoer,
                               string notificationText,
                               string additionalText,
                               string unFollowUrl,
                               string timestamp,
                               string emailSubjectPrefix,
                               string fromDisplayName = null) {
            var emailModel                   = new ImmediateNotificationEmail();
            emailModel.RecipientName         = recipient.Name;
            emailModel.ViewNotificationUrl   = string.Format(NOTIFICATION_MANAGER_URL, baseUrl);
            string urltemp                               = DISABLE_NOTIFICATION_URL_TMPL;
            // The all-immediate unsubscribe request uses the ImmediateNotifications type with 0
            // for both entity fields.
            string urlParam                              = string.Format(urltemp, recipient.UserName, (int) NotificationSubscriptionType.ImmediateNotifications, 0, DateTime.UtcNow.ToISODateTime(), 0);
            urlParam                                     = urlParam.Encrypt();
            urlParam                                     = WebUtility.UrlEncode(urlParam);
            emailModel.DisableNotificationUrl   = string.Format(DISABLE_NOTIFICATION_URL, baseUrl, urlParam);

            emailModel.NotificationEntries = new List<BaseNotificationEmailEntry>() {
                new NotificationEmailEntry() {
                    // ContactId and ContactName in the entry are the recipient's, not the doer's.
                    ContactId = recipient.Id,
                    ContactName = recipient.Name,
                    ProfilePictureUrl = "cid:" + PROFILE_PIC_CONTENT_ID,
                    NotificationText = notificationText,
                    AdditionalText = additionalText,
                    Timestamp = timestamp,
                    UnfollowUrl = unFollowUrl
                }
            };
            // A null profilePicOfDoer is replaced with an empty picture, so the e-mail is still
            // sent to that recipient.
            using (var ms = new MemoryStream(profilePicOfDoer ?? new byte[0])) {
                // The body is rendered and the email sent inside the using block, because the
                // attachment reads from ms and must be sent before the stream is disposed.
                Attachment profilePicAttachment = new Attachment(ms, PROFILE_PIC_CONTENT_ID);
                profilePicAttachment.ContentId   = PROFILE_PIC_CONTENT_ID;
                profilePicAttachment.ContentType = new ContentType("image/*");
                var emailBodyRendered            = TemplateBuilder.RenderFromResource("ImmediateNotification", emailModel, "_BaseLayoutSystemEmails");
                // The email is sent under the recipient's organisation id and the slug passed in;
                // fromDisplayName carries the doer's or the generic external sender name.
                _emailSender.SendHTML(recipient.OrganisationId, organisationSlug, toAddresses: new List<string>() {recipient.Email},
                                      subject: Strings.ImmediateEmailSubjectPrefix + " " + emailSubjectPrefix, message: emailBodyRendered,
                                      attachments: new List<Attachment>() {profilePicAttachment}, fromDisplayName: fromDisplayName);
            };
        }

        /// <summary>
        /// Sends one announcement email for ProcessAnnouncementPublishMessage. A throwaway
        /// SynergyUser carries the culture id so GetUserCulture can apply its en-US fallback.
        /// ElapsedTime holds the published date in the recipient's zone formatted with
        /// DATE_STRING_FORMAT, or an empty string when there is no published date.
        /// </summary>
        private void SendImmediateAnnouncementEmail(string username, string cultureId, string timezoneId, string recipientName, string recipientEmail, string baseUrl, Announcement announcement) {
            var user = new SynergyUser() { CultureId = cultureId };
            user.UserName = username;
            var userCulture = GetUserCulture(user);
            var timeAgo = GetDateStringInUserTimezone(announcement.PublishedDate, userCulture, timezoneId);
            var emailModel = new ImmediateNotificationEmail();
            emailModel.RecipientName = recipientName;
            // The link to the notification manager is the only link in this email; no unsubscribe
            // URL is set on the model.
            emailModel.ViewNotificationUrl = string.Format(NOTIFICATION_MANAGER_URL, baseUrl);
            emailModel.NotificationEntries = new List<BaseNotificationEmailEntry>() {
                new AnnouncementEmailEntry() {
                        NotificationText  = announcement.Text,
                        AnnouncementType = announcement.Type,
                        ElapsedTime = timeAgo
                }
            };
            // Two icons are attached under the noticeIcon and alertIcon content ids, matching the
            // two announcement partial views included below.
            byte[] infoIconImageBytes = ResourceLoader.BytesFromResourceImage("i-announcement");
            byte[] errorIconImageBytes = ResourceLoader.BytesFromResourceImage("i-alert.png");

            // Both streams stay open until SendHTML returns, since the attachments read from them
            // while the message is sent.
            using (var infoMs = new MemoryStream(infoIconImageBytes)) {
                using (var errorms = new MemoryStream(errorIconImageBytes)) {
                    var infoIconAttachment = new Attachment(infoMs, "noticeIcon");
                    infoIconAttachment.ContentId = "noticeIcon";
                    infoIconAttachment.ContentType = new ContentType("image/*");
                    var errorIconAttachment = new Attachment(errorms, "alertIcon");
                    errorIconAttachment.ContentId = "alertIcon";
                    errorIconAttachment.ContentType = new ContentType("image/*");
                    var partialViews = new List<string>() { "AlertAnnouncement", "NoticeAnnouncement"};
                    var emailBodyRendered = TemplateBuilder.RenderFromResourceWithIncludes("ImmediateNotification", emailModel, "_BaseLayoutSystemEmails", partialViews);
                    _emailSender.SendHTML(userId: 0 /*Sending to an external user hence no organisation Id*/,
                                          organisationSlug: string.Empty,
                                          toAddresses: new List<string>() { recipientEmail },
                                          subject: "[Synergy] New announcement",
                                          message: emailBodyRendered,
                                          attachments: new List<Attachment>() { infoIconAttachment, errorIconAttachment });
                };
            };
        }

        /// <summary>
        /// Returns the doer's picture bytes, or null on any failure. The inner catch silently
        /// covers download errors, while the outer catch logs failures raised before the download,
        /// such as while building the URL.
        /// </summary>
        private byte[] GetProfilePicOfDoer(string email, string name) {
            try {
                var imageUrl = _userImageService.UserImageUrl(PROFILE_PIC_WIDTH, email, name);
                using (var wc = new WebClient()) {
                    try {
                        return wc.DownloadData(imageUrl);
                    }
                    catch {
                        return null;
                    }
                }
            }
            catch (Exception ex) {
                TraceLogger.LogError("Notification.ImmediateEmail => Error downloading profic Pic for Email - " + email + ", name - " + name);
                TraceLogger.LogException(ex);
                return null;
            }
        }
        /// <summary>
        /// Downloads the transparent placeholder used for external doers; a failure is logged and
        /// returns null, which SendEmail turns into an empty attachment.
        /// </summary>
        private byte[] GetBlankProfilePic(string imageUrl) {
            try {
                using (var wc = new WebClient()) {
                    return wc.DownloadData(imageUrl);
                }
            }
            catch (Exception ex) {
                TraceLogger.LogError("Notification.ImmediateEmail => Error downloading blank profile pic - imageUrl - " + imageUrl);
                TraceLogger.LogException(ex);
                return null;
            }
        }
        /// <summary>
        /// Fills a resource template. Each token found by parameterNamePattern is looked up first
        /// in the notification's own parameters and then in commonParameters, so a key present in
        /// both takes the notification value. Every occurrence of a token is replaced at once, null
        /// parameter values become empty text, and tokens found in neither dictionary stay as
        /// written. Example: {Contact.Name} {CreateVerb} with Contact.Name X and CreateVerb created
        /// gives X created.
        /// </summary>
        private static string ReplaceParamsWithValues(string template, 
                                                      Dictionary<string, object> parameters, 
                                                      Dictionary<string, string> commonParameters) {
            string notificationText        = template;
            // Matches are taken from the original template, so text inserted by a replacement is
            // never scanned for further tokens.
            for (Match match = parameterNamePattern.Match(template); match != null && match.Success; match = match.NextMatch()) {
                var paramterName = match.Value.Replace("{", string.Empty).Replace("}", string.Empty);
                if (parameters.ContainsKey(paramterName)) {
                    object value = parameters[paramterName];
                    notificationText                         = notificationText.Replace(match.Value, value == null ? string.Empty : value.ToString());
                }
                else if (commonParameters.ContainsKey(paramterName)) {
                    var value =  commonParameters[paramterName];
                    notificationText = notificationText.Replace(match.Value, value.ToString());
                }
            }
            return notificationText;
        }

        /// <summary>
        /// Returns an empty string for a null date; otherwise converts the value to the given zone
        /// and applies DATE_STRING_FORMAT in the given culture.
        /// </summary>
        private string GetDateStringInUserTimezone(DateTime? dateTimeToConvert, CultureInfo userCulture,  string userTimezoneId) {
            var dateInString = string.Empty;
            if (dateTimeToConvert.HasValue) {
                dateInString = dateTimeToConvert.Value.AsLocalTime(userTimezoneId).ToString(DATE_STRING_FORMAT, userCulture);
            }
            return dateInString;
        }
        /// <summary>
        /// A blank culture id falls back to en-US; any other id is passed straight to the
        /// CultureInfo constructor.
        /// </summary>
        private CultureInfo GetUserCulture(SynergyUser user) {
            return new CultureInfo((string.IsNullOrWhiteSpace(user.CultureId) ? "en-US" : user.CultureId));
        }

        /// <summary>
        /// A blank image URL returns null, but download errors are not caught here and reach the
        /// caller.
        /// </summary>
        private byte[] DownloadProfilePic(SynergyUser synergyUser, string email) {
            var imageUrl    = _userImageService.UserImageUrl(PROFILE_PIC_WIDTH, email, synergyUser.UserName);
            if (string.IsNullOrWhiteSpace(imageUrl)) {
                return null;
            }
            using (var wc   = new WebClient()) {
                return wc.DownloadData(imageUrl);
            };
        }
        #region Process Leave things 
        /// <summary>
        /// Claims the three leave message types and returns true for them, which ends the chain in
        /// Process.
        /// </summary>
        private bool ProcessLeaveMsg(NotificationMessage msg) {
            bool processedLeaveMsg = false;
            string msgType         = msg.MessageType;
            switch (msgType) {
                case NotificationType.LEAVE_REQUESTED:
                case NotificationType.LEAVE_CHANGE_STATUS:
                case NotificationType.LEAVE_UPDATED:
                    ProcessLeaveMessage(msg);
                    processedLeaveMsg = true;
                    break;
            }
            return processedLeaveMsg;
        }

        /// <summary>
        /// Handles one message for a comma-separated list of leave ids, for example 12,15. For each
        /// leave it picks the notification variant, stores the notification with at most one
        /// recipient and emails that recipient. A missing leave returns from the whole method, so
        /// ids after it in the list are not handled.
        /// </summary>
        private void ProcessLeaveMessage(NotificationMessage msg) {
            // long.Parse makes any blank or non-numeric part throw before any leave is handled.
            List<long> leaveIds = msg.Attributes["LeaveIds"].Split(',').Select(long.Parse).ToList();
            foreach (var l in leaveIds) {
                // Organisation.Id and RequestedByContact.Id are read again for every leave id; the
                // same values apply to all leaves in the message.
                long organisationId         = long.Parse(msg.Attributes["Organisation.Id"]);
                long requestedById          = long.Parse(msg.Attributes["RequestedByContact.Id"]);

                Organisation organisation   = _db.Organisations.GetById(organisationId);
                Leave leave                 = _db.Leave.GetById(organisationId, l);
                if (leave == null) { return; }
                Contact leavePersonContact  = _db.Contacts.GetById(requestedById);
                var notificationParameters  = this.BuildParamsForLeave(leave, leavePersonContact);
                string notificationType     = string.Empty;
                var isActionByOtherContact = false;
                // The action counts as done by another contact when the requester is not the
                // leave's owner; this chooses the manager variants and decides who receives the
                // notification.
                if (leavePersonContact.Id != leave.ContactId) {
                    isActionByOtherContact = true;
                }
                // Leave.Subject is the localized availability-update text; it serves as a template
                // parameter and as the email subject.
                notificationParameters.Add("Leave.Subject", Strings.AvailabilityUpdate);
                switch (msg.MessageType) {
                    // A request made by someone else always uses the manager variant; a self
                    // request becomes a request when the organisation requires approvals and an
                    // addition otherwise.
                    case NotificationType.LEAVE_REQUESTED: {
                            if (isActionByOtherContact) {
                                notificationType = NotificationType.LEAVE_ADDED_MANAGER;
                            }
                            else if (organisation.AvailabilityApprovals == true) {
                                notificationType = NotificationType.LEAVE_REQUESTED;
                            }
                            else {
                                notificationType = NotificationType.LEAVE_ADDED;
                            }
                        }
                        break;
                    case NotificationType.LEAVE_CHANGE_STATUS: {
                            if (isActionByOtherContact) {
                                notificationType = NotificationType.LEAVE_CHANGE_STATUS_MANAGER;
                            }
                            if (!isActionByOtherContact) {
                                notificationType = NotificationType.LEAVE_CHANGE_STATUS;
                            }
                            // Status ids 2, 4, 1 and 5 map to the localized cancelled, declined,
                            // approved and requested words; any other id adds no Leave.Status, and
                            // that token then stays unreplaced in the template.
                            switch (leave.StatusId) {
                                case 2:
                                    notificationParameters.Add("Leave.Status", Strings.Cancelled.ToLower());
                                    break;
                                case 4:
                                    notificationParameters.Add("Leave.Status", Strings.Declined.ToLower());
                                    break;
                                case 1:
                                    notificationParameters.Add("Leave.Status", Strings.Approved.ToLower());
                                    break;
                                case 5:
                                    notificationParameters.Add("Leave.Status", Strings.Requested.ToLower());
                                    break;
                            }
                        }
                        break;
                    case NotificationType.LEAVE_UPDATED: {
                            if (isActionByOtherContact) {
                                notificationType = NotificationType.LEAVE_UPDATED_MANAGER;
                            }
                            if (!isActionByOtherContact) {
                                notificationType = NotificationType.LEAVE_UPDATED;
                            }
                        }
                        break;
                }
                // Leave notifications use the leave as both entity and parent, and take the
                // processing time as StartDate.
                var notification             = new Notification {
                    EntityId = leave.Id.ToString(CultureInfo.InvariantCulture),
                    EntityType = EntityType.LEAVE,

                    ParentEntityId = leave.Id.ToString(CultureInfo.InvariantCulture),
                    ParentEntityType = EntityType.LEAVE,              

                    NotificationFamily = NotificationFamily.LEAVE,
                    StartDate = DateTime.UtcNow,

                    NotificationType = notificationType,
                    OrganisationId = leave.OrganisationId,
                    ContactId = leavePersonContact.Id
                };
                // Parameters are stored before the detail URL is built, and the notification is
                // created only once the URL is known.
                notification.SetParameters(notificationParameters);
                notification.DetailInfoUrl = GetDetailInfoUrl(leave, notification);
                notification = _db.Notifications.Create(notification);
                var notificationRecipients = new List<Contact>();
                // Self actions notify the owner's ReportsTo manager unless there is none or the
                // manager is the requester; actions by others notify the leave's owner. Each leave
                // therefore gets at most one recipient row.
                if (!isActionByOtherContact) {
                    var managerID = leave.Contact.ReportsTo;
                    if (managerID != null && managerID.Id != leavePersonContact.Id) {
                        string reportManagerUserName = managerID.UserName;
                        notificationRecipients.Add(managerID);
                        _db.NotificationRecipients.Create(notification, reportManagerUserName);
                    }
                }
                else {
                    string userName = leave.Contact.UserName;
                    notificationRecipients.Add(leave.Contact);
                    _db.NotificationRecipients.Create(notification, userName);
                }
                // Saved per leave, so earlier leaves in the list stay stored even if a later one
                // throws.
                _db.SaveChanges();
                var parameters = notification.GetParameters();
                // Leave emails have no additional text, and the unsubscribe link uses
                // EntityType.LEAVEID with the leave id.
                SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                               (eachParticipant) => {
                                                   return GetImmediateEmailTextForLeave(notification, eachParticipant);
                                               },
                                               () => "",
                                               leave.Id,
                                               EntityType.LEAVEID,
                                               parameters["Leave.Subject"].ToString());
            }
        }

        /// <summary>
        /// For the four self-facing types the link opens the staff leave page of the owner's
        /// manager, or contact 0 when there is no manager; manager variants open the owner's own
        /// page with MyLeave=true. Example: a leave of contact 40 reporting to 7 gives
        /// /staff/{slug}/7/Leave for LEAVE_REQUESTED and /staff/{slug}/40/Leave?MyLeave=true for
        /// LEAVE_ADDED_MANAGER.
        /// </summary>
        private string GetDetailInfoUrl(Leave leave, Notification notification) {
            var isMyLeaveRedirection           = false;
            Organisation organisation        = _db.Organisations.GetById(leave.OrganisationId);
            var relatedContactId = 0L;
            if (notification.NotificationType == NotificationType.LEAVE_ADDED ||
                notification.NotificationType == NotificationType.LEAVE_REQUESTED ||
                notification.NotificationType == NotificationType.LEAVE_CHANGE_STATUS ||
                notification.NotificationType == NotificationType.LEAVE_UPDATED) {
                relatedContactId = leave.Contact.ReportsToId ?? 0L;
            }
            else {
                relatedContactId = leave.ContactId;
                isMyLeaveRedirection = true;
            }
            var detailInfoUrl = $"/staff/{organisation.Slug}/{relatedContactId}/Leave";
            if (isMyLeaveRedirection) {
                detailInfoUrl = detailInfoUrl + $"?MyLeave=true";
            }
            return detailInfoUrl;
        }

        /// <summary>
        /// Template parameters for leave texts. Contact.Name and Contact.Id are added only when a
        /// doer is given, while GetImmediateEmailTextForLeave reads Contact.Name without checking.
        /// </summary>
        private Dictionary<string, object> BuildParamsForLeave(Leave leave, Contact doerOfAction) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("Leave.Id", leave.Id);
            parameters.Add("Leave.Type", leave.Task.Name);
            parameters.Add("Leave.ContactId", leave.ContactId);
            parameters.Add("Leave.StartDate", leave.StartDate);
            parameters.Add("Leave.EndDate", leave.EndDate);
            parameters.Add("Leave.StatusId", leave.StatusId);

            parameters.Add("Organisation.Id", leave.OrganisationId);
            if (doerOfAction != null) {
                parameters.Add("Contact.Name", doerOfAction.Name);
                parameters.Add("Contact.Id", doerOfAction.Id);
            }
            return parameters;
        }

        /// <summary>
        /// Builds the leave sentence for one recipient. Start and end dates are formatted with the
        /// short date pattern of the recipient's culture, TimeAgo is the notification start in the
        /// recipient's zone, and UpdatedBy.Name is the doer.
        /// </summary>
        private string GetImmediateEmailTextForLeave(Notification notification, SynergyUser recipientProfile) {
            var userCulture                 = new CultureInfo(string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId);
            Dictionary<string, object> param = notification.GetParameters();
            var commonParams                = new Dictionary<string, string>();
            var timeAgo                     = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            commonParams.Add("Objecttype", Strings.Leave.ToLower());
            commonParams.Add("Subject", param["Leave.Subject"].ToString());
            var startDate                       = Convert.ToDateTime(param["Leave.StartDate"]);
            var start                           = startDate.ToString(userCulture.DateTimeFormat.ShortDatePattern);
            commonParams.Add("StartDate", start);
            var endDate                         = Convert.ToDateTime(param["Leave.EndDate"]);
            var end                             = endDate.ToString(userCulture.DateTimeFormat.ShortDatePattern);
            commonParams.Add("EndDate", end);
            commonParams.Add("UpdatedBy.Name", param["Contact.Name"].ToString());
            // The key comes from MAP_NOTIFICATION_TYPE_RESX_KEY and the template text from the
            // resource set of the recipient's culture, falling back to en-US.
            var notificationTypeResourceKey     = MAP_NOTIFICATION_TYPE_RESX_KEY[notification.NotificationType];
            var notificationRecipientCulture    = new CultureInfo(string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId);
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, notificationRecipientCulture), 
                                           notification.GetParameters(),
                                           commonParams);
        }
        #endregion
        #region Process Report replies 
        /// <summary>
        /// Claims only REPORT_EXPORT_COMPLETED; it runs last in Process.
        /// </summary>
        private bool ProccessReportMsg(NotificationMessage msg) {
            var processedReportMsg     = false;
            string msgType             = msg.MessageType;
            switch (msgType) {
                case NotificationType.REPORT_EXPORT_COMPLETED:
                    ProccessReportMessage(msg);
                    processedReportMsg = true;
                    break;
            }
            return processedReportMsg;
        }

        /// <summary>
        /// Records that a report export is ready for one staff member and, when the message asks
        /// for it, emails them. Every attribute read here must be present and parseable. A negative
        /// report id with no stored report is rebuilt in memory from the report template of the
        /// same id; if that template is missing too, the message is logged and dropped.
        /// </summary>
        private void ProccessReportMessage(NotificationMessage msg) {
            long reportId               = long.Parse(msg.Attributes["Report.Id"]);
            long organisationId         = long.Parse(msg.Attributes["Organisation.Id"]);
            var staffId                 = long.Parse(msg.Attributes["Staff.Id"]);
            var reportUrl               = msg.Attributes["Report.Url"];
            var fileName                = msg.Attributes["Report.FileName"];
            string baseUrl              = msg.Attributes["BaseUrl"];
            // Expiry is in whole hours from now: with Report.ExpiryInHours set to 48, the
            // notification expires two days after its StartDate.
            var expiryInHour            = int.Parse(msg.Attributes["Report.ExpiryInHours"]);
            Report report               = _db.Reports.GetById(organisationId, reportId);
            if (report == null && reportId < 0) {
                var reportTemplate = _db.ReportTemplates.GetById(reportId);
                if (reportTemplate == null) {
                    TraceLogger.LogError(String.Format("Could not find report or report template with ID: {0}.", reportId));
                    return;
                }
                report = new Report() {
                    Title = reportTemplate.Title,
                    Description = reportTemplate.Description,
                    CurrentDesign = reportTemplate.CurrentDesign,
                    Id = reportId,
                    OrganisationId = organisationId
                };
            }

            // The staff contact supplies the recipient's user name, the folder lookup and the
            // Contact parameters.
            Contact staff = _db.Contacts.GetById(staffId);
            
            var now = DateTime.UtcNow;
            var notification = new Notification {
                EntityId = report.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.REPORT,

                ParentEntityId = report.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.REPORT,

                NotificationFamily = NotificationFamily.REPORT,
                StartDate = now,
                ExpiryDate = now.Add(new TimeSpan(expiryInHour, 0, 0)),

                NotificationType = NotificationType.REPORT_EXPORT_COMPLETED,
                OrganisationId = report.OrganisationId,
                ContactId = staffId
            };

            // The detail link is the report URL from the message, used as given.
            notification.DetailInfoUrl = reportUrl;
            // Start and expiry dates are added to the parameters so the email text can format them
            // per recipient.
            var notificationParameters = BuildParamsForReport(baseUrl, report, fileName, reportUrl, staff);
            notificationParameters.Add("Report.StartDate", notification.StartDate);
            notificationParameters.Add("Report.ExpiryDate", notification.ExpiryDate);
            notification.SetParameters(notificationParameters);

            notification = _db.Notifications.Create(notification);

            var notificationRecipient = _db.NotificationRecipients.Create(notification, staff.UserName);

            // Read state is set before SaveChanges, so it is stored together with the new
            // notification and recipient rows.
            if (!msg.SendEmail) {
                TraceLogger.LogTrace("Send Email is disabled for notification. Marking notification as read");
                //Mark notification as read immediately so it won't show up in unread notification alerts
                notificationRecipient.IsRead = true;
                notificationRecipient.ReadDate = DateTime.UtcNow;
            }

            _db.SaveChanges();

            // Without email the method ends after saving; the notification still exists and is
            // already marked read.
            if (!msg.SendEmail) {
                TraceLogger.LogTrace("Send email is disabled for notification. Exiting without sending email");
                return;
            }

            var notificationRecipients = new List<Contact>();
            notificationRecipients.Add(staff);

            // The email subject is the ReportReadyForDownload text stored under Subject.
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForReport(notification, eachParticipant);
                                           },
                                           () => "",
                                           report.Id,
                                           EntityType.REPORTID,
                                           notificationParameters["Subject"].ToString());
        }


        /// <summary>
        /// Folder.Url is relative for in-app links and Email.Folder.Url prefixes the base URL for
        /// email links; both open the staff member's temporary files folder.
        /// </summary>
        private Dictionary<string, object> BuildParamsForReport(string baseUrl, Report report, string fileName, string reportUrl, Contact staff) {
            var parameters = new Dictionary<string, object>();

            var folderUrl = GetFolderUrl(report.OrganisationId, staff.Id);

            parameters.Add("Report.Id", report.Id);
            parameters.Add("Report.FileName", fileName);
            parameters.Add("Folder.Url", folderUrl);
            parameters.Add("Email.Folder.Url", baseUrl + folderUrl);
            parameters.Add("Report.Url", reportUrl);
            parameters.Add("Organisation.Id", report.OrganisationId);
            parameters.Add("Contact.Name", staff.Name);
            parameters.Add("Contact.Id", staff.Id);
            parameters.Add("Subject", Strings.ReportReadyForDownload);
            
            return parameters;
        }


        /// <summary>
        /// Both dictionaries hold Contact.Name; ReplaceParamsWithValues checks the notification
        /// parameters first, so the stored value wins. Start and expiry dates use the short date
        /// pattern of the recipient's culture.
        /// </summary>
        private string GetImmediateEmailTextForReport(Notification notification, SynergyUser recipientProfile) {
            var userCulture                 = new CultureInfo(string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId);
            Dictionary<string, object> param = notification.GetParameters();
            var commonParams                = new Dictionary<string, string>();
            var timeAgo                     = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            commonParams.Add("Objecttype", Strings.Report.ToLower());
            commonParams.Add("Subject", param["Subject"].ToString());
            var startDate                       = Convert.ToDateTime(param["Report.StartDate"]);
            var expiryDate                      = Convert.ToDateTime(param["Report.ExpiryDate"]);
            var start                           = startDate.ToString(userCulture.DateTimeFormat.ShortDatePattern);            
            commonParams.Add("StartDate", start);
            commonParams.Add("ExpiryDate", expiryDate.ToString(userCulture.DateTimeFormat.ShortDatePattern));       
            commonParams.Add("Contact.Name", param["Contact.Name"].ToString());
            var notificationTypeResourceKey     = MAP_NOTIFICATION_TYPE_RESX_KEY[notification.NotificationType];
            var notificationRecipientCulture    = new CultureInfo(string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId);
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, notificationRecipientCulture), 
                                           notification.GetParameters(),
                                           commonParams);
        }

        /// <summary>
        /// The folder is looked up by the localized TemporaryFiles name, and the URL selects it by
        /// id on the staff documents page.
        /// </summary>
        private string GetFolderUrl(long organisationId, long staffId) {
            Organisation organisation = _db.Organisations.GetByIdOptimised(organisationId);
            var temporaryFilesFolder = _db.Folders.GetStaffFolderByName(organisationId, staffId, Strings.TemporaryFiles);
            return $"/Staff/{organisation.Slug}/{staffId}/Documents?FolderId={temporaryFilesFolder.Id}";
        }
        #endregion
        #region Process Todo Replies
        /// <summary>
        /// Routes the three to-do message types to their handlers.
        /// </summary>
        private bool ProcessToDoMsg(NotificationMessage msg) {
            var processedToDOMsg = false;
            string msgType    = msg.MessageType;
            switch (msgType) {
                case NotificationType.TODO_CREATED: {
                        ProcessTodoCreatedMessage(msg);
                    }
                    break;
                case NotificationType.TODO_UPDATED: {
                        ProcessTodoUpdated(msg);
                    }
                    break;
                case NotificationType.TODO_REPLIED: {
                        ProcessTodoReplied(msg);
                    }
                    break;
            }
            return processedToDOMsg;
        }
        /// <summary>
        /// Handles a new to-do. Recipients are the contacts of active to-do notification records
        /// plus the assigned contact if not already among them, minus nulls, the to-do's own
        /// contact, contacts without a user name and non-followers. Each gets a recipient row, and
        /// everything is saved before the emails go out.
        /// </summary>
        private void ProcessTodoCreatedMessage(NotificationMessage msg) {
            long todoId         = long.Parse(msg.Attributes["ToDo.Id"]);
            long organisationId = long.Parse(msg.Attributes["Organisation.Id"]);
            long createdById    = long.Parse(msg.Attributes["CreatedByContact.Id"]);

            ToDo todo = _db.ToDos.GetById(organisationId, todoId);
            if (todo == null) { return; }

            // Only the primary link feeds the link parameters; a to-do without one gets no link
            // keys.
            ToDoLink primaryLink = todo.ToDoLinks
                                       .Where(link => link.IsPrimary == true)
                                       .FirstOrDefault();
            
            Contact contact          = _db.Contacts.GetById(createdById);
            Dictionary<string, object> notificationParameters = BuildParamsForToDo(todo, primaryLink, contact);
            var notification             = new Notification {

                EntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.TODO,

                ParentEntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.TODO,

                NotificationFamily = NotificationFamily.TODO,
                StartDate = todo.UpdatedDate,

                NotificationType = NotificationType.TODO_CREATED,
                OrganisationId = todo.OrganisationId,
                ContactId = createdById
            };

         
            notification.SetParameters(notificationParameters);
            // The detail URL points at the organisation's to-do view with the subject as its
            // search text.
            notification.DetailInfoUrl = GetDetailInfoUrlForToDO(organisationId, todo.Subject);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            List<Contact> relevantContactsForTodo = todo.ToDoNotifications.Where(eachNotification => eachNotification.IsActive == true && eachNotification != null)
                                                 .Select(eachNotification => eachNotification.ContactId)
                                                 .ToList()
                                                 .Select(eachId => _db.Contacts.GetById(eachId))
                                                 .ToList();

            // The assignee is added when absent, so an assignee without an active notification
            // record still hears about the to-do.
            if (!relevantContactsForTodo.Where(eachParticipant => eachParticipant.Id == todo.AssignedContactId)
                                       .Any()) {
                relevantContactsForTodo.Add(todo.AssignedContact);
            }

            (relevantContactsForTodo.Where(eachParticipant => eachParticipant != null)).ToList()
                                                           .ForEach(eachParticipant => {
                                                               if (eachParticipant == null) { return; }
                                                               if (eachParticipant.Id == todo.ContactId ||
                                                                    !HasProfile(eachParticipant) ||
                                                                    IsNonFollower(eachParticipant, todo.Id, EntityType.TODOID)) {
                                                                   return;
                                                               }
                                                               string userName = eachParticipant.UserName;
                                                               notificationRecipients.Add(eachParticipant);
                                                               _db.NotificationRecipients.Create(notification, userName);
                                                           });
            // Saving before emailing means the recipient rows exist even if every email fails.
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForToDo(notification, eachParticipant);
                                           },
                                           () => {
                                               var param = notification.GetParameters();
                                               if (!param.ContainsKey("ToDoLinks.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["ToDoLinks.Name"].ToString();
                                           },
                                           todo.Id,
                                           EntityType.TODOID,
                                           todo.Subject);
        }

        /// <summary>
        /// Same flow as creation, except that recipients come from the Contact navigation of the
        /// active records and the updater, rather than the to-do's own contact, is excluded.
        /// </summary>
        private void ProcessTodoUpdated(NotificationMessage msg) {
            long todoId         = long.Parse(msg.Attributes["ToDo.Id"]);
            long organisationId = long.Parse(msg.Attributes["Organisation.Id"]);
            long updatedByContactId = long.Parse(msg.Attributes["UpdatedByContact.Id"]);

            ToDo todo = _db.ToDos.GetById(organisationId, todoId);
            if (todo == null) { return; }

            ToDoLink primaryLink = todo.ToDoLinks
                                       .Where(link => link.IsPrimary == true)
                                       .FirstOrDefault();

            Contact contact = _db.Contacts.GetById(updatedByContactId);
            Dictionary<string, object> notificationParameters = BuildParamsForToDo(todo, primaryLink, contact);
            var notification = new Notification {
                EntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.TODO,

                ParentEntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.TODO,

                NotificationFamily = NotificationFamily.TODO,
                StartDate = todo.UpdatedDate,

                NotificationType = NotificationType.TODO_UPDATED,
                OrganisationId = todo.OrganisationId,
                ContactId = updatedByContactId
            };

            notification.SetParameters(notificationParameters);
            notification.DetailInfoUrl = GetDetailInfoUrlForToDO(organisationId, todo.Subject);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();

            var activeNotifications     = todo.ToDoNotifications.Where(eachNotification => eachNotification.IsActive == true)
                                                 .Select(eachNotification => eachNotification.Contact)
                                                 .ToList();
            
            if (!activeNotifications.Where(eachParticipant => eachParticipant.Id == todo.AssignedContactId)
                                       .Any()) {
                activeNotifications.Add(todo.AssignedContact);
            }
            (activeNotifications.Where(eachParticipant => eachParticipant != null)).ToList()
                                                           .ForEach(eachParticipant => {
                                                               if (eachParticipant == null) { return; }
                                                               if (eachParticipant.Id == updatedByContactId ||
                                                                    !HasProfile(eachParticipant) ||
                                                                    IsNonFollower(eachParticipant, todo.Id, EntityType.TODOID)) {
                                                                   return;
                                                               }
                                                               string userName = eachParticipant.UserName;
                                                               notificationRecipients.Add(eachParticipant);
                                                               _db.NotificationRecipients.Create(notification, userName);
                                                           });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForToDo(notification, eachParticipant);
                                           },
                                           () => {
                                               var param = notification.GetParameters();
                                               if (!param.ContainsKey("ToDoLinks.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["ToDoLinks.Name"].ToString();
                                           },
                                           todo.Id,
                                           EntityType.TODOID,
                                           todo.Subject);
        }

        private void ProcessTodoReplied(NotificationMessage msg) {
            long todoId         = long.Parse(msg.Attributes["ToDo.Id"]);
            long organisationId = long.Parse(msg.Attributes["Organisation.Id"]);
            long repliedByContactId  = long.Parse(msg.Attributes["RepliedBy.ContactId"]);

            ToDo todo = _db.ToDos.GetById(organisationId, todoId);
            if (todo == null) { return; }
            Contact contact = _db.Contacts.GetById(repliedByContactId);
            ToDoLink primaryLink = todo.ToDoLinks
                                       .Where(link => link.IsPrimary == true)
                                       .FirstOrDefault();
            
            Dictionary<string, object> notificationParameters = BuildParamsForToDo(todo, primaryLink, contact);
            var notification = new Notification {
                EntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = "TODO_REPLY",

                ParentEntityId = todo.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.TODO,

                NotificationFamily = NotificationFamily.TODO,
                StartDate = todo.UpdatedDate,

                NotificationType = NotificationType.TODO_REPLIED,
                OrganisationId = todo.OrganisationId,
                ContactId = repliedByContactId
            };

            notification.SetParameters(notificationParameters);
            notification.DetailInfoUrl = GetDetailInfoUrlForToDO(organisationId, todo.Subject);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();

            List<Contact> activeNotificationContacts = todo.ToDoNotifications.Where(eachNotification => eachNotification.IsActive == true)
                                                 .Select(eachNotification => eachNotification.Contact)
                                                 .ToList();
                
            if (!activeNotificationContacts.Where(eachParticipant => eachParticipant.Id == todo.AssignedContactId)
                                       .Any()) {
                activeNotificationContacts.Add(todo.AssignedContact);
            }

            (activeNotificationContacts.Where(eachParticipant => eachParticipant != null))
                                                           .ToList()
                                                           .ForEach(eachParticipant => {
                                                               if (eachParticipant == null) { return; }
                                                               if (eachParticipant.Id == repliedByContactId ||
                                                                    !HasProfile(eachParticipant) ||
                                                                    IsNonFollower(eachParticipant, todo.Id, EntityType.TODOID)) {
                                                                   return;
                                                               }
                                                               string userName = eachParticipant.UserName;
                                                               notificationRecipients.Add(eachParticipant);
                                                               _db.NotificationRecipients.Create(notification, userName);
                                                           });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForToDo(notification, eachParticipant);
                                           },
                                           () => {
                                               Dictionary<string, object> param = notification.GetParameters();
                                               if (!param.ContainsKey("ToDoLinks.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["ToDoLinks.Name"].ToString();
                                           },
                                           todo.Id,
                                           EntityType.TODOID,
                                           todo.Subject);
        }

        /// <summary>
        /// Returns an empty string when the organisation is not found.
        /// </summary>
        private string GetDetailInfoUrlForToDO(long organisationId, string toDoSubject) {
            Organisation organisation = _db.Organisations.GetById(organisationId);
            if (organisation != null) {
                return "/Organisation/" + organisation.Slug + "/Home/App?searchText=" + toDoSubject + "#/todos";
            }
            return string.Empty;
        }

        private Dictionary<string, object> BuildParamsForToDo(ToDo todo, ToDoLink primaryLink, Contact doerOfAction) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("ToDo.Id", todo.Id);
            parameters.Add("ToDo.Subject", todo.Subject);
            parameters.Add("Organisation.Id", todo.OrganisationId);
            parameters.Add("ToDo.AssignedContactId", todo.AssignedContactId);
            if (todo.AssignedContact != null) {
                parameters.Add("ToDo.AssignedContact.Username", todo.AssignedContact.UserName);
            }

            if (todo.ToDoLinks != null && primaryLink != null) {
                if (primaryLink.StageId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Stage);
                    parameters.Add("ToDoLink.Id", primaryLink.StageId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Stage.Name);
                    Stage stage = _db.Stages.GetById(todo.OrganisationId, primaryLink.StageId.Value);
                    if (stage != null) {
                        parameters.Add("Project.Id", stage.ProjectId);
                        parameters.Add("Project.Name", stage.Project.Name);
                    }
                }
                else if (primaryLink.TaskId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Task);
                    parameters.Add("ToDoLink.Id", primaryLink.TaskId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Task.Name);
                    Bralario.Models.Task task = _db.Tasks.GetById(todo.OrganisationId, primaryLink.TaskId.Value);
                    if (task != null) {
                        parameters.Add("Project.Id", task.ProjectId);
                        parameters.Add("Project.Name", task.Project.Name);
                    }
                }
                else if (primaryLink.ContactId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Contact);
                    parameters.Add("ToDoLink.Id", primaryLink.ContactId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Contact.Name);
                }
                else if (primaryLink.InvoiceId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Invoice);
                    parameters.Add("ToDoLink.Id", primaryLink.InvoiceId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Invoice.InvoiceNumberDisplay);
                    Invoice invoice = _db.Invoices.GetById(todo.OrganisationId, primaryLink.InvoiceId.Value);
                    if (invoice != null) {
                        parameters.Add("Project.Id", invoice.ProjectId);
                        parameters.Add("Project.Name", invoice.Project.Name);
                    }
                }
                else if (primaryLink.TransactionId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Invoice);
                    parameters.Add("ToDoLink.Id", primaryLink.TransactionId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Transaction.DisplaySummary);
                    Transaction transaction = _db.Transactions.GetById(primaryLink.OrganisationId, primaryLink.TransactionId.Value);
                    if (transaction != null) {
                        parameters.Add("Project.Id", transaction.ProjectId);
                        parameters.Add("Project.Name", transaction.Project.Name);
                    }
                }
                else if (primaryLink.NoteId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Note);
                    parameters.Add("ToDoLink.Id", primaryLink.NoteId.Value);
                    Note note = _db.Notes.GetById(primaryLink.OrganisationId, primaryLink.NoteId.Value);
                    if (note != null) {
                        parameters.Add("ToDoLink.Name", primaryLink.Note.Subject);
                    }
                }
                else if (primaryLink.ProjectId.HasValue) {
                    parameters.Add("ToDoLink.Type", Strings.Project);
                    parameters.Add("ToDoLink.Id", primaryLink.ProjectId.Value);
                    parameters.Add("ToDoLink.Name", primaryLink.Project.Name);
                    parameters.Add("Project.Id", primaryLink.ProjectId.Value);
                    parameters.Add("Project.Name", primaryLink.Project.Name);
                }
            }

            if (doerOfAction != null) {
                parameters.Add("Contact.Name", doerOfAction.Name);
                parameters.Add("Contact.Id", doerOfAction.Id);
            }
            return parameters;
        }

        private string GetImmediateEmailTextForToDo(Notification notification, SynergyUser recipientProfile) {
            var userCulture                     = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            Dictionary<string, object> param    = notification.GetParameters();
            var commonParams = new Dictionary<string, string>();
            var timeAgo                         = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            commonParams.Add("Objecttype", Strings.ToDo.ToLower());
            commonParams.Add("Subject", param["ToDo.Subject"].ToString());
            commonParams.Add("UpdatedBy.Name", param["Contact.Name"].ToString());
            commonParams.Add("CreateVerb", Strings.Created.ToLower());
            var notificationTypeResourceKey     = MAP_NOTIFICATION_TYPE_RESX_KEY[notification.NotificationType];
            if (param.ContainsKey("ToDo.AssignedContact.Username")) {
                if (param["ToDo.AssignedContact.Username"]?.ToString() == recipientProfile.UserName) {
                    notificationTypeResourceKey += "_Assignee";
                }
            }
            var notificationRecipientCulture    = new CultureInfo(string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId);
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, notificationRecipientCulture),
                                            notification.GetParameters(),
                                            commonParams);
        }
        #endregion

        #region Process Feed Item replies
        /// <summary>
        /// Routes six feed item message types and returns false for anything else, so Process goes
        /// on to the next family.
        /// </summary>
        private bool ProcessFeedItemMsg(NotificationMessage msg) {
            bool processedFeedItemMsg     = true;
            string msgType                = msg.MessageType;
            switch (msgType) {
                case NotificationType.NEW_CHAT: {
                    ProcessNewChatMessage(msg);
                    break;
                }
                case NotificationType.NEW_CHAT_REPLY: {
                    ProcessNewChatReplyMessage(msg);
                    break;
                }
                case NotificationType.NEW_ANNOUNCEMENT: {
                    ProcessNewAnnouncementMessage(msg);
                    break;
                }
                case NotificationType.NEW_ANNOUNCEMENT_REPLY: {
                    ProcessNewAnnouncementReplyMessage(msg);
                    break;
                }
                case NotificationType.ADD_CONTACTS_TO_CHAT: {
                    ProcessAddContactToChatMessage(msg);                
                    break;
                }
                case NotificationType.REMOVE_CONTACTS_FROM_CHAT: {
                    ProcessRemoveContactFromChatMessage(msg);
                    break;
                }
                default: {
                        processedFeedItemMsg = false;
                        break;
                    }
            }
            return processedFeedItemMsg;
        }

        /// <summary>
        /// Removes the listed contacts from every notification whose parent is this feed item.
        /// Contact ids arrive as a JSON array; contacts without a user name have no rows and are
        /// skipped. Nothing happens when the feed item or its notifications are missing.
        /// </summary>
        private void ProcessRemoveContactFromChatMessage(NotificationMessage msg) {
            long feedItemId             = long.Parse(msg.Attributes["FeedItem.Id"]);
            long organisationId         = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItem feedItem = _db.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem == null) {
                return;
            }
            List<Notification> notifications = _db.Notifications.GetByParentEntity("FEED_ITEM", feedItemId.ToString(CultureInfo.InvariantCulture));
            if (notifications == null || notifications.Count == 0) {
                return;
            }
            List<long> contactIds = msg.Attributes["FeedItem.FeedContacts.Id"].FromJson<List<long>>();
            contactIds.ForEach(eachContactId => {
                Contact resolvedContact = _db.Contacts.GetById(eachContactId);
                notifications.ForEach(eachNotification => {
                    if (!string.IsNullOrWhiteSpace(resolvedContact.UserName)) {
                        _db.NotificationRecipients.RemoveNotificationRecipient(eachNotification.Id, resolvedContact.UserName);
                    }
                });
            });
            _db.SaveChanges();
        }

        /// <summary>
        /// Adds newly added chat members to the existing NEW_CHAT notification for the feed item
        /// and emails only them. If that notification does not exist, the contacts are not added
        /// anywhere.
        /// </summary>
        private void ProcessAddContactToChatMessage(NotificationMessage msg) {
            long feedItemId         = long.Parse(msg.Attributes["FeedItem.Id"]);
            long organisationId     = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItem feedItem = _db.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem == null) {
                return;
            }
            Notification notification   = _db.Notifications.Get("FEED_ITEM", feedItemId.ToString(CultureInfo.InvariantCulture), NotificationType.NEW_CHAT);
            if (notification == null) {
                return;
            }
            List<long> contactIds       = msg.Attributes["FeedItem.FeedContacts.Id"].FromJson<List<long>>();
            List<Contact> contactsToBeNotifiedByEmail = new List<Contact>();
            contactIds.ForEach(eachContactId => {
                Contact resolvedContact = _db.Contacts.GetById(eachContactId);
                if (!string.IsNullOrWhiteSpace(resolvedContact.UserName)) {
                    contactsToBeNotifiedByEmail.Add(resolvedContact);
                    _db.NotificationRecipients.AddNotificationRecipient(notification, resolvedContact.UserName);
                }
            });
            _db.SaveChanges();
            if (contactsToBeNotifiedByEmail.Count > 0) {
                // The email reuses the stored NEW_CHAT notification, so its text and subject come
                // from the parameters saved when the chat was created.
                SendImmediateNotificationEmail(msg, notification, contactsToBeNotifiedByEmail,
                                               (eachRecipient) => {
                                                   return GenerateNotificationTextForEmail(notification, eachRecipient, feedItem);
                                               },
                                               () => {
                                                   return ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info,
                                                                                  notification.GetParameters(),
                                                                                  new Dictionary<string, string>());
                                               },
                                               feedItem.Id,
                                               11L,
                                               notification.GetParameters()["FeedItem.Subject"].ToString());
            }
        }

        /// <summary>
        /// Creates a NEW_CHAT notification for invoice, chat and transmittal feed items; other
        /// types are ignored. Recipients are the personnel contacts behind the item's feed
        /// contacts, minus the creator, contacts without a user name and non-followers of this feed
        /// item.
        /// </summary>
        private void ProcessNewChatMessage(NotificationMessage msg) {
            long feedItemId         = long.Parse(msg.Attributes["FeedItem.Id"]);
            long organisationId     = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItem feedItem = _db.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem.Type != FeedItemType.Invoice &&
                 feedItem.Type != FeedItemType.Chat &&
                 feedItem.Type != FeedItemType.Transmittal) {
                return;
            }
            Contact createdByContact    = _db.Contacts.GetById(feedItem.ContactId);
            if (feedItem.Invoices != null && feedItem.Invoices.Count() > 0) {
                Invoice invoice = _db.Invoices.GetById(feedItem.OrganisationId, feedItem.Invoices.FirstOrDefault().InvoiceId);
            }
            // The detail link searches the project's portal for the search text chosen in
            // BuildParamsForFeedItem.
            Dictionary<string, object> notificationParameters = BuildParamsForFeedItem(feedItem, createdByContact);
            var notification             = new Notification {

                EntityId = feedItem.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.FEED_ITEM,

                ParentEntityId = feedItem.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.FEED_ITEM,

                NotificationFamily = NotificationFamily.PORTALS,
                StartDate = feedItem.CreatedDate,

                NotificationType = NotificationType.NEW_CHAT,
                OrganisationId = feedItem.OrganisationId,
                DetailInfoUrl = string.Format("/portal/{0}?searchText={1}", feedItem.ProjectId, notificationParameters["FeedItem.SearchText"]),
                ProjectId = feedItem.ProjectId,
                ContactId = feedItem.ContactId
            };
            notification.SetParameters(notificationParameters);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            feedItem.FeedContacts
                    .ToList()
                    .ForEach(eachParticipant => {
                        if (IsCreator(feedItem, eachParticipant.ProjectContact) || 
                            !HasProfile(eachParticipant.ProjectContact.PersonnelContact) ||
                            IsNonFollower(eachParticipant.ProjectContact.PersonnelContact, feedItem.Id)) {
                            return;
                        }
                        string userName = eachParticipant.ProjectContact.PersonnelContact.UserName;
                        if (String.IsNullOrWhiteSpace(userName)) {
                            return;
                        }
                        notificationRecipients.Add(eachParticipant.ProjectContact.PersonnelContact);
                        _db.NotificationRecipients.Create(notification, userName);
                    });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                            (eachRecipient) => {
                                                return GenerateNotificationTextForEmail(notification, eachRecipient, feedItem);
                                            },
                                            () => {
                                                return ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info,
                                                                               notification.GetParameters(),
                                                                               new Dictionary<string, string>());
                                            },
                                            feedItem.Id,
                                            11L,
                                            notification.GetParameters()["FeedItem.Subject"].ToString());
        }

        /// <summary>
        /// Notifies a chat reply to the item's feed contacts. IsCreator compares against the
        /// reply's author, so the replier is skipped while the original poster is notified. The
        /// notification type is taken from the message.
        /// </summary>
        private void ProcessNewChatReplyMessage(NotificationMessage msg) {
            long reply_feedItemId           = long.Parse(msg.Attributes["FeedItemReply.Id"]);
            long reply_organisationId       = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItemReply feedItemReply = _db.FeedItemReplies.GetById(reply_organisationId, reply_feedItemId);
            Contact createdByContact            = _db.Contacts.GetById(feedItemReply.FeedItem.ContactId);
            if (feedItemReply.FeedItem.Invoices != null && feedItemReply.FeedItem.Invoices.Count() > 0) {
                Invoice invoice = _db.Invoices.GetById(feedItemReply.OrganisationId, feedItemReply.FeedItem.Invoices.FirstOrDefault().InvoiceId);
            }
            Dictionary<string, object> notificationParameters = BuildParamsForFeedItemReply(feedItemReply, createdByContact);
            var notification             = new Notification {
                EntityId = feedItemReply.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.FEED_ITEM_REPLY,

                ParentEntityId = feedItemReply.FeedItemId.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.FEED_ITEM,

                NotificationFamily = NotificationFamily.PORTALS,
                StartDate = feedItemReply.CreatedDate,

                NotificationType = msg.MessageType,
                OrganisationId = feedItemReply.OrganisationId,
                DetailInfoUrl = string.Format("/portal/{0}?searchText={1}", feedItemReply.ProjectId, notificationParameters["FeedItem.SearchText"]),
                ProjectId = feedItemReply.ProjectId,
                ContactId = feedItemReply.ContactId
            };
            notification.SetParameters(notificationParameters);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            feedItemReply.FeedItem
                        .FeedContacts
                        .ToList()
                        .ForEach(eachFeedContact => {
                            if (IsCreator(feedItemReply, eachFeedContact.ProjectContact) || 
                                !HasProfile(eachFeedContact.ProjectContact.PersonnelContact) ||
                                IsNonFollower(eachFeedContact.ProjectContact.PersonnelContact, feedItemReply.FeedItemId)) {
                                return;
                            }
                            string userName = eachFeedContact.ProjectContact.PersonnelContact.UserName;
                            if (String.IsNullOrWhiteSpace(userName)) {
                                return;
                            }
                            notificationRecipients.Add(eachFeedContact.ProjectContact.PersonnelContact);
                            _db.NotificationRecipients.Create(notification, userName);
                        });

            _db.SaveChanges();

            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachRecipient) => {
                                               return GenerateNotificationTextForEmail(notification, eachRecipient, feedItemReply.FeedItem);
                                           },
                                           () => {
                                               return ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info,
                                                                              notification.GetParameters(),
                                                                              new Dictionary<string, string>());
                                           },
                                           feedItemReply.FeedItem.Id,
                                           11L,
                                           notification.GetParameters()["FeedItem.Subject"].ToString());
        }

        /// <summary>
        /// Announcements go to each portal contact of the project that is not a stage manager and
        /// has a personnel contact, minus the creator, contacts without a user name and
        /// non-followers. Nothing happens when the repository returns no portal contact list.
        /// </summary>
        private void ProcessNewAnnouncementMessage(NotificationMessage msg) {
            long feedItemId         = long.Parse(msg.Attributes["FeedItem.Id"]);
            long organisationId     = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItem feedItem = _db.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem.Type != FeedItemType.Announcement) {
                return;
            }
            Contact createdByContact    = _db.Contacts.GetById(feedItem.ContactId);
            IList<ProjectContact> portalContacts = _db.ProjectContacts.GetPortalContacts(feedItem.OrganisationId, feedItem.ProjectId);
            if (portalContacts != null) {
                Dictionary<string, object> notificationParameters = BuildParamsForFeedItem(feedItem, createdByContact);
                var notification             = new Notification {
                    EntityId = feedItem.Id.ToString(CultureInfo.InvariantCulture),
                    EntityType = EntityType.FEED_ITEM,

                    ParentEntityId = feedItem.Id.ToString(CultureInfo.InvariantCulture),
                    ParentEntityType = EntityType.FEED_ITEM,

                    NotificationFamily = NotificationFamily.PORTALS,
                    StartDate = feedItem.CreatedDate,

                    NotificationType = NotificationType.NEW_ANNOUNCEMENT,
                    OrganisationId = feedItem.OrganisationId,
                    DetailInfoUrl = string.Format("/portal/{0}?searchText={1}", feedItem.ProjectId, feedItem.Subject),
                    ProjectId = feedItem.ProjectId,
                    ContactId = feedItem.ContactId
                };
                notification.SetParameters(notificationParameters);
                notification = _db.Notifications.Create(notification);

                var notificationRecipients = new List<Contact>();
                portalContacts.Where(eachPortalContact => !eachPortalContact.IsStageManager)
                              .ToList()
                              .ForEach(eachPortalContact => {
                                  if (!eachPortalContact.PersonnelContactId.HasValue) { return; }
                                  if (IsCreator(feedItem, eachPortalContact) || 
                                      !HasProfile(eachPortalContact.PersonnelContact) ||
                                      IsNonFollower(eachPortalContact.PersonnelContact, feedItem.Id)) {
                                      return;
                                  }
                                  notificationRecipients.Add(eachPortalContact.PersonnelContact);
                                  string userName = eachPortalContact.PersonnelContact.UserName;
                                  _db.NotificationRecipients.Create(notification, userName);
                              });
                _db.SaveChanges();
                SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                               (eachRecipient) => {
                                                   return GenerateNotificationTextForEmail(notification, eachRecipient, feedItem);
                                               },
                                               () => {
                                                   return ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info,
                                                                                  notification.GetParameters(),
                                                                                  new Dictionary<string, string>());
                                               },
                                               feedItem.Id,
                                               11L,
                                               notification.GetParameters()["FeedItem.Subject"].ToString());
            }
        }

        /// <summary>
        /// Uses the same audience rules as a new announcement, with the reply's author excluded.
        /// Because the type is NEW_ANNOUNCEMENT_REPLY, SendImmediateNotificationEmail may send the
        /// external-user version to some recipients.
        /// </summary>
        private void ProcessNewAnnouncementReplyMessage(NotificationMessage msg) {
            long reply_feedItemId           = long.Parse(msg.Attributes["FeedItemReply.Id"]);
            long reply_organisationId       = long.Parse(msg.Attributes["Organisation.Id"]);
            FeedItemReply feedItemReply = _db.FeedItemReplies.GetById(reply_organisationId, reply_feedItemId);
            FeedItem feedItem           = feedItemReply.FeedItem;
            if (feedItem.Type != FeedItemType.Announcement) {
                return;
            }
            Contact createdByContact            = _db.Contacts.GetById(feedItem.ContactId);
            IList<ProjectContact> portalContacts = _db.ProjectContacts.GetPortalContacts(feedItem.OrganisationId, feedItem.ProjectId);
            if (portalContacts != null) {
                Dictionary<string, object> notificationParameters = BuildParamsForFeedItemReply(feedItemReply, createdByContact);
                var notification             = new Notification {
                    EntityId = feedItemReply.Id.ToString(CultureInfo.InvariantCulture),
                    EntityType = EntityType.FEED_ITEM_REPLY,

                    ParentEntityId = feedItem.Id.ToString(CultureInfo.InvariantCulture),
                    ParentEntityType = EntityType.FEED_ITEM,

                    NotificationFamily = NotificationFamily.PORTALS,
                    StartDate = feedItemReply.CreatedDate,

                    NotificationType = NotificationType.NEW_ANNOUNCEMENT_REPLY,
                    OrganisationId = feedItemReply.OrganisationId,
                    DetailInfoUrl = string.Format("/portal/{0}?searchText={1}", feedItemReply.ProjectId, feedItemReply.FeedItem.Subject),
                    ProjectId = feedItemReply.ProjectId,
                    ContactId = feedItemReply.ContactId
                };
                notification.SetParameters(notificationParameters);
                notification = _db.Notifications.Create(notification);

                var notificationRecipients = new List<Contact>();
                portalContacts.Where(eachPortalContact => !eachPortalContact.IsStageManager)
                              .ToList()
                              .ForEach(eachPortalContact => {
                                  if (!eachPortalContact.PersonnelContactId.HasValue) { return; }
                                  if (IsCreator(feedItemReply, eachPortalContact) || 
                                      !HasProfile(eachPortalContact.PersonnelContact) ||
                                      IsNonFollower(eachPortalContact.PersonnelContact, feedItem.Id)) {
                                      return;
                                  }
                                  notificationRecipients.Add(eachPortalContact.PersonnelContact);
                                  string userName = eachPortalContact.PersonnelContact.UserName;
                                  _db.NotificationRecipients.Create(notification, userName);
                              });
                _db.SaveChanges();
                SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                               (eachRecipient) => {
                                                   return GenerateNotificationTextForEmail(notification, eachRecipient, feedItem);
                                               },
                                               () => {
                                                   return ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info,
                                                                                  notification.GetParameters(),
                                                                                  new Dictionary<string, string>());
                                               },
                                               feedItem.Id,
                                               11L,
                                               notification.GetParameters()["FeedItem.Subject"].ToString());
            }
        }

        /// <summary>
        /// Parameters for feed item texts. Subject and SearchText depend on type: an invoice uses
        /// its display number, a transmittal joins its display number and the subject with a hyphen
        /// and switches CreateVerb to the localized sent, and other types use the subject. An
        /// invoice item without an invoice, or a transmittal item without a transmittal, gets
        /// neither key.
        /// </summary>
        private Dictionary<string, object> BuildParamsForFeedItem(FeedItem feedItem, Contact createdByContact) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("Contact.Name", createdByContact.Name);
            parameters.Add("Contact.Id", createdByContact.Id);
            parameters.Add("CreateVerb", Strings.Created.ToLowerInvariant());
            parameters.Add("FeedItem.Id", feedItem.Id);
            if (feedItem.Type == FeedItemType.Invoice) {
                FeedInvoice feedInvoice = feedItem.Invoices.FirstOrDefault();
                if (feedInvoice != null) {
                    Invoice invoice = _db.Invoices.GetById(feedItem.OrganisationId, feedInvoice.InvoiceId);
                    parameters.Add("FeedItem.Subject", invoice.InvoiceNumberDisplay ?? "");
                    parameters.Add("FeedItem.SearchText", invoice.InvoiceNumberDisplay ?? "");
                }
            }
            else if (feedItem.Type == FeedItemType.Transmittal) {
                Transmittal transmittal = feedItem.Transmittal.FirstOrDefault();
                if (transmittal != null) {
                    parameters.Add("FeedItem.Subject", transmittal.DisplayNumber + "-" + feedItem.Subject);
                    parameters.Add("FeedItem.SearchText", transmittal.DisplayNumber ?? "");
                    parameters["CreateVerb"] = Strings.Sent.ToLowerInvariant();
                }
            }else {
                parameters.Add("FeedItem.Subject", feedItem.Subject);
                parameters.Add("FeedItem.SearchText", feedItem.Subject ?? "");
            }
            parameters.Add("FeedItem.Type", feedItem.Type);
            parameters.Add("Project.Id", feedItem.ProjectId);
            parameters.Add("Project.Name", feedItem.Project.Name);
            Organisation organisation = _db.Organisations.GetById(feedItem.OrganisationId);
            parameters.Add("Organisation.Name", organisation.Name);
            return parameters;
        }

        /// <summary>
        /// Mirrors BuildParamsForFeedItem for replies, with Contact.Name and Contact.Id taken from
        /// the reply's author, no CreateVerb, and FeedItemReply.Id added.
        /// </summary>
        private Dictionary<string, object> BuildParamsForFeedItemReply(FeedItemReply feedItemReply, Contact createdByContact) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("Contact.Name", feedItemReply.Contact.Name);
            parameters.Add("Contact.Id", feedItemReply.Contact.Id);
            if (feedItemReply.FeedItem.Type == FeedItemType.Invoice) {
                FeedInvoice feedInvoice = feedItemReply.FeedItem.Invoices.FirstOrDefault();
                if (feedInvoice != null) {
                    Invoice invoice = _db.Invoices.GetById(feedItemReply.OrganisationId, feedInvoice.InvoiceId);
                    parameters.Add("FeedItem.Subject", invoice.InvoiceNumberDisplay ?? "");
                    parameters.Add("FeedItem.SearchText", invoice.InvoiceNumberDisplay ?? "");
                }
            }else if (feedItemReply.FeedItem.Type == FeedItemType.Transmittal) {
                Transmittal transmittal = feedItemReply.FeedItem.Transmittal.FirstOrDefault();
                if (transmittal != null) {
                    parameters.Add("FeedItem.Subject", transmittal.DisplayNumber + "-" + feedItemReply.FeedItem.Subject);
                    parameters.Add("FeedItem.SearchText", transmittal.DisplayNumber ?? "");
                }
            } else {
                parameters.Add("FeedItem.Subject", feedItemReply.FeedItem.Subject);
                parameters.Add("FeedItem.SearchText", feedItemReply.FeedItem.Subject ?? "");
            }

            parameters.Add("FeedItem.Id", feedItemReply.FeedItemId);
            parameters.Add("FeedItem.Type", feedItemReply.FeedItem.Type);
            parameters.Add("FeedItemReply.Id", feedItemReply.Id);
            parameters.Add("Project.Name", feedItemReply.Project.Name);
            parameters.Add("Project.Id", feedItemReply.Project.Id);
            Organisation organisation = _db.Organisations.GetById(feedItemReply.OrganisationId);
            parameters.Add("Organisation.Name", organisation.Name);
            return parameters;
        }

        /// <summary>
        /// GetValueOrDefault yields 0 for a missing personnel id, so the HasValue check stops such
        /// a participant from matching a creator id of 0.
        /// </summary>
        private bool IsCreator(FeedItem feedItem, ProjectContact participant) {
            return feedItem.ContactId == participant.PersonnelContactId.GetValueOrDefault() && participant.PersonnelContactId.HasValue;
        }

        private bool IsCreator(FeedItemReply feedItemReply, ProjectContact participant) {
            return feedItemReply.ContactId == participant.PersonnelContactId.GetValueOrDefault() && participant.PersonnelContactId.HasValue;
        }

        /// <summary>
        /// Builds the feed item sentence for one recipient. Objecttype is set only for
        /// announcement, chat, invoice and transmittal items, so other types leave that token
        /// unreplaced.
        /// </summary>
        private string GenerateNotificationTextForEmail(Notification notification, SynergyUser recipientProfile,FeedItem feedItem) {
            var userCulture                     = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            Dictionary<string, object> param    = notification.GetParameters();
            var commonParams                    = new Dictionary<string, string>();
            var timeAgo                         = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            if (feedItem.Type == FeedItemType.Announcement) {
                commonParams.Add("Objecttype", Strings.Announcement.ToLower());
            }
            else if (feedItem.Type == FeedItemType.Chat) {
                commonParams.Add("Objecttype", Strings.Chat.ToLower());
            }
            else if (feedItem.Type == FeedItemType.Invoice) {
                commonParams.Add("Objecttype", Strings.Invoice.ToLower());

            }
            else if (feedItem.Type == FeedItemType.Transmittal) {
                commonParams.Add("Objecttype", Strings.Transmittal.ToLower());
            }
            commonParams.Add("Subject", param["FeedItem.Subject"].ToString());
            var notificationTypeResourceKey = MAP_NOTIFICATION_TYPE_RESX_KEY[notification.NotificationType];
            var notificationRecipientCulture = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, notificationRecipientCulture),
                                            notification.GetParameters(),
                                            commonParams);
        }

        /// <summary>
        /// Text for an external doer. Only NEW_ANNOUNCEMENT_REPLY is given a resource key here, and
        /// SendImmediateNotificationEmail calls this only for that type.
        /// </summary>
        private string GenerateObfuscatedExternalUserNotificationTextForEmail(Notification notification,
                                                                                SynergyUser recipientProfile,
                                                                              string feedItemType) {

            var userCulture                     = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            Dictionary<string, object> param     = notification.GetParameters();            
            var commonParams                    = new Dictionary<string, string>();
            var timeAgo                         = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            if (feedItemType == FeedItemType.Announcement) {
                commonParams.Add("Objecttype", Strings.Announcement.ToLower());
            }
            else if (feedItemType == FeedItemType.Chat) {
                commonParams.Add("Objecttype", Strings.Chat.ToLower());
            }
            else if (feedItemType == FeedItemType.Invoice) {
                commonParams.Add("Objecttype", Strings.Invoice.ToLower());

            }
            else if (feedItemType == FeedItemType.Transmittal) {
                commonParams.Add("Objecttype", Strings.Transmittal.ToLower());
            }
            commonParams.Add("Subject", param["FeedItem.Subject"].ToString());
            string notificationTypeResourceKey = string.Empty;
            switch (notification.NotificationType) {
                case NotificationType.NEW_ANNOUNCEMENT_REPLY:
                    notificationTypeResourceKey = "Notification_Announcement_External_User_Replied";
                    break;
                
            }
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, userCulture),
                                            notification.GetParameters(),
                                            commonParams);

        }


        ////Note
        private bool ProcessNoteMsg(NotificationMessage msg) {
            // Routes note updates and replies to their handlers.
            bool processedNoteMsg          = false;
            string msgType                 = msg.MessageType;
            switch (msgType) {
                case NotificationType.NOTE_UPDATED: {
                        ProcessNoteUpdatedMessage(msg);
                    }
                    break;
                case NotificationType.NOTE_REPLIED: {
                        ProcessNoteRepliedMessage(msg);
                    } break;
            }
            return processedNoteMsg;
        }

        /// <summary>
        /// Builds a NOTE_DELETED notification from a JSON snapshot carried in the message rather
        /// than from the database. The primary link's related records are reloaded so
        /// BuildParamsForNote can read their names. Recipients are the contacts of active note
        /// notification records, minus the deleter, contacts without a user name and non-followers.
        /// </summary>
        private void ProcessNoteDeletedMessage(NotificationMessage msg) {
            var note                    = msg.Attributes["Note"].FromJson<Note>();
            NoteLink noteLink        = note.NoteLinks.Where(eachLink => eachLink.IsPrimary == true).FirstOrDefault();
            long deletedById            = long.Parse(msg.Attributes["DeletedBy.ContactId"]);
            Contact doer             = _db.Contacts.GetById(deletedById);
            if (noteLink != null) {
                if (noteLink.ContactId.HasValue) {
                    noteLink.Contact = _db.Contacts.GetById(noteLink.ContactId.Value);
                }
                if (noteLink.ProjectId.HasValue) {
                    noteLink.Project = _db.Projects.GetById(noteLink.ProjectId.Value);
                }
                if (noteLink.StageId.HasValue) {
                    noteLink.Stage = _db.Stages.GetById(noteLink.OrganisationId, noteLink.StageId.Value);
                }
                if (noteLink.InvoiceId.HasValue) {
                    noteLink.Invoice = _db.Invoices.GetById(noteLink.OrganisationId, noteLink.InvoiceId.Value);
                }
                if (noteLink.StaffId.HasValue) {
                    noteLink.Contact = _db.Contacts.GetById(noteLink.ContactId.Value);
                }
            }
            Dictionary<string, object> notificationParameters = BuildParamsForNote(note, noteLink, doer);

            var notification             = new Notification {
                EntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.NOTE,

                ParentEntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.NOTE,

                NotificationFamily = NotificationFamily.NOTES,
                StartDate = DateTime.UtcNow,

                NotificationType = NotificationType.NOTE_DELETED,
                OrganisationId = note.OrganisationId,
                ContactId = doer.Id
            };
            notification.SetParameters(notificationParameters);
            notification.DetailInfoUrl = GetDetailInfoUrl(note, noteLink, notification);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            List<Contact> participants = note.NoteNotifications.Where(eachNotification => eachNotification.IsActive == true)
                                                 .Select(eachNotification => eachNotification.ContactId)
                                                 .ToList()
                                                 .Select(eachContactId => _db.Contacts.GetById(eachContactId))
                                                 .ToList();
            participants.ForEach(eachParticipant => {
                if (eachParticipant.Id == deletedById ||
                    !HasProfile(eachParticipant) ||
                    IsNonFollower(eachParticipant, note.Id, EntityType.NOTEID)) {
                    return;
                }
                string userName = eachParticipant.UserName;
                notificationRecipients.Add(eachParticipant);
                _db.NotificationRecipients.Create(notification, userName);
            });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForNote(notification, eachParticipant);
                                           },
                                           () => {
                                               var param = notification.GetParameters();
                                               if (!param.ContainsKey("NoteLink.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["NoteLink.Name"].ToString();
                                           },
                                           note.Id,
                                           EntityType.NOTEID,
                                           note.Subject);
        }

        /// <summary>
        /// Notifies a reply on an active note to its active followers, except the replier. The
        /// entity type is the literal NOTE_REPLY with the note as parent, and a missing or inactive
        /// note is ignored.
        /// </summary>
        private void ProcessNoteRepliedMessage(NotificationMessage msg) {
            long noteId             = long.Parse(msg.Attributes["Note.Id"]);
            long organisationId     = long.Parse(msg.Attributes["Organisation.Id"]);
            long repliedById        = long.Parse(msg.Attributes["RepliedBy.ContactId"]);

            Note note               = _db.Notes.GetById(organisationId, noteId);
            if (note == null || !note.IsActive) { return; }

            Contact doer            = _db.Contacts.GetById(repliedById);

            NoteLink noteLink       = note.NoteLinks
                                     .Where(link => link.IsPrimary == true)
                                     .FirstOrDefault();

            Dictionary<string, object> notificationParameters = BuildParamsForNote(note, noteLink, doer);
            var notification             = new Notification {
                EntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = "NOTE_REPLY",

                ParentEntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.NOTE,

                NotificationFamily = NotificationFamily.NOTES,
                StartDate = note.UpdatedDate,

                NotificationType = NotificationType.NOTE_REPLIED,
                OrganisationId = note.OrganisationId,
                ContactId = repliedById
            };
            notification.SetParameters(notificationParameters);
            // Parameters must be stored first because GetDetailInfoUrl reads Project.Id from them.
            notification.DetailInfoUrl = GetDetailInfoUrl(note, noteLink, notification);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            note.NoteNotifications.Where(eachNotification => eachNotification.IsActive == true)
                .Select(eachNotification => eachNotification.Contact)
                .ToList()
                .ForEach(eachParticipant => {
                    if (eachParticipant.Id == repliedById ||
                        !HasProfile(eachParticipant) ||
                        IsNonFollower(eachParticipant, note.Id, EntityType.NOTEID)) {
                        return;
                    }
                    string userName = eachParticipant.UserName;
                    notificationRecipients.Add(eachParticipant);
                    _db.NotificationRecipients.Create(notification, userName);
                });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForNote(notification, eachParticipant);
                                           },
                                           () => {
                                               var param = notification.GetParameters();
                                               if (!param.ContainsKey("NoteLinks.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["NoteLinks.Name"].ToString();
                                           },
                                           note.Id,
                                           EntityType.NOTEID,
                                           note.Subject);
        }

        /// <summary>
        /// Same flow as the reply handler, with NOTE_UPDATED and the updater excluded; missing or
        /// inactive notes are ignored.
        /// </summary>
        private void ProcessNoteUpdatedMessage(NotificationMessage msg) {
            long noteId             = long.Parse(msg.Attributes["Note.Id"]);
            long organisationId     = long.Parse(msg.Attributes["Organisation.Id"]);
            long updatedById        = long.Parse(msg.Attributes["UpdatedBy.ContactId"]);

            Note note               = _db.Notes.GetById(organisationId, noteId);
            if (note == null || !note.IsActive) { return; }
            Contact doer            = _db.Contacts.GetById(updatedById);

            NoteLink noteLink        = note.NoteLinks
                                     .Where(link => link.IsPrimary == true)
                                     .FirstOrDefault();

            Dictionary<string, object> notificationParameters = BuildParamsForNote(note, noteLink, doer);

            var notification             = new Notification {
                EntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                EntityType = EntityType.NOTE,

                ParentEntityId = note.Id.ToString(CultureInfo.InvariantCulture),
                ParentEntityType = EntityType.NOTE,

                NotificationFamily = NotificationFamily.NOTES,
                StartDate = note.UpdatedDate,

                NotificationType = NotificationType.NOTE_UPDATED,
                OrganisationId = note.OrganisationId,
                ContactId = updatedById
            };
            notification.SetParameters(notificationParameters);
            notification.DetailInfoUrl = GetDetailInfoUrl(note, noteLink, notification);
            notification = _db.Notifications.Create(notification);

            var notificationRecipients = new List<Contact>();
            note.NoteNotifications.Where(eachNotification => eachNotification.IsActive == true)
                .Select(eachNotification => eachNotification.Contact)
                .ToList()
                .ForEach(eachParticipant => {
                    if (eachParticipant.Id == updatedById ||
                        !HasProfile(eachParticipant) ||
                        IsNonFollower(eachParticipant, note.Id, EntityType.NOTEID)) {
                        return;
                    }
                    string userName = eachParticipant.UserName;
                    notificationRecipients.Add(eachParticipant);
                    _db.NotificationRecipients.Create(notification, userName);
                });
            _db.SaveChanges();
            SendImmediateNotificationEmail(msg, notification, notificationRecipients,
                                           (eachParticipant) => {
                                               return GetImmediateEmailTextForNote(notification, eachParticipant);
                                           },
                                           () => {
                                               var param = notification.GetParameters();
                                               if (!param.ContainsKey("NoteLinks.Name")) {
                                                   return string.Empty;
                                               }
                                               return param["NoteLinks.Name"].ToString();
                                           },
                                           note.Id,
                                           EntityType.NOTEID,
                                           note.Subject);
        }

        /// <summary>
        /// Parameters for note texts. The first populated link target wins in the order stage,
        /// task, contact, invoice, project, with Project.Id and Project.Name added when the related
        /// record is found; contact keys appear only when a doer is given.
        /// </summary>
        private Dictionary<string, object> BuildParamsForNote(Note note, NoteLink primaryNoteLink, Contact doerOfAction) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("Note.Id", note.Id);
            parameters.Add("Note.Subject", note.Subject);
            parameters.Add("Organisation.Id", note.OrganisationId);
            if (primaryNoteLink != null) {
                if (primaryNoteLink.StageId.HasValue) {
                    parameters.Add("NoteLink.Type", Strings.Stage);
                    parameters.Add("NoteLink.Id", primaryNoteLink.StageId.Value);
                    parameters.Add("NoteLink.Name", primaryNoteLink.Stage.Name);
                    Stage stage = _db.Stages.GetById(note.OrganisationId, primaryNoteLink.StageId.Value);
                    if (stage != null) {
                        parameters.Add("Project.Id", stage.ProjectId);
                        parameters.Add("Project.Name", stage.Project.Name);
                    }
                }
                else if (primaryNoteLink.TaskId.HasValue) {
                    parameters.Add("NoteLink.Type", Strings.Task);
                    parameters.Add("NoteLink.Id", primaryNoteLink.TaskId.Value);
                    parameters.Add("NoteLink.Name", primaryNoteLink.Task.Name);
                    Bralario.Models.Task task = _db.Tasks.GetById(note.OrganisationId, primaryNoteLink.TaskId.Value);
                    if (task != null) {
                        parameters.Add("Project.Id", task.ProjectId);
                        parameters.Add("Project.Name", task.Project.Name);
                    }
                }
                else if (primaryNoteLink.ContactId.HasValue) {
                    parameters.Add("NoteLink.Type", Strings.Contact);
                    parameters.Add("NoteLink.Id", primaryNoteLink.ContactId.Value);
                    parameters.Add("NoteLink.Name", primaryNoteLink.Contact.Name);
                }
                else if (primaryNoteLink.InvoiceId.HasValue) {
                    parameters.Add("NoteLink.Type", Strings.Invoice);
                    parameters.Add("NoteLink.Id", primaryNoteLink.InvoiceId.Value);
                    parameters.Add("NoteLink.Name", primaryNoteLink.Invoice.InvoiceNumberDisplay);
                    Invoice invoice = _db.Invoices.GetById(note.OrganisationId, primaryNoteLink.InvoiceId.Value);
                    if (invoice != null) {
                        parameters.Add("Project.Id", invoice.ProjectId);
                        parameters.Add("Project.Name", invoice.Project.Name);
                    }
                }
                else if (primaryNoteLink.ProjectId.HasValue) {
                    parameters.Add("NoteLink.Type", Strings.Project);
                    parameters.Add("NoteLink.Id", primaryNoteLink.ProjectId.Value);
                    parameters.Add("NoteLink.Name", primaryNoteLink.Project.Name);
                    parameters.Add("Project.Id", primaryNoteLink.ProjectId.Value);
                    parameters.Add("Project.Name", primaryNoteLink.Project.Name);
                }
            }

            if (doerOfAction != null) {
                parameters.Add("Contact.Name", doerOfAction.Name);
                parameters.Add("Contact.Id", doerOfAction.Id);
            }
            return parameters;
        }

        /// <summary>
        /// Builds the note sentence for one recipient; a null subject becomes empty text.
        /// </summary>
        private string GetImmediateEmailTextForNote(Notification notification, SynergyUser recipientProfile) {
            var userCulture                     = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            Dictionary<string, object> param    = notification.GetParameters();
            var commonParams                    = new Dictionary<string, string>();
            var timeAgo                         = GetDateStringInUserTimezone(notification.StartDate, userCulture, recipientProfile.TimeZoneId);
            commonParams.Add("TimeAgo", timeAgo);
            commonParams.Add("Objecttype", Strings.Note.ToLower());
            commonParams.Add("Subject", param["Note.Subject"] == null ? string.Empty : param["Note.Subject"].ToString());
            commonParams.Add("UpdatedBy.Name", param["Contact.Name"].ToString());
            var notificationTypeResourceKey     = MAP_NOTIFICATION_TYPE_RESX_KEY[notification.NotificationType];
            var notificationRecipientCulture    = new CultureInfo((string.IsNullOrWhiteSpace(recipientProfile.CultureId) ? "en-US" : recipientProfile.CultureId));
            return ReplaceParamsWithValues(Strings.ResourceManager.GetString(notificationTypeResourceKey, notificationRecipientCulture), 
                                            notification.GetParameters(),
                                            commonParams);
        }

        /// <summary>
        /// A null primaryLink goes to the organisation notes search. A note linked only to a contact goes to the staff or
        /// contact page. Everything else goes to the project pages when Project.Id is present, or
        /// to the organisation notes search otherwise.
        /// </summary>
        private string GetDetailInfoUrl(Note note, NoteLink primaryLink, Notification notifiation) {
            Organisation organisation = _db.Organisations.GetById(note.OrganisationId);
            // The subject is URL-encoded once and reused by every search-style link below.
            var keywordEncoded = WebUtility.UrlEncode(note.Subject);
            if (primaryLink == null) {
                return "/Organisation/" + organisation.Slug + "/Notes?searchText=" + keywordEncoded;
            }
            if (primaryLink.ProjectId == null && primaryLink.InvoiceId == null && primaryLink.StageId == null && primaryLink.TaskId == null) {
                if (primaryLink.ContactId != null) {
                    // A contact-only link sends staff contacts to the staff page and everyone else
                    // to the contact page.
                    bool isStaffContact = _db.Contacts.GetById(primaryLink.ContactId.Value).IsStaff;
                    if (isStaffContact)
                        return $"/Staff/{organisation.Slug}/{primaryLink.ContactId}";
                    return $"/Contact/{organisation.Slug}/{primaryLink.ContactId}";
                }
                return "/Organisation/" + organisation.Slug + "/Notes?searchText=" + keywordEncoded;
            }
            // Project routes need Project.Id in the stored parameters, which BuildParamsForNote
            // adds only when the stage, task or invoice record was found. Example: an invoice link
            // with id 88 whose invoice belongs to project 5 gives
            // /Project/{slug}/5/Invoices/Invoice/88/#/invoice.
            var notificationParam = notifiation.GetParameters();
            if (notificationParam.ContainsKey("Project.Id")) {
                if (primaryLink.ProjectId != null)
                    return $"/Project/{organisation.Slug}/{notificationParam["Project.Id"]}/Details";
                if (primaryLink.InvoiceId != null)
                    return $"/Project/{organisation.Slug}/{notificationParam["Project.Id"]}/Invoices/Invoice/{primaryLink.InvoiceId}/#/invoice";
                if (primaryLink.StageId != null || primaryLink.TaskId != null)
                    return $"/Project/{organisation.Slug}/{notificationParam["Project.Id"]}/Workbreakdown/Entry/#/workbreakdowndefault";
            }
            return "/Organisation/" + organisation.Slug + "/Notes?searchText=" + keywordEncoded;
        }
        #endregion
        #endregion
    }
}
