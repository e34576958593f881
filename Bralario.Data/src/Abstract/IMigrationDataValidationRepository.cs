/*
 * Declares an Upsert for MigrationDataValidation items and a per-organisation All that returns
 * them as a List.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IMigrationDataValidationRepository
    {
        void Upsert(MigrationDataValidation item);
        List<MigrationDataValidation> All(long organisationId);
    }
}
