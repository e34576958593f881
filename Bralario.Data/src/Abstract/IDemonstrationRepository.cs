/*
 * Declares reset operations keyed by a slug string, a parameterless reset, and a per-organisation
 * pass over staff records.
 */
namespace Bralario.Data.Abstract
{
    public interface IDemonstrationRepository
    {
        void ResetSlug(string slug);
        void ResetMigratedSlug(string slug);
        void ResetPreparedSlug(string slug);
        void Reset();
        void ObfuscateStaffRecords(long organisationId);
    }
}
