/*
 * Holds a Xero account: an optional Guid id, a code and a name.
 */
using System;

namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroAccountJson
    {
        public Guid? Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
