/*
 * Adds the id of an existing transaction to the create fields, so the built Transaction targets
 * that record.
 */
using Bralario.Models;

using System;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Models
{
    /*
     * Represents the posted json from the mobile FE
     */
    public class TimesheetUpdateJson : TimesheetCreateJson
    {
        public TimesheetUpdateJson() { }

        public Int64 Transaction_Id { get; set; }

        public override Transaction TransactionFromJson()
        {
            // The base mapping runs first, so ExternalId and all base fields are set before Id is
            // added.
            Transaction transaction = base.TransactionFromJson();
            transaction.Id = this.Transaction_Id;
            return transaction;
        }
    }
}
