using System.Collections.Generic;
using Bralario.Data.Concrete.Jobs;
using Bralario.Models;

namespace Bralario.Data.Abstract
{  
    /// <summary>
    /// Rate Queue Repository contract
    /// </summary>
    public interface IRateQueueRepository
    {
        /// <summary>
        /// Adds a new RateRecalculateMessage object into the Rate_Recalculate_Queue azure queue storage
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        bool AddRecalculateMessageToQueue(RateRecalculateMessage message);

        /// <summary>
        /// Delegate that is to be executed by individual message that is processed above
        /// </summary>
        /// <param name="action"></param>
        void ProcessRecalculateQueue(System.Action<RateRecalculateMessage> action);
    }
}
