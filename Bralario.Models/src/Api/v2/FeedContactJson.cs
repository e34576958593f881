/*
 * Plain data holder for a contact entry in the feed: the contact's identity, company, role,
 * numeric status and sponsor, plus when and by whom portal access last changed. It has no mapping
 * method, so callers fill every field.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v2
{
    public class FeedContactJson
    {
        public long Id { get; set; }
        public bool IsStaff { get; set; }
        public string Company { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public string ImageUrl { get; set; }
        public long ContactTypeId { get; set; }
        public string Role { get; set; }
        public long SponsorId { get; set; }
        public long SponsorTypeId { get; set; }
        public string SponsorName { get; set; }

        public DateTime? PortalAccessLastChangedDate { get; set; }
        public string PortalAccessLastChangedDateFormatted { get; set; }
        public long? PortalAccessLastChangedBy { get; set; }
        public DateTime? ContactCreatedDate { get; set; }
    }
}
