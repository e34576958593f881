/*
 * Adds an external id to the base timesheet fields and copies it onto the Transaction after the
 * base mapping.
 */
using Bralario.Models;

using System;

namespace Bralario.Business.Practice.Models
{
    public class TimesheetCreateJson : TimesheetBaseJson
    {
        public TimesheetCreateJson()
        {
        }

        public String ExternalId { get; set; }

        public override Transaction TransactionFromJson()
        {
            Transaction transaction = base.TransactionFromJson();
            transaction.ExternalId = this.ExternalId;
            return transaction;
        }
    }
}
