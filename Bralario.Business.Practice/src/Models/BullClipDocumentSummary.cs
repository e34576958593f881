/*
 * Joins a BullClip document with its optional external link, draft upload and upload list entry,
 * and derives state flags from which of these are present.
 */
using Bralario.Data.BullClip.Entities;
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class BullClipDocumentSummary
    {
        public BullClipDocument BullClipDocument
        {
            get; set;
        }
         
        public DocumentExternalLink DocumentExternalLink
        {
            get; set;
        }

        public BullClipDraftUpload BullClipDraft
        {
            get; set;
        }

        public BullClipUploadList BullClipUpload
        {
            get; set;
        }

        public bool IsUploading
        {
            get
            {
                return BullClipUpload != null;
            }
        }

        public bool IsPublishing
        {
            get
            {
                return BullClipDraft != null;
            }
        }

        public bool IsInSynergy
        {
            get
            {
                return DocumentExternalLink != null;
            }
        }

        /// <summary>
        /// True only when a link exists, no draft or upload is set, and the link's
        /// ExternalRevisionNumber is below the document's current revision number. For example 3
        /// against 5 gives true, while 5 against 5 gives false. The null checks come before
        /// currentRevision is read, and &amp;&amp; stops early, so a missing link or document
        /// returns false.
        /// </summary>
        public bool IsNewBullClipRevision
        {
            get
            {
                //If the document is in Synergy, has been changed in BullClip and also hasn't been commited to Synergy yet...
                if (IsInSynergy && !IsPublishing && !IsUploading && DocumentExternalLink != null && BullClipDocument != null && DocumentExternalLink.ExternalRevisionNumber < BullClipDocument.currentRevision.revisionNumber)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
