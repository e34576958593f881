using Intuit.Ipp.Data;
using Bralario.Data.QBO.Entities;

namespace Bralario.Data.QBO.Helpers
{
    public static class IntuitAccountExtensions
    {
        /// <summary>
        /// The account types of both sides stand in the same order, so the type converts by value
        /// (the service's income accounts, Revenue, become Income).
        /// </summary>
        public static StdConnectAccount IntuitAccountTostdConnectAccount(this Account account)
        {
            return new StdConnectAccount
            {
                QboId = account.Id,
                AccountCode = account.AcctNum,
                AccountName = account.Name,
                AccountType = (QboAccountTypeEnum)account.AccountType
            };
        }
    }
}
