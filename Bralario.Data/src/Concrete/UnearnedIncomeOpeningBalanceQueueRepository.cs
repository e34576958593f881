/*
 * Keeps unearned-income opening-balance messages on queues named after each message's `Type`. It
 * adds a message as JSON text and removes it by matching that same text.
 */
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete
{
	public class UnearnedIncomeOpeningBalanceQueueRepository
		: IUnearnedIncomeOpeningBalanceQueueRepository
	{
		IPracticeQueueContext _context;

		public UnearnedIncomeOpeningBalanceQueueRepository(IPracticeQueueContext queueContext)
		{
			_context = queueContext;
		}

		public bool AddMessageToQueue(UnearnedIncomeOpeningBalanceQueueMessage message)
		{
			GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
			return true;
		}

		public bool DeleteMessageFromQueue(UnearnedIncomeOpeningBalanceQueueMessage message)
		{
			// Removal only succeeds when `ToJsonString` now produces exactly the text that was
			// queued, and it returns the queue's own result.
			return GetQueue(message.Type.ToString()).DequeueMessage(a => a == message.ToJsonString());
		}

		public UnearnedIncomeOpeningBalanceQueueMessage GetMessageById(string id)
		{
			throw new System.NotImplementedException();
		}

		public UnearnedIncomeOpeningBalanceQueueMessage GetMessageByQueueMessage(string id)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// The name is passed to the context unchanged.
		/// </summary>
		public IQueueSet GetQueue(string name)
		{
			return _context.QueueSet(name);
		}
	}
}
