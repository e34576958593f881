/*
 * Declares a queue of organisation ids: AddMessageToQueue takes one id and GetMessage returns an
 * IEnumerable<long>.
 */
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IOrganisationDeleteQueueRepository
    {
        void AddMessageToQueue(long organisationId);
        IEnumerable<long> GetMessage();
    }
}
