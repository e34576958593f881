namespace Bralario.Models
{
    /// <summary>
    /// A project as listed under a user's organisation.
    /// </summary>
    public class UserProject
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
