/*
 * Identifies a Xero item by an optional Guid and a code.
 */
using System;

namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroItemJson
    {
        public Guid? Id { get; set; }
        public string Code { get; set; }
    }
}
