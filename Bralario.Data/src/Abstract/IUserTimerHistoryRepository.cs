/*
 * Declares adding a user timer history record.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUserTimerHistoryRepository
	{
		void AddTimerHistory(UserTimerHistory userTimerHistory);
	}
}
