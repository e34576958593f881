/*
 * Defines Azure table sets for project templates, templates and template files, and registers a
 * creator for each row type that fills its partition and row keys.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class PracticeTableContext : TableContext, IPracticeTableContext
    {
        public PracticeTableContext() : base("StorageConnectionString")
        {
        }

        protected override void RegisterCreators()
        {
            RegisterCreator<ProjectTemplateRow>(item =>
            {
                // Project templates are partitioned by organisation id, and the row key comes from
                // RowKey.InverseTimeTick.
                item.PartitionKey = item.OrganisationId.ToString();
                item.RowKey = RowKey.InverseTimeTick();
            });
            RegisterCreator<TemplateRow>(item =>
            {
                item.PartitionKey = $"{item.OrganisationId}";
                item.RowKey = RowKey.InverseTimeTick();
            });
            RegisterCreator<TemplateFileRow>(item =>
            {
                item.PartitionKey = $"{item.TemplateId}";
                // Each template's files share one partition, and the organisation prefix plus a
                // fresh Guid keeps row keys unique even when one organisation adds many files to
                // one template.
                item.RowKey = $"{item.OrganisationId}_{Guid.NewGuid()}";
            });
        }

        /// <summary>
        /// The V5 suffix is part of the stored table name, so changing it reads and writes a
        /// different table.
        /// </summary>
        public ITableSet<ProjectTemplateRow> ProjectTemplates => TableSet<ProjectTemplateRow>("ProjectTemplatesV5");
        public ITableSet<TemplateRow> TemplateSet => TableSet<TemplateRow>("TemplateV5");
        public ITableSet<TemplateFileRow> TemplateFileSet => TableSet<TemplateFileRow>("TemplateFileV5");
    }
}
