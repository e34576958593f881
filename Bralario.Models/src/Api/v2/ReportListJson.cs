/*
 * Builds the lighter report entry used in listings, carrying categories from the current design
 * instead of the full design. It differs from ReportJson mainly in the edit check: CopyToListJson
 * calls CheckIfUserCanEditReport, which grants editing to the creator, to base access level 9, or
 * through a share that is not read-only. It also treats a report as shared whenever it has any
 * share record. Templates go through CopyTemplateToListJson with negated ids, and the same group
 * index and name rules place each entry.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    public class ReportListJson
    {
        public ReportListJson()
        {
            // Every entry starts as never ran until a run record for the contact replaces it.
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
            // Same ordering as ReportJson: pinned 1, shared 2, my reports 3, popular 4, standard
            // 5, with negative ids marking templates.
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
        /// Settable here, unlike ReportJson, where it is derived from the share option.
        /// </summary>
        public bool IsShared { get; set; }

        public bool CanEdit { get; set; }

        public string LastRunDisplay { get; set; }

        public int RunCount { get; set; }

        public string Tags { get; set; }

        public List<string> Categories { get; set; }

        /// <summary>
        /// Returns whether the given user may edit the report, based on creatorship, base access
        /// level and the report's shares.
        /// </summary>
        public static bool CheckIfUserCanEditReport(Report report, string loggedInUsername, long currentContactId, int baseAccessLevel)
        {
            // only the creator or admin can edit the report
            var canEdit = report.CreatedBy == loggedInUsername || baseAccessLevel == 9;

            // if there is a share option
            var shareOption = "NONE";
            // The first share alone decides the mode. A null or zero ContactId means the shares
            // target security levels, and any other value means they target named staff; only the
            // matching lookup below runs.
            if (report.ReportShares.Count > 0)
            {
                shareOption = (report.ReportShares.ToList()[0].ContactId ?? 0) == 0 ? "SECURITY" : "STAFF";

                // Shares are consulted only when creatorship or access level did not already grant
                // editing, so a read-only share never takes that right away. Example: another
                // user's report whose first share has no contact, and which has a level 3 share
                // that is not read-only, is editable for a user at level 3.
                if (!canEdit)
                {
                    // if we are dealing with shares to security roles
                    if (shareOption == "SECURITY")
                    {
                        // look to see if any security role share is assigned to the user
                        var share = report.ReportShares.Where(s => s.BaseSecurityLevelId == baseAccessLevel).FirstOrDefault();

                        // we found a share
                        if (share != null)
                            canEdit = !share.IsReadOnly;
                    }

                    // if we are dealing with shares for specific staff(s)
                    if (shareOption == "STAFF")
                    {
                        // look to see if any staff member has been shared with the report
                        var share = report.ReportShares.Where(s => s.ContactId == currentContactId).FirstOrDefault();

                        // we found a share
                        if (share != null)
                            canEdit = !share.IsReadOnly;
                    }
                }                
            }

            return canEdit;
        }

        public static ReportListJson CopyToListJson(Report model, long currentContactId, string loggedInUsername, SecurityMatrix securityMatrix)
        {
            // Any share record at all marks the entry as shared, whatever its read-only flag.
            var response = new ReportListJson
            {
                Id = model.Id,
                Title = model.Title,
                Description = model.Description,
                Categories = model.CurrentDesign.Categories,
                Tags = model.Tags,
                CreatedByMe = model.CreatedBy == loggedInUsername,
                IsShared = model.ReportShares != null && model.ReportShares.Count > 0,
                CanEdit = CheckIfUserCanEditReport(model, loggedInUsername, currentContactId, securityMatrix.BaseAccessLevel)
            };

            if (model.StarredReports != null)
            {
                // Only the first star record for this contact counts.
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
                    // Replaces the never ran default with the elapsed time since this contact's
                    // last run.
                    response.LastRunDisplay = lastRun.UpdatedDate.Elapsed(false);
                }
            }

            // security
            response.CanDelete = response.CreatedByMe || securityMatrix.Administrator;

            return response;
        }

        public static ReportListJson CopyTemplateToListJson(ReportTemplate model)
        {
            // Ids and starred ids are negated, so templates fall in the negative range that
            // GroupIndex and GroupName treat as standard or popular.
            var response = new ReportListJson
            {
                Id = (-1L) * model.Id, // to differentiate between template and instance 
                Title = model.Title,
                Categories = model.CurrentDesign.Categories,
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
                // Run data comes from the template's own LastRan record; CanEdit and CanDelete are
                // left false for templates.
                response.LastRunDisplay = model.LastRan.UpdatedDate.Elapsed(false);
            }

            return response;
        }
    }

}
