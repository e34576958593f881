/*
 * Holds a Xero tracking category with an optional Guid, a name and a list of options. Options is
 * not created by default, so it may be null.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroTrackingCategoryJson
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public List<XeroTrackingCategoryOptionJson> Options { get; set; }
    }
}
