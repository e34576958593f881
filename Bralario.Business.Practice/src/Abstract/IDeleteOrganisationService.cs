/*
 * Declares organisation data deletion for one id, for many, and from a queue, plus a check against
 * a reference time.
 */
using System;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDeleteOrganisationService
    {
        void DeleteOrganisationData(long organisationId);

        void DeleteOrganisationsData();

        void ProcessDeleteOrganisationQueue();

        bool IsRightTimeToRunDelete(DateTime referenceDateTime);
    }
}
