// Entities of the BullClip document service as 003's BullClipService and its summaries read them
// (the service itself is not reachable from this build: see Concrete/BullClipProxy.cs).
using System.Collections.Generic;

namespace Bralario.Data.BullClip.Entities
{
    public class BullClipProject
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    public class BullClipRevision
    {
        public string sourceFileId { get; set; }
        public int revisionNumber { get; set; }
    }

    public class BullClipDocument
    {
        public string id { get; set; }
        public string projectId { get; set; }
        public string name { get; set; }
        public BullClipRevision currentRevision { get; set; }
        public byte[] data { get; set; }
        public string documentError { get; set; }
    }

    public class BullClipDraftUpload
    {
        public string draftId { get; set; }
        public string projectId { get; set; }
        public string fileName { get; set; }
    }

    public class BullClipUploadList
    {
        public string uploadId { get; set; }
        public string projectId { get; set; }
        public string fileName { get; set; }
    }

    public class BullClipUser
    {
        public string name { get; set; }
        public string imageUrl { get; set; }
    }

    /// <summary>
    /// The documents of the projects asked for, with the project they were read from.
    /// </summary>
    public class BullClipProjectDocuments
    {
        public BullClipProjectDocuments()
        {
            Projects = new List<BullClipProject>();
            Documents = new List<BullClipDocument>();
        }

        public List<BullClipProject> Projects { get; set; }
        public BullClipProject Project { get; set; }
        public List<BullClipDocument> Documents { get; set; }
    }
}
