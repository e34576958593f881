/*
 * Queue payload for an unearned-income opening-balance job in one organisation as of
 * TransactionDate. The constructor sets Type; TransactionDate stays DateTime.MinValue unless set.
 * FromJsonString returns an untyped JSON object.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;
using System;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class UnearnedIncomeOpeningBalanceQueueMessage
    {
        public UnearnedIncomeOpeningBalanceQueueMessage() {
          Type = JobQueueType.UnearnedIncomeOpeningBalance;
        }

        public JobQueueType Type { get; set; }

        public long OrganisationId { get; set; }

        public DateTime TransactionDate { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public object FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
