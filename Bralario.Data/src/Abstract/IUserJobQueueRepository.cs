/*
 * Declares the create, criteria-paged read, callback-based update and delete of user job queue
 * records.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using System;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUserJobQueueRepository
	{
		UserJobQueue Create(UserJobQueue newJob);
		IPagingList<UserJobQueue> Get(UserJobQueueCriteria criteria);
		/// <summary>
		/// The change is given as an Action&lt;UserJobQueue&gt; callback together with the id.
		/// </summary>
		void Update(long id, Action<UserJobQueue> updateCallback);
		void Delete(long id);
	}
}
