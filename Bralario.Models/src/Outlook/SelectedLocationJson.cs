/*
 * Plain pair of project and folder ids, both non-nullable.
 */
namespace Bralario.Models.Outlook
{
    public class SelectedLocationJson
    {
        public long ProjectId { get; set; }

        public long FolderId { get; set; }
    }
}
