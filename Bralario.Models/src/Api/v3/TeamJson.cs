    /*
     * Converts teams between the model and the v3 API shape in both directions. ConvertToJson
     * copies the team fields and turns IsActive into a localised Status text. When asked, it also
     * builds member entries through Team.TeamStaffJson.ConvertToJson, each with an optional leave
     * tooltip. ConvertFromJson copies the editable fields back and, when asked, converts members
     * through Team.TeamStaffJson.ConvertFromJson. Both directions handle staff only when the flag
     * is true and the list is non-empty.
     */
    using System.Collections.Generic;
    using System.Linq;
    using Bralario.Infrastructure;
    using Bralario.L10n;
    using System;
    using System.Globalization;


    namespace Bralario.Models.Api.v3
    {
        public class TeamJson
        {
            public TeamJson()
            {
            }

            public long Id { get; set; }

            public long OrganisationId { get; set; }


            public string Name { get; set; }

            public string Description { get; set; }

            public bool IsActive { get; set; }


            /// <summary>
            /// Derived from IsActive by ConvertToJson and ignored by ConvertFromJson.
            /// </summary>
            public string Status { get; set; }

            public bool IsDefault { get; set; }

            /// <summary>
            /// Copied from the model's count, not counted from TeamStaff, so it can differ from the
            /// number of active staff listed.
            /// </summary>
            public int StaffCount { get; set; }

            public DateTime CreationDate { get; set; }

            /// <summary>
            /// The empty constructor leaves this null, so readers must allow for null.
            /// </summary>
            public List<Team.TeamStaffJson> TeamStaff { get; set; }

            /// <summary>
            /// Neither conversion sets it, so it stays null after ConvertToJson.
            /// </summary>
            public string ImageUrl { get; set; }

            /// <summary>
            /// TeamStaff stays null unless IsTeamStaffIncluded is true and the team has staff; in
            /// that case only active contacts are listed.
            /// </summary>
            public static TeamJson ConvertToJson(Bralario.Models.Team model, bool IsTeamStaffIncluded = false, List<Bralario.Models.Leave> staffNextUnavailability = null, CultureInfo cultureInfo = null)
            {
                var team = new TeamJson
                {
                    Id = model.Id,
                    OrganisationId = model.OrganisationId,                
                    Name = model.Name,
                    Description = model.Description,
                    IsActive = model.IsActive,
                    Status = model.IsActive ? Strings.Active : Strings.Inactive,
                    IsDefault = model.IsDefault,
                    CreationDate = model.CreatedDate,
                    StaffCount = model.StaffCount
                };

                // The culture affects only the tooltip dates; every other field is copied without
                // formatting.
                if (cultureInfo == null)
                {
                    // Without a culture the leave tooltip dates use the en-AU short date pattern.
                    cultureInfo = new CultureInfo("en-AU");
                }

                if (model.TeamStaff != null && model.TeamStaff.Count > 0 && IsTeamStaffIncluded)
                {
                    var teamStaffs = new List<Team.TeamStaffJson>();

                    // Each member's tooltip is built before the active check, so inactive contacts
                    // are skipped afterwards. If every contact is inactive, TeamStaff becomes an
                    // empty list rather than null.
                    model.TeamStaff.ForEach((TeamStaff staff) =>
                    {
                        string nextUnavailabilityToolTip = null;

                        if (staffNextUnavailability != null)
                        {
                            // Only the first matching leave entry sets the tooltip.
                            var nextLeave = staffNextUnavailability.FirstOrDefault(l => l.ContactId == staff.ContactId);
                            if (nextLeave != null)
                            {
                                nextUnavailabilityToolTip = nextLeave.StartDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern) + " - " + nextLeave.EndDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
                            }
                        }


                        // The contact must be loaded; a null Contact throws here.
                        if (staff.Contact.IsActive == true) teamStaffs.Add(Bralario.Models.Api.v3.Team.TeamStaffJson.ConvertToJson(staff, nextUnavailabilityToolTip));    
                    });
                    team.TeamStaff = teamStaffs; 
                }

                return team;
            }

            /// <summary>
            /// OrganisationId, StaffCount and CreationDate are not copied back and keep their
            /// defaults on the model.
            /// </summary>
            public static Bralario.Models.Team ConvertFromJson(TeamJson json, bool IsTeamStaffIncluded = false)
            {
                // Only these fields are set here; any TeamStaff comes from the block below.
                var team = new Bralario.Models.Team
                {
                    Id = json.Id,
                    Name = json.Name,
                    Description = json.Description,
                    IsActive = json.IsActive,
                    IsDefault = json.IsDefault
                };
                if (json.TeamStaff != null && json.TeamStaff.Count > 0 && IsTeamStaffIncluded)
                {
                    var teamStaffs = new List<TeamStaff>();
                    // Every entry is converted; unlike ConvertToJson, no active filter is applied
                    // in this direction.
                    json.TeamStaff.ForEach(staff => { teamStaffs.Add(Bralario.Models.Api.v3.Team.TeamStaffJson.ConvertFromJson(staff)); });
                    team.TeamStaff = teamStaffs;
                }

                return team;
            }
        }
    }
