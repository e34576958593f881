using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Lookup list of communication statuses with a default choice.
    /// </summary>
    public interface ICommunicationStatusRepository
    {
        IList<CommunicationStatus> GetAll();

        CommunicationStatus GetById(long id);

        CommunicationStatus GetDefault();
    }
}
