/*
 * Recipient payload for scheduled report emails, which splits recipients into contacts with a name
 * and email and teams with an id and name.
 */
using System.Collections.Generic;

namespace Bralario.Models.Reports
{
    public class ScheduleEmailRecipentObjectJson
    {
        public ScheduleEmailRecipentObjectJson()
        {
            // Both lists start empty rather than null, so callers can add to them or enumerate
            // them at once.
            RecipientContacts = new List<ScheduleContactEmailJson>();
            RecipientTeams = new List<ScheduleTeamsJson>();
        }

        public List<ScheduleContactEmailJson> RecipientContacts { get; set; }
        public List<ScheduleTeamsJson> RecipientTeams { get; set; }
    }

    public class ScheduleContactEmailJson
    {
        public long ContactId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class ScheduleTeamsJson
    {
        public long TeamId { get; set; }
        public string TeamName { get; set; }
    }
}
