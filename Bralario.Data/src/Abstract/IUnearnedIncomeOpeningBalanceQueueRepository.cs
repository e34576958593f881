/*
 * Declares access to a named queue of unearned income opening balance messages, with add and
 * delete returning bool.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
	public interface IUnearnedIncomeOpeningBalanceQueueRepository
	{
		IQueueSet GetQueue(string name);
		bool AddMessageToQueue(UnearnedIncomeOpeningBalanceQueueMessage message);
		bool DeleteMessageFromQueue(UnearnedIncomeOpeningBalanceQueueMessage message);
		/// <summary>
		/// There are two string-keyed lookups: one by message id and one by queue message.
		/// </summary>
		UnearnedIncomeOpeningBalanceQueueMessage GetMessageById(string id);
		UnearnedIncomeOpeningBalanceQueueMessage GetMessageByQueueMessage(string id);
	}
}
