/*
 * Task contract for folder creation: set the acting user, post an object body to a URL, and
 * process the queue.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IApiTaskCreateSharepointFolderRepository
    {
        void SetCurrentUser(ICurrentUser currentUser);

        void Post(string url, object body);

        void ProcessQueue();
    }
}
