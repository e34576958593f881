/*
 * Filter criteria for transmittals by project, status, direction, number, date range and subject,
 * which also builds the status and direction choices offered.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using WellKnown = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class TransmittalPagingCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }
        public int StatusId { get; set; }
        public int DirectionId { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Each date is held both as an int and a nullable DateTime; nothing here converts one to
        /// the other.
        /// </summary>
        public int StartDateAsInt { get; set; }
        public DateTime? StartDate { get; set; }
        public int EndDateAsInt { get; set; }
        public DateTime? EndDate { get; set; }
        public string Subject { get; set; }

        public List<ListItemIdDescription> StatusList
        {
            get
            {
                // A new list is built on every read, with "All" (id 0) always Selected whatever
                // StatusId holds, so changes to an item's Selected flag are not kept.
                return new List<ListItemIdDescription>() {
                    new ListItemIdDescription(0, "All") { Selected = true },
                    new ListItemIdDescription(1, WellKnown.TransmittalStatus.Draft.ToString()),
                    new ListItemIdDescription(2, WellKnown.TransmittalStatus.Final.ToString())
                };
            }
        }

        public List<ListItemIdDescription> DirectionList
        {
            get
            {
                // Direction labels come from Strings, unlike the status labels, which are enum
                // names; "All" is a fixed literal in both.
                return new List<ListItemIdDescription>() {
                    new ListItemIdDescription(0, "All") { Selected = true },
                    new ListItemIdDescription(1, Strings.Incoming),
                    new ListItemIdDescription(2, Strings.Outgoing)
                };
            }
        }
    }
}
