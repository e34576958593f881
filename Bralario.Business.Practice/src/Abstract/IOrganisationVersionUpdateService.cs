namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Moves organisations up one data version step per run.
    /// </summary>
    public interface IOrganisationVersionUpdateService
    {
        void UpdateAll();
    }
}
