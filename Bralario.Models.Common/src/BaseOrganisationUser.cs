namespace Bralario.Models.Common
{
    /// <summary>
    /// The part of a user's membership of one organisation that code below the models can read:
    /// the organisation id and the user's name.
    /// </summary>
    public abstract class BaseOrganisationUser
    {
        /// <summary>
        /// Id of the organisation the user belongs to.
        /// </summary>
        public long Id { get; set; }

        public string Username { get; set; }
    }
}
