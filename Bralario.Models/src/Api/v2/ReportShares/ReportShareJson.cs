/*
 * Turns a report's share records into the shape the sharing editor reads: a mode (NONE, STAFF or
 * SECURITY), whether the current user may edit, and one row per staff contact and per positive
 * security level, each flagged as selected when a share points at it. CopyFromModel builds the
 * whole object, and Display then reads the selected names from the list that matches the mode. The
 * report's shares are only read here.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2.ReportShares
{
    /// <summary>
    /// One row of the security-level picker, where Selected and IsReadOnly come from the matching
    /// share and the other values come from the level itself.
    /// </summary>
    public class ReportShareSecurityLevelJson
    {
        public bool Selected { get; set; }
        public long SecurityLevelId { get; set; }
        public long BaseAccessLevel { get; set; }
        public string Name { get; set; }
        public bool IsReadOnly { get; set; }
    }
    public class ReportSharesJson
    {
        public ReportSharesJson()
        {
            this.SecurityLevels = new List<ReportShareSecurityLevelJson>();
            this.Staff = new List<ReportShareStaffJson>();
        }
        public bool CanEdit { get; set; }
        public string Option { get; set; }
        public bool AllSecurityLevels { get; set; }
        /// <summary>
        /// Joins the names of the selected rows from whichever list matches Option, using
        /// AddToCSVList; for NONE or any other mode it returns an empty string.
        /// </summary>
        public string Display
        {
            get
            {
                string result = "";
                if (this.Option == "STAFF")
                {
                    this.Staff.Where(s => s.Selected).ToList().ForEach(s => result = result.AddToCSVList(s.Name));
                }
                if (this.Option == "SECURITY")
                {
                    this.SecurityLevels.Where(s => s.Selected).ToList().ForEach(s => result = result.AddToCSVList(s.Name));
                }
                return result;
            }
        }
        public List<ReportShareSecurityLevelJson> SecurityLevels { get; set; }
        public List<ReportShareStaffJson> Staff { get; set; }

        /// <summary>
        /// organisationUser is read with no null check, so callers must pass it; a null report or
        /// share list returns the defaults with both lists empty.
        /// </summary>
        public static ReportSharesJson CopyFromModel(Report report, OrganisationUser organisationUser, List<Contact> staffs, List<SecurityLevel> securityLevels, SecurityMatrix securityMatrix, Func<int, string, string, bool, bool, string> gravatarAction)
        {
            ReportSharesJson j = new ReportSharesJson();
            j.Option = "NONE";
            j.CanEdit = false;
            j.AllSecurityLevels = false;

            if (report == null || report.ReportShares == null)
            {
                return j;
            }

            // The creator, or a user whose base access level is 9, may edit, and the share checks
            // below are then skipped.
            j.CanEdit = report.CreatedBy == organisationUser.Username || organisationUser.BaseAccessLevel == 9;

            if (report.ReportShares.Count > 0)
            {
                // Only the first share decides the mode: a share with ContactId null or 0 gives
                // SECURITY, so {ContactId: null, SecurityLevelId: 3} means SECURITY, and any other
                // ContactId gives STAFF; with no shares the mode stays NONE.
                j.Option = report.ReportShares.ToList()[0].ContactId.GetValueOrDefault() == 0L ? "SECURITY" : "STAFF";

                if (!j.CanEdit)
                {
                    if (j.Option == "STAFF")
                    {
                        ReportShare share = report.ReportShares.Where(s => s.ContactId == organisationUser.ContactId).FirstOrDefault();
                        if (share != null)
                        {
                            j.CanEdit = !share.IsReadOnly;
                        }
                    }
                    if (j.Option == "SECURITY")
                    {
                        // This compares the user's base access level with BaseSecurityLevelId,
                        // while the picker below matches shares by SecurityLevelId instead.
                        ReportShare share = report.ReportShares.Where(s => s.BaseSecurityLevelId == organisationUser.BaseAccessLevel).FirstOrDefault();
                        if (share != null)
                        {
                            j.CanEdit = !share.IsReadOnly;
                        }
                    }
                }

            }

            // Every staff contact is listed in name order, even when there are no shares, so the
            // editor can pick from all of them.
            staffs.OrderBy(s => s.Name).ToList().ForEach(s =>
            {
                bool selected = false;
                bool isReadOnly = false;

                ReportShare share = report.ReportShares.Where(r => r.ContactId.GetValueOrDefault() == s.Id).FirstOrDefault();
                if (share != null)
                {
                    selected = true;
                    isReadOnly = share.IsReadOnly;
                }

                // Called once per contact with 40, the email, the name and two true flags; the
                // returned string becomes ImageUrl.
                string gravatarUrl = gravatarAction.Invoke(40, s.Email, s.Name, true, true);

                bool isOwner = false;

                // Marks only the current user's own row, and only when that user created the
                // report.
                if (s.Id == organisationUser.ContactId && report.CreatedBy == organisationUser.Username)
                {
                    isOwner = true;
                }

                j.Staff.Add(new ReportShareStaffJson
                {
                    Selected = selected,
                    StaffId = s.Id,
                    Name = s.Name,
                    ImageUrl = gravatarUrl,
                    IsOwner = isOwner,
                    IsReadOnly = isReadOnly
                });
            });

            // Levels with a BaseAccessLevel of 0 or less are left out; the rest are listed in
            // rising order of that level.
            securityLevels.Where(s => s.BaseAccessLevel > 0).OrderBy(s => s.BaseAccessLevel).ToList().ForEach(l =>
            {
                bool selected = false;
                bool isReadOnly = false;

                ReportShare s = report.ReportShares.Where(r => r.SecurityLevelId.GetValueOrDefault() == l.Id).FirstOrDefault();
                if (s != null)
                {
                    selected = true;
                    isReadOnly = s.IsReadOnly;

                }
                j.SecurityLevels.Add(new ReportShareSecurityLevelJson { Selected = selected, SecurityLevelId = l.Id, Name = l.Name, BaseAccessLevel = l.BaseAccessLevel, IsReadOnly = isReadOnly });
            });

            // True when every listed level is selected; with no levels listed it is
            // false.
            j.AllSecurityLevels = j.SecurityLevels.Count > 0 && j.SecurityLevels.Where(l => !l.Selected).FirstOrDefault() == null;

            return j;
        }
    }
    /// <summary>
    /// One row of the staff picker, where IsOwner is set only on the report creator's own contact.
    /// </summary>
    public class ReportShareStaffJson
    {
        public bool Selected { get; set; }
        public long StaffId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public bool IsOwner { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
