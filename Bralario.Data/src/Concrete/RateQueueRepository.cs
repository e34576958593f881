/*
 * Sends rate recalculation messages to a named queue as JSON, and later drains that queue by
 * deserializing each message and passing it to an action supplied by the caller. Both methods use
 * the `RecalculateQueue` property, which asks the queue context for the queue named after the
 * `RateRecalculate` job type each time it is read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Diagnostics;

using Bralario.Infrastructure.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete
{
	public class RateQueueRepository : IRateQueueRepository
	{
		private IPracticeQueueContext _practiceQueuecontext;

		public RateQueueRepository(IPracticeQueueContext practiceQueuecontext)
		{
			_practiceQueuecontext = practiceQueuecontext;
		}

		IQueueSet RecalculateQueue
		{
			get
			{
				return _practiceQueuecontext.QueueSet(WellKnownConstants.JobQueueType.RateRecalculate.ToString());
			}
		}

		public bool AddRecalculateMessageToQueue(RateRecalculateMessage message)
		{
			RecalculateQueue.QueueMessage(message.ToJsonString());
			// Always reports true, and any failure in `QueueMessage` surfaces as an exception.
			return true;
		}

		/// <summary>
		/// This function must have fault tolerance built-in. Though there will always
		/// be known notification types, the value of the element array can be partially invalid
		/// or the whole message poorly formatted
		/// </summary>
		/// <param name="action"></param>
		public void ProcessRecalculateQueue(Action<RateRecalculateMessage> action)
		{
			try
			{
				// The first pop passes true and later pops pass false. The loop ends at the first
				// null or empty string, so an empty queue never calls the action.
				for (string model = RecalculateQueue.PopMessage(true); string.IsNullOrEmpty(model) == false; model = RecalculateQueue.PopMessage(false))
				{
					Trace.TraceInformation(string.Format("ProcessRecalculateQueue.Processing Message {0}", model));
					RateRecalculateMessage message = null;
					// A message that fails to deserialize, or whose action throws, is traced and
					// skipped, and the loop goes on to the next pop.
					try
					{
						message = JsonConvert.DeserializeObject<RateRecalculateMessage>(model);
						action(message);
					}
					catch (Exception ex)
					{
						Trace.TraceError(string.Format("ProcessRecalculateQueue.Error Has Occured: {0}", ex.Message));
					}
				}
			}
			catch (Exception ex)
			{
				// Only reached when `PopMessage` itself throws, which ends the whole drain.
				Trace.TraceError("There was an error processing the RecalculateQueue Queue");
				Trace.TraceError(string.Format("Error was: {0}", ex.Message));
			}
		}
	}
}
