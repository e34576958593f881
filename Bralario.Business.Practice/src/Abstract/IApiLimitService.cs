/*
 * Declares per-application API usage tracking: counting calls, checking a limit, flushing counts,
 * and reading history and the current rate.
 */
using Bralario.Models.Share;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IApiLimitService
	{
		void Increment(long applicationId);
		bool IsExceeded(long applicationId);
		void Flush();
		IList<ApiLimit> GetHistory(long applicationId);
		int GetCurrentRate(long applicationId);
	}
}
