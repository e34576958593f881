/*
 * Puts note notifications on a single practice queue and drains it by handing each decoded message
 * to a caller-supplied action. Messages are stored in their ToJsonString form and read back with
 * Newtonsoft.Json. Failures are written to the trace log, not thrown.
 */
namespace Bralario.Data.Concrete.Shared
{
    using Bralario.Data.Abstract;
    using Bralario.Data.Concrete.Jobs;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;

    public class NoteQueueRepository : INoteQueueRepository
    {
        private IPracticeQueueContext _practiceQueuecontext;

        public NoteQueueRepository(IPracticeQueueContext practiceQueuecontext)
        {
            _practiceQueuecontext = practiceQueuecontext;
        }

        public IQueueSet NotificationQueue
        {
            // The queue name comes from the NoteNotification job type, and the queue set is looked
            // up again on every access.
            get { return _practiceQueuecontext.QueueSet(Bralario.Infrastructure.WellKnownConstants.JobQueueType.NoteNotification.ToString()); }
        }

        public bool AddNoteNotificationMessageToQueue(NoteQueueMessage message)
        {
            NotificationQueue.QueueMessage(message.ToJsonString());
            return true;
        }

        public void ProcessNotificationQueue(Action<NoteQueueMessage> action)
        {
            try
            {
                // The first pop passes true and every later pop passes false. The loop stops at
                // the first null or empty string.
                for (string messageString = NotificationQueue.PopMessage(true); !string.IsNullOrEmpty(messageString); messageString = NotificationQueue.PopMessage(false))
                {
                    Trace.TraceInformation(string.Format("ProcessNoteNotificationQueue.Processing Message {0}", messageString));

                    NoteQueueMessage message = null;
                    // A message that fails to deserialize, or whose action throws, is logged, and
                    // the loop continues with the next one.
                    try
                    {
                        message = Newtonsoft.Json.JsonConvert.DeserializeObject<NoteQueueMessage>(messageString);
                        Trace.TraceInformation(string.Format("ProcessNoteNotificationQueue.Processing - {0}", message.Type.ToString()));

                        action(message);
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is traced here, not the raw message, which
                        // was already traced above.
                        Trace.TraceError(string.Format("ProcessNoteNotificationQueue.Error Has Occured: {0}", ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                // This is reached when a pop itself throws, and it ends processing for this call.
                Trace.TraceError("There was an error processing the NotificationQueue Queue");
                Trace.TraceError(string.Format("Error was: {0}", ex.Message));
            }
        }
    }
}
