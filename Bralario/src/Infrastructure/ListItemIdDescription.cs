namespace Bralario.Infrastructure
{
    /// <summary>
    /// An id and description pair for pick lists, with the Selected flag the list views keep in
    /// step with the chosen id.
    /// </summary>
    public class ListItemIdDescription
    {
        public ListItemIdDescription()
        {
        }

        public ListItemIdDescription(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public long Id { get; set; }

        public string Description { get; set; }

        public bool Selected { get; set; }
    }
}
