/*
 * Tracks subscription storage use and warns owners who are close to their allowance.
 * UpdateStorageUsage totals the blob sizes of each active organisation for subscriptions not
 * recalculated in 30 days, storing the result in StorageUsedBytes. SendStorageNearFullNotification
 * reads that figure: it queues one warning email once usage passes 90% of the allowance, and
 * clears the sent flag after usage drops back below it. IsStorageBeExceeded checks whether an
 * upload would reach the limit.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System;
using System.Linq;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Business.Common.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Admin.Concrete
{
    public class UsageService : IUsageService
    {
        private IPracticeDbContext _db;
        private IPracticeBlobContext _blob;
        private IEmailQueueService _emailQueueService;
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// 1,073,741,824 bytes per GB, which still fits in an int.
        /// </summary>
        private const int GB_TO_BYTES_CONVERSION_FACTOR = 1024 * 1024 * 1024;
        private const double STORAGE_USAGE_WARNING_LIMIT = 0.9;

        public UsageService(IPracticeDbContext db,
            IPracticeBlobContext blob,
            IEmailQueueService emailQueueService,
            IDatabaseUnitOfWork unitOfWork)
        {
            this._db = db;
            this._blob = blob;
            _emailQueueService = emailQueueService;
            _unitOfWork = unitOfWork;
        }

        public void UpdateStorageUsage()
        {
            TraceLogger.LogTrace("Running UpdateStorageUsage");
            // Uses the local date. The comparison is strict, so a subscription last calculated 31
            // days ago is recomputed, while one calculated exactly 30 days ago is not.
            var now = DateTime.Now.Date;
            var cutOffDate = now.AddDays(-30);// get all subscription that has not been updated in the last 30 days

            foreach (var sub in _unitOfWork.Subscriptions.GetAllNonExpiredSubscriptions().Where(x => x.LastStorageCalculation < cutOffDate).ToList())
            {
                try
                {
                    var size = 0L;
                    // Blobs of inactive organisations are not counted.
                    foreach (var org in sub.Organisations.Where(org => org.IsActive))
                        size += _blob.BlobSet(org.Slug).TotalSize();

                    sub.StorageUsedBytes = size;
                    sub.LastStorageCalculation = now;

                    // Saves after each subscription, so a failure on one is logged and neither
                    // stops the rest nor undoes earlier saves.
                    _db.SaveChanges();
                }
                catch (Exception err)
                {
                    TraceLogger.LogTrace("Error - Running UpdateStorageUsage - " + sub.Name + " - " + err.Message);
                    TraceLogger.LogException(err);
                }
            }
        }
        public void SendStorageNearFullNotification()
        { 
            
            
            // The first two filters run in the store against purchased plus free GB, and the
            // Expired and StorageSpaceGB checks run in memory after ToList, treating 0 GB as 1 GB.
            // For example, a 10 GB allowance triggers above 9,663,676,416 bytes used.
            foreach (var eachSubscription in _db.Subscriptions.Where(x=>x.IsActive==true && x.StorageSpaceLimitEmailSent==false)          
                                          .Where(x => x.StorageUsedBytes > (x.PurchasedStorageGB + x.FreeStorageGB) * GB_TO_BYTES_CONVERSION_FACTOR * STORAGE_USAGE_WARNING_LIMIT)
                                          .ToList() 
                                          .Where(eachSubscription => !eachSubscription.Expired)
                                          .Where(sub => sub.StorageUsedBytes > Math.Max(sub.StorageSpaceGB, 1) * GB_TO_BYTES_CONVERSION_FACTOR * STORAGE_USAGE_WARNING_LIMIT)
                                          .ToList())
            {try{

                if (eachSubscription.StorageSpaceBytes == 0 && eachSubscription.StorageUsedBytes == 0)
                    continue;
         

                // Only the first organisation of the subscription supplies the name and slug used
                // in the email.
                var organisation = _db.Organisations.Where(eachOrganisation => eachOrganisation.SubscriptionId == eachSubscription.Id).FirstOrDefault();
                if (organisation == null)
                    continue;

                var email = eachSubscription.OwnerEmail;
                // The recipient name comes from an active contact of that organisation with a
                // matching email field. If none is found, RecipientName is null.
                var billingOwner = _db.Contacts.Where(o => o.OrganisationId == organisation.Id && (o.Email == email || o.Email2 == email || o.Email3 == email || o.Email4 == email || o.EmailDomain == email) && o.IsActive == true).FirstOrDefault();


                //calculate storage percentage used
                double percentageUsed = eachSubscription.StorageSpaceBytes == 0 ? 100 : ((((double)eachSubscription.StorageUsedBytes) / eachSubscription.StorageSpaceBytes) * 100);
                // StorageSpaceBytes of zero counts as 100%. Otherwise 9.5 GB used of 10 GB rounds
                // to 95.
                percentageUsed = Math.Round(percentageUsed);  

                string subscriptionPageUrl = _db.CurrentUser.BaseUrl + "/Organisation/" + organisation.Slug + "/Subscription";

                var emailData = new Dictionary<string, object>();
                emailData.Add("To", eachSubscription.OwnerEmail);
                emailData.Add("UsedPercentage", percentageUsed);
                emailData.Add("AllocatedStorage", eachSubscription.StorageSpaceGB);
                emailData.Add("UsedStorage", eachSubscription.StorageUsedGigabytes);
                emailData.Add("OrganisationName", organisation.Name);
                emailData.Add("RecipientName", billingOwner?.Name);
                emailData.Add("SubscriptionPageUrl", subscriptionPageUrl);


                _emailQueueService.SendQueueEmail(JobQueueType.StorageUsageWarningEmail, emailData, _db.CurrentUser, "Staff");
                // If anything above throws, the catch logs the error and this flag stays unset, so
                // that subscription is tried again on the next run.
                eachSubscription.StorageSpaceLimitEmailSent = true;
                }catch(Exception err){TraceLogger.LogException(err);            } 
            }
            // Persists every flag set in the loop in one save.
            _db.SaveChanges();
            
            
            
            // update the email limit sent bool to false if the subscriber has bought additional storage space. so if storage sent is already sent to user
            //and remains unchanged, the user will not get another email, but if additional storage is added, and they starts to fill up the storage again
            //they will get the email. 
            foreach (var x in _db.Subscriptions.Where(x => x.IsActive==true && x.StorageSpaceLimitEmailSent == true).ToList()
                                                           .Where(x=> x.StorageUsedBytes < Math.Max(x.StorageSpaceGB, 1) * GB_TO_BYTES_CONVERSION_FACTOR * STORAGE_USAGE_WARNING_LIMIT).ToList())// we use greater than or equal to 1 in case a user has never tried uploading - so the storage would be 0
                
                    x.StorageSpaceLimitEmailSent = false;
               
            // Persists the flags cleared above. The strict less-than keeps the flag set when usage
            // sits exactly at the threshold.
            _db.SaveChanges();
            
        
            
        }

        /// <summary>
        /// Returns true when the upload would bring usage to or past the limit. For example, 9.5 GB
        /// used of 10 GB plus a 0.6 GB upload returns true. An unknown organisation raises a plain
        /// Exception.
        /// </summary>
        public bool IsStorageBeExceeded(long OrganisationId, long totalSize)
        {
            
            Organisation organisation =_db.Organisations.Where(x=>x.Id==OrganisationId).FirstOrDefault();
            if(organisation==null)
                throw new Exception("Could not find subscription information.");

            Subscription subscription=_db.Subscriptions.Where(x=>x.Id==organisation.SubscriptionId).FirstOrDefault();
            
            return  (totalSize + subscription.StorageUsedBytes >= subscription.StorageSpaceBytes);
          
        }
    }
}
