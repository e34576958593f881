/*
 * Shapes saved reports and report templates into one JSON form for a given contact. CopyToJson
 * fills the starred state, run count and last run text from the records belonging to that contact,
 * and sets CanDelete. CopyTemplateToJson negates the template id, which gives templates negative
 * ids. GroupIndex and GroupName then read the id to sort entries into pinned, shared, my reports,
 * popular and standard groups. UpdateModel writes back only the user-editable text fields.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    public class ReportJson
    {
        public ReportJson()
        {
            // Every entry starts as never ran, so LastRunDisplay stays filled when no run record
            // exists for the contact.
            Design = new ReportDesign();
            Shares = new ReportShares.ReportSharesJson();
            LastRunDisplay = Strings.NeverRan;
        }

        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsStarred { get; set; }
        public long ReportStarredId { get; set; }
        public bool CreatedByMe { get; set; }
        public bool CanDelete { get; set; }
        public bool IsDefault { get; set; }
        public bool SharedWithMe { get; set; }

        //displaying grouping index/names
        public int GroupIndex
        {
            // Lower numbers sort first: pinned 1, shared 2, my reports 3, popular 4, standard 5.
            // For example, an unstarred popular template with id 7, sent as -7, gets 4.
            get
            {
                // starred reports
                if (this.IsStarred)
                    return 1;

                // standard or popular reports
                if (this.Id < 0)
                {
                    return this.IsPopular ? 4 : 5;
                }

                // custom reports
                return this.IsShared ? 2 : 3;
                
            }
        }
        public string GroupName
        {
            get
            {
                // starred reports
                if (this.IsStarred)
                    return Strings.Pinned;

                // standard or popular reports
                if (this.Id < 0)
                {
                    return this.IsPopular ? Strings.Popular : Strings.Standard;
                }

                // custom reports
                return this.IsShared ? Strings.Shared : Strings.MyReports;
            }
        }


        public bool IsPopular { get; set; }
        public bool IsCustom { get; set; }
        /// <summary>
        /// Shared means a share option is present and is anything other than NONE; a null Shares
        /// object counts as not shared.
        /// </summary>
        public bool IsShared { get { return Shares != null && !String.IsNullOrEmpty(Shares.Option) && Shares.Option != "NONE"; } }

        public string LastRunDisplay { get; set; }

        public int RunCount { get; set; }

        public string Tags { get; set; }

        public ReportDesign Design { get; set; }
        public ReportShares.ReportSharesJson Shares { get; set; }


        public static ReportJson CopyToJson(Report model, long currentContactId, string loggedInUsername, SecurityMatrix securityMatrix, ReportDesign design)
        {
            var response = new ReportJson
            {
                Id = model.Id,
                Title = model.Title,
                Description = model.Description,
                Design = design,
                Tags = model.Tags,
                CreatedByMe = model.CreatedBy == loggedInUsername
            };

            if (model.StarredReports != null)
            {
                // Only the first star record for this contact is used.
                var starred = model.StarredReports.Where(r => r.ContactId == currentContactId).FirstOrDefault();
                if (starred != null)
                {
                    response.IsStarred = true;
                    response.ReportStarredId = starred.Id;
                }
            }

            // get lastran
            if (model.ReportRuns != null)
            {
                // last ran
                var lastRun = model.ReportRuns.Where(r => r.ContactId == currentContactId).FirstOrDefault();
                if (lastRun != null)
                {
                    response.RunCount = lastRun.Count;
                    // The stored run time is turned into elapsed text, replacing the never ran
                    // default.
                    response.LastRunDisplay = lastRun.UpdatedDate.Elapsed(false);
                }
            }

            // security
            response.CanDelete = response.CreatedByMe || securityMatrix.Administrator;

            return response;
        }

        public static ReportJson CopyTemplateToJson(ReportTemplate model, long currentContactId, string loggedInUsername, ReportDesign design)
        {
            // Template entries are marked as not created by or shared with the user and as
            // default. Their starred state comes from the template itself, not from a per-contact
            // record.
            var response = new ReportJson
            {
                Id = (-1L) * model.Id, // to differentiate between template and instance 
                Title = model.Title,
                Design = design,
                Tags = model.Tags,
                IsPopular = model.IsPopular,
                IsStarred = model.IsStarred,
                Description = model.Description,
                ReportStarredId = model.IsStarred ? (-1L) * model.Id : 0, // to differentiate between template and instance 
                CreatedByMe = false,
                SharedWithMe = false,
                IsDefault = true
            };

            // get lastran
            if (model.LastRan != null)
            {
                // last ran
                response.RunCount = model.LastRan.Count;
                // The template's own LastRan record supplies the run count and last run text; when
                // it is null, the never ran default stays.
                response.LastRunDisplay = model.LastRan.UpdatedDate.Elapsed(false);
            }

            return response;
        }


        public static void UpdateModel(ReportJson json, Report model)
        {
            // Only the title, tags and description change; the design, sharing and stars are not
            // touched here.
            model.Title = json.Title;
            model.Tags = json.Tags;
            model.Description = json.Description;
        }
    }
}
