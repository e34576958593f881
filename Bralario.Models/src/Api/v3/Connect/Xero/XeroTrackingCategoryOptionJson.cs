/*
 * One named option within a Xero tracking category, with an optional Guid.
 */
using System;

namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroTrackingCategoryOptionJson
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
    }
}
