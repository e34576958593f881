namespace Bralario.Business.Admin.Abstract
{
    public interface IDemonstrationService
    {
        /// <summary>
        /// Reset takes no argument; ResetSlug takes the slug of a single account.
        /// </summary>
        void Reset();
        void ResetSlug(string slug);
        void ObfuscateStaffRecords(long organisationId);
    }
}
