/*
 * Declares a queue of MigrationMessage items, where Push returns a bool and Pop returns one
 * message.
 */
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Data.Abstract
{
    public interface IMigrationQueueRepository
    {
        MigrationMessage Pop();

        bool Push(MigrationMessage message);
    }
}
