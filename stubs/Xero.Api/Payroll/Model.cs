// Stand-in for the Xero.Api SDK (not served here): the Australian payroll employee with the
// fields Bralario.Data.XeroNet reads.
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Xero.Api.Core.Model;

namespace Xero.Api.Payroll.Australia.Model
{
    public enum EmploymentStatus
    {
        [EnumMember(Value = "ACTIVE")] Active,
        [EnumMember(Value = "TERMINATED")] Terminated
    }

    public enum State
    {
        [EnumMember(Value = "ACT")] AustralianCapitalTerritory,
        [EnumMember(Value = "NSW")] NewSouthWales,
        [EnumMember(Value = "NT")] NorthernTerritory,
        [EnumMember(Value = "QLD")] Queensland,
        [EnumMember(Value = "SA")] SouthAustralia,
        [EnumMember(Value = "TAS")] Tasmania,
        [EnumMember(Value = "VIC")] Victoria,
        [EnumMember(Value = "WA")] WesternAustralia
    }

    public class HomeAddress
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public State Region { get; set; }
        public int PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class Employee : CoreData
    {
        [JsonProperty("EmployeeID")]
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleNames { get; set; }
        public string LastName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public HomeAddress HomeAddress { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Occupation { get; set; }
        public string TwitterUserName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? TerminationDate { get; set; }
        public EmploymentStatus Status { get; set; }
    }
}
