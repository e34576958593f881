namespace Bralario.Models
{
    /// <summary>
    /// Base of the practice entities. Each entity reports the organisation that owns it, which the
    /// practice context reads when it logs or checks an entity.
    /// </summary>
    public abstract class BasePracticeModel
    {
        /// <summary>
        /// Returns the id of the organisation that owns this entity; models that belong to no
        /// organisation return -1.
        /// </summary>
        public abstract long GetOrganisationID();
    }
}
