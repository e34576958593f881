/*
 * Reports a filed email document: its id, version, folder name and whether it was newly created.
 */
namespace Bralario.Models.Api.v3.PIM
{
    public class EmailDocumentJson
    {
        public long Id { get; set; }
        public bool NewDocument { get; set; }
        public long Version { get; set; }

        public string FolderName { get; set; }
    }
}
