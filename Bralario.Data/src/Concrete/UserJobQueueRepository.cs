/*
 * Reads and writes job queue records through the injected context's UserJobQueues set. Get
 * combines whichever criteria are set into one query, keeps only recent jobs and pages the result.
 * Create, Update and Delete only stage changes in the context and save nothing themselves.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Data;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using System.Data.SqlClient;

namespace Bralario.Data.Concrete
{
	public class UserJobQueueRepository : IUserJobQueueRepository
	{
		private IPracticeDbContext _db;

		public UserJobQueueRepository(IPracticeDbContext db)
		{
			_db = db;
		}

		public UserJobQueue Create(UserJobQueue newJob)
		{
			return _db.UserJobQueues.Add(newJob);
		}

		public IPagingList<UserJobQueue> Get(UserJobQueueCriteria criteria)
		{
			var query = _db.UserJobQueues.AsQueryable();

			// A blank or whitespace username skips this filter instead of matching empty names.
			if (!String.IsNullOrWhiteSpace(criteria.Username))
			{
				query = query.Where(eachJob => eachJob.Username == criteria.Username);
			}

			// A null or empty JobType list means no job-type filter.
			if (criteria.JobType != null && criteria.JobType.Count > 0)
			{
				query = query.Where(eachJob => criteria.JobType.Contains(eachJob.JobType) == true);
			}

			if (criteria.ParentObjectId.HasValue)
			{
				query = query.Where(eachJob => eachJob.ParentObjectId == criteria.ParentObjectId.Value);
			}

			if (criteria.ParentObjectType.HasValue)
			{
				query = query.Where(eachJob => eachJob.ParentObjectType == criteria.ParentObjectType.Value);
			}

			if (criteria.Closed.HasValue)
			{
				query = query.Where(eachJob => eachJob.Closed == criteria.Closed);
			}
			if (criteria.Id.HasValue)
			{
				query = query.Where(eachJob => eachJob.Id == criteria.Id);
			}

			// At 14:30 UTC, only jobs updated after 13:30 are returned, whatever the other
			// criteria are.
			var lastHour = DateTime.UtcNow.AddHours(-1.0);

			// Sorting by Id after UpdatedDate keeps the order stable for paging when dates tie.
			query = query.Where(eachJob => eachJob.UpdatedDate > lastHour)
				.OrderBy(eachJob => eachJob.UpdatedDate)
				.ThenBy(eachJob => eachJob.Id);

			return query.ToPagingList(criteria, true);
		}

		public void Update(long id, Action<UserJobQueue> updateCallback)
		{
			// Unlike Delete, an unknown id changes nothing and raises no error.
			var updateObject = _db.UserJobQueues.Where(eachJob => eachJob.Id == id).FirstOrDefault();

			if (updateObject != null)
			{
				//* if a delegate was supplied then execute the delegate method 
				updateCallback?.Invoke(updateObject);

				// The entity is marked modified even when the callback is null or changes nothing.
				_db.Entry(updateObject).State = EntityState.Modified;
			}
		}

		public void Delete(long id)
		{
			var record = _db.UserJobQueues.Where(x => x.Id == id).FirstOrDefault();

			if (record == null) throw new KeyNotFoundException(L10n.Strings.RecordNotFound);

			_db.UserJobQueues.Remove(record);
		}
	}
}
