// Client of the BullClip document service as 003's BullClipService calls it (see Concrete/BullClipProxy.cs).
using System.Collections.Generic;
using Bralario.Data.BullClip.Entities;

namespace Bralario.Data.BullClip.Abstract
{
    public interface IBullClipProxy
    {
        bool Connect(string username, string password);
        bool IsConnected();
        void Logout();
        List<BullClipProject> GetMyProjects();
        BullClipProject CreateProject(string number, string name);
        BullClipProjectDocuments GetDocumentsForProjects(List<BullClipProject> projects);
        List<BullClipDraftUpload> GetDraftDocumentUploads(string projectId);
        List<BullClipDraftUpload> GetDraftDrawingUploads(string projectId);
        void PublishDocument(string projectId, string draftId, string fileName);
        void PublishDrawing(string projectId, string draftId, string fileName);
        List<BullClipUploadList> GetUploadingDocuments(string projectId);
        List<BullClipUploadList> GetUploadingDrawings(string projectId);
        List<BullClipUser> GetProjectUsers(string projectId);
        /// <summary>
        /// Returns the upload id of the new document.
        /// </summary>
        string AddDocumentToProject(string projectId, byte[] content, string filePath, string fileName);
        /// <summary>
        /// documentType 1 is a document, 2 a drawing; null when there is none.
        /// </summary>
        BullClipDocument GetDocument(string projectId, string documentId, int documentType);
        bool RemoveDocument(BullClipDocument document);
        BullClipDocument GetDocumentContent(BullClipDocument document);
        BullClipDocument GetDocumentWithAnnotations(BullClipDocument document);
    }
}
