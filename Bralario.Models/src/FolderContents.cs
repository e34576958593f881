/*
 * Bundles one folder with its parent, path, documents and subfolders; the lists start null until
 * assigned.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
  public class FolderContents
  {
    public Folder ParentFolder { get; set; }

    public Folder Folder { get; set; }

    public string Path { get; set; }

    public List<Document> Documents { get; set; }

    public List<Folder> SubFolders { get; set; }
  }
}
