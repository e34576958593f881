/*
 * Accepts user feedback by serialising it to JSON with Json.NET and placing that text on the
 * Feedback queue of the practice queue context, without validating it first.
 */
using System.Web;

using Newtonsoft.Json;

using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;

using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class FeedbackService : IFeedbackService
    {
        private IPracticeQueueContext _queue;

        public FeedbackService(IPracticeQueueContext queue)
        {
            _queue = queue;
        }

        public void Create(Feedback userFeedback)
        {
            var itemAsJson = JsonConvert.SerializeObject(userFeedback);
            _queue.Feedback.QueueMessage(itemAsJson);
        }
    }
}
