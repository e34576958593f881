/*
 * Extends ITableContext with three read-only ITableSet properties, for project template, template
 * and template file rows.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IPracticeTableContext : ITableContext
	{
		ITableSet<ProjectTemplateRow> ProjectTemplates { get; }

        ITableSet<TemplateRow> TemplateSet { get; }

        ITableSet<TemplateFileRow> TemplateFileSet { get; }


	}
}
