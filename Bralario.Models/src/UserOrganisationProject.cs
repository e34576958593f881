namespace Bralario.Models
{
    /// <summary>
    /// A project as offered in a project picker, with its organisation and the group it is listed
    /// under (0 office/internal projects, 1 the others) and that group's banner.
    /// </summary>
    public class UserOrganisationProject
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public long OrganisationId { get; set; }
        public string Organisation { get; set; }
        public int GroupId { get; set; }
        public string Group { get; set; }
    }
}
