/*
 * Maps each kind of stored file to a blob container by building a BlobSetConfig and passing it to
 * the base BlobContext's BlobSet. Fixed containers such as contactlogo use public config.
 * Per-organisation containers put the organisation ID after a name prefix and use shared-access
 * config with 120. ClearAllSets drops every container these methods name, finding the
 * per-organisation ones by prefix through the storage client's container listing.
 */
using System;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class PracticeBlobContext : BlobContext, IPracticeBlobContext
    {
        public PracticeBlobContext()
            : base("StorageConnectionString")
        {
        }

        public IBlobSet DocumentSet(long organisationId, bool forShared = false)
        {
            throw new NotImplementedException();
        }

        public IBlobSet TemplateFileSet(long templateId)
        {
            // Unlike the other shared-access sets, the container name has no ID part.
            var config = BlobSetConfig.CreateForSharedAccess("template", 120);
            return BlobSet(config);
        }

        public IBlobSet ContactLogoSet()
        {
            // The same public pattern as notification, userimage and reportlogo: one container for
            // all organisations.
            var config = BlobSetConfig.CreateForPublic("contactlogo");
            return BlobSet(config);
        }

        public IBlobSet NotificationSet()
        {
            var config = BlobSetConfig.CreateForPublic("notification");
            return BlobSet(config);
        }

        public IBlobSet UserImageSet()
        {
            var config = BlobSetConfig.CreateForPublic("userimage");
            return BlobSet(config);
        }

        public IBlobSet ReportLogoSet()
        {
            var config = BlobSetConfig.CreateForPublic("reportlogo");
            return BlobSet(config);
        }

        public IBlobSet WordTemplates(long organisationId)
        {
            // For organisation 42 this is wordtemplate-42, which ClearAllSets finds through the
            // wordtemplate- prefix.
            var config = BlobSetConfig.CreateForSharedAccess($"wordtemplate-{organisationId}", 120);
            return BlobSet(config);
        }

        public IBlobSet WordTemplateMigrations(long organisationId)
        {
            var config = BlobSetConfig.CreateForSharedAccess($"wordtemplatemigrations-{organisationId}", 120);
            return BlobSet(config);
        }

        public IBlobSet NoteAttachment(long organisationId)
        {
            var config = BlobSetConfig.CreateForSharedAccess($"noteattachment-{organisationId}", 120);
            return BlobSet(config);
        }

        public IBlobSet ImportContactsSet(long organisationId)
        {
            // The interpolation gives importcontacts-7 for organisation 7, matching the prefix
            // ClearAllSets lists.
            var config = BlobSetConfig.CreateForSharedAccess($"{"importcontacts"}-{organisationId}", 120);
            return BlobSet(config);
        }

        public IBlobSet DataExportSet(long organisationId)
        {
            var config = BlobSetConfig.CreateForSharedAccess($"dataexports-{organisationId}", 120);
            return BlobSet(config);
        }

        public IBlobSet ForecastReportSet(long organisationId)
        {
            // The name comes from a localised format string; the prefix match in ClearAllSets only
            // finds these containers if the ID is placed at the end of that string.
            var config = BlobSetConfig.CreateForSharedAccess(string.Format(Strings.ForecastReportBlobContainerName, organisationId), 120);
            return BlobSet(config);
        }

        /// <summary>
        /// Drops the fixed containers by name and the per-organisation ones by their name prefix,
        /// one after another; an exception from one call stops the remaining calls.
        /// </summary>
        public void ClearAllSets()
        {
            DropAllSets("template");
            DropAllSets("contactlogo");
            DropAllSets("notification");
            DropAllSetsStartingWith("importcontacts-");
            // Formatting with an empty argument gives the container name without its ID, which is
            // used as the prefix.
            DropAllSetsStartingWith(string.Format(Strings.ForecastReportBlobContainerName, string.Empty));
            DropAllSets("userimage");
            DropAllSets("reportlogo");
            // wordtemplate- does not match wordtemplatemigrations-7, because the character after
            // wordtemplate differs, so both prefixes are listed.
            DropAllSetsStartingWith("wordtemplate-");
            DropAllSetsStartingWith("wordtemplatemigrations-");
            DropAllSetsStartingWith("noteattachment-");
            DropAllSetsStartingWith("dataexports-");
        }

        /// <summary>
        /// Lists the containers whose names begin with prefix and drops each one through
        /// DropAllSets using its full name.
        /// </summary>
        private void DropAllSetsStartingWith(string prefix)
        {
            foreach (var container in GetClient().ListContainers(prefix))
            {
                DropAllSets(container.Name);
            }
        }
    }
}
