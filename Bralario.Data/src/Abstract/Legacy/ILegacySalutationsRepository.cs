/*
 * Returns the legacy Salutation models as a List for the AccountConnection passed with each call.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
    public interface ILegacySalutationsRepository
    {
        List<Salutation> FindAll(AccountConnection connection);
    }
}
