/*
 * Gathers a project, its BullClip project, users, other BullClip projects and per-document
 * summaries, and reports whether any document is still publishing or uploading.
 */
using Bralario.Data.BullClip.Entities;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Models
{
    public class BullClipProjectSummary
    {
        /// <summary>
        /// The three lists start empty, while Project and BullClipProject stay null until assigned.
        /// </summary>
        public BullClipProjectSummary()
        {
            BullClipUsers = new List<BullClipUser>();
            Documents = new List<BullClipDocumentSummary>();
            BullClipProjects = new List<BullClipProject>();
        }
        public Project Project
        {
            get; set;
        }

        public BullClipProject BullClipProject
        {
            get; set;
        }
        public List<BullClipUser> BullClipUsers
        {
            get; set;
        }

        public List<BullClipProject> BullClipProjects
        {
            get; set;
        }

        public List<BullClipDocumentSummary> Documents
        {
            get; set;
        }

        /// <summary>
        /// Returns true as soon as any document is publishing, otherwise true if any is uploading;
        /// a null or empty Documents list gives false.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                // The setter lets Documents be replaced with null after construction, so the list
                // is checked before it is queried.
                if (Documents != null)
                {
                    var pubDoc = Documents
                        .Where(d => d.IsPublishing)
                        .FirstOrDefault();
                    if (pubDoc != null)
                    {
                        return true;
                    }

                    var uploadDoc = Documents
                        .Where(d => d.IsUploading)
                        .FirstOrDefault();
                    if (uploadDoc != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
