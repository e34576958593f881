/*
 * Carries a folder's id, name, web URL and parent id as strings. DriveItemType is fixed at 1 for
 * every instance and cannot be set.
 */
using Bralario.Infrastructure;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class SharePointFolderDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string WebUrl { get; set; }
        public string ParentId { get; set; }

        public int DriveItemType { get { return 1; } }
    }
}
