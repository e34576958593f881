// Stand-in for the BullClip document service client: the service cannot be reached from this
// build, so no session is ever open. Connect fails, IsConnected is false (BullClipService checks it
// before every remote call and reports "not connected"), and a remote call made anyway throws.
using System;
using System.Collections.Generic;
using Bralario.Data.BullClip.Abstract;
using Bralario.Data.BullClip.Entities;

namespace Bralario.Data.BullClip.Concrete
{
    /// <summary>
    /// Holds no state: every member either returns a fixed value, does nothing, or throws, whatever
    /// arguments it gets.
    /// </summary>
    public class BullClipProxy : IBullClipProxy
    {
        /// <summary>
        /// Ignores both credentials and always reports failure, so a caller that checks the result
        /// never sees a session start.
        /// </summary>
        public bool Connect(string username, string password)
        {
            return false;
        }

        /// <summary>
        /// Always false, even after a call to Connect.
        /// </summary>
        public bool IsConnected()
        {
            return false;
        }

        /// <summary>
        /// Does nothing, so it can be called whether or not Connect was tried.
        /// </summary>
        public void Logout()
        {
        }

        /// <summary>
        /// Each remote member throws the exception built by NotConnected instead of returning; none
        /// of them produces a result or a side effect.
        /// </summary>
        public List<BullClipProject> GetMyProjects() { throw NotConnected(); }
        public BullClipProject CreateProject(string number, string name) { throw NotConnected(); }
        public BullClipProjectDocuments GetDocumentsForProjects(List<BullClipProject> projects) { throw NotConnected(); }
        public List<BullClipDraftUpload> GetDraftDocumentUploads(string projectId) { throw NotConnected(); }
        public List<BullClipDraftUpload> GetDraftDrawingUploads(string projectId) { throw NotConnected(); }
        public void PublishDocument(string projectId, string draftId, string fileName) { throw NotConnected(); }
        public void PublishDrawing(string projectId, string draftId, string fileName) { throw NotConnected(); }
        public List<BullClipUploadList> GetUploadingDocuments(string projectId) { throw NotConnected(); }
        public List<BullClipUploadList> GetUploadingDrawings(string projectId) { throw NotConnected(); }
        public List<BullClipUser> GetProjectUsers(string projectId) { throw NotConnected(); }
        public string AddDocumentToProject(string projectId, byte[] content, string filePath, string fileName) { throw NotConnected(); }
        public BullClipDocument GetDocument(string projectId, string documentId, int documentType) { throw NotConnected(); }
        public bool RemoveDocument(BullClipDocument document) { throw NotConnected(); }
        public BullClipDocument GetDocumentContent(BullClipDocument document) { throw NotConnected(); }
        public BullClipDocument GetDocumentWithAnnotations(BullClipDocument document) { throw NotConnected(); }

        /// <summary>
        /// Returns a new InvalidOperationException with the same message for every member, so the
        /// exception alone does not tell a caller which call failed. The members throw it; this
        /// method only builds it.
        /// </summary>
        private static InvalidOperationException NotConnected()
        {
            return new InvalidOperationException("BullClip is not connected");
        }
    }
}
